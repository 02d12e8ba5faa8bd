/*
 * Base for item states. When built with holdsGrid, a state calls Grid.Busy on entry and Grid.Ready
 * on Destroy. Subclasses that override PostInitialize must call the base to keep that pairing.
 */
using Assets.Scripts.Common;

namespace Assets.Scripts.Model
{
    public abstract class ItemState : GenericState
    {
        protected readonly ItemController item;
        private readonly bool holdsGrid;

        protected ItemState(ItemController item, bool holdsGrid = false)
        {
            this.item = item;
            this.holdsGrid = holdsGrid;
        }

        public override void PostInitialize()
        {
            if (holdsGrid)
            {
                item.Grid.Busy();
            }
        }

        public override void Destroy()
        {
            if (holdsGrid)
            {
                item.Grid.Ready();
            }
        }
    }
}
