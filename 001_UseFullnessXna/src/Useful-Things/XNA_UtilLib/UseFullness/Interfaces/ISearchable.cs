using System;

namespace UseFullness
{
    /// <summary>
    /// A interface for a collection that can be searched with a predicate.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISearchable<T>
    {
        /// <summary>
        /// Searches for the first element that matches the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">The delegate that defines the conditions of the element to search for.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="match"/> is null.</exception>
        /// <returns>The first element that matches the conditions, if found; otherwise, the default value for type <typeparamref name="T"/>.</returns>
        T Find(Predicate<T> match);

        /// <summary>
        /// Determines whether the collection contains elements that match the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">The delegate that defines the conditions of the elements to search for.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="match"/> is null.</exception>
        /// <returns>true if the collection contains one or more elements that match the conditions; otherwise, false.</returns>
        bool Exists(Predicate<T> match);

        /// <summary>
        /// Determines whether every element in the collection matches the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">The delegate that defines the conditions to check against the elements.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="match"/> is null.</exception>
        /// <returns>true if every element in the collection matches the conditions, or if it is empty; otherwise, false.</returns>
        bool TrueForAll(Predicate<T> match);
    }
}
