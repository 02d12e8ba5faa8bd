/*
 * Removes one item after an optional delay. When the delay runs out, it can clear the props under
 * the item and fire the item's bonus effect through ItemDestroySelectionState.SetOff. It then adds
 * score, plays the wipe particles and moves the item into ItemDiscardState. Both the match
 * controller and bonus blasts create this state, each with its own choice of flags.
 */
using Assets.Scripts.Runtime;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemSimpleDestroyState : ItemState
    {
        private readonly bool clearProps;
        private readonly bool setOffEffect;
        private readonly int score;
        private float delay;

        public ItemSimpleDestroyState(ItemController item, float delay, bool clearProps, bool setOffEffect, int score) : base(item, true)
        {
            this.delay = delay;
            this.clearProps = clearProps;
            this.setOffEffect = setOffEffect;
            this.score = score;
        }

        public override void Update(float deltaTime)
        {
            delay -= deltaTime;
            // The state keeps returning until the countdown passes zero, so a delay of 0 finishes
            // on the first update.
            if (delay > 0f)
            {
                return;
            }

            // One play-field position is computed and reused for the props' particles, the score
            // popup and the wipe effect.
            Vector3 position = MainModel.Instance.PlayField.transform.TransformPoint(GridModel.WorldPos(item.X, item.Y));
            if (clearProps)
            {
                ClearProps(item.Context, item.X, item.Y, position);
            }
            if (setOffEffect)
            {
                ItemDestroySelectionState.SetOff(item);
            }
            // The match controller passes 0 here because it adds score for the whole run itself.
            if (score > 0)
            {
                item.Context.AddScore(position, score);
            }
            MainModel.Instance.ItemWipePool.Play(position);
            // Switching state ends this one, so the steps above run only once.
            item.SetState(new ItemDiscardState(item));
        }

        private static void ClearProps(GameContext context, int x, int y, Vector3 position)
        {
            GridModel grid = context.Grid;
            int i = y * Constants.GridWidth + x;
            // Holes are part of the board shape, so they are left in place while other back props
            // are cleared.
            if (grid.BackProps[i] != null && grid.BackProps[i].PropType != PropType.Hole)
            {
                ClearProp(context, grid.BackProps[i], position);
            }
            if (grid.FrontProps[i] != null)
            {
                ClearProp(context, grid.FrontProps[i], position);
            }
            if (grid.DynamicProps[i] != null)
            {
                // Every dynamic prop gets the Spider particle pool, whatever its type.
                MainModel.Instance.MapPropPools[PropType.Spider].Play(position);
                grid.DynamicProps[i].Explode();
            }
        }

        private static void ClearProp(GameContext context, StaticPropController prop, Vector3 position)
        {
            MainModel.Instance.MapPropPools[prop.PropType].Play(position);
            Sounds.PlaySound(context.MapPropStyles[prop.PropType].SoundExplode);
            prop.Cleanup();
        }
    }
}
