namespace Assets.Scripts.Model
{
    public class ItemInitializeState : ItemState
    {
        public ItemInitializeState(ItemController item) : base(item)
        {
        }
    }
}
