/*
 * Power-of-two flags, so one value can hold several prop kinds at once.
 */
using System;

namespace GameModel
{
    [Flags]
    public enum PropType
    {
        None = 0,
        Block = 1,
        Lock = 2,
        Stone = 4,
        Spider = 8,
        Hole = 16
    }
}
