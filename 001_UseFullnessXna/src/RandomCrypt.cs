/*
 * Adds typed random values to the platform RandomNumberGenerator. Each instance method forwards to
 * a static overload that takes any RandomNumberGenerator, so the same helpers work on generators
 * that are not RandomCrypt. The statics pull 4 or 8 raw bytes through generator.GetBytes, turn
 * them into uint or ulong samplers, and pass those to RandomGen's internal GetInt, GetDouble,
 * GetLong and RandomElement, so ranges and endpoints follow RandomGen's rules. Range overloads
 * read Min and Max or Length from the range types, and Dispose records disposal in IsDisposed.
 */
using System;
using System.Security.Cryptography;

#region Using Directives
using System.Collections.Generic;
using System.Linq;
#endregion

namespace UseFullness
{
    public abstract class RandomCrypt : RandomNumberGenerator, IDisposableCheck
    {
        /// <summary>
        /// Reads four fresh bytes per call and reinterprets them as a uint in the machine's byte
        /// order; GetULong does the same with eight bytes.
        /// </summary>
        private static uint GetUInt(RandomNumberGenerator generator)
        {
            byte[] buffer = GetBytes(generator, 4);
            return BitConverter.ToUInt32(buffer, 0);
        }
        private static ulong GetULong(RandomNumberGenerator generator)
        {
            byte[] buffer = GetBytes(generator, 8);
            return BitConverter.ToUInt64(buffer, 0);
        }
        public virtual int GetInt(int minValue, int maxValue)
        {
            return GetInt(this, minValue, maxValue);
        }

        /// <summary>
        /// Both bounds are inclusive and reversed bounds are swapped: for 0 and 9, a sample of
        /// uint.MaxValue scales to 9.99… and truncates to 9.
        /// </summary>
        public static int GetInt(RandomNumberGenerator generator, int MinValue, int MaxValue)
        {
            return RandomGen.GetInt(() => GetUInt(generator), MinValue, MaxValue);
        }
        public int GetInt(int maxValue = int.MaxValue)
        {
            return GetInt(this, maxValue);
        }
        /// <summary>
        /// Returns 0 through maxValue inclusive, so the default bound can yield int.MaxValue
        /// itself.
        /// </summary>
        public static int GetInt(RandomNumberGenerator generator, int maxValue = int.MaxValue)
        {
            return GetInt(generator, 0, maxValue);
        }
        public int GetInt(RangeInt range)
        {
            return GetInt(this, range);
        }
        public static int GetInt(RandomNumberGenerator generator, RangeInt range)
        {
            return GetInt(generator, range.Min, range.Max);
        }
        public float GetFloat(bool exclusive = false)
        {
            return GetFloat(this, exclusive);
        }
        /// <summary>
        /// Draws a 32-bit double and narrows it to float; exclusive selects the divisor 2^32
        /// instead of 2^32-1 in RandomGen.GetDouble.
        /// </summary>
        public static float GetFloat(RandomNumberGenerator generator, bool exclusive = false)
        {
            float result = (float)GetDouble(generator, exclusive, RandomDoubleVar.Bits32);
            return result;
        }
        public float GetFloat(RangeFloat range, bool exclusive = false)
        {
            return GetFloat(this, range, exclusive);
        }

        /// <summary>
        /// Maps the unit value linearly, result = unit * range.Length + range.Min; for example, 0.5
        /// with Length 4 and Min 2 gives 4.
        /// </summary>
        public static float GetFloat(RandomNumberGenerator generator, RangeFloat range, bool exclusive = false)
        {
            return GetFloat(generator, exclusive) * range.Length + range.Min;
        }
        public virtual double GetDouble(bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            return GetDouble(this, exclusive, variability);
        }
        /// <summary>
        /// Bits32 divides one 32-bit sample and BitsFull uses the low 52 bits of a 64-bit sample;
        /// only the sampler matching Variability is invoked, so only that many bytes are consumed.
        /// </summary>
        public static double GetDouble(RandomNumberGenerator generator, bool Exclusive = false, RandomDoubleVar Variability = RandomDoubleVar.Bits32)
        {
            return RandomGen.GetDouble(() => GetUInt(generator), () => GetULong(generator), Variability, Exclusive);
        }
        public double GetDouble(RandomDoubleVar variability)
        {
            return GetDouble(this, variability);
        }
        public static double GetDouble(RandomNumberGenerator generator, RandomDoubleVar variability)
        {
            return GetDouble(generator, false, variability);
        }
        public double GetDouble(RangeDouble range, bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            return GetDouble(this, range, exclusive, variability);
        }
        public static double GetDouble(RandomNumberGenerator generator, RangeDouble range, bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            return GetDouble(generator, exclusive, variability) * range.Length + range.Min;
        }
        public double GetDouble(RangeDouble range, RandomDoubleVar variability)
        {
            return GetDouble(this, range, variability);
        }
        public static double GetDouble(RandomNumberGenerator generator, RangeDouble range, RandomDoubleVar variability)
        {
            return GetDouble(generator, range, false, variability);
        }
        public virtual long GetLong(long minValue, long maxValue)
        {
            return GetLong(this, minValue, maxValue);
        }
        /// <summary>
        /// RandomGen.GetLong uses the 32-bit sampler for spans below uint.MaxValue and the 64-bit
        /// one otherwise, so the number of bytes read per call depends on the range.
        /// </summary>
        public static long GetLong(RandomNumberGenerator generator, long MinValue, long MaxValue)
        {
            return RandomGen.GetLong(() => GetUInt(generator), () => GetULong(generator), MinValue, MaxValue);

        }
        public long GetLong(long maxValue = long.MaxValue)
        {
            return GetLong(this, maxValue);
        }
        public static long GetLong(RandomNumberGenerator generator, long maxValue = long.MaxValue)
        {
            return GetLong(generator, 0, maxValue);
        }
        public long GetLong(RangeLong range)
        {
            return GetLong(this, range);
        }
        public static long GetLong(RandomNumberGenerator generator, RangeLong range)
        {
            return GetLong(generator, range.Min, range.Max);
        }
        public bool Succeeds(double probability, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            return Succeeds(this, probability, variability);
        }
        /// <summary>
        /// Probabilities at or below 0, or at or above 1, return without drawing. Otherwise a draw
        /// in [0, 1] is compared, so 0.25 succeeds when the draw is below 0.25.
        /// </summary>
        public static bool Succeeds(RandomNumberGenerator generator, double probability, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            if (probability <= 0)
                return false;
            if (probability >= 1)
                return true;
            double result = GetDouble(generator, false, variability);
            return result < probability;
        }
        public bool Succeeds(int Numerator, int Denominator)
        {
            return Succeeds(this, Numerator, Denominator);
        }
        /// <summary>
        /// Draws 0 through Denominator-1 and succeeds below Numerator: for 1/3, only a draw of 0
        /// out of the three values succeeds. A non-positive Denominator throws, and out-of-range
        /// numerators short-circuit without consuming bytes.
        /// </summary>
        public static bool Succeeds(RandomNumberGenerator generator, int Numerator, int Denominator)
        {
            if (Denominator <= 0)
                throw new ArgumentOutOfRangeException("Denominator");
            if (Numerator >= Denominator)
                return true;
            if (Numerator <= 0)
                return false;
            int result = GetInt(generator, 0, Denominator - 1);
            return result < Numerator;
        }
        public byte[] GetBytes(int size)
        {
            return GetBytes(this, size);
        }

        /// <summary>
        /// Negative sizes throw before allocation; a size of zero hands an empty array to the
        /// generator and returns it.
        /// </summary>
        public static byte[] GetBytes(RandomNumberGenerator generator, int size)
        {
            if (size < 0)
                throw new ArgumentOutOfRangeException("size");
            byte[] newBytes = new byte[size];
            generator.GetBytes(newBytes);
            return newBytes;
        }
        public byte[] GetNonZeroBytes(int size)
        {
            return GetNonZeroBytes(this, size);
        }

        public static byte[] GetNonZeroBytes(RandomNumberGenerator generator, int size)
        {
            if (size < 0)
                throw new ArgumentOutOfRangeException("size");
            byte[] newBytes = new byte[size];
            generator.GetNonZeroBytes(newBytes);
            return newBytes;
        }
        public T RandomElement<T>(T[] array, int MinIndex, int Count)
        {
            return RandomElement(this, array, MinIndex, Count);
        }
        /// <summary>
        /// Picks an index from MinIndex through MinIndex+Count-1 inclusive, after RandomGen
        /// validates the list and the range.
        /// </summary>
        public static T RandomElement<T>(RandomNumberGenerator generator, T[] array, int MinIndex, int Count)
        {
            return RandomGen.RandomElement(() => GetUInt(generator), (IList<T>)array, MinIndex, Count);
        }
        public T RandomElement<T>(IEnumerable<T> collection)
        {
            return RandomElement(this, collection);
        }

        /// <summary>
        /// A collection that implements IRandomSelect chooses its own element using this generator.
        /// Any other collection is measured and indexed with a draw from 0 through length-1. A null
        /// collection fails the cast and takes the second path.
        /// </summary>
        public static T RandomElement<T>(RandomNumberGenerator generator, IEnumerable<T> collection)
        {
            IRandomSelect<T> selectable = collection as IRandomSelect<T>;
            if (selectable != null)
                return selectable.RandomElement(generator);
            return RandomGen.RandomElement(max => GetInt(generator, max - 1), collection);
        }
        public T RandomElement<T>(IRandomSelect<T> collection)
        {
            return RandomElement(this, collection);
        }

        /// <summary>
        /// Unlike the IEnumerable overload, checks both arguments for null before handing the
        /// generator to the collection.
        /// </summary>
        public static T RandomElement<T>(RandomNumberGenerator generator, IRandomSelect<T> collection)
        {
            if (generator == null)
                throw new ArgumentNullException("generator");
            if (collection == null)
                throw new ArgumentNullException("collection");
            return collection.RandomElement(generator);
        }
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Marks disposal after the base class has run, so CryptRNG can test IsDisposed and make a
        /// second Dispose return early.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            IsDisposed = true;
        }
    }

}
