/*
 * Menu state for picking a level inside one chapter. On entry it fills the chapter's buttons with
 * level numbers, stars from the player's records and locks, hides buttons past the map's end, and
 * centres the scroll view on the current level. A level click or Play starts a level, and Back
 * returns to SelectChapterState. Destroy clears all handlers, and ignoreEvents stops a second
 * click after a transition has begun.
 */
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime.Story
{
    public class SelectLevelState : GameState
    {
        private readonly int chapter;

        public SelectLevelState(int chapter)
        {
            this.chapter = chapter;
        }

        public override void PostInitialize()
        {
            MainModel.Instance.Menu.HideAll();
            MainModel.Instance.Menu.MenuDecorationRoot.SetActive(true);
            MapMenuBinding binding = MainModel.Instance.Menu.MapMenu;
            binding.PanelLevel.SetActive(true);
            binding.InitializeButtons();

            GameModel.PlayerData player = Persistence.Database.Player;
            for (int i = 0; i < binding.Buttons.Length; i++)
            {
                // Buttons map to levels in order from the chapter's first level.
                int levelIndex = chapter * Constants.LevelsPerChapter + i;
                MapButtonBinding button = binding.Buttons[i];
                // In a short final chapter, buttons beyond Map.Count are hidden and left unwired.
                button.GameObject.SetActive(levelIndex < MainModel.Instance.Map.Count);
                if (levelIndex >= MainModel.Instance.Map.Count) continue;
                int stars;
                // Levels with no record leave stars at 0, so no stars are shown.
                player.LevelStars.TryGetValue(MainModel.Instance.Map.Levels[levelIndex].LevelId, out stars);
                // Labels are 1-based, so level index 0 reads 1.
                button.Label.text = (levelIndex + 1).ToString();
                button.Star1.SetActive(stars >= 1);
                button.Star2.SetActive(stars >= 2);
                button.Star3.SetActive(stars >= 3);
                button.SpriteLock.SetActive(levelIndex > player.LevelUnlocked);
                // levelIndex is declared inside the loop body, so each handler keeps its own
                // level.
                UIEventListener.Get(button.GameObject).onClick = go => OnLevelClicked(levelIndex);
            }
            // Subtracting the chapter's first level turns FindLevel's map index into a button
            // index.
            binding.CenterOnChild.CenterOn(binding.Buttons[FindLevel(chapter) - chapter * Constants.LevelsPerChapter].GameObject.transform);

            UIEventListener.Get(binding.ButtonLevelPlay).onClick = OnPlayClicked;
            UIEventListener.Get(binding.ButtonLevelBack).onClick = OnBackClicked;
        }

        public override void Destroy()
        {
            MapMenuBinding binding = MainModel.Instance.Menu.MapMenu;
            foreach (MapButtonBinding button in binding.Buttons)
            {
                UIEventListener.Get(button.GameObject).onClick = null;
            }
            UIEventListener.Get(binding.ButtonLevelPlay).onClick = null;
            UIEventListener.Get(binding.ButtonLevelBack).onClick = null;
        }

        public override void OnBack()
        {
            OnBackClicked(null);
        }

        public static int FindLevel(int chapter)
        {
            int last = Mathf.Min((chapter + 1) * Constants.LevelsPerChapter, MainModel.Instance.Map.Count) - 1;
            // Clamps the unlocked level into this chapter's range. With 20 levels per chapter, 30
            // map levels and chapter 1, last is min(40, 30) - 1 = 29, so LevelUnlocked 50 gives 29
            // and 5 gives 20.
            return Mathf.Clamp(Persistence.Database.Player.LevelUnlocked, chapter * Constants.LevelsPerChapter, last);
        }

        private void OnLevelClicked(int levelIndex)
        {
            // Locked levels cannot be started by clicking them.
            if (ignoreEvents || levelIndex > Persistence.Database.Player.LevelUnlocked) return;
            PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new StartPlayingState(levelIndex, true));
        }

        private void OnPlayClicked(GameObject go)
        {
            if (ignoreEvents) return;
            PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new StartPlayingState(FindLevel(chapter), true));
        }

        private void OnBackClicked(GameObject go)
        {
            if (ignoreEvents) return;
            // A null sender comes from OnBack, so the button sound is played only for a real
            // click.
            if (go != null) PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new SelectChapterState());
        }
    }
}
