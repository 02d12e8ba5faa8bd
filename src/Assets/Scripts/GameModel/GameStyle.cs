/*
 * Visual styles of game pieces; Alchemy is the only one.
 */
namespace GameModel
{
    public enum GameStyle
    {
        Alchemy
    }
}
