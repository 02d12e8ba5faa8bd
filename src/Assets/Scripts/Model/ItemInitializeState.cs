/*
 * Fades an item in at its own cell after a delay that grows with its row, and holds the grid busy
 * until the item turns idle. Example: for Y = 3 the wait is ItemFirstRespawnDelay plus three times
 * ItemFirstRespawnDelayByRow. Alpha then climbs from 0 to 1 over one more
 * ItemFirstRespawnDelayByRow.
 */
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemInitializeState : ItemState
    {
        private float delay;
        private float time;

        public ItemInitializeState(ItemController item) : base(item, true)
        {
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            item.TakeView(GridModel.WorldPos(item.X, item.Y));
            item.SetAlpha(0f);
            delay = Constants.ItemFirstRespawnDelay + item.Y * Constants.ItemFirstRespawnDelayByRow;
        }

        public override void Update(float deltaTime)
        {
            delay -= deltaTime;
            if (delay > 0f)
            {
                return;
            }
            time += deltaTime;
            item.SetAlpha(time / Constants.ItemFirstRespawnDelayByRow);
            if (time >= Constants.ItemFirstRespawnDelayByRow)
            {
                item.SetState(new ItemIdleState(item));
            }
        }
    }
}
