namespace Assets.Scripts.Model
{
    public class ItemCleanupState : ItemState
    {
        public ItemCleanupState(ItemController item) : base(item)
        {
        }
    }
}
