/*
 * Enumerable yielding one element picked with a RandomGen, System.Random or cryptographic
 * RandomNumberGenerator.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace UseFullness
{
    public interface IRandomSelect<T> : IEnumerable<T>
    {
        T RandomElement(RandomGen generator);
        T RandomElement(System.Random generator);
        T RandomElement(RandomNumberGenerator generator);
    }
}
