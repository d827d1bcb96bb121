using System;
using System.Linq;
using System.Security.Cryptography;

namespace UseFullness
{
    /// <summary>
    /// A interface for something that contains elements, and can return random element from the collection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IRandomSelect<T>
    {
        /// <summary>
        /// Each overload takes a different random source. All three return one element of the
        /// collection.
        /// </summary>
        T RandomElement(RandomGen generator);

        T RandomElement(Random generator);

        T RandomElement(RandomNumberGenerator generator);
    }
}
