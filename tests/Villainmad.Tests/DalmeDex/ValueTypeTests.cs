/*
 * Tests small value types: two StructRef wrappers that must give back the value last written,
 * ScreenResolution's parsing, ratio clamping and ordering, and its TypeDescriptor converter.
 */
using System;
using System.ComponentModel;
using DalmeDex;
using DalmeDex.Configuration;
using Microsoft.Xna.Framework;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    public class ValueTypeTests
    {
        [Fact]
        public void StructRefsHoldTheirValueAcrossReadsAndWrites()
        {
            StructRefObfuscate<long> secret = 1234567890123L;
            Assert.Equal(1234567890123L, secret.Value);
            // The value is read twice to show that a read leaves the stored value unchanged.
            Assert.Equal(1234567890123L, secret.Value);
            secret.Value = -5;
            Assert.Equal(-5L, (long)secret);
            var vec = new StructRefObfuscate<Vector2>(new Vector2(1.5f, -2), new RandomMWC());
            Assert.Equal(new Vector2(1.5f, -2), vec.Value);
            StructRefHide<int> hidden = 42;
            Assert.Equal(42, hidden.Value);
            hidden.Value = 7;
            Assert.Equal(7, hidden.Value);
            // A default-constructed StructRefHide reads as 0.
            Assert.Equal(0, new StructRefHide<int>().Value);
        }

        [Fact]
        public void ScreenResolutionParsesAndKeepsItsRatio()
        {
            // Parsing trims spaces and accepts an upper-case X. ToString writes a lower-case x
            // inside square brackets.
            var res = ScreenResolution.Parse(" [1920X1080] ");
            Assert.Equal(1080, res.Height);
            Assert.Equal("[1920x1080]", res.ToString());
            Assert.Equal(new Fraction(16, 10), new ScreenResolution(1280, 800).Ratio);
            // Ratios are kept between 5:4 and 16:9 by changing the height: 1280 / 1.25 = 1024 and
            // 1280 * 9 / 16 = 720.
            Assert.Equal(1024, new ScreenResolution(1280, 2000).Height);   // clamped to 5:4
            Assert.Equal(720, new ScreenResolution(1280, 100).Height);     // clamped to 16:9
            // Two resolutions of the same width are ordered by ratio, so 5:4 comes before 16:9.
            Assert.True(new ScreenResolution(1280, 1024) < new ScreenResolution(1280, 720));   // same width: by ratio
            Assert.True(new ScreenResolution(1024, 768) < ScreenResolution.Default);
            Assert.Equal(ScreenResolution.Default, default(ScreenResolution));
            // The text must be in square brackets. 600x400 is refused like the constructor's
            // 600x480, which is out of range.
            Assert.False(ScreenResolution.TryParse("1920x1080", out _));
            Assert.False(ScreenResolution.TryParse("[600x400]", out _));
            Assert.Throws<FormatException>(() => ScreenResolution.Parse("[axb]"));
            Assert.Throws<ArgumentNullException>(() => ScreenResolution.Parse(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ScreenResolution(600, 480));
        }

        [Fact]
        public void ScreenResolutionConverterGoesThroughStrings()
        {
            var conv = TypeDescriptor.GetConverter(typeof(ScreenResolution));
            Assert.Equal(new ScreenResolution(1600, 900), conv.ConvertFromInvariantString("[1600x900]"));
            Assert.Equal("[1280x960]", conv.ConvertToInvariantString(new ScreenResolution(1280, 960)));
            Assert.True(conv.IsValid("[800x600]"));
            Assert.False(conv.IsValid("[800x100]"));
            // The converter turns a format error into NotSupportedException, where Parse throws
            // FormatException.
            Assert.Throws<NotSupportedException>(() => conv.ConvertFromInvariantString("800x600"));
        }
    }
}
