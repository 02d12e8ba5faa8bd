/*
 * Base for input states. The three touch handlers do nothing unless overridden, and the controller
 * reference lets a state switch to the next one.
 */
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public abstract class InputState : GenericState
    {
        protected readonly InputController controller;

        protected InputState(InputController controller)
        {
            this.controller = controller;
        }

        public virtual void OnTouchDown(Vector2 pos)
        {
        }

        public virtual void OnTouchMove(Vector2 pos)
        {
        }

        public virtual void OnTouchUp(Vector2 pos)
        {
        }
    }
}
