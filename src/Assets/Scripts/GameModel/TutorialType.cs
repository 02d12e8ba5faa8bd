/*
 * Enumerates the tutorial kinds; None comes first, so it is the value a field of this type holds
 * by default.
 */
namespace GameModel
{
    public enum TutorialType
    {
        None,
        TutorialMove,
        TutorialMixMatch,
        TutorialLock,
        TutorialLockVictory,
        TutorialSpider,
        TutorialSpiderVictory,
        TutorialPower,
        TutorialD,
        TutorialSquare,
        TutorialHorizontal,
        TutorialVertical,
        TutorialHole
    }
}
