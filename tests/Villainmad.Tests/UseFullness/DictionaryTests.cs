/*
 * Tests OrderedDictionary, which keeps keys in insertion order under a given comparer and has a
 * read-only view, and EnumeratedDictionary, which holds a fixed set of keys, raises
 * CollectionChanged when a value is set and counts those changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class DictionaryTests
    {
        [Fact]
        public void OrderedDictionaryKeepsInsertionOrderBehindAReadOnlyView()
        {
            var loops = new OrderedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            loops.Add("LoopIntro", 1);
            loops.Add("End", 3);
            // With the case-insensitive comparer, "loop" is a different key from "LoopIntro" but
            // matches "LOOP" and "Loop".
            loops.Add("loop", 2);
            var view = new OrderedDictionary<string, int>.ReadOnly(loops);

            Assert.True(view.ContainsKey("LOOP"));
            Assert.Equal(2, view["Loop"]);
            Assert.False(view.ContainsKey("Middle"));
            Assert.Throws<KeyNotFoundException>(() => view["Middle"]);
            Assert.Equal(new[] { "LoopIntro", "End", "loop" }, loops.Select(p => p.Key));
            Assert.Equal(new[] { 1, 3, 2 }, loops.Values);
        }

        [Fact]
        public void OrderedDictionaryChangesKeepTheOrderOfTheRest()
        {
            var d = new OrderedDictionary<string, int>(StringComparer.OrdinalIgnoreCase) { { "a", 1 }, { "b", 2 }, { "c", 3 } };
            Assert.Throws<ArgumentException>(() => d.Add("A", 9));
            // Setting an existing key keeps its place, and a new key is added at the end. Removing
            // "A" takes out "a", so removing "a" after it finds nothing.
            d["B"] = 20;
            d["d"] = 4;
            Assert.True(d.Remove("A"));
            Assert.False(d.Remove("a"));
            Assert.Equal(new[] { "b", "c", "d" }, d.Keys);
            Assert.Equal(new[] { 20, 3, 4 }, d.Select(p => p.Value));

            ICollection<KeyValuePair<string, int>> c = d;
            // Removing through ICollection needs the value to match as well, so ("c", 30) is not
            // removed.
            Assert.False(c.Remove(new KeyValuePair<string, int>("c", 30)));
            Assert.True(c.Remove(new KeyValuePair<string, int>("c", 3)));
            var arr = new KeyValuePair<string, int>[2];
            c.CopyTo(arr, 0);
            Assert.Equal("d", arr[1].Key);
            // After Clear the dictionary is empty and its order starts again from the next Add.
            d.Clear();
            d.Add("a", 1);
            Assert.Equal(new[] { "a" }, d.Keys);
        }

        enum Btn { A, B, C }

        [Fact]
        public void EnumeratedDictionaryHoldsAFixedKeySetAndReportsChanges()
        {
            var keys = new EnumeratedDictionary<Btn, string>(new[] { Btn.C, Btn.A });
            // Keys stay in the order given to the constructor, and every value starts as null.
            Assert.Equal(new[] { Btn.C, Btn.A }, keys.Select(p => p.Key));
            Assert.Null(keys[Btn.A]);

            var seen = new List<int>();
            keys.CollectionChanged += (s, e) => seen.Add(e.NewChanges);
            keys[Btn.A] = "Z";
            keys[Btn.C] = "X";
            // NewChanges counts up with each set value, giving 1 and then 2.
            Assert.Equal(new[] { 1, 2 }, seen);
            Assert.Equal(new[] { "X", "Z" }, keys.Select(p => p.Value));

            // Btn.B is not in the key set, so both reading and writing it throw, and the failed
            // write is not counted in Changes.
            Assert.Throws<KeyNotFoundException>(() => keys[Btn.B] = "Y");
            Assert.Throws<KeyNotFoundException>(() => keys[Btn.B]);
            Assert.Equal(2, keys.Changes);
            Assert.Throws<ArgumentException>(() => new EnumeratedDictionary<Btn, string>(new[] { Btn.A, Btn.A }));
            Assert.Throws<ArgumentNullException>(() => new EnumeratedDictionary<Btn, string>(null));
        }
    }
}
