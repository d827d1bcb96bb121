/*
 * Tests DoubleDictionary, which finds keys from values as well as values from keys. Both sides
 * must stay in step when a key is set again, when a value is held by two keys, and when a key or a
 * value is removed.
 */
using System;
using System.Collections.Generic;
using UseFullness;
using UseFullness.Linq;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class DoubleDictionaryTests
    {
        [Fact]
        public void KeyIsFoundFromValueAndRemovedByEitherSide()
        {
            var dict = new DoubleDictionary<string, int>(StringComparer.OrdinalIgnoreCase) { { "one", 1 }, { "two", 2 } };
            var view = dict.AsReadOnly();
            Assert.Equal("two", view.GetKey(2));
            Assert.True(view.ContainsValue(1));

            // Setting an existing key to a new value drops the old value, so 2 is no longer found.
            dict["TWO"] = 3; // an existing key moves to its new value
            Assert.False(dict.ContainsValue(2));
            Assert.True(dict.ContainsKey("two"));
            // Under the case-insensitive comparer either spelling of the key counts as a match.
            Assert.Equal("TWO", dict.GetKey(3), StringComparer.OrdinalIgnoreCase);
            Assert.Throws<KeyNotFoundException>(() => dict.GetKey(2));

            // Removing by value also removes its key, and a second RemoveValue finds nothing.
            Assert.True(dict.RemoveValue(1));
            Assert.False(dict.ContainsKey("one"));
            Assert.False(dict.RemoveValue(1));
            Assert.True(dict.RemoveKey("Two"));
            Assert.False(dict.ContainsValue(3));
            Assert.Equal(0, dict.Count);
        }

        [Fact]
        public void ValueUnderTwoKeysStaysFoundUntilBothAreGone()
        {
            var dict = new DoubleDictionary<string, int>(null, null) { { "a", 7 }, { "b", 7 } };
            Assert.True(dict.RemoveKey("a"));
            // With 7 held by two keys, removing "a" leaves 7 found under "b".
            Assert.Equal("b", dict.GetKey(7));
            Assert.True(dict.KeyValueMatch("b", 7));
            Assert.True(dict.RemoveValue(7));
            Assert.False(dict.ContainsValue(7));
        }

        [Fact]
        public void PairIsRemovedOnlyWhenKeyAndValueMatch()
        {
            var dict = new DoubleDictionary<string, int>(null) { { "a", 1 }, { "b", 2 }, { "c", 3 } };
            ICollection<KeyValuePair<string, int>> pairs = dict;
            // Removing a pair through ICollection needs both the key and the value to match.
            Assert.False(pairs.Remove(new KeyValuePair<string, int>("a", 2)));
            // RemoveAll returns how many pairs it removed, here "b" and "c", and their values stop
            // being found.
            Assert.Equal(2, dict.RemoveAll(kvp => kvp.Value >= 2));
            Assert.Equal(new[] { new KeyValuePair<string, int>("a", 1) }, dict.ToArray());
            Assert.False(dict.ContainsValue(3));
        }
    }
}
