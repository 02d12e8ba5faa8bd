/*
 * Model of one grid item: it owns the item's current ItemState and drives it from Update, and it
 * borrows pooled ItemView objects from MainModel for its sprite and, once it has an effect, for a
 * second sprite offset 0.1 toward negative z. TakeView must run before SetPosition, MoveTowards or
 * SetAlpha, because those use View without a null check. Leave takes the item off the grid and
 * appends it to the grid's UpdateList. Cleanup undoes that through the stored node and returns
 * both views to their pools. Setting Effect refreshes the effect sprite at once when a view
 * exists; otherwise the next TakeView shows it.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Runtime;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemController : IUpdateItem
    {
        public readonly GridModel Grid;
        public readonly GameContext Context;
        public int GroupId;
        public int X;
        public int Y;
        public ItemView View;
        public bool Moved;

        /// <summary>
        /// Pooled view for the effect overlay. It is taken the first time a non-None effect is
        /// shown and kept until ReleaseView, even if Effect later returns to None.
        /// </summary>
        private ItemView effectView;
        private EffectType effect;
        private ItemState state;
        /// <summary>
        /// Node returned by Leave, kept so Cleanup can remove this item from Grid.UpdateList
        /// without searching it.
        /// </summary>
        private LinkedListNode<IUpdateItem> node;

        public ItemController(int groupId, GridModel grid, GameContext context)
        {
            GroupId = groupId;
            Grid = grid;
            Context = context;
        }

        public EffectType Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                // Without a view the new effect is only stored; TakeView shows it later.
                if (View != null)
                {
                    ShowEffect();
                }
            }
        }

        public bool IsIdle
        {
            get { return state is ItemIdleState; }
        }

        public void SetState(ItemState newState)
        {
            GenericState.SwitchState(ref state, newState);
        }

        public void Update(float deltaTime, float time)
        {
            // The state is null before the first SetState and after Cleanup, and Update does
            // nothing then.
            if (state != null)
            {
                state.Update(deltaTime);
            }
        }

        public void Update(float deltaTime)
        {
            Update(deltaTime, Time.time);
        }

        public void Leave()
        {
            // The cell may already hold another item, so it is cleared only while it still points
            // at this one.
            if (ReferenceEquals(Grid[X, Y], this))
            {
                Grid[X, Y] = null;
            }
            Context.ResetSelection(X, Y);
            Grid.WorldVersion++;
            node = Grid.UpdateList.AddLast(this);
        }

        public void Cleanup()
        {
            ReleaseView();
            if (node != null)
            {
                Grid.UpdateList.Remove(node);
                node = null;
            }
            state = null;
        }

        public void TakeView(Vector3 position)
        {
            View = MainModel.Instance.ItemPool.Pop();
            // The sprite is looked up by GroupId in Context.MapItemStyles.
            View.Sprite.SetSprite(Context.MapItemStyles[GroupId].Sprite);
            View.GameObject.SetActive(true);
            ShowEffect();
            // ShowEffect aligns the effect to the pooled view's old position; this call then moves
            // both views to the requested spot.
            SetPosition(position);
            // Sets full opacity and replaces any tint the pooled views kept from earlier use.
            SetAlpha(1f);
        }

        public void SetPosition(Vector3 position)
        {
            View.Transform.localPosition = position;
            if (effectView != null)
            {
                effectView.Transform.localPosition = position + new Vector3(0f, 0f, -0.1f);
            }
        }

        public bool MoveTowards(Vector3 target, float velocity, float deltaTime)
        {
            // Moves at most velocity*deltaTime per call. For example, velocity 10 and deltaTime
            // 0.02 give a step of 0.2 units. Once the target is within that step, MoveTowards
            // lands exactly on it and true is returned.
            Vector3 position = Vector3.MoveTowards(View.Transform.localPosition, target, velocity * deltaTime);
            SetPosition(position);
            return (position - target).magnitude < 1e-4f;
        }

        public void SetAlpha(float alpha)
        {
            // The color is reset to white with the given alpha, and the effect copies it so both
            // fade together.
            View.Sprite.color = new Color(1f, 1f, 1f, alpha);
            if (effectView != null)
            {
                effectView.Sprite.color = View.Sprite.color;
            }
        }

        private void ShowEffect()
        {
            // An effect view is taken only for a non-None effect and is reused on later calls.
            if (effect != EffectType.None && effectView == null)
            {
                effectView = MainModel.Instance.EffectPool.Pop();
                effectView.GameObject.SetActive(true);
            }
            if (effectView == null)
            {
                return;
            }
            effectView.Sprite.SetSprite(Context.MapEffectStyles[effect].Sprite);
            // Re-aligns the effect view to the item view's current position plus its depth offset.
            SetPosition(View.Transform.localPosition);
        }

        public void ReleaseView()
        {
            // Each view is deactivated and pushed back once, and its field is nulled, so a second
            // call does nothing.
            if (View != null)
            {
                Release(View, MainModel.Instance.ItemPool);
                View = null;
            }
            if (effectView != null)
            {
                Release(effectView, MainModel.Instance.EffectPool);
                effectView = null;
            }
        }

        private static void Release(ItemView view, ArrayStack<ItemView> pool)
        {
            view.GameObject.SetActive(false);
            pool.Push(view);
        }

        public static Vector3 PropPosition(PropType propType)
        {
            // Props with Block or Hole get z 0.2 and all others -0.2. For example, Block|Spider
            // gives 0.2 and Lock|Stone gives -0.2.
            return new Vector3(0f, 0f, (propType & (PropType.Block | PropType.Hole)) != 0 ? 0.2f : -0.2f);
        }
    }
}
