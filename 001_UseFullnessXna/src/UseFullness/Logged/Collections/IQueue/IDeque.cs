namespace UseFullness
{
    /// <summary>
    /// A double-ended queue: elements can be added and removed at both ends.
    /// <see cref="IQueue{T}.Enqueue"/> adds to the last end, <see cref="IQueue{T}.Peek"/> and <see cref="IQueue{T}.Dequeue"/> work on the first end.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public interface IDeque<T> : IQueue<T>
    {
        /// <summary>
        /// Adds an element to the first end.
        /// </summary>
        void EnqueueFirst(T item);

        /// <summary>
        /// Adds an element to the last end.
        /// </summary>
        void EnqueueLast(T item);

        /// <summary>
        /// Returns the element at the first end without removing it.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The deque is empty.</exception>
        T PeekFirst();

        /// <summary>
        /// Returns the element at the last end without removing it.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The deque is empty.</exception>
        T PeekLast();

        /// <summary>
        /// Removes and returns the element at the first end.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The deque is empty.</exception>
        T DequeueFirst();

        /// <summary>
        /// Removes and returns the element at the last end.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The deque is empty.</exception>
        T DequeueLast();
    }
}
