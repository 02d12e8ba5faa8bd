/*
 * A last-in, first-out stack on an array whose capacity is fixed at construction and never grows.
 */
namespace Assets.Scripts.Common
{
    public class ArrayStack<T>
    {
        private readonly T[] items;

        public ArrayStack(int capacity)
        {
            items = new T[capacity];
        }

        public int Count { get; private set; }

        /// <summary>
        /// Callers must keep Count below capacity on Push and above zero on Pop.
        /// </summary>
        public void Push(T item)
        {
            items[Count++] = item;
        }

        public T Pop()
        {
            T item = items[--Count];
            // Clears the freed slot so the stack keeps no reference to popped items.
            items[Count] = default(T);
            return item;
        }
    }
}
