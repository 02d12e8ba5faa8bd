/*
 * Serializable player record holding settings, coins, level progress, stars, tutorials and saved
 * games. UpdateCurrentGame copies the live grid into CurrentGame, and UpdateStats records a
 * finished game.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Model;

namespace GameModel
{
    [Serializable]
    public class PlayerData
    {
        public bool SoundOn = true;
        public bool MusicOn = true;
        public bool HintsOn = true;
        public int Coins = 500;
        public bool DisabledVote;
        public bool CastedVote;
        public int LevelVote;
        public int LevelUnlocked;
        public int GamesWon;
        public int GamesLost;
        public int StarsEarned;
        public Dictionary<string, int> LevelStars = new Dictionary<string, int>();
        public Dictionary<TutorialType, bool> CompletedTutorials = new Dictionary<TutorialType, bool>();
        public GameData CurrentGame;
        public Dictionary<string, GameData> SavedGames = new Dictionary<string, GameData>();

        /// <summary>
        /// CurrentGame must be set, and the grid's arrays need at least as many entries as its
        /// cells.
        /// </summary>
        public void UpdateCurrentGame(GridModel grid)
        {
            for (int i = 0; i < CurrentGame.Cells.Length; i++)
            {
                ItemController item = grid.Items[i];
                // ORs the back, front and dynamic prop types at each cell into one value; an empty
                // layer adds None.
                PropType props = PropType.None;
                props |= grid.BackProps[i] != null ? grid.BackProps[i].PropType : PropType.None;
                props |= grid.FrontProps[i] != null ? grid.FrontProps[i].PropType : PropType.None;
                props |= grid.DynamicProps[i] != null ? grid.DynamicProps[i].PropType : PropType.None;
                // A cell with no item stores group 0 and no effect.
                CurrentGame.Cells[i] = new SerializedCell
                {
                    GroupId = item != null ? item.GroupId : 0,
                    EffectType = item != null ? item.Effect : EffectType.None,
                    PropType = props
                };
            }
        }

        /// <summary>
        /// Counts one win or one loss and adds the stars to StarsEarned.
        /// </summary>
        public void UpdateStats(bool victory, int score, int coins, int stars, bool usedPowers, int blocksLeft)
        {
            if (victory)
            {
                GamesWon++;
            }
            else
            {
                GamesLost++;
            }
            StarsEarned += stars;
        }
    }
}
