namespace Assets.Scripts.Runtime
{
    public class StartPlayingState : GameState
    {
        public StartPlayingState(int levelIndex, bool resume)
        {
        }
    }
}
