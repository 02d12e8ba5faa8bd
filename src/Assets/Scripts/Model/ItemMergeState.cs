using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemMergeState : ItemState
    {
        private readonly ItemController target;
        private float delay = Constants.MergeDelay;

        public ItemMergeState(ItemController item, ItemController target) : base(item, true)
        {
            this.target = target;
        }

        public override void Update(float deltaTime)
        {
            delay -= deltaTime;
            if (delay > 0f)
            {
                return;
            }
            Vector3 destination = target.View.Transform.localPosition;
            Vector3 position = Vector3.MoveTowards(item.View.Transform.localPosition, destination, Constants.ItemMergeVelocity * deltaTime);
            item.SetPosition(position);
            if ((position - destination).magnitude < 1e-4f)
            {
                item.SetState(new ItemSimpleDestroyState(item, 0f, true, false, 0));
            }
        }
    }
}
