/*
 * Runs after a level is won. PostInitialize records progress (unlocked level, best star rating,
 * stats), saves, then shows the win panel and animates the earned stars. The buttons lead through
 * QuitState to the main menu, a replay, or the next level, which may be preceded by
 * BegRateGameState. ignoreEvents stops a second click from switching state again. destroyed stops
 * star coroutines once the state is gone.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Runtime.Story;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class WinGameState : GameState
    {
        readonly GameContext context;

        bool destroyed;

        public WinGameState(GameContext context)
        {
            this.context = context;
        }

        public override void PostInitialize()
        {
            GameLevelModel level = MainModel.Instance.Map.Levels[context.LevelIndex];
            // LevelUnlocked is only raised, so replaying an earlier level never lowers it.
            if (context.Player.LevelUnlocked < level.LevelNumber)
            {
                context.Player.LevelUnlocked = level.LevelNumber;
            }

            // This is the swap count minus the game's swap limit.
            int movesCount = context.SwapCount - context.Player.CurrentGame.SwapLimit;
            // Both comparisons are strict, so equalling a threshold earns the better rating.
            // Example with GoodSwapCount 20 and BestSwapCount 10: 25 moves gives 1 star, 15 gives
            // 2, and 10 gives 3.
            int levelStars = movesCount > context.GoodSwapCount ? 1 : (movesCount > context.BestSwapCount ? 2 : 3);
            int lastStars;
            // Stores the rating only if the level has none yet or the new one is higher. A worse
            // replay keeps the old best.
            if (!context.Player.LevelStars.TryGetValue(context.LevelId, out lastStars) || levelStars > lastStars)
            {
                context.Player.LevelStars[context.LevelId] = levelStars;
            }

            context.Player.UpdateStats(true, 0, 0, levelStars, false, 0);
            context.SaveGame();

            MainModel.Instance.Menu.HideAll();
            GameMenuBinding menu = MainModel.Instance.Menu.GameMenu;
            menu.PanelWin.SetActive(true);

            UIEventListener.Get(menu.ButtonWinContinue).onClick = OnContinueClicked;
            UIEventListener.Get(menu.ButtonWinRestart).onClick = OnRestartClicked;
            UIEventListener.Get(menu.ButtonWinQuit).onClick = OnQuitClicked;

            // Earned stars appear in turn, after 0.25, 0.75 and 1.25 seconds. Each shrinks from
            // scale 2 to 1 over one second. Unearned stars are hidden at once.
            for (int i = 0; i < 3; i++)
            {
                if (i < levelStars)
                {
                    MainModel.Instance.StartCoroutine(ShowStar(i, .25f + .5f * i, 2f, 1f, 1f));
                }
                else
                {
                    menu.Stars[i].SetActive(false);
                }
            }
        }

        public override void Destroy()
        {
            destroyed = true;
            GameMenuBinding menu = MainModel.Instance.Menu.GameMenu;
            UIEventListener.Get(menu.ButtonWinContinue).onClick = null;
            UIEventListener.Get(menu.ButtonWinRestart).onClick = null;
            UIEventListener.Get(menu.ButtonWinQuit).onClick = null;
        }

        public override void OnBack()
        {
            // Passes null, so no button sound plays for the back action.
            this.OnQuitClicked(null);
        }

        void OnQuitClicked(GameObject go)
        {
            if (ignoreEvents)
            {
                return;
            }
            if (go != null) PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new QuitState(context, new MainMenuState(), true));
        }

        void OnRestartClicked(GameObject go)
        {
            if (ignoreEvents)
            {
                return;
            }
            PlayButtonSound();
            ignoreEvents = true;
            MainModel.Instance.SetState(new QuitState(context, new StartPlayingState(context.LevelIndex, false), true));
        }

        void OnContinueClicked(GameObject go)
        {
            if (ignoreEvents)
            {
                return;
            }
            if (go != null) PlayButtonSound();
            ignoreEvents = true;
            if (!CheckVote())
            {
                MainModel.Instance.SetState(new QuitState(context, GetContinueState(), true));
            }
        }

        /// <summary>
        /// The rating prompt appears only when the player has neither disabled nor cast a vote, has
        /// unlocked level 200 or more, and is at least 100 levels past LevelVote. Example: with
        /// LevelVote 150, it needs 250 unlocked. Returns true once it has already switched state,
        /// so the caller does not switch again.
        /// </summary>
        bool CheckVote()
        {
            if (context.Player.DisabledVote || context.Player.CastedVote || context.Player.LevelUnlocked < 200)
            {
                return false;
            }
            if (context.Player.LevelUnlocked < context.Player.LevelVote + 100)
            {
                return false;
            }
            MainModel.Instance.SetState(new QuitState(context, new BegRateGameState(context, GetContinueState()), true));
            return true;
        }

        /// <summary>
        /// Goes to the next level index if there is one. After the last level, it uses the level
        /// that SelectLevelState.FindLevel picks in the chapter from
        /// SelectChapterState.FindChapter.
        /// </summary>
        GameState GetContinueState()
        {
            GameLevelModel[] levels = MainModel.Instance.Map.Levels;
            return context.LevelIndex + 1 < levels.Length
                ? new StartPlayingState(context.LevelIndex + 1, true)
                : new StartPlayingState(SelectLevelState.FindLevel(SelectChapterState.FindChapter()), true);
        }

        /// <summary>
        /// The star is hidden before the delay, and the coroutine stops after the delay or after
        /// any frame if the state was left or destroyed. Scale is interpolated by elapsed time over
        /// scaleTime. The last frame usually ends below 1, so the final line sets the exact end
        /// scale.
        /// </summary>
        System.Collections.IEnumerator ShowStar(int index, float delay, float scaleFrom, float scaleTo, float scaleTime)
        {
            GameMenuBinding menuBinding = MainModel.Instance.Menu.GameMenu;
            menuBinding.Stars[index].SetActive(false);
            yield return new WaitForSeconds(delay);
            if (ignoreEvents || destroyed)
            {
                yield break;
            }

            Sounds.PlaySound("Win Star");
            menuBinding.Stars[index].SetActive(true);
            Transform star = menuBinding.Stars[index].transform;
            Vector3 from = new Vector3(scaleFrom, scaleFrom, scaleFrom);
            Vector3 to = new Vector3(scaleTo, scaleTo, scaleTo);
            star.localScale = from;
            float time = 0;
            while (time < scaleTime)
            {
                star.localScale = Vector3.Lerp(from, to, time / scaleTime);
                yield return null;
                if (ignoreEvents || destroyed)
                {
                    yield break;
                }
                time += Time.deltaTime;
            }
            star.localScale = to;
        }
    }
}
