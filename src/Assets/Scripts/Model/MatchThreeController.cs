/*
 * Resolves the board each frame once the grid reports no pending actions. DestroyMatches finds
 * every run of three or more in rows and columns. It first merges L and T shapes of five into 3x3
 * bonuses, then turns long runs into line or colour bonuses, and destroys the rest while adding
 * score per run. FillGaps then drops items down each column past holes and locked cells, and
 * spawns new ones at the top. A shared taken array keeps a cell from being merged or destroyed
 * twice in one pass. ActionsInProgress reports whether either step changed anything.
 */
using System.Collections.Generic;
using Assets.Scripts.Runtime;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class MatchThreeController
    {
        /// <summary>
        /// True while the last update destroyed or moved anything; false once the board is settled.
        /// </summary>
        public bool ActionsInProgress;

        private readonly GridModel grid;
        private readonly GameContext context;

        public MatchThreeController(GridModel grid, GameContext context)
        {
            this.grid = grid;
            this.context = context;
        }

        public void Update(float deltaTime)
        {
            // The board is not touched until every started action has called Ready.
            if (!grid.IsReady)
            {
                return;
            }
            // The non-short-circuit | makes gaps fill on the same frame that matches are
            // destroyed.
            if (DestroyMatches() | FillGaps())
            {
                ActionsInProgress = true;
                return;
            }
            ActionsInProgress = false;
        }

        private bool DestroyMatches()
        {
            List<Run> runs = new List<Run>();
            for (int line = 0; line < Constants.GridWidth; line++)
            {
                // true scans the row at y = line and false scans the column at x = line.
                FindRuns(line, true, runs);
                FindRuns(line, false, runs);
            }
            if (runs.Count == 0)
            {
                return false;
            }

            // Marks cells already merged into a bonus or already destroyed in this pass, so
            // crossing runs do not handle a cell twice.
            bool[] taken = new bool[64];
            // L and T shapes are merged before straight runs, so their cells are taken and a run
            // through them gets no line bonus.
            MergePatterns(Pattern.AllL, taken);
            MergePatterns(Pattern.AllT, taken);
            foreach (Run run in runs)
            {
                List<int> cells = new List<int>();
                bool free = true;
                for (int position = run.Result.MinIndex; position <= run.Result.MaxIndex; position++)
                {
                    int cell = run.Horizontal ? run.Line * Constants.GridWidth + position : position * Constants.GridWidth + run.Line;
                    cells.Add(cell);
                    // A run counts as free only if none of its cells has been taken yet.
                    free &= !taken[cell];
                }
                if (run.Result.ComboLevel >= Constants.LineCombo && free)
                {
                    // A run of five or more becomes a colour bonus when the tutorial allows it;
                    // otherwise it gets a line bonus in the run's own direction.
                    EffectType effect = run.Result.ComboLevel >= 5 && TutorialController.IsMagicAllowed(context) ? EffectType.MagicColor
                        : run.Horizontal ? EffectType.BonusHorizontal : EffectType.BonusVertical;
                    // GenerateSwapIndex gives a position on the line, and subtracting MinIndex
                    // turns it into a list index: a run over 2..5 with index 4 picks cells[2].
                    Merge(cells, cells[run.Result.GenerateSwapIndex() - run.Result.MinIndex], effect, taken);
                }

                DestroyResult result = new DestroyResult();
                foreach (int cell in cells)
                {
                    // Every cell counts towards the score, including cells already taken, so the
                    // popup sits at the average of all run cells.
                    result += new DestroyResult(1, GridModel.WorldPos(cell % Constants.GridWidth, cell / Constants.GridWidth));
                    if (!taken[cell])
                    {
                        taken[cell] = true;
                        // The bonus target was marked taken by Merge, so it survives while the
                        // rest are destroyed with props cleared and effects set off.
                        grid.Items[cell].SetState(new ItemSimpleDestroyState(grid.Items[cell], Constants.DestroyDelay, true, true, 0));
                    }
                }
                context.AddScore(result.AveragePosition, result.Count);
            }

            // Moved flags are cleared after every destroying pass, so they only steer bonuses for
            // the swap that caused the match.
            foreach (ItemController item in grid.Items)
            {
                if (item != null)
                {
                    item.Moved = false;
                }
            }
            return true;
        }

        private void FindRuns(int line, bool horizontal, List<Run> runs)
        {
            // start marks the first cell of the current run. The loop goes one past the last index
            // so the final run is also closed.
            int start = 0;
            for (int i = 1; i <= Constants.GridWidth; i++)
            {
                int kind = Kind(line, start, horizontal);
                // The run goes on while the next cell has the same valid kind; for A A A B, it
                // breaks at i = 3 with the run 0..2.
                if (i < Constants.GridWidth && kind != -1 && Kind(line, i, horizontal) == kind)
                {
                    continue;
                }
                if (kind != -1 && i - start >= 3)
                {
                    CountResult result = new CountResult(i - start) { MinIndex = start, MaxIndex = i - 1 };
                    for (int position = start; position < i; position++)
                    {
                        ItemController item = horizontal ? grid[position, line] : grid[line, position];
                        result.HasSpecial |= item.Effect != EffectType.None;
                        // If several items in the run moved, the last one wins; if none did,
                        // SwapIndex keeps its earlier value.
                        result.SwapIndex = item.Moved ? position : result.SwapIndex;
                    }
                    runs.Add(new Run { Result = result, Line = line, Horizontal = horizontal });
                }
                start = i;
            }
        }

        private int Kind(int line, int position, bool horizontal)
        {
            return horizontal ? grid.Kind(position, line) : grid.Kind(line, position);
        }

        /// <summary>
        /// Each pattern is a flat list of (dx, dy) pairs measured from an anchor cell. The shape is
        /// accepted only if all five cells share the anchor's kind, are untaken and have no effect.
        /// </summary>
        private void MergePatterns(int[][] patterns, bool[] taken)
        {
            foreach (int[] pattern in patterns)
            {
                for (int i = 0; i < 64; i++)
                {
                    int kind = grid.Kind(i % Constants.GridWidth, i / Constants.GridWidth);
                    List<int> cells = new List<int>();
                    for (int j = 0; j < pattern.Length; j += 2)
                    {
                        int x = i % Constants.GridWidth + pattern[j];
                        int y = i / Constants.GridWidth + pattern[j + 1];
                        // Kind is checked before the indexer, so an off-grid offset returns -1 and
                        // breaks the loop before grid[x, y] is read.
                        if (kind == -1 || grid.Kind(x, y) != kind || taken[y * Constants.GridWidth + x] || grid[x, y].Effect != EffectType.None)
                        {
                            break;
                        }
                        cells.Add(y * Constants.GridWidth + x);
                    }
                    // The loop breaks on the first failing cell, so a count of five means the
                    // whole shape matched.
                    if (cells.Count == 5)
                    {
                        Merge(cells, cells[Junction(pattern)], EffectType.NearbyBonus3X3, taken);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the pair of offsets that shares its row with two other cells and its column with
        /// two others. For the L (0,0), (1,0), (2,0), (0,1), (0,2), that is (0,0), pair 0. If no
        /// cell qualifies, the result is 0.
        /// </summary>
        private static int Junction(int[] pattern)
        {
            for (int i = 0; i < pattern.Length; i += 2)
            {
                int row = 0;
                int column = 0;
                for (int j = 0; j < pattern.Length; j += 2)
                {
                    row += pattern[j + 1] == pattern[i + 1] ? 1 : 0;
                    column += pattern[j] == pattern[i] ? 1 : 0;
                }
                if (row == 3 && column == 3)
                {
                    return i / 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// All cells are taken; every cell except the target merges into it, and the target stays
        /// on the board carrying the new effect.
        /// </summary>
        private void Merge(List<int> cells, int target, EffectType effect, bool[] taken)
        {
            ItemController bonus = grid.Items[target];
            foreach (int cell in cells)
            {
                taken[cell] = true;
                if (cell != target)
                {
                    grid.Items[cell].SetState(new ItemMergeState(grid.Items[cell], bonus));
                }
            }
            bonus.Effect = effect;
        }

        private bool FillGaps()
        {
            bool any = false;
            for (int x = 0; x < Constants.GridWidth; x++)
            {
                // Collects the rows items can fall through, bottom to top. Holes are skipped, and
                // so are locked cells that hold an item, which keep their items in place.
                List<int> column = new List<int>();
                for (int y = 0; y < Constants.GridHeight; y++)
                {
                    if (!grid.IsHole(x, y) && !(grid.IsMoveLocked(x, y) && grid[x, y] != null))
                    {
                        column.Add(y);
                    }
                }

                int read = 0;
                int spawnRow = Constants.GridHeight;
                for (int write = 0; write < column.Count; write++)
                {
                    // read stays at or ahead of write. It searches upward for the next item to
                    // pull down into the free row at write.
                    read = Mathf.Max(read, write);
                    while (read < column.Count && grid[x, column[read]] == null)
                    {
                        read++;
                    }
                    // The row is already filled by its own item, so it stays put and the search
                    // restarts above it.
                    if (read == write)
                    {
                        read++;
                        continue;
                    }
                    any = true;
                    // When no item is left above, a new random item is created directly in the
                    // target row.
                    bool created = read == column.Count;
                    ItemController item = created ? context.CreateRandomItem(x, column[write]) : grid[x, column[read]];
                    if (!created)
                    {
                        // The post-increment empties the source row and moves read past it in one
                        // step.
                        grid[x, column[read++]] = null;
                        grid[x, column[write]] = item;
                    }
                    // Each created item takes the next spawnRow value (GridHeight, GridHeight + 1,
                    // ...), while moved items pass the current value unchanged. For example, with
                    // rows 0..3 holding empty, A, empty, B, A drops to 0, B drops to 1, and rows 2
                    // and 3 are created with GridHeight and GridHeight + 1.
                    item.SetState(new ItemFallState(item, created ? spawnRow++ : spawnRow));
                }
            }
            return any;
        }

        /// <summary>
        /// One run found by FindRuns: its span and flags, the row or column index, and its
        /// direction.
        /// </summary>
        private class Run
        {
            public CountResult Result;
            public int Line;
            public bool Horizontal;
        }
    }
}
