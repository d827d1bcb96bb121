namespace UseFullness
{
    /// <summary>
    /// A interface for an object that creates a copy of itself, typed as its own type.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICloneable<T> : System.ICloneable
    {
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        new T Clone();
    }
}
