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

        public void UpdateCurrentGame(GridModel grid)
        {
        }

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
