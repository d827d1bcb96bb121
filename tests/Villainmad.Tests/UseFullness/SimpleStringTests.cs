/*
 * Checks SimpleString and SimpleChar: which characters survive construction, round trips through
 * SimpleChar arrays, case-sensitive and case-insensitive comparison, backward searches and the
 * type converter.
 */
using System;
using System.ComponentModel;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class SimpleStringTests
    {
        [Fact]
        public void AllowedStringRoundTripsThroughSimpleChars()
        {
            var ss = new SimpleString("Hero_01.Lv+3(a|b)~");
            Assert.Equal("Hero_01.Lv+3(a|b)~", ss.ToString());
            Assert.Equal(ss, new SimpleString(ss.ToSimpleCharArray()));
            Assert.Equal('H', (char)ss[0]);
            Assert.Equal(SimpleCharEnum.Tilde, (SimpleCharEnum)ss[ss.Length - 1]);
            // Characters outside the allowed set are dropped rather than rejected: the space, '!'
            // and both accented letters vanish, leaving "Hi".
            Assert.Equal("Hi", new SimpleString("H i!\u00e9\u0149").ToString());
        }

        [Fact]
        public void IsValidCharRefusesCharsOutsideTheEnum()
        {
            Assert.True(SimpleString.IsValidChar('z'));
            Assert.True(SimpleString.IsValidChar('~'));
            Assert.False(SimpleString.IsValidChar(' '));
            Assert.False(SimpleString.IsValidChar('!'));
            Assert.False(SimpleString.IsValidChar('\u0141')); // low byte is 'A'
            Assert.False(SimpleString.ValidChars.Contains(' '));
            // An explicit cast of a disallowed char throws InvalidCastException instead of
            // dropping it.
            Assert.Throws<InvalidCastException>(() => (SimpleChar)'#');
        }

        [Fact]
        public void ComparesAndUpperCases()
        {
            var ss = new SimpleString("abc_1");
            Assert.Equal("ABC_1", ss.ToUpper().ToString());
            // Equals ignores case only when passed true; the two-argument form stays
            // case-sensitive.
            Assert.True(SimpleString.Equals(ss, new SimpleString("ABC_1"), true));
            Assert.False(SimpleString.Equals(ss, new SimpleString("ABC_1")));
            // 'c' sorts before 'd' at index 2, so abc_1 comes first.
            Assert.True(SimpleString.Compare(ss, new SimpleString("abd_1")) < 0);
            Assert.Equal(0, SimpleString.Compare(ss, "ABC_1", true));
            Assert.True(new CaseISStringComparer().Equals(ss, new SimpleString("aBc_1")));
            var chars = new CaseISCharComparer();
            Assert.True(chars.Equals((SimpleChar)'q', (SimpleChar)'Q'));
            Assert.False(chars.Equals((SimpleChar)'q', (SimpleChar)'P'));
            // Chars equal under the case-insensitive comparer must also hash alike.
            Assert.Equal(chars.GetHashCode((SimpleChar)'q'), chars.GetHashCode((SimpleChar)'Q'));
        }

        [Fact]
        public void APrefixComparesBeforeTheLongerString()
        {
            // When one string is a prefix of the other, the shorter sorts first, through Compare
            // and both CompareOrdinal overloads.
            Assert.True(SimpleString.Compare(new SimpleString("Apple"), new SimpleString("Apples")) < 0);
            Assert.True(SimpleString.Compare(new SimpleString("Apples"), new SimpleString("Apple")) > 0);
            var apple = new SimpleString("Apple");
            Assert.All(new[] { SimpleString.Compare(apple, "Apples"), apple.CompareOrdinal(apple, new SimpleString("Apples")), apple.CompareOrdinal(apple, "Apples") }, c => Assert.True(c < 0));
        }

        [Fact]
        public void LastIndexOfSearchesBackFromTheStartIndex()
        {
            var ss = new SimpleString("abcabc");
            // Searching back from index 5 over 3 chars covers indices 3 to 5: "abc" starts at 3
            // and the last 'b' is at 4.
            Assert.Equal(3, ss.LastIndexOf("abc", 5, 3));
            Assert.Equal(4, ss.LastIndexOfAny(new[] { 'b' }, 5, 3));
        }

        [Fact]
        public void ConverterTurnsStringsIntoSimpleStrings()
        {
            TypeConverter conv = TypeDescriptor.GetConverter(typeof(SimpleString));
            // The converter drops the disallowed space on the way in, and converting back to
            // string gives the stored text.
            var ss = (SimpleString)conv.ConvertFrom("a b");
            Assert.Equal("ab", ss.ToString());
            Assert.Equal("ab", conv.ConvertTo(ss, typeof(string)));
        }
    }
}
