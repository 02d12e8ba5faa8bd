namespace Assets.Scripts.Model
{
    public class ItemSwapState : ItemState
    {
        private ItemSwapState(ItemController item) : base(item)
        {
        }

        public static void BeginSwap(ItemController first, ItemController second)
        {
        }
    }
}
