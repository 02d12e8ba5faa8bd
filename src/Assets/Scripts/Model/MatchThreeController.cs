using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class MatchThreeController
    {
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
            if (!grid.IsReady)
            {
                return;
            }
            if (DestroyMatches() | FillGaps())
            {
                ActionsInProgress = true;
                return;
            }
            ActionsInProgress = false;
        }

        private bool DestroyMatches()
        {
            bool[] destroyed = new bool[64];
            bool any = false;
            for (int line = 0; line < 8; line++)
            {
                any |= DestroyRuns(line, true, destroyed) | DestroyRuns(line, false, destroyed);
            }
            return any;
        }

        private bool DestroyRuns(int line, bool horizontal, bool[] destroyed)
        {
            bool any = false;
            int start = 0;
            for (int i = 1; i <= 8; i++)
            {
                int kind = Kind(line, start, horizontal);
                if (i < 8 && kind != -1 && Kind(line, i, horizontal) == kind)
                {
                    continue;
                }
                if (kind != -1 && i - start >= 3)
                {
                    DestroyRun(line, start, i - start, horizontal, destroyed);
                    any = true;
                }
                start = i;
            }
            return any;
        }

        private int Kind(int line, int position, bool horizontal)
        {
            return horizontal ? grid.Kind(position, line) : grid.Kind(line, position);
        }

        private void DestroyRun(int line, int start, int count, bool horizontal, bool[] destroyed)
        {
            DestroyResult result = new DestroyResult();
            for (int position = start; position < start + count; position++)
            {
                ItemController item = horizontal ? grid[position, line] : grid[line, position];
                result += new DestroyResult(1, GridModel.WorldPos(item.X, item.Y));
                if (!destroyed[item.Y * 8 + item.X])
                {
                    destroyed[item.Y * 8 + item.X] = true;
                    item.SetState(new ItemSimpleDestroyState(item, Constants.DestroyDelay, true, true, 0));
                }
            }
            context.AddScore(result.AveragePosition, result.Count);
        }

        private bool FillGaps()
        {
            bool any = false;
            for (int x = 0; x < 8; x++)
            {
                List<int> column = new List<int>();
                for (int y = 0; y < 8; y++)
                {
                    if (!grid.IsHole(x, y) && !(grid.IsMoveLocked(x, y) && grid[x, y] != null))
                    {
                        column.Add(y);
                    }
                }

                int read = 0;
                int spawnRow = 8;
                for (int write = 0; write < column.Count; write++)
                {
                    read = Mathf.Max(read, write);
                    while (read < column.Count && grid[x, column[read]] == null)
                    {
                        read++;
                    }
                    if (read == write)
                    {
                        read++;
                        continue;
                    }
                    any = true;
                    ItemController item = read < column.Count ? grid[x, column[read]] : context.CreateRandomItem(x, column[write]);
                    if (read < column.Count)
                    {
                        grid[x, column[read++]] = null;
                        grid[x, column[write]] = item;
                    }
                    item.SetState(new ItemFallState(item, spawnRow++));
                }
            }
            return any;
        }
    }
}
