namespace Assets.Scripts.Model
{
    public class MatchThreeController
    {
        public bool ActionsInProgress;

        public MatchThreeController(GridModel grid, GameContext context)
        {
        }

        public void Update(float deltaTime)
        {
        }
    }
}
