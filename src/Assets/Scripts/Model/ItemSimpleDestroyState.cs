namespace Assets.Scripts.Model
{
    public class ItemSimpleDestroyState : ItemState
    {
        public ItemSimpleDestroyState(ItemController item, float delay, bool clearProps, bool setOffEffect, int score) : base(item)
        {
        }
    }
}
