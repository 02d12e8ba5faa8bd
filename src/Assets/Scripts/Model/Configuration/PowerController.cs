/*
 * Runs a paid board power as a two-state machine. InactiveState waits for Activate, checks the
 * player's coins or a tutorial exemption, and switches to ApplyState. ApplyState's constructor
 * marks the grid busy and charges the cost. It then fires three effects of the configured type 0.2
 * s apart, at random non-repeating columns, rows or cells. After that it returns to InactiveState
 * and marks the grid ready. The owner must call Update each frame for the effects to happen.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;

namespace Assets.Scripts.Model
{
    public class PowerController
    {
        private readonly GameContext context;
        private readonly GameModel.EffectType effectType;
        private readonly int cost;

        private State state;

        public PowerController(GameContext context, GameModel.EffectType effectType, int cost)
        {
            this.context = context;
            this.effectType = effectType;
            this.cost = cost;
            state = new InactiveState(this);
        }

        public void Update(float deltaTime)
        {
            if (state != null)
            {
                state.Update(deltaTime);
            }
        }

        public void Activate()
        {
            if (state != null)
            {
                state.Activate();
            }
        }

        #region State

        private abstract class State
        {
            protected readonly PowerController controller;

            protected State(PowerController controller)
            {
                this.controller = controller;
            }

            public virtual void Update(float deltaTime)
            {
            }

            public virtual void Activate()
            {
            }
        }

        private class InactiveState : State
        {
            public InactiveState(PowerController controller) : base(controller)
            {
            }

            /// <summary>
            /// Activation is refused only when coins fall short and the tutorial does not make this
            /// power free. The free check runs again in ApplyState's constructor, before
            /// OnPowerActivated, so the charge is decided before the tutorial is notified.
            /// </summary>
            public override void Activate()
            {
                if (controller.context.Player.Coins < controller.cost &&
                    !Runtime.TutorialController.IsPowerFree(controller.context, controller.effectType))
                {
                    return;
                }

                controller.state = new ApplyState(controller);
                Runtime.TutorialController.OnPowerActivated(controller.context, controller.effectType);
            }
        }

        private class ApplyState : State
        {
            /// <summary>
            /// Static, so it is shared by every ApplyState. Each constructor clears it, which keeps
            /// the three effects of one activation on distinct points.
            /// </summary>
            private static readonly HashSet<Point> UsedPoints = new HashSet<Point>();

            private int effectCount;
            private float effectTime;

            public ApplyState(PowerController controller) : base(controller)
            {
                UsedPoints.Clear();
                controller.context.Grid.Busy();

                if (!Runtime.TutorialController.IsPowerFree(controller.context, controller.effectType))
                {
                    controller.context.Player.Coins -= controller.cost;
                }
            }

            public override void Update(float deltaTime)
            {
                effectTime += deltaTime;
                // The test is strictly greater than 0.2. Example: one 0.5 s frame fires two
                // effects and leaves 0.1 s. A 0.9 s frame loops four times, but IssueEffect
                // ignores calls past the third.
                while (effectTime > 0.2f)
                {
                    IssueEffect();
                    effectTime -= 0.2f;
                }

                // The switch back happens in the same call as the third effect, so the grid is
                // released right after it.
                if (effectCount < 3) return;

                controller.state = new InactiveState(controller);
                controller.context.Grid.Ready();
            }

            private void IssueEffect()
            {
                // An effect type outside the three handled below still uses up a count, so such a
                // power does nothing and ends after three ticks.
                if (effectCount >= 3) return;
                effectCount++;

                switch (controller.effectType)
                {
                    case GameModel.EffectType.BonusVertical:
                        IssueVerticalEffect();
                        break;

                    case GameModel.EffectType.NearbyBonus3X3:
                        IssueNineCellsEffect();
                        break;

                    case GameModel.EffectType.BonusHorizontal:
                        IssueHorizontalEffect();
                        break;
                }
            }

            private void IssueNineCellsEffect()
            {
                // Retries until it draws a point not used in this activation, so the grid needs at
                // least three distinct choices or the loop never ends.
                var point = new Point(Rnd.Index(Constants.GridWidth), Rnd.Index(Constants.GridHeight));
                while (UsedPoints.Contains(point))
                {
                    point = new Point(Rnd.Index(Constants.GridWidth), Rnd.Index(Constants.GridHeight));
                }

                UsedPoints.Add(point);
                ItemDestroySelectionState.NineCellsMagicEffect(controller.context, point.X, point.Y, false, true);
            }

            private void IssueVerticalEffect()
            {
                // Only the column varies, with y fixed at 0, so UsedPoints keeps the columns
                // distinct; IssueHorizontalEffect does the same for rows.
                var point = new Point(Rnd.Index(Constants.GridWidth), 0);
                while (UsedPoints.Contains(point))
                {
                    point = new Point(Rnd.Index(Constants.GridWidth), 0);
                }

                UsedPoints.Add(point);
                ItemDestroySelectionState.VerticalMagicEffect(controller.context, point.X, false, true);
            }

            private void IssueHorizontalEffect()
            {
                var point = new Point(0, Rnd.Index(Constants.GridHeight));
                while (UsedPoints.Contains(point))
                {
                    point = new Point(0, Rnd.Index(Constants.GridHeight));
                }

                UsedPoints.Add(point);
                ItemDestroySelectionState.HorizontalMagicEffect(controller.context, point.Y, false, true);
            }
        }

        #endregion
    }
}
