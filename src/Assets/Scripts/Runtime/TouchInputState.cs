using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class TouchInputState : InputState
    {
        public TouchInputState(InputController controller, GameContext context, Vector2 pos) : base(controller)
        {
        }
    }
}
