/*
 * Controls one fixed board decoration at a grid cell. The constructor takes a pooled
 * StaticPropView and starts RespawnState. RespawnState styles the front and back sprites from
 * Context.MapPropStyles, places the view and adds the controller to the grid's UpdateList. Update
 * then fades the sprites in over Constants.PropRespawnTime, after which the controller leaves the
 * list and idles. Cleanup undoes this: it returns the view to the pool, clears the grid's front
 * and back slots that still point to it, and leaves the update list.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class StaticPropController : IUpdateItem
    {
        public readonly GameModel.PropType PropType;
        public readonly GameContext Context;
        public StaticPropView View;
        public readonly int X;
        public readonly int Y;

        private bool hasBackground;
        private bool hasForeground;
        /// <summary>
        /// Set while this controller sits in the grid's UpdateList. Both places that remove it also
        /// null it, so the node is not removed twice.
        /// </summary>
        private LinkedListNode<IUpdateItem> node;
        private State state;

        public StaticPropController(int x, int y, GameModel.PropType propType, GameContext context)
        {
            X = x;
            Y = y;
            PropType = propType;
            Context = context;

            View = Runtime.MainModel.Instance.StaticPropPool.Pop();
            state = new RespawnState(this);
        }

        public void Update(float deltaTime)
        {
            if (state != null)
            {
                state.Update(deltaTime);
            }
        }

        public void Cleanup()
        {
            if (View != null)
            {
                View.GameObject.SetActive(false);
                Runtime.MainModel.Instance.StaticPropPool.Push(View);
                View = null;
            }

            // Cells are stored row by row: with a grid width of 8, X 2 and Y 3 map to slot 26. The
            // reference check leaves a slot alone if another prop has taken it.
            if (ReferenceEquals(Context.Grid.BackProps[Y*Constants.GridWidth + X], this))
            {
                Context.Grid.BackProps[Y*Constants.GridWidth + X] = null;
            }

            if (ReferenceEquals(Context.Grid.FrontProps[Y*Constants.GridWidth + X], this))
            {
                Context.Grid.FrontProps[Y*Constants.GridWidth + X] = null;
            }

            if (node != null)
            {
                Context.Grid.UpdateList.Remove(node);
                node = null;
            }

            // With no state, later Update calls do nothing.
            state = null;
        }

        #region State

        private abstract class State
        {
            protected readonly StaticPropController controller;

            public abstract void Update(float deltaTime);

            protected State(StaticPropController controller)
            {
                this.controller = controller;
            }
        }

        private class RespawnState : State
        {
            private readonly Color startColor;
            private readonly Color targetColor;

            private float respawnTime = Constants.PropRespawnTime;

            public RespawnState(StaticPropController controller) : base(controller)
            {
                GameStyleItem style = controller.Context.MapPropStyles[controller.PropType];

                startColor = style.Color;
                // Same colour at zero alpha, so the fade starts fully transparent.
                startColor.a = 0f;
                targetColor = style.Color;

                // Each child sprite is shown only when the style names a sprite. The view is
                // pooled, so both children are set active or inactive every time, which clears
                // whatever the last owner left.
                controller.hasForeground = style.Sprite != null && style.Sprite.Length > 0;
                controller.View.FrontSprite.gameObject.SetActive(controller.hasForeground);
                if (controller.hasForeground)
                {
                    controller.View.FrontSprite.SetSprite(style.Sprite);
                    controller.View.FrontSprite.scale = new Vector3(style.Scale, style.Scale, style.Scale);
                    controller.View.FrontSprite.color = startColor;
                }

                controller.hasBackground = style.Background != null && style.Background.Length > 0;
                controller.View.BackSprite.gameObject.SetActive(controller.hasBackground);
                if (controller.hasBackground)
                {
                    controller.View.BackSprite.SetSprite(style.Background);
                    controller.View.BackSprite.scale = new Vector3(style.Scale, style.Scale, style.Scale);
                    controller.View.BackSprite.color = startColor;
                }

                controller.View.GameObject.SetActive(true);
                controller.View.Transform.localPosition = GridModel.WorldPos(controller.X, controller.Y) +
                                                          ItemController.PropPosition(controller.PropType);

                controller.node = controller.Context.Grid.UpdateList.AddLast(controller);
            }

            public override void Update(float deltaTime)
            {
                respawnTime -= deltaTime;

                if (controller.hasForeground)
                {
                    // respawnTime / PropRespawnTime falls from 1 to 0, so the front sprite goes
                    // from transparent to the style colour; halfway through, its alpha is half the
                    // style's. Color.Lerp clamps the factor, so values below zero give the target
                    // colour.
                    controller.View.FrontSprite.color = Color.Lerp(targetColor, startColor, respawnTime/Constants.PropRespawnTime);
                }

                if (controller.hasBackground)
                {
                    // The back sprite fades toward white, not toward the style colour.
                    controller.View.BackSprite.color = Color.Lerp(Color.white, startColor, respawnTime/Constants.PropRespawnTime);
                }

                if (respawnTime > 0f) return;

                if (controller.hasForeground)
                {
                    controller.View.FrontSprite.color = targetColor;
                }
                if (controller.hasBackground)
                {
                    controller.View.BackSprite.color = Color.white;
                }

                // Once faded in, the prop needs no per-frame work, so it leaves the update list,
                // and IdleState does nothing.
                if (controller.node != null)
                {
                    controller.Context.Grid.UpdateList.Remove(controller.node);
                    controller.node = null;
                }

                controller.state = new IdleState(controller);
            }
        }

        private class IdleState : State
        {
            public IdleState(StaticPropController controller) : base(controller)
            {
            }

            public override void Update(float deltaTime)
            {
            }
        }

        #endregion
    }
}
