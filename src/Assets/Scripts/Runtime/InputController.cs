/*
 * Routes the first touch to the current InputState each frame. Began, Moved and Ended or Canceled
 * go to the matching handler, Stationary goes to none, and Update always follows. A state must be
 * set with SetInputState before the first Update, because state is used without a null check.
 */
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class InputController
    {
        private InputState state;

        public void SetInputState(InputState newState)
        {
            GenericState.SwitchState(ref state, newState);
        }

        public void Update(float deltaTime)
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    state.OnTouchDown(touch.position);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    state.OnTouchMove(touch.position);
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    state.OnTouchUp(touch.position);
                }
            }
            state.Update(deltaTime);
        }
    }
}
