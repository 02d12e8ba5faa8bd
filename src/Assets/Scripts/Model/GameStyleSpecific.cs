/*
 * Serializable class whose only field is a GameStyle.
 */
using System;
using GameModel;

namespace Assets.Scripts.Model
{
    [Serializable]
    public class GameStyleSpecific
    {
        public GameStyle GameStyle;
    }
}
