/*
 * Something advanced by elapsed time each step and cleaned up when done.
 */
namespace Assets.Scripts.Common
{
    public interface IUpdateItem
    {
        void Update(float deltaTime);

        void Cleanup();
    }
}
