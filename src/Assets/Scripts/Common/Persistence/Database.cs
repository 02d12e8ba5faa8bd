/*
 * Serializable root of saved data, holding one player record created with defaults.
 */
using System;
using GameModel;

namespace Assets.Scripts.Common.Persistence
{
    [Serializable]
    public class Database
    {
        public PlayerData Player = new PlayerData();
    }
}
