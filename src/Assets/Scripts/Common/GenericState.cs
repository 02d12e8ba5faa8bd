/*
 * Base for states with optional set-up, per-frame and tear-down hooks, plus a helper that swaps
 * one state for another.
 */
namespace Assets.Scripts.Common
{
    public abstract class GenericState
    {
        public virtual void PostInitialize()
        {
        }

        public virtual void Update(float deltaTime)
        {
        }

        public virtual void Destroy()
        {
        }

        /// <summary>
        /// Destroys the old state before the new one is stored and post-initialised. The new
        /// state's PostInitialize therefore already sees it in place through the ref. Either side
        /// may be null.
        /// </summary>
        public static void SwitchState<T>(ref T state, T newState) where T : GenericState
        {
            if (state != null)
            {
                state.Destroy();
            }
            state = newState;
            if (newState != null)
            {
                newState.PostInitialize();
            }
        }
    }
}
