/*
 * Runs a player swap of two neighbouring items. BeginSwap checks the tutorial, the swap lock and
 * move locks, then writes both items into each other's cells. After that it gives each item an
 * ItemSwapState, and only the leader drives the animation for both. Once both have slid home, the
 * swap is accepted if it makes a line or involves a MagicColor item; otherwise the same states
 * swap the items back with back set. An accepted swap uses up a move, marks both items as Moved
 * for bonus placement, and starts any magic effect.
 */
using Assets.Scripts.Runtime;
using GameModel;

namespace Assets.Scripts.Model
{
    public class ItemSwapState : ItemState
    {
        private readonly ItemController other;
        /// <summary>
        /// Only the leader's Update does any work; the other item's state just holds it until the
        /// leader replaces it.
        /// </summary>
        private readonly bool leader;
        /// <summary>
        /// Set on the return trip after a swap that made no match, so arriving only returns both
        /// items to idle.
        /// </summary>
        private readonly bool back;

        private ItemSwapState(ItemController item, ItemController other, bool leader, bool back) : base(item, leader)
        {
            this.other = other;
            this.leader = leader;
            this.back = back;
        }

        public static void BeginSwap(ItemController first, ItemController second)
        {
            GameContext context = first.Context;
            GridModel grid = first.Grid;
            // A swap refused by the tutorial or by ItemSwapLocked returns before the selection is
            // even reset.
            if (!TutorialController.IsSwapAllowed(context, first.X, first.Y, second.X, second.Y) || grid.ItemSwapLocked)
            {
                return;
            }
            // The selection is cleared before the move-lock check, so a blocked swap still
            // deselects.
            context.ResetSelection(context.Selection.X, context.Selection.Y);
            if (grid.IsMoveLocked(first.X, first.Y) || grid.IsMoveLocked(second.X, second.Y))
            {
                // At a locked cell, a spider there plays its block reaction and nothing moves.
                Block(grid, first);
                Block(grid, second);
                return;
            }

            context.ResetHint();
            TutorialController.OnSwapBegin(context);
            Exchange(first, second, false);
        }

        private static void Block(GridModel grid, ItemController item)
        {
            DynamicPropController spider = grid.DynamicProps[item.Y * Constants.GridWidth + item.X];
            if (spider != null)
            {
                spider.Block();
            }
        }

        private static void Exchange(ItemController first, ItemController second, bool back)
        {
            // The old cell is saved first because the grid setter rewrites first.X and first.Y.
            int x = first.X;
            int y = first.Y;
            // The grid is updated at once, so both items' X and Y already name their destinations
            // and Slide moves them there.
            first.Grid[second.X, second.Y] = first;
            first.Grid[x, y] = second;
            first.SetState(new ItemSwapState(first, second, true, back));
            second.SetState(new ItemSwapState(second, first, false, back));
        }

        public override void Update(float deltaTime)
        {
            // The non-short-circuit | makes both items slide on every frame, and the code carries
            // on only when both report arrival.
            if (!leader || !Slide(item, deltaTime) | !Slide(other, deltaTime))
            {
                return;
            }

            GridModel grid = item.Grid;
            GameContext context = item.Context;
            if (back)
            {
                item.SetState(new ItemIdleState(item));
                other.SetState(new ItemIdleState(other));
            }
            else if (item.Effect == EffectType.MagicColor || other.Effect == EffectType.MagicColor ||
                     grid.CheckNeighbors(item.X, item.Y, item.GroupId, true) || grid.CheckNeighbors(other.X, other.Y, other.GroupId, true))
            {
                // The move is charged only for an accepted swap, not for one that is swapped back.
                context.Player.CurrentGame.SwapLimit--;
                grid.WorldVersion++;
                context.SetMatchActionsProgress();
                // Moved makes FindRuns place any new bonus at the swapped item's position.
                item.Moved = other.Moved = true;
                item.SetState(new ItemIdleState(item));
                other.SetState(new ItemIdleState(other));
                // This runs after the idle states, so a magic item's destroy-selection state
                // replaces its idle state. Its target group is the other item's group.
                SetOffMagic(item, other);
                SetOffMagic(other, item);
                TutorialController.OnSwapEnd(context);
            }
            else
            {
                // Not a match, so the items return with back set and no move is charged.
                Exchange(item, other, true);
            }
        }

        private static void SetOffMagic(ItemController magic, ItemController other)
        {
            if (magic.Effect == EffectType.MagicColor)
            {
                magic.SetState(new ItemDestroySelectionState(magic, other.GroupId));
            }
        }

        private static bool Slide(ItemController item, float deltaTime)
        {
            return item.MoveTowards(GridModel.WorldPos(item.X, item.Y), Constants.ItemMoveVelocity, deltaTime);
        }
    }
}
