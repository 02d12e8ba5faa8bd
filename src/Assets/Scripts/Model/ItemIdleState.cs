/*
 * Resting state; it adds no behaviour to ItemState and does not hold the grid.
 */
namespace Assets.Scripts.Model
{
    public class ItemIdleState : ItemState
    {
        public ItemIdleState(ItemController item) : base(item)
        {
        }
    }
}
