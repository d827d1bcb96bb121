using System.Collections.Generic;

namespace UseFullness
{
    /// <summary>
    /// A first-in, first-out collection.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public interface IQueue<T> : ICollection<T>, System.Collections.ICollection
    {
        /// <summary>
        /// The number of elements in the queue.
        /// </summary>
        new int Count { get; }

        /// <summary>
        /// Adds an element to the end of the queue.
        /// </summary>
        void Enqueue(T item);

        /// <summary>
        /// Returns the element at the beginning of the queue without removing it.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The queue is empty.</exception>
        T Peek();

        /// <summary>
        /// Removes and returns the element at the beginning of the queue.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The queue is empty.</exception>
        T Dequeue();
    }
}
