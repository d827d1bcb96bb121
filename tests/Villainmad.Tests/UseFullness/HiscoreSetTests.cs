/*
 * Tests HiscoreSet, a set with a capacity that keeps its highest entries in descending order and
 * raises a change count on each accepted edit. Set operations are applied first, and the result is
 * then trimmed to capacity. A custom comparer can reverse what counts as high.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class HiscoreSetTests
    {
        [Fact]
        public void KeepsOnlyTheHighestScoresUpToItsCapacity()
        {
            var h = new HiscoreSet<int>(3);
            var seen = new List<int>();
            // NewChanges counts accepted edits; only the four successful adds raise it, so refused
            // adds fire nothing.
            h.CollectionChanged += (s, e) => seen.Add(e.NewChanges);
            Assert.True(h.Add(10));
            Assert.True(h.Add(50));
            Assert.True(h.Add(30));
            Assert.True(h.Add(20));
            // With three entries held, 5 is below the minimum of 20 and 30 is a repeat, so both
            // are refused.
            Assert.False(h.Add(5));
            Assert.False(h.Add(30));
            Assert.Equal(new[] { 50, 30, 20 }, h.ToArray());
            Assert.Equal(20, h.Min);
            Assert.Equal(50, h.Max);
            Assert.Equal(new[] { 1, 2, 3, 4 }, seen);

            // Lowering the capacity drops the lowest entry, 20.
            h.Capacity = 2;
            Assert.Equal(new[] { 50, 30 }, h);
            Assert.Throws<ArgumentOutOfRangeException>(() => new HiscoreSet<int>(0));
        }

        [Fact]
        public void SetOperationsRespectTheCapacity()
        {
            var h = new HiscoreSet<int>(4, new[] { 1, 2, 3 });
            // The union is 9, 8, 3, 2, 1, 0, trimmed to the top four.
            h.UnionWith(new[] { 9, 8, 0 });
            Assert.Equal(new[] { 9, 8, 3, 2 }, h.ToArray());
            // 3 is in both sets, so it leaves; 7 joins, and the set stays within four.
            h.SymmetricExceptWith(new[] { 3, 7 });
            Assert.Equal(new[] { 9, 8, 7, 2 }, h.ToArray());
            // Only 9 and 7 are in both; 100 was never held, so it does not join.
            h.IntersectWith(new[] { 9, 7, 100 });
            Assert.Equal(new[] { 9, 7 }, h.ToArray());
            h.ExceptWith(new[] { 9 });
            Assert.Equal(new[] { 7 }, h.ToArray());
            Assert.Throws<ArgumentNullException>(() => h.UnionWith(null));
        }

        [Fact]
        public void IntersectWithIgnoresRepeats()
        {
            var h = new HiscoreSet<int>(5, new[] { 10, 20, 30 });
            // Repeats in the argument still leave just one 10.
            h.IntersectWith(new[] { 10, 10, 10 });
            Assert.Equal(new[] { 10 }, h.ToArray());
        }

        [Fact]
        public void ViewsAndComparersFollowTheScoreOrder()
        {
            var h = new HiscoreSet<int>(10, Enumerable.Range(1, 6));
            // The bounds are given high first to match the descending order, and both are
            // included.
            Assert.Equal(new[] { 4, 3, 2 }, h.GetViewBetween(4, 2).ToArray());
            Assert.True(h.SetEquals(new[] { 6, 5, 4, 3, 2, 1 }));

            // ComparerReverser flips the order so the lowest values are kept: of 5, 1 and 3, a
            // capacity of two keeps 1 and 3.
            var lowWins = new HiscoreSet<int>(2, new ComparerReverser<int>(null));
            lowWins.UnionWith(new[] { 5, 1, 3 });
            Assert.Equal(new[] { 1, 3 }, lowWins.ToArray());

            var en = h.GetEnumerator();
            h.Remove(6);
            // Removing an entry invalidates enumerators that are already open.
            Assert.Throws<InvalidOperationException>(() => en.MoveNext());
            Assert.Equal(5, h.AsReadOnly().Count);
        }
    }
}
