/*
 * Shows the rate-the-game prompt and records the player's answer. PostInitialize hides the other
 * menus, shows the panel and binds the Yes, No and Never buttons; Destroy unbinds them. Each
 * answer sets the vote flags, stores the current unlocked level as LevelVote, saves the user and
 * moves to the state passed in. Yes also calls RateHelper.Rate.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class BegRateGameState : GameState
    {
        private readonly GameContext context;
        private readonly GameState nextState;

        public BegRateGameState(GameContext context, GameState nextState)
        {
            this.context = context;
            this.nextState = nextState;
        }

        public override void PostInitialize()
        {
            MainModel.Instance.Menu.HideAll();
            MainMenuBinding binding = MainModel.Instance.Menu.MainMenu;

            binding.PanelBegRate.SetActive(true);

            UIEventListener.Get(binding.ButtonBegRateYes).onClick = OnYesClicked;
            UIEventListener.Get(binding.ButtonBegRateNo).onClick = OnNoClicked;
            UIEventListener.Get(binding.ButtonBegRateDisable).onClick = OnNeverClicked;
        }

        public override void Destroy()
        {
            MainMenuBinding binding = MainModel.Instance.Menu.MainMenu;
            UIEventListener.Get(binding.ButtonBegRateYes).onClick = null;
            UIEventListener.Get(binding.ButtonBegRateNo).onClick = null;
            UIEventListener.Get(binding.ButtonBegRateDisable).onClick = null;
        }

        public override void OnBack()
        {
            // Back counts as No. Passing null skips the button sound, so the sound plays only for
            // real clicks.
            OnNoClicked(null);
        }

        public override void Update(float deltaTime)
        {
            // Joystick button 7 answers Yes.
            if (Input.GetKeyDown(KeyCode.JoystickButton7))
            {
                OnYesClicked(null);
            }
        }

        private void OnNoClicked(GameObject go)
        {
            // The first answer sets ignoreEvents, so a second click or key press in this state is
            // dropped.
            if (ignoreEvents) return;
            if (go != null) PlayButtonSound();
            ignoreEvents = true;

            // No sets DisabledVote false and CastedVote false. Never sets DisabledVote true and
            // CastedVote false. Yes sets both true.
            context.Player.DisabledVote = false;
            context.Player.CastedVote = false;
            context.Player.LevelVote = context.Player.LevelUnlocked;
            
            Persistence.SaveUser();
            MainModel.Instance.SetState(nextState);
        }

        private void OnNeverClicked(GameObject go)
        {
            if (ignoreEvents) return;
            if (go != null) PlayButtonSound();
            ignoreEvents = true;

            context.Player.DisabledVote = true;
            context.Player.CastedVote = false;
            context.Player.LevelVote = context.Player.LevelUnlocked;

            Persistence.SaveUser();
            MainModel.Instance.SetState(nextState);
        }

        private void OnYesClicked(GameObject go)
        {
            if (ignoreEvents) return;
            if (go != null) PlayButtonSound();
            ignoreEvents = true;

            context.Player.DisabledVote = true;
            context.Player.CastedVote = true;
            context.Player.LevelVote = context.Player.LevelUnlocked;

            // The answer is saved before RateHelper.Rate runs.
            Persistence.SaveUser();

            RateHelper.Rate();
            MainModel.Instance.SetState(nextState);
        }
    }
}
