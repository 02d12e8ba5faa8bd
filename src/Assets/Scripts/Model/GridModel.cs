/*
 * Holds the match-three board and answers questions about its cells. Items and three kinds of
 * props sit in flat arrays, indexed row by row. Static helpers convert between grid cells and
 * play-field positions. The match rules read item kinds through Kind, which returns -1 for empty
 * cells, cells outside the grid and MagicColor items, so these never join a line. A Busy/Ready
 * counter tells the match controller when pending actions have finished.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class GridModel
    {
        /// <summary>
        /// Each array holds one slot per cell at index y * GridWidth + x, so cell (2, 1) is slot
        /// GridWidth + 2.
        /// </summary>
        public readonly ItemController[] Items = new ItemController[64];
        public readonly StaticPropController[] BackProps = new StaticPropController[64];
        public readonly StaticPropController[] FrontProps = new StaticPropController[64];
        public readonly DynamicPropController[] DynamicProps = new DynamicPropController[64];
        public readonly LinkedList<IUpdateItem> UpdateList = new LinkedList<IUpdateItem>();

        /// <summary>
        /// Incremented by ItemSwapState each time a swap is accepted.
        /// </summary>
        public long WorldVersion;
        public bool ItemSwapLocked;

        /// <summary>
        /// Raised by Busy and lowered by Ready, so each Busy needs a matching Ready before IsReady
        /// turns true again.
        /// </summary>
        private int actions;

        public ItemController this[int x, int y]
        {
            get { return Items[y * Constants.GridWidth + x]; }
            // Writing an item also stamps its X and Y, so an item's own coordinates follow the
            // cell it was stored in; writing null only empties the cell.
            set
            {
                Items[y * Constants.GridWidth + x] = value;
                if (value != null)
                {
                    value.X = x;
                    value.Y = y;
                }
            }
        }

        public ItemController this[Point p]
        {
            get { return this[p.X, p.Y]; }
        }

        public bool IsReady
        {
            get { return actions == 0; }
        }

        public void Busy()
        {
            actions++;
        }

        public void Ready()
        {
            actions--;
        }

        public static Vector3 WorldPos(int x, int y)
        {
            // The 3.5 offset centres eight cells on the origin: x = 0 maps to -3.5 * ItemSize and
            // x = 7 to +3.5 * ItemSize.
            return new Vector3((x - 3.5f) * Constants.ItemSize, (y - 3.5f) * Constants.ItemSize, 0f);
        }

        public static Vector3 WorldPos(Point p)
        {
            return WorldPos(p.X, p.Y);
        }

        public static Point GridPos(Vector2 pos)
        {
            // This inverts WorldPos, where cell x spans (x - 4) to (x - 3) item sizes; for example
            // pos.x = -3.5 * ItemSize gives 0.5, which floors to 0.
            int x = Mathf.FloorToInt(pos.x / Constants.ItemSize + 4f);
            int y = Mathf.FloorToInt(pos.y / Constants.ItemSize + 4f);
            return IsInside(x, y) ? new Point(x, y) : Point.Invalid;
        }

        public static bool IsInside(int x, int y)
        {
            return x >= 0 && x < Constants.GridWidth && y >= 0 && y < Constants.GridHeight;
        }

        public bool IsHole(int x, int y)
        {
            StaticPropController prop = BackProps[y * Constants.GridWidth + x];
            return prop != null && prop.PropType == PropType.Hole;
        }

        public bool IsMoveLocked(int x, int y)
        {
            // A cell counts as locked when it is off the grid, is a hole, or carries any front or
            // dynamic prop.
            return !IsInside(x, y) || IsHole(x, y) || FrontProps[y * Constants.GridWidth + x] != null || DynamicProps[y * Constants.GridWidth + x] != null;
        }

        public bool CanInteract(int x, int y)
        {
            return IsInside(x, y) && this[x, y] != null && this[x, y].IsIdle;
        }

        public bool CheckNeighbors(int x, int y, int groupId, bool checkCell)
        {
            // With checkCell set, the cell's own kind must already equal groupId; without it, only
            // the neighbours are tested.
            if (checkCell && Kind(x, y) != groupId)
            {
                return false;
            }
            // Two or more matching cells on one axis, counting both sides, plus the cell itself
            // make a line of three; one left and one right is enough.
            return Count(x, y, 1, 0, groupId) + Count(x, y, -1, 0, groupId) >= 2 ||
                   Count(x, y, 0, 1, groupId) + Count(x, y, 0, -1, groupId) >= 2;
        }

        public int Kind(int x, int y)
        {
            ItemController item = IsInside(x, y) ? this[x, y] : null;
            return item == null || item.Effect == EffectType.MagicColor ? -1 : item.GroupId;
        }

        private int Count(int x, int y, int dx, int dy, int groupId)
        {
            int count = 0;
            // Walks outward one step at a time until the kind changes, and stops at the edge
            // because Kind returns -1 off the grid.
            while (Kind(x + dx * (count + 1), y + dy * (count + 1)) == groupId)
            {
                count++;
            }
            return count;
        }

        public int CountBlockStats()
        {
            int count = 0;
            for (int i = 0; i < 64; i++)
            {
                // Holes are skipped here, so only clearable back props count, together with every
                // front and dynamic prop.
                count += (BackProps[i] != null && BackProps[i].PropType != PropType.Hole ? 1 : 0) +
                         (FrontProps[i] != null ? 1 : 0) + (DynamicProps[i] != null ? 1 : 0);
            }
            return count;
        }
    }
}
