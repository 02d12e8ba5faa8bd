/*
 * Sets up a level and hands over to PlayingState, all in one PostInitialize. It builds a
 * GameContext from the first configured game style and the level. If resume is set and a save
 * exists for the level's ID, that saved game is restored. Otherwise a fresh game starts with the
 * level's swap limit, generated props and items. The play field is then shown and the screen kept
 * awake.
 */
using System.Collections.Generic;
using Assets.Scripts.Model;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class StartPlayingState : GameState
    {
        private readonly int levelIndex;
        private readonly bool resume;

        public StartPlayingState(int levelIndex, bool resume)
        {
            this.levelIndex = levelIndex;
            this.resume = resume;
        }

        public override void PostInitialize()
        {
            MainModel model = MainModel.Instance;
            GameLevelModel level = model.Map.Levels[levelIndex];
            GameContext context = new GameContext(model.ItemSetup.GameStyles[0].GameStyle, level, levelIndex);
            context.ResetHint();
            TutorialController.OnStart(context);

            GameData saved;
            if (resume && context.Player.SavedGames.TryGetValue(level.LevelId, out saved))
            {
                context.Player.CurrentGame = saved;
                context.RestoreGameField();
            }
            else
            {
                context.Player.CurrentGame = new GameData { SwapLimit = level.SwapLimit };
                context.GenerateProps(0);
                context.GenerateItems(new Dictionary<EffectType, int>());
            }

            model.PlayField.SetActive(true);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            model.SetState(new PlayingState(context));
        }
    }
}
