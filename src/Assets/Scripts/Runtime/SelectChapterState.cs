namespace Assets.Scripts.Runtime
{
    public class SelectChapterState : GameState
    {
        public static int FindChapter()
        {
            return 0;
        }
    }
}
