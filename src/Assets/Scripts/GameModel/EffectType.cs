/*
 * Special effects an item can carry. None, the zero default, means a plain item.
 */
namespace GameModel
{
    public enum EffectType
    {
        None = 0,
        NearbyBonus3X3,
        BonusHorizontal,
        BonusVertical,
        MagicColor
    }
}
