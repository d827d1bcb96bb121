/*
 * Tests the weighted random pickers with fixed XorShift seeds so that runs repeat. ProbabilityList
 * and ProbabilitySet choose items in proportion to their priority, and the exclude lists also
 * avoid recently picked items. Statistical checks draw thousands of picks through Tally and accept
 * a band around the expected count rather than an exact figure. Other tests follow the used and
 * unused bookkeeping through removals, a shrinking exclusion and clearing, as well as the change
 * events that list edits raise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class ProbabilityTests
    {
        /// <summary>
        /// Counts how often each value comes up in n picks; a value never picked has no key at all.
        /// </summary>
        static Dictionary<string, int> Tally(Func<string> pick, int n = 4000)
        {
            var d = new Dictionary<string, int>();
            for (int i = 0; i < n; i++) { var k = pick(); d[k] = d.TryGetValue(k, out var c) ? c + 1 : 1; }
            return d;
        }

        [Fact]
        public void ProbabilityListPicksByWeightAndNeverAZeroWeight()
        {
            var g = new RandomXorShift(11);
            var l = new ProbabilityList<string>();
            l.Add("a", 1); l.Add("zero", 0); l.Add("b", 3);
            // Weights 1, 0 and 3 give b an expected 3/4 of 4000, or 3000, and the band from 2800
            // to 3200 allows for chance. The zero weight is never chosen.
            var t = Tally(() => l.RandomElement(g).Value);
            Assert.False(t.ContainsKey("zero"));
            Assert.InRange(t["b"], 2800, 3200);

            // Nodes built with no priority share one weight, so x expects half of 4000.
            var flat = new ProbabilityList<string>(new[] { new PriorityNode<string>("x"), new PriorityNode<string>("y") });
            Assert.InRange(Tally(() => flat.RandomElement(g).Value)["x"], 1800, 2200);
            Assert.Throws<InvalidOperationException>(() => new ProbabilityList<int>().RandomIndex(g));
        }

        [Fact]
        public void ProbabilityListKeepsPrioritiesThroughItsListFaces()
        {
            var l = new ProbabilityList<string>();
            var seen = new List<int>();
            l.CollectionChanged += (s, e) => seen.Add(e.NewChanges);
            l.Add("a", 2);
            // Inserting at index 0 puts b before a, giving b (5) then a (2).
            l.Insert(0, "b", 5);
            ((IList<string>)l)[1] = "c";
            Assert.Equal(new PriorityNode<string>(2, "c"), l[1]);
            Assert.Equal(7, l.PrioritySum());
            // Sorting by priority puts c (2) before b (5).
            l.SortPriority();
            Assert.Equal(new[] { "c", "b" }, l.ToArray());
            Assert.True(l.Remove("b"));
            // Each of the five edits (add, insert, set, sort and remove) raised one event.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, seen);
            Assert.Throws<ArgumentOutOfRangeException>(() => l.Insert(5, "z"));
        }

        [Fact]
        public void ProbabilitySetHoldsEachValueOnceAndPicksByWeight()
        {
            var g = new RandomXorShift(12);
            // The set uses the given comparer, so "A" repeats "a" and its weight of 9 is not
            // applied.
            var s = new ProbabilitySet<string>(StringComparer.OrdinalIgnoreCase);
            Assert.True(s.Add("a", 1));
            Assert.False(s.Add("A", 9));
            Assert.True(s.Add("b", 3));
            Assert.True(s.Add("zero", 0));
            Assert.True(s.Contains("B"));
            var t = Tally(() => s.RandomElement(g).Value);
            Assert.False(t.ContainsKey("zero"));
            Assert.InRange(t["b"], 2800, 3200);
            Assert.True(s.Remove("ZERO"));
            // After removing zero, only a (1) and b (3) remain, so the sum is 4.
            Assert.Equal(4, s.PrioritySum());
            Assert.Throws<InvalidOperationException>(() => new ProbabilitySet<int>().RandomElement(g));
        }

        [Fact]
        public void RandExcludeListDoesNotRepeatRecentPicks()
        {
            var g = new RandomXorShift(13);
            var l = new RandExcludeList<int>(Enumerable.Range(1, 5), 4, 2);
            // With five items, the first five picks are all different.
            var first = Enumerable.Range(0, 5).Select(_ => l.RandomElement(g)).ToList();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, first.OrderBy(x => x));
            for (int i = 0; i < 200; i++)
            {
                var used = l.UsedElements.ToArray();
                // Every item is in exactly one of the used and unused groups, and no pick repeats
                // an item still marked used.
                Assert.Equal(5, used.Length + l.UnusedElements.Count);
                Assert.DoesNotContain(l.RandomElement(g), used);
            }
            Assert.Throws<InvalidOperationException>(() => new RandExcludeList<int>().RandomElement(g));
            // A null generator is refused.
            Assert.Throws<ArgumentNullException>(() => l.RandomElement((RandomGen)null));
        }

        [Fact]
        public void RandExcludeListFreesPicksWhenTheExclusionShrinksOrIsCleared()
        {
            var g = new RandomXorShift(14);
            var l = new RandExcludeList<int>(Enumerable.Range(1, 6), 4, 2);
            for (int i = 0; i < 4; i++) l.RandomElement(g);
            // Lowering ExclusionMax to 1 trims the used group to one item, leaving five of the six
            // unused.
            l.ExclusionMax = 1;
            Assert.Equal(1, l.UsedElements.Count);
            Assert.Equal(5, l.UnusedElements.Count(x => true));
            for (int i = 0; i < 50; i++) l.RandomElement(g);

            var last = l.UsedElements.ToArray();
            // Removing the only used item from the list also removes it from the used group.
            l.RemoveAt(l.IndexOf(last[0]));
            Assert.Equal(0, l.UsedElements.Count);
            l.RandomElement(g);
            // ClearUsed returns every remaining item, now five, to the unused group.
            l.ClearUsed();
            Assert.Equal(5, l.UnusedElements.Count);
        }

        [Fact]
        public void RandProbExcludeListWeighsUnusedItemsAndFreesTheOldestWhenFull()
        {
            var g = new RandomXorShift(15);
            var l = new RandProbExcludeList<string>(4, 2, 2);
            l.Add("a", 1); l.Add("b", 1); l.Add("c", 2);
            // The first three of 30 picks cover a, b and c, so no item repeats before all three
            // have been used, even though c weighs twice as much.
            var picks = Enumerable.Range(0, 30).Select(_ => l.RandomElement(g).Value).ToList();
            Assert.Equal(new[] { "a", "b", "c" }, picks.Take(3).OrderBy(x => x));
            Assert.All(picks, p => Assert.Contains(p, new[] { "a", "b", "c" }));

            var w = new RandProbExcludeList<string>(4, 1, 1);
            w.Add("zero", 0); w.Add("x", 1); w.Add("y", 3);
            // The zero weight is never picked, while both weighted items appear across 2000 draws.
            var t = Tally(() => w.RandomElement(g).Value, 2000);
            Assert.False(t.ContainsKey("zero"));
            Assert.True(t["x"] > 0 && t["y"] > 0);
            Assert.Throws<InvalidOperationException>(() => new RandProbExcludeList<int>().RandomElement(g));
        }

        [Fact]
        public void RandProbExcludeListForgetsRemovedPicks()
        {
            var g = new RandomXorShift(16);
            var l = new RandProbExcludeList<string>(4, 4, 2);
            l.Add("a", 1); l.Add("b", 1); l.Add("c", 1); l.Add("d", 1);
            // Three picks out of four items are all excluded, then removed in three ways: by
            // value, by node and by index.
            var p = new[] { l.RandomElement(g), l.RandomElement(g), l.RandomElement(g) };
            Assert.True(l.Remove(p[0].Value));
            Assert.True(l.Remove(p[1]));
            l.RemoveAt(l.IndexOf(p[2].Value));
            // Removed items leave the used group too, so only the one item never picked remains
            // unused.
            Assert.Equal(0, l.UsedElements.Count);
            Assert.Equal(1, l.UnusedElements.Count);
            Assert.Single(l.UnusedElements.ToArray());
            l.Add("e", 1); l.Add("f", 1);
            var q = new[] { l.RandomElement(g), l.RandomElement(g) };
            // The two new picks are removed by predicate and by range, and again only one unpicked
            // item stays unused.
            l.RemoveAll((string v) => v == q[0].Value); l.RemoveRange(l.IndexOf(q[1].Value), 1);
            Assert.Single(l.UnusedElements.ToArray());
        }

        [Fact]
        public void RandProbExcludeListThrowsWhenEveryItemIsExcluded()
        {
            var g = new RandomXorShift(17);
            var l = new RandProbExcludeList<string>(4, 5, 2);
            l.Add("a", 1); l.Add("b", 1);
            l.RandomElement(g); l.RandomElement(g);
            // Both items are still excluded after two picks, so there is nothing left to choose.
            Assert.Throws<InvalidOperationException>(() => l.RandomElement(g));
        }
    }
}
