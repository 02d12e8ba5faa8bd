namespace Assets.Scripts.Runtime.Story
{
    public class SelectLevelState : GameState
    {
        public static int FindLevel(int chapter)
        {
            return 0;
        }
    }
}
