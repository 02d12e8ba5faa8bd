/*
 * Builds the level list the map uses. Each level is a GameLevelModel component added to one shared
 * holder object and given one or two field layouts, picked by index from a small fixed table.
 * Field turns per-prop coordinate lists into row bitmasks through Cells, and Create wraps the
 * chosen layouts in GameFieldElement entries.
 */
using System.Linq;
using Assets.Scripts.Model;
using UnityEngine;

namespace Example
{
    // The 315 placeholder levels: a few field layouts in turn, every third level from 9 on with a second field.
    public static class Levels
    {
        private static readonly GameFieldModel[] Layouts =
        {
            Field(blocks: new[] { 5, 2, 2, 2, 2, 5, 5, 5 }),
            Field(locks: new[] { 5, 2, 2, 2, 3, 6, 4, 6 }),
            Field(spiders: new[] { 2, 2, 5, 2 }),
            Field(stones: new[] { 5, 2, 2, 5 }),
            Field(blocks: new[] { 2, 2, 5, 2, 0, 7, 7, 7 }, holes: new[] { 6, 4 })
        };

        public static GameLevelModel[] Create(GameObject holder)
        {
            holder.SetActive(false);
            GameLevelModel[] levels = new GameLevelModel[Constants.Levels];
            for (int i = 0; i < levels.Length; i++)
            {
                GameLevelModel level = levels[i] = holder.AddComponent<GameLevelModel>();
                // Levels 1 to 4 take layouts 0 to 3, and level 8 takes layout 4. The rest cycle by
                // index, so i = 5 gives layout 0 and i = 8 gives layout 3.
                int layout = i < 4 ? i : i == 7 ? 4 : i % Layouts.Length;
                level.LevelId = "Level" + (i + 1).ToString("000");
                level.LevelNumber = i + 1;
                // The swap limit cycles 20, 25, 30 by index modulo 3.
                level.SwapLimit = 20 + i % 3 * 5;
                level.BestSwapLimit = 10;
                // Two-field levels pair the chosen layout with the next one in the table, wrapping
                // round, so at i = 8 that is layouts 3 and 4.
                level.Fields = i >= 8 && i % 3 == 2
                    ? new[] { Element(Layouts[layout]), Element(Layouts[(layout + 1) % Layouts.Length]) }
                    : new[] { Element(Layouts[layout]) };
            }
            return levels;
        }

        private static GameFieldElement Element(GameFieldModel field)
        {
            return new GameFieldElement { Field = field };
        }

        private static GameFieldModel Field(int[] blocks = null, int[] locks = null, int[] stones = null, int[] spiders = null, int[] holes = null)
        {
            return new GameFieldModel
            {
                BlockedCells = Cells(blocks), LockCells = Cells(locks), SkullCells = Cells(stones), SpiderCells = Cells(spiders), HoleCells = Cells(holes)
            };
        }

        /// <summary>
        /// Reads xy as (x, y) pairs and sets bit x of row y, so the pair 5, 2 makes rows[2] = 32. y
        /// must be 0 to 7 and the array needs an even length; null gives eight empty rows.
        /// </summary>
        private static byte[] Cells(int[] xy)
        {
            byte[] rows = new byte[8];
            for (int i = 0; xy != null && i < xy.Length; i += 2)
            {
                rows[xy[i + 1]] |= (byte)(1 << xy[i]);
            }
            return rows;
        }
    }
}
