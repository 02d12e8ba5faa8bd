/*
 * Fades a removed item out. Entering calls Leave; each Update then lowers alpha linearly from 1
 * toward 0 over ItemFirstRespawnDelayByRow seconds and finally calls Cleanup, which stops further
 * updates.
 */
namespace Assets.Scripts.Model
{
    public class ItemDiscardState : ItemState
    {
        private float time = Constants.ItemFirstRespawnDelayByRow;

        public ItemDiscardState(ItemController item) : base(item)
        {
        }

        public override void PostInitialize()
        {
            item.Leave();
        }

        public override void Update(float deltaTime)
        {
            time -= deltaTime;
            item.SetAlpha(time / Constants.ItemFirstRespawnDelayByRow);
            if (time <= 0f)
            {
                item.Cleanup();
            }
        }
    }
}
