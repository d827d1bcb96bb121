/*
 * Exercises the MathFuncs helpers: clamping and range checks with bounds in either order, angle
 * conversion for single values and ranges, and base conversion up to base 64. It also covers
 * power-of-two and bit-rotation functions, a few geometry formulas, and the lerp, average, min,
 * max and factor helpers. Each expected value is worked by hand from its inputs.
 */
using System;
using System.Linq;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class MathFuncsTests
    {
        [Fact]
        public void ClampAcceptsBoundsInEitherOrder()
        {
            Assert.Equal(1f, 1.5f.Clamp(0f, 1f));
            // Bounds given high first still clamp, so -2 lands on the lower bound, 0.
            Assert.Equal(0f, (-2f).Clamp(1f, 0f));
            Assert.Equal(0.5f, 0.5f.Clamp(0f, 1f));
            // 9 against a range running from 3 down to -3 clamps to 3.
            Assert.Equal(3, MathFuncs.Clamp(9, new RangeInt(3, -3)));
            Assert.Equal(7L, MathFuncs.Clamp(1L, 7L, 7L));
            // 200 clamps to the larger bound, 4, even though 4 is passed first.
            Assert.Equal((byte)4, MathFuncs.Clamp((byte)200, (byte)4, (byte)1));
            // Both bounds are inclusive; in the second check, 5 lies outside 0 to 1 whichever
            // order the bounds come in.
            Assert.True(MathFuncs.IsBetween(5.0, 1.0, 5.0));
            Assert.False(MathFuncs.IsBetween(5L, 1L, 0L));
        }

        [Fact]
        public void AnglesConvertBothWaysForNumbersAndRanges()
        {
            Assert.Equal(Math.PI, MathFuncs.DegreesToRadians(180.0), 12);
            Assert.Equal(90f, MathFuncs.RadiansToDegrees((float)(Math.PI / 2)), 4);
            // Converting a RangeFloat converts both ends, so 360 becomes 2π, and converting back
            // restores 360.
            var r = new RangeFloat(0, 360).DegreesToRadians();
            Assert.Equal((float)(2 * Math.PI), r.Max, 5);
            Assert.Equal(360f, r.RadiansToDegrees().Max, 3);
        }

        [Fact]
        public void ConvertBaseMovesBetweenBases()
        {
            Assert.Equal("FF", MathFuncs.ConvertBase("255", 10, 16));
            // The sign is carried across bases.
            Assert.Equal("-FF", MathFuncs.ConvertBase("-255", 10, 16));
            // Letter digits are read in either case and written in uppercase.
            Assert.Equal("11111111", MathFuncs.ConvertBase("ff", 16, 2));
            Assert.Equal("255", MathFuncs.ConvertBase("11111111", 2, 10));
            Assert.Equal("0", MathFuncs.ConvertBase("0", 10, 36));
            // 2 is not a digit in base 2, and x is not a digit in base 10.
            Assert.Throws<FormatException>(() => MathFuncs.ConvertBase("12", 2, 10));
            Assert.Throws<FormatException>(() => MathFuncs.ConvertBase("1x", 10, 2));
            // Fourteen base-36 Zs make 36^14 - 1, more than 64 bits can hold.
            Assert.Throws<OverflowException>(() => MathFuncs.ConvertBase("ZZZZZZZZZZZZZZ", 36, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => MathFuncs.ConvertBase("1", 1, 10));
        }

        [Fact]
        public void ConvertBaseGoesUpToBase64()
        {
            // Two digits in base 64: 2879 = 44 × 64 + 63.
            Assert.Equal("i_", MathFuncs.ConvertBase("2879", 10, 64));
            Assert.Equal("2879", MathFuncs.ConvertBase("i_", 64, 10));
        }

        [Fact]
        public void PowersOfTwoBitsAndGeometry()
        {
            // Exact powers of two come back unchanged, and negative input gives 1.
            Assert.Equal(64, MathFuncs.NextPowerOf2(33));
            Assert.Equal(32, MathFuncs.NextPowerOf2(32));
            Assert.Equal(1, MathFuncs.NextPowerOf2(-5));
            Assert.Equal(1UL << 40, MathFuncs.NextPowerOf2((1UL << 39) + 1));
            // Doubles and ulongs are handled too; 5.5 rounds up to 8.
            Assert.Equal(8.0, MathFuncs.NextPowerOf2(5.5));
            // Fractional powers such as 2^-2 count, while 6 does not.
            Assert.True(MathFuncs.IsPowerOf2(0.25));
            Assert.False(MathFuncs.IsPowerOf2(6L));
            // BitScroll rotates left: the top bit of 0x80000001 wraps to bit 0 and bit 0 moves to
            // bit 1, giving 3.
            Assert.Equal(3u, MathFuncs.BitScroll(0x80000001u, 1));
            // 127 steps on a 64-bit value act as 63 steps, moving 1 into the sign bit.
            Assert.Equal(1L << 63, MathFuncs.BitScroll(1L, 127));
            Assert.Equal(5.0, MathFuncs.Hypotenuse(3.0, 4.0));
            // This is the other leg of a right triangle: sqrt(5² - 3²) = 4.
            Assert.Equal(4f, MathFuncs.OppositeLength(5f, 3f));
            // 2 + 4 + 8, the sum of the powers of 2 up to the third.
            Assert.Equal(14.0, MathFuncs.StIves(2, 3));
        }

        [Fact]
        public void LerpAveragesExtremesAndFactors()
        {
            // 0.26 of the way from 0 to 10 is 2.6, which rounds to 3.
            Assert.Equal(3, MathFuncs.Lerp(0, 10, 0.26f));
            Assert.Equal(15L, MathFuncs.Lerp(new RangeLong(10, 20), 0.5));
            // Integer input averages to a double; the selector overload averages the lengths 1 and
            // 3.
            Assert.Equal(2.5, MathFuncs.Average(new[] { 1, 4 }));
            Assert.Equal(2.0, MathFuncs.Average(new[] { "a", "bcd" }, s => s.Length));
            Assert.Throws<InvalidOperationException>(() => MathFuncs.Average(new int[0]));
            Assert.Equal("a", MathFuncs.Min("b", "a", "c"));
            Assert.Equal("c", MathFuncs.Max(StringComparer.Ordinal, "b", "a", "c"));
            Assert.Throws<InvalidOperationException>(() => MathFuncs.Max(new int[0]));
            // Factors come out unordered, hence the sort; negative input yields factors of both
            // signs.
            Assert.Equal(new[] { 1, 2, 3, 4, 6, 12 }, MathFuncs.GetFactors(12).OrderBy(x => x));
            Assert.Equal(new[] { -6, -3, -2, -1, 1, 2, 3, 6 }, MathFuncs.GetFactors(-6).OrderBy(x => x));
        }
    }
}
