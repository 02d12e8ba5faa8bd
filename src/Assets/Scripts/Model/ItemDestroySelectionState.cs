namespace Assets.Scripts.Model
{
    public class ItemDestroySelectionState : ItemState
    {
        private ItemDestroySelectionState(ItemController item) : base(item)
        {
        }

        public static void NineCellsMagicEffect(GameContext context, int x, int y, bool chained, bool scored)
        {
        }

        public static void VerticalMagicEffect(GameContext context, int x, bool chained, bool scored)
        {
        }

        public static void HorizontalMagicEffect(GameContext context, int y, bool chained, bool scored)
        {
        }
    }
}
