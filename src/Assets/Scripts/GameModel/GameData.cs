/*
 * Serializable snapshot of a game in progress: swap limit, field index and 64 cells.
 */
using System;

namespace GameModel
{
    [Serializable]
    public class GameData
    {
        public int SwapLimit;
        public int FieldIndex;
        public SerializedCell[] Cells = new SerializedCell[64];
    }
}
