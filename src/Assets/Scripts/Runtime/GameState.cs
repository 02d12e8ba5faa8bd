/*
 * Base for game screens: adds an ignoreEvents flag for subclasses, an OnBack hook that does
 * nothing by default, and the button click sound.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public abstract class GameState : GenericState
    {
        protected bool ignoreEvents;

        public virtual void OnBack()
        {
        }

        protected void PlayButtonSound()
        {
            Sounds.PlaySound("Button");
        }
    }
}
