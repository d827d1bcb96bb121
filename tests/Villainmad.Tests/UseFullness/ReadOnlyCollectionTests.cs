/*
 * Exercises the read-only wrappers and the change-counting NotifyList. A shared theory gives each
 * wrapper a fresh source and checks that writes through the wrapper throw while additions to the
 * source show up at once; other tests cover change events, random picks, queue and deque peeking,
 * range searches, set queries and per-read conversion.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class ReadOnlyCollectionTests
    {
        [Fact]
        public void NotifyListReportsEachChangeAndItsReadOnlyViewFollows()
        {
            var list = new NotifyList<int>(new[] { 3, 1 });
            var view = list.AsReadOnly();
            var seen = new List<int>();
            // Each event reports a running change count: Add, Insert, Sort, Remove(9) and
            // RemoveAll give 1 to 5, and the failed Remove(42) raises nothing. The list goes
            // [3,1], [3,1,2], [9,3,1,2], [1,2,3,9], [1,2,3], [1,2], which the view reflects.
            list.CollectionChanged += (s, e) => seen.Add(e.NewChanges);

            list.Add(2);
            list.Insert(0, 9);
            list.Sort();
            Assert.True(list.Remove(9));
            Assert.False(list.Remove(42));
            Assert.Equal(1, list.RemoveAll(x => x == 3));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, seen);
            Assert.Equal(new[] { 1, 2 }, view.ToArray());

            var en = list.GetEnumerator();
            en.MoveNext();
            list.Clear();
            Assert.Throws<InvalidOperationException>(() => en.MoveNext());
            list.Clear();
            // Only the first Clear counts, so 5 + 1 = 6; clearing an already empty list adds no
            // change.
            Assert.Equal(6, list.Changes);
            Assert.Equal(0, view.Count);
        }

        [Fact]
        public void NotifyListReportsSettingAnItem()
        {
            var list = new NotifyList<string>(new[] { "x", "y" });
            var seen = new List<int>();
            list.CollectionChanged += (s, e) => seen.Add(e.NewChanges);
            // Replacing an item through the indexer counts as one change.
            list[1] = "A";
            Assert.Equal(new[] { 1 }, seen);
            Assert.Equal(1, list.Changes);
        }

        public static IEnumerable<object[]> Views()
        {
            // src is reassigned for each row so every view wraps its own list.
            List<int> src;
            yield return new object[] { src = new List<int> { 1, 2, 3 }, new ReadOnlyCollection<int>(src) };
            yield return new object[] { src = new List<int> { 1, 2, 3 }, new ReadOnlyList<int>(src) };
            yield return new object[] { src = new List<int> { 1, 2, 3 }, new ReadOnlyEnumerable<int>(src) };
            yield return new object[] { src = new List<int> { 1, 2, 3 }, new ConversionCollection<int, int>(src, x => x) };
            var set = new HashSet<int> { 1, 2, 3 };
            yield return new object[] { set, new ReadOnlySet<int>(set) };
            var deq = new Deque<int>(new[] { 1, 2, 3 });
            yield return new object[] { deq, deq.AsReadOnly() };
            var sq = new Deque<int>(new[] { 1, 2, 3 });
            yield return new object[] { sq, new ReadOnlyQueue<int>((IQueue<int>)sq) };
        }

        [Theory]
        [MemberData(nameof(Views))]
        public void ViewsRefuseChangesButShowTheSourceLive(ICollection<int> source, ICollection<int> view)
        {
            Assert.True(view.IsReadOnly);
            Assert.Throws<NotSupportedException>(() => view.Add(4));
            Assert.Throws<NotSupportedException>(() => view.Remove(1));
            Assert.Throws<NotSupportedException>(() => view.Clear());
            // Adding to the source after the view exists must show in Count, Contains and CopyTo.
            source.Add(4);
            Assert.Equal(4, view.Count);
            Assert.True(view.Contains(4));
            var arr = new int[5];
            // With offset 1 the four items fill arr[1] to arr[4], so the added 4 lands last.
            view.CopyTo(arr, 1);
            Assert.Equal(4, arr[4]);
            // Every view also implements ISearchable; Find returns the first even item, 2, and a
            // null predicate is rejected.
            Assert.Equal(2, ((ISearchable<int>)view).Find(x => x % 2 == 0));
            Assert.Throws<ArgumentNullException>(() => ((ISearchable<int>)view).Exists(null));
        }

        [Fact]
        public void RandomElementWithACryptoGeneratorStaysInsideTheSource()
        {
            // CryptRNG wraps a seeded RandomXorShift as a RandomNumberGenerator; with one item in
            // each source, all 20 picks per view must be 5.
            RandomNumberGenerator rng = new RandomGen.CryptRNG(new RandomXorShift(7));
            var src = new List<int> { 5 };
            var picks = new Func<RandomNumberGenerator, int>[] {
                new ReadOnlyCollection<int>(src).RandomElement, new ReadOnlyList<int>(src).RandomElement,
                new ReadOnlyEnumerable<int>(src).RandomElement, new ReadOnlyQueue<int>(new Queue<int>(src)).RandomElement,
                new ReadOnlySet<int>(new HashSet<int>(src)).RandomElement,
                new ConversionCollection<int, int>(src, x => x).RandomElement,
            };
            foreach (var pick in picks)
                for (int i = 0; i < 20; i++)
                    Assert.Equal(5, pick(rng));
        }

        [Fact]
        public void QueueAndDequeViewsPeekButCannotDequeue()
        {
            var q = new Queue<string>(new[] { "a", "b" });
            IQueue<string> rq = new ReadOnlyQueue<string>(q);
            Assert.Equal("a", rq.Peek());
            // Peek reads the front, but any call that would change the queue or deque throws.
            Assert.Throws<NotSupportedException>(() => rq.Dequeue());
            Assert.Throws<NotSupportedException>(() => rq.Enqueue("c"));

            IDeque<string> rd = new Deque<string>(new[] { "a", "b" }).AsReadOnly();
            Assert.Equal("a", rd.Peek());
            Assert.Equal("b", rd.PeekLast());
            Assert.Throws<NotSupportedException>(() => rd.DequeueLast());
            Assert.Throws<NotSupportedException>(() => rd.EnqueueFirst("z"));
        }

        [Fact]
        public void ReadOnlyListSearchesForwardAndBackOverRanges()
        {
            var l = new ReadOnlyList<int>(new[] { 1, 2, 1, 2 });
            // Searching from index 1 finds the second 1 at 2; with count 1 only index 3 is looked
            // at, giving -1.
            Assert.Equal(2, l.IndexOf(1, 1));
            Assert.Equal(-1, l.IndexOf(1, 3, 1));
            Assert.Equal(3, l.LastIndexOf(2));
            // Backward searches run from the start index down over count items: from 2 over 3
            // means indices 2, 1, 0, finding 2 at index 1; from 1 over 2 finds 1 at 0.
            Assert.Equal(1, l.FindLastIndex(2, 3, x => x == 2));
            Assert.Equal(0, l.LastIndexOf(1, 1, 2));
            // A range reaching below 0 (1 back over 3) or past the end (2 forward over 3) throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => l.FindLastIndex(1, 3, x => true));
            Assert.Throws<ArgumentException>(() => l.FindIndex(2, 3, x => true));
            Assert.Throws<NotSupportedException>(() => ((IList<int>)l)[0] = 5);
        }

        [Fact]
        public void ReadOnlySetAnswersSetQuestionsOfItsSource()
        {
            var s = new ReadOnlySet<int>(new HashSet<int> { 1, 2 });
            Assert.True(s.IsProperSubsetOf(new[] { 1, 2, 3 }));
            Assert.True(s.SetEquals(new[] { 2, 1 }));
            Assert.False(s.Overlaps(new[] { 5 }));
            Assert.Throws<ArgumentNullException>(() => s.IsSupersetOf(null));
            Assert.Throws<NotSupportedException>(() => ((ISet<int>)s).UnionWith(new[] { 3 }));
        }

        [Fact]
        public void ConversionCollectionConvertsOnEveryRead()
        {
            var src = new List<int> { 1, 2 };
            var c = new ConversionCollection<int, string>(src, x => "#" + x);
            src.Add(3);
            // The item added after construction appears, so the converter runs on each read;
            // Contains compares converted values, matching "#3" but not "3".
            Assert.Equal(new[] { "#1", "#2", "#3" }, c.ToArray());
            Assert.True(c.Contains("#3"));
            Assert.False(c.Contains("3"));
            Assert.Throws<ArgumentNullException>(() => new ConversionCollection<int, string>(src, null));
        }
    }
}
