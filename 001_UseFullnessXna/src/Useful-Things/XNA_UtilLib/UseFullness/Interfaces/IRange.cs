namespace UseFullness
{
    /// <summary>
    /// An interface for a range of values. Small singular struct. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IRange<T>
    {
        /// <summary>
        /// The lowest possible value in the range.
        /// </summary>
        T Min { get; }
        /// <summary>
        /// The highest possible value in the range.
        /// </summary>
        T Max { get; }
        /// <summary>
        /// Indicates if the minimum and the maximum are equal.
        /// </summary>
        bool Singular{ get; }
        /// <summary>
        /// The (average) middle of the range. If the range is singular, the minimum value is returned.
        /// </summary>
        T Average { get; }
        /// <summary>
        /// Check if the specified value is within the range. From <see cref="Min"/> to <see cref="Max"/>.
        /// </summary>
        bool IsInRange(T value);
    }
}
