namespace Assets.Scripts.Model
{
    public class ItemDiscardState : ItemState
    {
        public ItemDiscardState(ItemController item) : base(item)
        {
        }
    }
}
