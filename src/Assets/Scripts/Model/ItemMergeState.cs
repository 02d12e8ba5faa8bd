/*
 * Moves an item onto another item's cell after MergeDelay, holding the grid busy, and then hands
 * it to ItemSimpleDestroyState. The destination is fixed when the state is built, so later moves
 * of the target are not followed.
 */
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemMergeState : ItemState
    {
        private readonly Vector3 destination;
        private float delay = Constants.MergeDelay;

        public ItemMergeState(ItemController item, ItemController target) : base(item, true)
        {
            destination = GridModel.WorldPos(target.X, target.Y);
        }

        public override void Update(float deltaTime)
        {
            delay -= deltaTime;
            if (delay > 0f)
            {
                return;
            }
            if (item.MoveTowards(destination, Constants.ItemMergeVelocity, deltaTime))
            {
                item.SetState(new ItemSimpleDestroyState(item, 0f, true, false, 0));
            }
        }
    }
}
