/*
 * Base for seeded generators: a subclass supplies only Sample, one uint per call, and every public
 * helper here builds on it. Doubles divide a 32-bit sample or the low 52 bits of two combined
 * samples, ints and longs scale a sample into an inclusive range, and byte fills split each sample
 * into four bytes. Element picks and shuffles draw their indices through GetInt. The static
 * internal helpers take sampler delegates so RandomCrypt reuses the same arithmetic over
 * byte-based sources. CryptRNG and SysRand wrap a RandomGen so it can be passed where the platform
 * RandomNumberGenerator or Random is expected.
 */
using System;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Collections.Generic;

namespace UseFullness
{
    public abstract class RandomGen
    {
        /// <summary>
        /// The divisor 2^32-1 maps uint.MaxValue to exactly 1.0 for inclusive doubles; the X
        /// variant, 2^32, keeps every result below 1.
        /// </summary>
        internal const double Double32Divisor  = uint.MaxValue;
        internal const double Double32DivisorX = uint.MaxValue + (double)1;

        public abstract bool IsSeedDeterministic {get;}

        protected abstract uint Sample();

        /// <summary>
        /// Keeps the low 32 bits of the current UTC tick count and casts them to int, so calls made
        /// at different ticks give different seeds.
        /// </summary>
        public static int GetDefaultSeed()
        {
            long ticks = (DateTime.UtcNow.Ticks & uint.MaxValue);
            int seed = (int)ticks;
            return seed;
        }

        /// <summary>
        /// Consumes two samples, the first as the high word: samples 1 and 2 give
        /// 0x0000000100000002.
        /// </summary>
        protected ulong Sample64()
        {
            uint high = Sample();
            uint low = Sample();
            return (ulong)high << 32 | low;
        }

        /// <summary>
        /// BitsFull masks the 64-bit sample to its low 52 bits and divides by 2^52-1, or by 2^52
        /// when exclusive. Otherwise one 32-bit sample is divided by 2^32-1 or 2^32. Inclusive
        /// results therefore cover [0, 1] and exclusive ones [0, 1).
        /// </summary>
        internal static double GetDouble(Func<uint> sampler32, Func<ulong> sampler64, RandomDoubleVar variability, bool exclusive)
        {
            if (variability == RandomDoubleVar.BitsFull)
            {
                ulong bits = sampler64();
                double divisor = (exclusive ? ((ulong)1 << 52) : (((ulong)1 << 52) - 1));
                return (bits & (((ulong)1 << 52) - 1)) / divisor;
            }
            else
            {
                double divisor32 = (exclusive ? Double32DivisorX : Double32Divisor);
                return sampler32() / divisor32;
            }
        }

        public double GetDouble(bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            return GetDouble(Sample, Sample64, variability, exclusive);
        }

        public double GetDouble(RandomDoubleVar variability)
        {
            return GetDouble(false, variability);
        }

        public double GetDouble(RangeDouble range, bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32)
        {
            return GetDouble(exclusive, variability) * range.Length + range.Min;
        }

        public double GetDouble(RangeDouble range, RandomDoubleVar variability)
        {
            return GetDouble(range, false, variability);
        }

        public float GetFloat(bool exclusive = false)
        {
            return (float)GetDouble(exclusive, RandomDoubleVar.Bits32);
        }
        public float GetFloat(RangeFloat range, bool exclusive = false)
        {
            float result = GetFloat(exclusive) * range.Length + range.Min;
            return result;
        }
        public int GetInt(int maxValue = int.MaxValue)
        {
            return GetInt(0, maxValue);
        }

        public int GetInt(int minValue, int maxValue)
        {
            return GetInt(Sample, minValue, maxValue);
        }
        public int GetInt(RangeInt range)
        {
            return GetInt(range.Min, range.Max);
        }
        /// <summary>
        /// Swaps reversed bounds, then scales in double so maxValue + 1 cannot overflow int. For -5
        /// to 5 the span is 11: a sample of 0 gives -5, and uint.MaxValue gives 10.99…, which
        /// truncates to 10, and 10 plus -5 is 5.
        /// </summary>
        internal static int GetInt(Func<uint> Sampler, int minValue, int maxValue)
        {
            if (minValue > maxValue)
                return GetInt(Sampler, maxValue, minValue);
            double scaled = Sampler() * (maxValue + 1d - minValue) / Double32DivisorX;
            return (int)scaled + minValue;
        }
        public long GetLong(long maxValue = long.MaxValue)
        {
            return GetLong(0, maxValue);
        }
        public long GetLong(long minValue, long maxValue)
        {
            ulong discarded = (ulong)Sample() << 32 | Sample();
            return GetLong(Sample, Sample64, minValue, maxValue);
        }
        public long GetLong(RangeLong range)
        {
            return GetLong(range.Min, range.Max);
        }

        /// <summary>
        /// Decimal arithmetic keeps the product exact for spans near the full long range. Spans
        /// below uint.MaxValue use one 32-bit sample scaled as in GetInt; for example, 0 to 99
        /// gives a span of 100. Wider spans divide a 64-bit sample by 2^64 before multiplying. Both
        /// bounds are inclusive.
        /// </summary>
        internal static long GetLong(Func<uint> Sampler32, Func<ulong> Sampler64, long minValue, long maxValue)
        {
            if (minValue > maxValue)
                return GetLong(Sampler32, Sampler64, maxValue, minValue);
            decimal range = (decimal)(maxValue - minValue) + (decimal)1;
            decimal scaled;
            if (range < uint.MaxValue)
            {
                scaled = (decimal)Sampler32() * range / ((decimal)uint.MaxValue + 1);
            }
            else
            {
                scaled = (decimal)Sampler64() / ((decimal)ulong.MaxValue + 1) * range;
            }
            return (long)scaled + minValue;
        }
        /// <summary>
        /// Fills length bytes from start; the whole-buffer overloads pass fullLength, so start and
        /// length are replaced by the full buffer.
        /// </summary>
        public void GetBytes(byte[] buffer, int start, int length)
        {
            _fillBuffer(buffer, start, length, 0, false);
        }

        public void GetBytes(byte[] buffer)
        {
            _fillBuffer(buffer, 0, 0, 0, true);
        }

        public byte[] GetBytes(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");
            byte[] newBytes = new byte[length];
            GetBytes(newBytes);
            return newBytes;
        }

        public void GetNonZeroBytes(byte[] buffer, int start, int length)
        {
            _fillBuffer(buffer, start, length, 1, false);
        }

        public void GetNonZeroBytes(byte[] buffer)
        {
            _fillBuffer(buffer, 0, 0, 1, true);
        }

        public byte[] GetNonZeroBytes(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");
            byte[] newBytes = new byte[length];
            GetNonZeroBytes(newBytes);
            return newBytes;
        }
        /// <summary>
        /// Validates the buffer, then writes bytes in order, taking a new sample every fourth byte
        /// and using its bytes lowest first. Unused bytes of the last sample are dropped, so each
        /// call begins on a fresh sample.
        /// </summary>
        private void _fillBuffer(byte[] buffer, int start, int length, byte minValue, bool fullLength)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if (fullLength)
            {
                start = 0;
                length = buffer.Length;
            }
            else
            {
                ExceptionHelper.IndexRange(start, length, buffer.LongLength, "start", "length", null);
            }

            uint rand32 = 0;
            for (long i = 0; i < length; i++)
            {
                int z = (int)(i & 3);
                if (z == 0)
                    rand32 = Sample();
                uint x = rand32 >> (z << 3);
                double x1 = (x & 255u);
                // For minValue above 0, the byte 0..255 is stretched onto minValue..255 and
                // truncated. With minValue 1, 0 becomes 1, 128 becomes 128.49… and so 128, and 255
                // stays 255.
                if (minValue > 0)
                {
                    x1 /= 255;
                    x1 = x1 * (255 - minValue) + minValue;
                }
                buffer[i + start] = (byte)x1;
            }

        }

        /// <summary>
        /// Short-circuits at 0 and 1 without sampling; otherwise one inclusive double draw below
        /// Probability succeeds. The probability and the draw are written to the debug listeners.
        /// </summary>
        public bool Succeeds(double Probability, RandomDoubleVar Variability = RandomDoubleVar.Bits32)
        {
            if (Probability <= 0)
                return false;
            if (Probability >= 1)
                return true;
            double result = GetDouble(false, Variability);
            Debug.WriteLine("Probability: {0}", Probability);
            Debug.WriteLine("Result: {0}", result);
            return result < Probability;
        }
        /// <summary>
        /// Draws 0 through Denominator-1; with 2/5, draws of 0 and 1 succeed, two of the five
        /// values.
        /// </summary>
        public bool Succeeds(int Numerator, int Denominator)
        {
            if (Denominator <= 0)
                throw new ArgumentOutOfRangeException("Denominator");
            if (Numerator >= Denominator)
                return true;
            if (Numerator <= 0)
                return false;
            int result = GetInt(0, Denominator - 1);
            Debug.WriteLine("Fraction: {0}/{1}", Numerator, Denominator);
            Debug.WriteLine("Result: {0}", result);
            return result < Numerator;
        }


        public T RandomElement<T>(IList<T> list, int minIndex, int count)
        {
            return RandomElement(Sample, list, minIndex, count);
        }

        /// <summary>
        /// The index comes from GetInt's inclusive range minIndex through minIndex+count-1, so
        /// count 3 from index 2 can give 2, 3 or 4.
        /// </summary>
        internal static T RandomElement<T>(Func<uint> Sampler, IList<T> list, int minIndex, int count)
        {
            if (list == null) throw new ArgumentNullException("array");
            if (list.Count == 0)
                throw ExceptionHelper.CollectEmpty();
            ExceptionHelper.IndexRange(minIndex, count, list.Count, "MinIndex", "Count", null);
            int index = GetInt(Sampler, minIndex, minIndex + count - 1);
            return list[index];
        }

        public T RandomElement<T>(IEnumerable<T> collection)
        {
            IRandomSelect<T> selectable = collection as IRandomSelect<T>;
            if (selectable != null)
                return selectable.RandomElement(this);
            // GetInt(max - 1) yields 0 through length-1 because GetInt's upper bound is inclusive.
            return RandomElement(max => GetInt(max - 1), collection);
        }
        /// <summary>
        /// Sampler receives the collection length and must return an index below it;
        /// ExceptionHelper performs the length lookup and the indexed fetch.
        /// </summary>
        internal static T RandomElement<T>(Func<int, int> Sampler, IEnumerable<T> collection)
        {
            int length = ExceptionHelper.GetLengthCheckNull(collection, "collection");
            if (length == 0)
                throw ExceptionHelper.CollectEmpty();
            int index = Sampler(length);
            return ExceptionHelper.ElementAtCheckAll(collection, index, length);
        }
        public T RandomElement<T>(IRandomSelect<T> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            return collection.RandomElement(this);
        }
        /// <summary>
        /// Presents a RandomGen as a platform RandomNumberGenerator. Byte, double and int requests
        /// go straight to the wrapped generator, and inherited RandomCrypt members that draw
        /// through GetBytes reach it as well.
        /// </summary>
        public sealed class CryptRNG : RandomCrypt
        {
            RandomGen _gen;
            public CryptRNG(RandomGen generator)
            {
                if (generator == null)
                    throw new ArgumentNullException("generator");
                _gen = generator;
            }
            public override void GetBytes(byte[] buffer)
            {
                _gen.GetBytes(buffer);
            }
            public void GetBytes(byte[] buffer, int start, int length)
            {
                _gen.GetBytes(buffer, start, length);
            }
            public override void GetNonZeroBytes(byte[] buffer)
            {
                _gen.GetNonZeroBytes(buffer);
            }

            public void GetNonZeroBytes(byte[] buffer, int start, int length)
            {
                _gen.GetNonZeroBytes(buffer, start, length);
            }

            public override double GetDouble(bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32)
            {
                return _gen.GetDouble(exclusive, variability);
            }

            public override int GetInt(int minValue, int maxValue)
            {
                return _gen.GetInt(minValue, maxValue);
            }
            /// <summary>
            /// Guarded by IsDisposed, so a repeat call returns early. Afterwards the wrapped
            /// reference is null, and the implicit conversion then returns null.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (IsDisposed)
                    return;
                base.Dispose(disposing);
                _gen = null;
            }
            public static implicit operator RandomGen(CryptRNG RNG)
            {
                return RNG._gen;
            }
        }
        /// <summary>
        /// Presents a RandomGen as System.Random. Sample uses the exclusive 32-bit double, so
        /// results lie in [0, 1), and Next keeps Random's exclusive upper bound, unlike
        /// RandomGen.GetInt.
        /// </summary>
        public sealed class SysRand : Random
        {
            RandomGen _gen;
            public SysRand(RandomGen generator)
            {
                if (generator == null)
                    throw new ArgumentNullException("generator");
                _gen = generator;
            }
            protected override double Sample()
            {
                return _gen.GetDouble(true, RandomDoubleVar.Bits32);
            }
            public override int Next()
            {
                return Next(0, int.MaxValue);
            }

            public override int Next(int maxValue)
            {
                return Next(0, maxValue);
            }

            /// <summary>
            /// Next(0, 10) multiplies a value below 1 by 10 and truncates, giving 0 through 9.
            /// Equal bounds return minValue, and minValue above maxValue throws.
            /// </summary>
            public override int Next(int minValue, int maxValue)
            {
                if (minValue > maxValue)
                    throw new ArgumentOutOfRangeException("maxValue");
                return minValue + (int)(Sample() * (maxValue - minValue));
            }
            public override double NextDouble()
            {
                return Sample();
            }
            public override void NextBytes(byte[] buffer)
            {
                _gen.GetBytes(buffer);
            }
            public static implicit operator RandomGen(SysRand val)
            {
                return val._gen;
            }
        }

        /// <summary>
        /// Each RandomGrab overload picks an index from 0 through Count-1: RandomGen and
        /// RandomCrypt pass Count-1 as an inclusive maximum, while Random passes Count as an
        /// exclusive one.
        /// </summary>
        internal static T RandomGrab<T>(IList<T> list, RandomGen generator)
        {
            if (list.Count == 0)
                throw ExceptionHelper.CollectEmpty();
            if (generator == null)
                throw new ArgumentNullException("generator");
            return list[generator.GetInt(list.Count - 1)];
        }

        internal static T RandomGrab<T>(IList<T> list, Random generator)
        {
            if (list.Count == 0)
                throw ExceptionHelper.CollectEmpty();
            if (generator == null)
                throw new ArgumentNullException("generator");
            return list[generator.Next(list.Count)];
        }

        internal static T RandomGrab<T>(IList<T> list, RandomNumberGenerator generator)
        {
            if (list.Count == 0)
                throw ExceptionHelper.CollectEmpty();
            return list[RandomCrypt.GetInt(generator, list.Count - 1)];
        }

        /// <summary>
        /// The generator argument is only checked for null here; the sampler closure does the
        /// drawing, and ExceptionHelper.ElementAt fetches that position from the collection.
        /// </summary>
        internal static T RandomGrab<T>(object generator, ICollection<T> collection, Func<int> sampler)
        {
            if (generator == null)
                throw new ArgumentNullException("generator");
            int index = sampler();
            return ExceptionHelper.ElementAt(collection, index);
        }

        internal static T RandomGrab<T>(ICollection<T> collection, RandomGen generator)
        {
            return RandomGrab(generator, collection, () => generator.GetInt(collection.Count - 1));
        }

        internal static T RandomGrab<T>(ICollection<T> collection, Random generator)
        {
            return RandomGrab(generator, collection, () => generator.Next(collection.Count));
        }
        internal static T RandomGrab<T>(ICollection<T> collection, RandomNumberGenerator generator)
        {
            return RandomGrab(generator, collection, () => RandomCrypt.GetInt(generator, collection.Count - 1));
        }
        /// <summary>
        /// Shuffles inside-out while enumerating the input once. Each new item draws a slot from 0
        /// through the current count: the end slot appends it, and any other slot moves that
        /// element to the end and puts the item in its place. For example, list a, b with item c
        /// and a draw of 0 becomes c, b, a. Empty input gives an empty array.
        /// </summary>
        public T[] CollectionShuffle<T>(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            List<T> list = new List<T>();
            foreach (T item in collection)
            {
                int z = GetInt(0, list.Count);
                if (z == list.Count)
                {
                    list.Add(item);
                }
                else
                {
                    list.Add(list[z]);
                    list[z] = item;
                }
            }
            return list.ToArray();
        }

    }


}
