/*
 * Finds whether the board still has a swap that makes a match, and picks a cell to hint at. Update
 * runs a scan every DetectionTime seconds. It also times how long the grid's WorldVersion has
 * stayed the same, and that time gates hints. DetectMoves calls CountMoves, which tests each cell
 * through CheckNeighbors and GetType, and then places and shows the shared hint view. ResetHint
 * hides the view and restarts the delay.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Runtime;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class MovementDetector
    {
        private const float DetectionTime = 0.1f;

        /// <summary>
        /// Stays true while the grid is not ready, so a busy board never reads as stuck.
        /// </summary>
        public bool HasMoves;
        public Point Hint;
        public bool HolesDetected;
        private float detectionTime;
        /// <summary>
        /// Seconds since WorldVersion last changed; a hint needs more than Constants.HintDelayTime.
        /// </summary>
        private float constantWorldTime;
        private long worldVersion;

        private readonly GameContext context;
        private readonly GridModel grid;
        /// <summary>
        /// Read once, so a later change to the hints setting does not reach this instance.
        /// </summary>
        private readonly bool hintConfigEnabled;

        public MovementDetector(GameContext context)
        {
            this.context = context;
            grid = context.Grid;
            HasMoves = true;
            Hint = Point.Invalid;
            detectionTime = DetectionTime;
            worldVersion = grid.WorldVersion;
            hintConfigEnabled = Persistence.Database.Player.HintsOn;
        }

        public void Update(float deltaTime)
        {
            // Leftover time is dropped on reset. With 0.016 s frames the counter reaches -0.012 on
            // the seventh frame, so a scan runs every 0.112 s.
            detectionTime -= deltaTime;
            if (detectionTime <= 0f)
            {
                detectionTime = DetectionTime;
                DetectMoves();
            }

            if (worldVersion != grid.WorldVersion)
            {
                constantWorldTime = 0f;
                worldVersion = grid.WorldVersion;
            }
            else
            {
                constantWorldTime += deltaTime;
            }
        }

        private void DetectMoves()
        {
            HasMoves = true;
            HolesDetected = false;

            // The hint view is activated only when a hint first appears; while one persists it is
            // just moved.
            bool hintAnimationOn = Hint.IsValid;

            if (grid.IsReady)
            {
                HasMoves = CountMoves(true) > 0;
            }

            if (Hint.IsValid)
            {
                MainModel.Instance.Hint.localPosition = GridModel.WorldPos(Hint);
                if (!hintAnimationOn)
                {
                    MainModel.Instance.Hint.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Counts items that have at least one matching swap, not distinct swaps. A swap that makes
        /// a match for both of its items counts twice, and each magic item counts once. Hint is
        /// cleared and chosen again only when update is true.
        /// </summary>
        public int CountMoves(bool update)
        {
            int movesCount = 0;

            // allowHint turns false after the first hint is set, so the first qualifying cell in
            // scan order keeps it.
            bool allowHint = hintConfigEnabled &&
                             update &&
                             constantWorldTime > Constants.HintDelayTime &&
                             TutorialController.IsHintAllowed(context);

            int magicX = -1;
            int magicY = -1;

            if (update)
            {
                Hint = Point.Invalid;
            }

            for (int y = 0; y < Constants.GridHeight; y++)
            {
                for (int x = 0; x < Constants.GridWidth; x++)
                {
                    if (grid.IsHole(x, y)) continue;

                    ItemController item = grid[x, y];
                    // Once any non-hole cell is empty the flag stays set, and calls with update
                    // false raise it too.
                    HolesDetected |= item == null;

                    if (item == null || grid.IsMoveLocked(x, y)) continue;

                    int itemType = item.GroupId;
                    if (item.Effect == GameModel.EffectType.MagicColor)
                    {
                        if (magicX == -1 && magicY == -1)
                        {
                            magicX = x;
                            magicY = y;
                        }
                        movesCount++;
                    }
                    else if (CheckNeighbors(x - 1, y, x, y, itemType) ||
                         CheckNeighbors(x + 1, y, x, y, itemType))
                    {
                        movesCount++;
                        if (update && allowHint)
                        {
                            Hint = new Point(x, y);
                            allowHint = false;
                        }
                    }
                    else if (CheckNeighbors(x, y - 1, x, y, itemType) ||
                         CheckNeighbors(x, y + 1, x, y, itemType))
                    {
                        movesCount++;
                        if (update && allowHint)
                        {
                            Hint = new Point(x, y);
                            allowHint = false;
                        }
                    }
                }
            }

            // allowHint is still true here only when no ordinary move took the hint, so the first
            // magic item in scan order becomes the hint.
            if (update && allowHint && movesCount > 0 && magicX != -1 && magicY != -1)
            {
                Hint = new Point(magicX, magicY);
            }

            return movesCount;
        }

        /// <summary>
        /// Tests whether an item of groupId moved to (x, y) would make three in a row. On each axis
        /// it tries two cells on one side, one on each side, or two on the other side. Example:
        /// moving a group 3 item from (4,5) to (5,5) matches when (6,5) and (7,5) are both group 3.
        /// (4,5) reads as -1, so the moving item never matches itself.
        /// </summary>
        private bool CheckNeighbors(int x, int y, int originalX, int originalY, int groupId)
        {
            if (grid.IsMoveLocked(x, y)) return false;

            int leftMost = GetType(x - 2, y, originalX, originalY);
            int left = GetType(x - 1, y, originalX, originalY);
            int right = GetType(x + 1, y, originalX, originalY);
            int rightMost = GetType(x + 2, y, originalX, originalY);

            if (leftMost == groupId && left == groupId ||
                left == groupId && right == groupId ||
                right == groupId && rightMost == groupId)
            {
                return true;
            }

            int topMost = GetType(x, y - 2, originalX, originalY);
            int top = GetType(x, y - 1, originalX, originalY);
            int bot = GetType(x, y + 1, originalX, originalY);
            int botMost = GetType(x, y + 2, originalX, originalY);

            if (topMost == groupId && top == groupId ||
                top == groupId && bot == groupId ||
                bot == groupId && botMost == groupId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gives -1, the no-match value, for off-grid cells, the cell being left, empty cells and
        /// magic items.
        /// </summary>
        private int GetType(int x, int y, int originalX, int originalY)
        {
            if (x < 0 || x >= Constants.GridWidth || y < 0 || y >= Constants.GridHeight || x == originalX && y == originalY) return -1;

            ItemController item = grid[x, y];
            if (item == null) return -1;
            return item.Effect == GameModel.EffectType.MagicColor ? -1 : item.GroupId;
        }

        /// <summary>
        /// Zeroing the timer makes the next hint wait the full Constants.HintDelayTime.
        /// </summary>
        public void ResetHint()
        {
            Hint = Point.Invalid;
            constantWorldTime = 0f;
            
            MainModel.Instance.Hint.gameObject.SetActive(false);
        }
    }
}
