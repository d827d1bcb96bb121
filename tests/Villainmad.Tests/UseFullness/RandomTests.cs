/*
 * Tests the RandomGen generators and their helpers. Seeded XorShift and MWC generators must repeat
 * the same sequence for a given seed, and integer and floating-point draws must stay inside
 * inclusive bounds given in either order. Byte, element and shuffle helpers must draw only from
 * the data they are given. Adapter types let a RandomGen act as a RandomNumberGenerator or a
 * System.Random, RandomCryptWrap goes the other way, and extension methods give the system
 * generator the same draw methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UseFullness;
using UseFullness.Linq;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class RandomTests
    {
        /// <summary>
        /// Twenty draws from 0 to 1000 act as a fingerprint of a generator's sequence.
        /// </summary>
        static int[] Ints(RandomGen g, int n) => Enumerable.Range(0, n).Select(_ => g.GetInt(0, 1000)).ToArray();

        [Fact]
        public void XorShiftIsDeterministicBySeedAndItsCloneContinuesTheSameWay()
        {
            var a = new RandomXorShift(12345);
            Assert.True(a.IsSeedDeterministic);
            Assert.Equal(Ints(new RandomXorShift(12345), 20), Ints(a, 20));
            Assert.NotEqual(Ints(new RandomXorShift(54321), 20), Ints(new RandomXorShift(12345), 20));
            // The clone copies the current state, so from here on both produce the same draws.
            var b = a.Clone();
            Assert.Equal(Ints(a, 20), Ints(b, 20));
            Assert.Equal(Ints(new RandomMWC(7), 20), Ints(new RandomMWC(7), 20));
            Assert.Throws<ArgumentOutOfRangeException>(() => new RandomXorShift(1, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new RandomXorShift(new uint[] { 1 }));
        }

        [Fact]
        public void IntegersCoverBothBoundsAndNothingOutside()
        {
            var g = new RandomXorShift(1);
            var ints = Enumerable.Range(0, 2000).Select(_ => g.GetInt(-2, 2)).ToList();
            // 2000 draws from -2 to 2 hit all five values, so both bounds are included.
            Assert.Equal(new[] { -2, -1, 0, 1, 2 }, ints.Distinct().OrderBy(x => x));
            // Reversed bounds are accepted.
            Assert.All(Enumerable.Range(0, 200).Select(_ => g.GetInt(5, 3)), x => Assert.InRange(x, 3, 5));
            Assert.All(Enumerable.Range(0, 200).Select(_ => g.GetInt(new RangeInt(10, 12))), x => Assert.InRange(x, 10, 12));
            // A range touching long.MaxValue yields all three of its values without overflowing.
            var longs = Enumerable.Range(0, 500).Select(_ => g.GetLong(long.MaxValue - 2, long.MaxValue)).Distinct().Count();
            Assert.Equal(3, longs);
            Assert.All(Enumerable.Range(0, 200).Select(_ => g.GetLong(-1L << 40, 1L << 40)), x => Assert.InRange(x, -1L << 40, 1L << 40));
        }

        [Fact]
        public void DoublesAndFloatsStayInTheirRange()
        {
            var g = new RandomXorShift(2);
            for (int i = 0; i < 500; i++)
            {
                // Doubles stay below 1 for both variants tested.
                Assert.InRange(g.GetDouble(true), 0, 0.9999999999);
                Assert.InRange(g.GetDouble(true, RandomDoubleVar.BitsFull), 0, 0.9999999999);
                Assert.InRange(g.GetDouble(new RangeDouble(-3, -1)), -3, -1);
                Assert.InRange(g.GetFloat(new RangeFloat(2, 4)), 2f, 4f);
            }
        }

        [Fact]
        public void SucceedsHonoursItsCertainEdgesAndRoughOdds()
        {
            var g = new RandomXorShift(3);
            // Probability 0 never succeeds and 1 always does; 5 in 5 and 0 in 5 are the same edges
            // written as counts.
            Assert.False(g.Succeeds(0.0));
            Assert.True(g.Succeeds(1.0));
            Assert.True(g.Succeeds(5, 5));
            Assert.False(g.Succeeds(0, 5));
            // A denominator of 0 is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => g.Succeeds(1, 0));
            // 1 in 4 over 4000 trials expects 1000 hits, and the band allows for chance.
            int hits = Enumerable.Range(0, 4000).Count(_ => g.Succeeds(1, 4));
            Assert.InRange(hits, 800, 1200);
        }

        [Fact]
        public void BytesElementsAndShufflesComeFromTheGivenData()
        {
            var g = new RandomXorShift(4);
            Assert.DoesNotContain((byte)0, g.GetNonZeroBytes(300));
            var buf = new byte[8];
            // Only the four bytes from offset 2 are written, so the first two and the last two
            // stay zero.
            g.GetBytes(buf, 2, 4);
            Assert.Equal(new byte[] { 0, 0 }, buf.Take(2));
            Assert.Equal(new byte[] { 0, 0 }, buf.Skip(6));
            // Offset 6 plus 4 bytes runs past the end of the 8-byte buffer.
            Assert.Throws<ArgumentException>(() => g.GetBytes(buf, 6, 4));

            var items = new[] { 1, 2, 3, 4, 5 };
            // A shuffle returns the same items in some order.
            Assert.Equal(items, g.CollectionShuffle(items).OrderBy(x => x));
            Assert.Contains(g.RandomElement(new List<int>(items)), items);
            // RandomElement also takes any IEnumerable, here a filtered one.
            Assert.Contains(g.RandomElement(items.Where(x => x > 3)), new[] { 4, 5 });
            // An empty list has no element to return.
            Assert.Throws<InvalidOperationException>(() => g.RandomElement(new List<int>()));
            Assert.Throws<ArgumentException>(() => g.RandomElement(items, 3, 3));
        }

        [Fact]
        public void CryptoGeneratorsWrapAndStandInForEachOther()
        {
            using (var sys = RandomNumberGenerator.Create())
            {
                var w = new RandomCryptWrap(sys);
                Assert.All(Enumerable.Range(0, 200).Select(_ => w.GetInt(1, 3)), x => Assert.InRange(x, 1, 3));
                Assert.All(Enumerable.Range(0, 200).Select(_ => sys.GetLong(-5, 5)), x => Assert.InRange(x, -5L, 5L));
                Assert.InRange(sys.GetDouble(new RangeDouble(1, 2)), 1, 2);
                Assert.Equal(16, sys.GetBytes(16).Length);
                // After Dispose, the wrapper reports IsDisposed and refuses further use.
                w.Dispose();
                Assert.True(w.IsDisposed);
                Assert.Throws<ObjectDisposedException>(() => w.GetBytes(new byte[4]));
            }

            var xs = new RandomXorShift(5);
            // CryptRNG presents a RandomGen as a RandomNumberGenerator; wrapping a second
            // generator with the same seed gives the same draw as the bare one.
            RandomNumberGenerator asCrypt = new RandomGen.CryptRNG(new RandomXorShift(5));
            Assert.Equal(xs.GetInt(0, 1000), ((RandomGen.CryptRNG)asCrypt).GetInt(0, 1000));
            // Converting a CryptRNG back to RandomGen gives the wrapped instance itself.
            Assert.Same(xs, (RandomGen)new RandomGen.CryptRNG(xs));
            var sr = new RandomGen.SysRand(new RandomXorShift(6));
            // SysRand presents a RandomGen as a System.Random, whose Next(3) excludes its bound
            // and so gives 0 to 2.
            Assert.All(Enumerable.Range(0, 200).Select(_ => sr.Next(3)), x => Assert.InRange(x, 0, 2));
            Assert.Throws<ArgumentNullException>(() => new RandomCryptWrap(null));
        }
    }
}
