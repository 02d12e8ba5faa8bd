/*
 * Moves an item to its own grid cell and holds the grid busy meanwhile. If the item has no view
 * yet, one is taken at column X of spawnRow. Each Update moves it at ItemFallVelocity and switches
 * to ItemIdleState on arrival.
 */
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
            if (item.MoveTowards(GridModel.WorldPos(item.X, item.Y), Constants.ItemFallVelocity, deltaTime))
            {
                item.SetState(new ItemIdleState(item));
            }
        }
    }
}
