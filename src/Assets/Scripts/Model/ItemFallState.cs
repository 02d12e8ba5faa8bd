using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemFallState : ItemState
    {
        private readonly int spawnRow;

        public ItemFallState(ItemController item, int spawnRow) : base(item, true)
        {
            this.spawnRow = spawnRow;
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            if (item.View == null)
            {
                item.TakeView(GridModel.WorldPos(item.X, spawnRow));
            }
        }

        public override void Update(float deltaTime)
        {
            Vector3 target = GridModel.WorldPos(item.X, item.Y);
            Vector3 position = Vector3.MoveTowards(item.View.Transform.localPosition, target, Constants.ItemFallVelocity * deltaTime);
            item.SetPosition(position);
            if ((position - target).magnitude < 1e-4f)
            {
                item.SetState(new ItemIdleState(item));
            }
        }
    }
}
