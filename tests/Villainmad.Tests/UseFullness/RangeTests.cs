/*
 * Checks the four numeric range types through one shared type-converter theory and through direct
 * tests of parsing, bounds, interpolation, even spacing and casts. Each theory row gives a range,
 * its invariant text and a lone value of the element type, so one test body covers int, long,
 * float and double.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class RangeTests
    {
        public static IEnumerable<object[]> Ranges()
        {
            // The high end is passed first, yet the text lists the low end first; 7 is typed per
            // row (7L, 7f, 7.0) so CanConvertFrom is checked against the matching element type.
            yield return new object[] { new RangeInt(5, -2), "{-2,5}", 7 };
            yield return new object[] { new RangeLong(5, -2), "{-2,5}", 7L };
            yield return new object[] { new RangeFloat(5, -2.5f), "{-2.5,5}", 7f };
            yield return new object[] { new RangeDouble(5, -2.5), "{-2.5,5}", 7.0 };
        }

        [Theory]
        [MemberData(nameof(Ranges))]
        public void RangesRoundTripThroughTheirTypeConverters(object range, string text, object single)
        {
            var conv = TypeDescriptor.GetConverter(range.GetType());
            Assert.Equal(text, conv.ConvertToInvariantString(range));
            Assert.Equal(range, conv.ConvertFromInvariantString(text));
            // Converting a lone value must equal parsing "{7}", a one-value range, and print back
            // as "{7}".
            Assert.Equal(conv.ConvertFromInvariantString("{7}"), conv.ConvertFrom(single));
            Assert.Equal("{7}", conv.ConvertToInvariantString(conv.ConvertFrom(single)));
            Assert.True(conv.CanConvertFrom(single.GetType()));
            Assert.True(conv.IsValid(text));
            Assert.False(conv.IsValid("{1,2,3}"));
            Assert.False(conv.IsValid(null));
            // Unparseable text makes the converter throw NotSupportedException, while Parse below
            // throws FormatException.
            Assert.Throws<NotSupportedException>(() => conv.ConvertFromInvariantString("{x}"));
        }

        [Fact]
        public void ParseRejectsBadTextAndTryParseSaysSo()
        {
            // Parse accepts the text without braces too.
            Assert.Equal(new RangeInt(3, 4), RangeInt.Parse("3,4"));
            Assert.Throws<FormatException>(() => RangeInt.Parse("{1,a}"));
            Assert.Throws<FormatException>(() => RangeLong.Parse("{1,2,3}"));
            Assert.Throws<ArgumentNullException>(() => RangeFloat.Parse(null));
            Assert.False(RangeDouble.TryParse(null, out _));
            Assert.False(RangeDouble.TryParse("{1;2}", out _));
        }

        [Fact]
        public void RangeArithmeticAndBounds()
        {
            var i = new RangeInt(10, 0);
            Assert.Equal(0, i.Min);
            Assert.Equal(10, i.Length);
            Assert.Equal(5, i.Average);
            // For RangeInt the top end counts as inside; 0.26 of the way along 0..10 is 2.6, which
            // comes back as 3.
            Assert.True(i.IsInRange(10));
            Assert.False(i.IsInRange(11));
            Assert.Equal(3, i.Lerp(0.26f));
            Assert.Equal(new RangeInt(2, 12), i.Shift(2));

            var l = new RangeLong(0, 10);
            Assert.True(l.IsInRange(0));
            // RangeLong, unlike RangeInt, leaves its top end out.
            Assert.False(l.IsInRange(10));

            var f = new RangeFloat(1, 3);
            Assert.Equal(new[] { 1f, 2f, 3f }, f.Even(3));
            // Passing true leaves the top end out: four steps of (3-1)/4 = 0.5 from 1 give 1, 1.5,
            // 2, 2.5.
            Assert.Equal(new[] { 1f, 1.5f, 2f, 2.5f }, f.Even(4, true));
            Assert.Equal(new[] { 4f, 4f }, new RangeFloat(4).Even(2));
            Assert.Equal(new[] { 1f }, f.Even(1));
            Assert.Equal(2.5f, f.Lerp(0.75f));
            Assert.True(f.IsInRange(3));

            var d = new RangeDouble(-1, 1);
            Assert.Equal(0, d.Average);
            Assert.Equal(new[] { -1.0, 0, 1 }, d.Even(3));
            Assert.Equal(new[] { -1.0 }, d.Even(1));
            Assert.Equal(new RangeDouble(-1, 1), (RangeDouble)new RangeInt(-1, 1));
            // Casting to RangeInt drops each fraction toward zero, so -1.5..1.5 becomes -1..1.
            Assert.Equal(new RangeInt(-1, 1), (RangeInt)new RangeDouble(-1.5, 1.5));
            Assert.True(new RangeFloat(2).Singular);
        }
    }
}
