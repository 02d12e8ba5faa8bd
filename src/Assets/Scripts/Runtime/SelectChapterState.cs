/*
 * Menu state for choosing a chapter. On entry it shows the chapter panel and marks each chapter
 * locked or completed from the player's highest unlocked level. It also wires the buttons, and
 * Destroy unwires them on exit. A chapter click opens SelectLevelState for that chapter. Play
 * starts the level found by FindChapter and SelectLevelState.FindLevel, and Back returns to the
 * main menu. ignoreEvents lets only the first click lead to a state change.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Runtime.Story;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class SelectChapterState : GameState
    {
        public override void PostInitialize()
        {
            MainModel.Instance.Menu.HideAll();
            MainModel.Instance.Menu.MenuDecorationRoot.SetActive(true);
            MapMenuBinding binding = MainModel.Instance.Menu.MapMenu;
            binding.InitializeChapters();
            binding.PanelChapter.SetActive(true);

            int levelUnlocked = Persistence.Database.Player.LevelUnlocked;
            for (int i = 0; i < binding.ButtonSelectChapter.Length; i++)
            {
                // Copied to a local so that each lambda captures its own chapter number instead of
                // the shared loop variable.
                int chapter = i;
                // A chapter is locked when its first level is past LevelUnlocked. It is completed
                // when the level after its last one is unlocked: with 20 levels per chapter and
                // LevelUnlocked 25, chapter 0 is completed and chapter 1 is open.
                binding.ChapterLocked[i].SetActive(i * Constants.LevelsPerChapter > levelUnlocked);
                binding.ChapterCompleted[i].SetActive((i + 1) * Constants.LevelsPerChapter <= levelUnlocked);
                UIEventListener.Get(binding.ButtonSelectChapter[i]).onClick = go => OnChapterClicked(chapter);
            }

            UIEventListener.Get(binding.ButtonChapterPlay).onClick = OnPlayClicked;
            UIEventListener.Get(binding.ButtonChapterBack).onClick = OnBackClicked;
        }

        public override void Destroy()
        {
            MapMenuBinding binding = MainModel.Instance.Menu.MapMenu;
            foreach (GameObject button in binding.ButtonSelectChapter)
            {
                // Handlers are cleared so this state's callbacks cannot fire after the next state
                // takes over the same buttons.
                UIEventListener.Get(button).onClick = null;
            }
            UIEventListener.Get(binding.ButtonChapterPlay).onClick = null;
            UIEventListener.Get(binding.ButtonChapterBack).onClick = null;
        }

        public override void OnBack()
        {
            // A null sender marks a system back, which changes state without the button sound.
            OnBackClicked(null);
        }

        public static int FindChapter()
        {
            // Clamps the unlocked level to the last level on the map first, so a player past the
            // end still gets the final chapter.
            return Mathf.Min(Persistence.Database.Player.LevelUnlocked, MainModel.Instance.Map.Count - 1) / Constants.LevelsPerChapter;
        }

        private void OnChapterClicked(int chapter)
        {
            // Clicks on locked chapters are ignored, and so is any click after a transition has
            // begun.
            if (ignoreEvents || chapter * Constants.LevelsPerChapter > Persistence.Database.Player.LevelUnlocked) return;
            PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new SelectLevelState(chapter));
        }

        private void OnPlayClicked(GameObject go)
        {
            if (ignoreEvents) return;
            PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new StartPlayingState(SelectLevelState.FindLevel(FindChapter()), true));
        }

        private void OnBackClicked(GameObject go)
        {
            if (ignoreEvents) return;
            if (go != null) PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new MainMenuState());
        }
    }
}
