/*
 * Handles a touch while no gesture is in progress. If a cell is selected, a touch on an edge
 * neighbour swaps the two items when both cells allow interaction. Any other touch, or any touch
 * with no selection, starts a TouchInputState at that screen position.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class IdleInputState : InputState
    {
        private readonly GameContext context;

        public IdleInputState(InputController controller, GameContext context) : base(controller)
        {
            this.context = context;
        }

        public override void OnTouchDown(Vector2 pos)
        {
            Point selection = context.Selection;

            if (!selection.IsValid)
            {
                controller.SetInputState(new TouchInputState(controller, context, pos));
            }
            else
            {
                Vector2 worldPos = MainModel.Instance.MainCamera.ScreenToWorldPoint(pos);
                Point newSelection = GridModel.GridPos(worldPos);

                // Because && stops at the first false test, CanInteract runs only for adjacent
                // touches.
                if (IsSelectionNearby(newSelection.X, newSelection.Y) &&
                    context.Grid.CanInteract(newSelection.X, newSelection.Y) &&
                    context.Grid.CanInteract(selection.X, selection.Y))
                {
                    ItemSwapState.BeginSwap(context.Grid[context.Selection], context.Grid[newSelection]);
                }
                else
                {
                    controller.SetInputState(new TouchInputState(controller, context, pos));
                }
            }
        }

        /// <summary>
        /// True only for the four cells that share an edge with the selection. For (3,4) these are
        /// (4,4), (2,4), (3,5) and (3,3); diagonal cells and the selected cell itself give false.
        /// </summary>
        private bool IsSelectionNearby(int x, int y)
        {
            Point selection = context.Selection;
            if (!selection.IsValid) return false;
            return x == selection.X + 1 && y == selection.Y ||
                   x == selection.X - 1 && y == selection.Y ||
                   y == selection.Y + 1 && x == selection.X ||
                   y == selection.Y - 1 && x == selection.X;
        }
    }
}
