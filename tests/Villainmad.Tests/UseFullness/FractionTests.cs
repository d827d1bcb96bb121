/*
 * Tests the Fraction value type for its arithmetic, comparisons, errors, parsing and type
 * converter. Each test builds fractions through constructors, operators, Parse or ParseDouble,
 * then checks the exact numerator and denominator. Fractions kept in higher terms, via a false
 * argument, show where reduction is skipped.
 */
using System;
using System.ComponentModel;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class FractionTests
    {
        /// <summary>
        /// Checks the stored numerator and denominator exactly, so 2/4 and 1/2 do not pass for each
        /// other.
        /// </summary>
        static void Is(int num, int den, Fraction f)
        {
            Assert.Equal(num, f.Numerator);
            Assert.Equal(den, f.Denominator);
        }

        [Fact]
        public void ArithmeticGivesLowestTermsWithTheSignOnTop()
        {
            Is(5, 6, new Fraction(1, 2) + new Fraction(1, 3));
            Is(1, 2, new Fraction(3, 4) - new Fraction(1, 4));
            Is(1, 2, new Fraction(2, 3) * new Fraction(3, 4));
            Is(2, 1, new Fraction(1, 2) / new Fraction(1, 4));
            // A negative denominator moves its sign to the numerator, and 3/6 reduces to 1/2.
            Is(-1, 2, new Fraction(3, -6));
            Is(-1, 2, -new Fraction(1, 2));
            // With false, the sum of 1/4 and 1/4 keeps its terms as 2/4.
            Is(2, 4, Fraction.Add(new Fraction(1, 4), new Fraction(1, 4), false));
            Is(3, 1, new Fraction(1, 3).GetReciprocal());
            Assert.Equal(0.75, new Fraction(3, 4).Value);
        }

        [Fact]
        public void EqualityIsByValueUnlessAskedForTheExactTerms()
        {
            var half = new Fraction(1, 2);
            var twoQuarters = new Fraction(2, 4, false);
            // == compares values, but ValueEquals compares the stored terms, so 1/2 and 2/4 differ
            // until the latter is reduced.
            Assert.True(half == twoQuarters);
            Assert.False(half.ValueEquals(twoQuarters));
            Assert.True(half.ValueEquals(twoQuarters.GetLowestTerms()));
            Assert.True(half == 0.5);
            Assert.True(new Fraction(1, 3) < half);
            Assert.Equal(1, half.CompareTo(0.25));
            // 1/8 is below the bound of 1/4, so it comes back as 1/4.
            Is(1, 4, Fraction.Clamp(new Fraction(1, 8), new Fraction(3, 4), new Fraction(1, 4)));
        }

        [Fact]
        public void ZeroDenominatorsAndOverflowAreRefused()
        {
            Assert.Throws<DivideByZeroException>(() => new Fraction(1, 0));
            Assert.Throws<DivideByZeroException>(() => new Fraction(0, 5).GetReciprocal());
            Assert.Throws<DivideByZeroException>(() => new Fraction(1, 2) / new Fraction(0, 3));
            // int.MaxValue + 1 overflows the numerator. Multiplying by 1/3 overflows the
            // denominator, since int.MaxValue × 3 does not fit.
            Assert.Throws<OverflowException>(() => new Fraction(int.MaxValue) + new Fraction(1));
            Assert.Throws<OverflowException>(() => new Fraction(1, int.MaxValue) * new Fraction(1, 3));
        }

        [Fact]
        public void ParsesPlainAndMixedFormsAndRejectsOthers()
        {
            Is(3, 4, Fraction.Parse("3/4"));
            // The whole part may be followed by a space or a plus sign. 1 1/2 becomes 3/2.
            Is(3, 2, Fraction.Parse("1 1/2"));
            Is(7, 4, Fraction.Parse("1+3/4"));
            // Parsing keeps the terms as written.
            Is(2, 4, Fraction.Parse("2/4"));
            Assert.Equal("1 3/4", new Fraction(7, 4).ToString(true));
            Assert.Equal("7/4", new Fraction(7, 4).ToString());
            // Zero's mixed form prints as 0 0/0.
            Assert.Equal("0 0/0", Fraction.Zero.ToString(true));
            // A bare whole number is refused: the text needs a fraction part.
            Assert.Throws<FormatException>(() => Fraction.Parse("3"));
            Assert.Throws<FormatException>(() => Fraction.Parse("1 2 3/4"));
            Assert.Throws<FormatException>(() => Fraction.Parse("a/4"));
            Assert.Throws<ArgumentNullException>(() => Fraction.Parse(null));
            // In the mixed form, 2147483647 × 2 + 1 does not fit an int.
            Assert.Throws<OverflowException>(() => Fraction.Parse("2147483647 1/2"));
            Assert.False(Fraction.TryParse("1/2/3", out _));
        }

        [Fact]
        public void NegativeMixedFormsParseBack()
        {
            Is(-3, 2, Fraction.Parse("-1 1/2"));
            // ToString(true) of a negative fraction parses back to the same value.
            Is(-7, 4, Fraction.Parse(new Fraction(-7, 4).ToString(true)));
            Is(-1, 2, Fraction.Parse(new Fraction(-1, 2).ToString(true)));
        }

        [Fact]
        public void DoublesBecomeExactFractions()
        {
            Is(3, 4, Fraction.ParseDouble(0.75));
            Is(3, 2, Fraction.ParseDouble(1.5));
            Is(-1, 2, Fraction.ParseDouble(-0.5));
            // A double of 1/3 comes back as exactly 1/3.
            Is(1, 3, Fraction.ParseDouble(1.0 / 3));
            Is(4, 1, Fraction.ParseDouble(4));
            Assert.Throws<OverflowException>(() => Fraction.ParseDouble(1e10));
            // 1e10 does not fit an int, and PI throws OverflowException as well.
            Assert.Throws<OverflowException>(() => Fraction.ParseDouble(Math.PI));
            Assert.False(Fraction.TryParseDouble(-1e10, out _));
        }

        [Fact]
        public void TheTypeConverterReadsAndWritesStringsAndDoubles()
        {
            var conv = TypeDescriptor.GetConverter(typeof(Fraction));
            var f = (Fraction)conv.ConvertFromInvariantString("5/8");
            Is(5, 8, f);
            Assert.Equal("5/8", conv.ConvertToInvariantString(f));
            Assert.Equal(0.625, conv.ConvertTo(f, typeof(double)));
            Is(5, 8, (Fraction)conv.ConvertFrom(0.625));
            Assert.True(conv.IsValid("1 1/2"));
            Assert.False(conv.IsValid("1.5"));
            // Text the converter cannot read, and doubles it cannot turn into a Fraction, throw
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => conv.ConvertFromInvariantString("x/y"));
            Assert.Throws<NotSupportedException>(() => conv.ConvertFrom(1e12));
        }
    }
}
