/*
 * Leaves a game. PostInitialize releases the game context, clears the player's current game,
 * optionally drops the level's saved game and writes the database. The first Update then switches
 * to the given next state.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Common.Persistence;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class QuitState : GameState
    {
        private readonly GameContext context;
        private readonly GameState nextState;
        private readonly bool deleteSaveGame;

        public QuitState(GameContext context, GameState nextState, bool deleteSaveGame)
        {
            this.nextState = nextState;
            this.deleteSaveGame = deleteSaveGame;
            this.context = context;
        }

        public override void PostInitialize()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            context.Destroy();
            context.Player.CurrentGame = null;
            if(deleteSaveGame)
                context.Player.SavedGames.Remove(context.LevelId);
            // Saving comes after the player changes, so the cleared current game and any removed
            // save are persisted.
            Persistence.SaveDatabase();
        }

        public override void Update(float deltaTime)
        {
            MainModel.Instance.SetState(nextState);
        }
    }
}
