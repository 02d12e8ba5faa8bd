namespace Assets.Scripts.Runtime
{
    public class InputController
    {
        public void SetInputState(InputState newState)
        {
        }

        public void Update(float deltaTime)
        {
        }
    }
}
