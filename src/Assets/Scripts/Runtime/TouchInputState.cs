/*
 * Handles one touch from press to swipe or release. The press point becomes a world point and a
 * grid cell, and an interactable cell is selected with the marker shown on it. A drag of at least
 * half an item size on either axis picks the neighbouring cell along the larger axis and starts a
 * swap if both cells allow it. It then switches to ResetInputState; lifting the touch first
 * switches to IdleInputState instead.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class TouchInputState : InputState
    {
        private readonly GameContext context;
        private readonly Vector3 start;
        private readonly Point cell;

        public TouchInputState(InputController controller, GameContext context, Vector2 pos) : base(controller)
        {
            this.context = context;
            start = MainModel.Instance.MainCamera.ScreenToWorldPoint(pos);
            cell = GridModel.GridPos(start);
        }

        public override void PostInitialize()
        {
            if (!context.Grid.CanInteract(cell.X, cell.Y))
            {
                return;
            }
            context.SetSelection(cell);
            MainModel.Instance.Selection.transform.localPosition = GridModel.WorldPos(cell);
            MainModel.Instance.Selection.gameObject.SetActive(true);
        }

        public override void OnTouchMove(Vector2 pos)
        {
            Vector3 delta = MainModel.Instance.MainCamera.ScreenToWorldPoint(pos) - start;
            if (!cell.IsValid || Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y)) < Constants.ItemSize / 2f)
            {
                return;
            }
            // Example: delta (0.3, -0.5) has the larger magnitude on y and a negative y, so the
            // target is (X, Y-1). Equal magnitudes choose the vertical axis.
            Point target = Mathf.Abs(delta.x) > Mathf.Abs(delta.y)
                ? new Point(cell.X + (delta.x > 0f ? 1 : -1), cell.Y)
                : new Point(cell.X, cell.Y + (delta.y > 0f ? 1 : -1));
            if (context.Grid.CanInteract(cell.X, cell.Y) && context.Grid.CanInteract(target.X, target.Y))
            {
                ItemSwapState.BeginSwap(context.Grid[cell], context.Grid[target]);
            }
            controller.SetInputState(new ResetInputState(controller, context));
        }

        public override void OnTouchUp(Vector2 pos)
        {
            controller.SetInputState(new IdleInputState(controller, context));
        }
    }
}
