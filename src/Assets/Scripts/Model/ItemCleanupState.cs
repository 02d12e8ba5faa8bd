/*
 * Item state that, once entered, only returns the item's views to their pools.
 */
namespace Assets.Scripts.Model
{
    public class ItemCleanupState : ItemState
    {
        public ItemCleanupState(ItemController item) : base(item)
        {
        }

        public override void PostInitialize()
        {
            item.ReleaseView();
        }
    }
}
