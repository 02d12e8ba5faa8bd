using Assets.Scripts.Common;

namespace Assets.Scripts.Model
{
    public abstract class ItemState : GenericState
    {
        protected readonly ItemController item;

        protected ItemState(ItemController item)
        {
            this.item = item;
        }
    }
}
