namespace UseFullness
{
    /// <summary>
    /// A interface for something that can return a new array of the same elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IArrayConvertible<T>
    {
        /// <summary>
        /// Returns a new array that has all the elements of the current collection. Must be the same order.
        /// </summary>
        T[] ToArray();
    }
}
