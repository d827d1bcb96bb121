/*
 * Tests the queue family behind IQueue and IDeque (Deque, SortedDeque, SortedQueue, PriorityQueue,
 * PriorityDeque and Pile), plus Cycle and CircleBuffer. Sorted and priority queues must hand out
 * the largest item or highest priority first, whichever end an item enters by. Pile accepts only
 * items that extend one of its ends, Cycle rotates a ring of fixed size, and CircleBuffer
 * overwrites its oldest item when full. Shared theories run each queue from Queues through
 * empty-access errors, change events and enumerator invalidation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class QueueTests
    {
        /// <summary>
        /// Dequeues until the queue is empty, so the list shows the order in which it hands items
        /// out.
        /// </summary>
        static List<T> Drain<T>(IQueue<T> q)
        {
            var r = new List<T>();
            while (q.Count > 0) r.Add(q.Dequeue());
            return r;
        }

        [Fact]
        public void DequeIsFifoThroughIQueueAndWorksBothEnds()
        {
            IDeque<int> d = new Deque<int>();
            // Through IQueue, Enqueue adds at the back just as EnqueueLast does, while
            // EnqueueFirst puts an item at the front.
            d.Enqueue(1); d.Enqueue(2); d.EnqueueLast(3); d.EnqueueFirst(0);
            Assert.Equal(new[] { 0, 1, 2, 3 }, d.ToArray());
            Assert.Equal(0, d.Peek());
            Assert.Equal(3, d.PeekLast());
            Assert.Equal(3, d.DequeueLast());
            Assert.Equal(new[] { 0, 1, 2 }, Drain(d));
        }

        [Fact]
        public void SortedDequeFirstIsLargestAndSortedQueueDequeuesLargestFirst()
        {
            IDeque<int> d = new SortedDeque<int>(new[] { 5, 1, 3 });
            // In a sorted deque, the end named on enqueue does not decide position; 4 and 2 fall
            // into order among 5, 3 and 1.
            d.EnqueueFirst(4); d.EnqueueLast(2);
            Assert.Equal(5, d.PeekFirst());
            Assert.Equal(1, d.PeekLast());
            Assert.Equal(1, d.DequeueLast());
            Assert.Equal(new[] { 5, 4, 3, 2 }, Drain(d));

            IQueue<string> q = new SortedQueue<string>(StringComparer.Ordinal);
            foreach (var s in new[] { "b", "c", "a" }) q.Enqueue(s);
            // Under ordinal comparison, c is the largest and comes out first.
            Assert.Equal("c", q.Peek());
            Assert.Equal(new[] { "c", "b", "a" }, Drain(q));
        }

        [Fact]
        public void PriorityQueueTakesHighestPriorityFirstAndKeepsFifoAmongEquals()
        {
            var pq = new PriorityQueue<string>();
            // Priorities 1, 5 and 3 come out as 5, 3, 1.
            pq.Enqueue(1, "low"); pq.Enqueue(5, "high"); pq.Enqueue(3, "mid");
            Assert.Equal(5, pq.PeekNode().Priority);
            Assert.Equal(new[] { "high", "mid", "low" }, Drain<string>(pq));

            IQueue<string> q = new PriorityQueue<string>();
            // Without a priority, ties keep their insertion order.
            foreach (var s in new[] { "a", "b", "c", "d", "e" }) q.Enqueue(s);
            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, Drain(q));

            IDeque<string> pd = new PriorityDeque<string>();
            ((PriorityDeque<string>)pd).Enqueue(2, "x");
            ((PriorityDeque<string>)pd).Enqueue(9, "y");
            // z, enqueued without a priority, ends up at the last end behind x and y.
            pd.Enqueue("z");
            Assert.Equal("y", pd.PeekFirst());
            Assert.Equal("z", pd.DequeueLast());
            // Negative priorities are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PriorityNode<int>(-1, 0));
        }

        [Fact]
        public void PileKeepsOrderAndRejectsItemsThatFitNeitherEnd()
        {
            var p = new Pile<int>();
            Assert.True(p.Enqueue(5));
            Assert.True(p.Enqueue(7));
            Assert.True(p.Enqueue(2));
            // 6 lies between the ends 2 and 7, so it fits neither and is refused.
            Assert.False(p.Enqueue(6));
            IDeque<int> d = p;
            // The smallest item is at the first end.
            Assert.Equal(2, d.PeekFirst());
            Assert.Equal(7, d.PeekLast());
            Assert.Equal(new[] { 2, 5, 7 }, Drain(d));
        }

        [Fact]
        public void CycleWrapsAroundBothWaysAndHasAFixedSize()
        {
            var c = new Cycle<int>(new[] { 10, 20, 30 });
            // The cycle starts at 10: one step forward gives 20, two more wrap past 30 to 10, and
            // one back gives 30.
            Assert.Equal(20, c.MoveNext());
            Assert.Equal(10, c.Move(2));
            Assert.Equal(30, c.MoveBack());
            // Enumeration starts at the current item and wraps around.
            Assert.Equal(new[] { 30, 10, 20 }, c.ToArray());
            // SetMove writes 31 over the current 30, then steps forward to 10.
            c.SetMove(31, 1);
            Assert.Equal(10, c.Current);
            // MoveSet steps first: -4 in a ring of three is one step back, onto 31, which is then
            // overwritten with 32.
            c.MoveSet(-4, 32);
            Assert.Equal(new[] { 32, 10, 20 }, c.ToArray());

            ICycle<int> ic = c;
            Assert.True(ic.IsFixedSize);
            // A cycle's size is fixed, so adding and removing are not supported, and a size of 0
            // is refused.
            Assert.Throws<NotSupportedException>(() => ic.Add(1));
            Assert.Throws<NotSupportedException>(() => ic.Remove(10));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Cycle<int>(0));
        }

        [Fact]
        public void CircleBufferOverwritesTheOldestWhenFull()
        {
            var b = new CircleBuffer<int>(3);
            // Four items go into a capacity of three, so 1 is overwritten and 2 becomes the
            // oldest.
            b.Add(1, 2, 3, 4);
            Assert.Equal(3, b.Count);
            Assert.Equal(new[] { 2, 3, 4 }, b.ToArray());
            Assert.Equal(4, b.PeekLast());
            Assert.Equal(2, b.Dequeue());
            // After the dequeue, 3 and 4 remain; adding 5 and 6 overflows by one and pushes out 3.
            b.Add(5, 6);
            Assert.Equal(new[] { 4, 5, 6 }, b.ToArray());
            Assert.Equal(new[] { 5, 6 }, b.PeekLast(2));
            // Only three items are held, so four cannot be dequeued.
            Assert.Throws<ArgumentOutOfRangeException>(() => b.Dequeue(4));
            // Resize takes the buffer by ref; the capacity stays at three, so adding 7 pushes out
            // 4.
            CircleBuffer<int>.Resize(ref b, b.Count);
            b.Add(7);
            Assert.Equal(new[] { 5, 6, 7 }, b.ToArray());
            var e = b.GetEnumerator();
            e.MoveNext();
            b.Clear();
            // Clearing invalidates an open enumerator, and Peek on an empty buffer throws.
            Assert.Throws<InvalidOperationException>(() => e.MoveNext());
            Assert.Empty(b.ToArray());
            Assert.Throws<InvalidOperationException>(() => b.Peek());
        }

        /// <summary>
        /// Each row is a fresh, empty queue used by the theories below.
        /// </summary>
        public static IEnumerable<object[]> Queues()
        {
            yield return new object[] { new Deque<int>() };
            yield return new object[] { new SortedDeque<int>() };
            yield return new object[] { new SortedQueue<int>() };
            yield return new object[] { new PriorityQueue<int>() };
            yield return new object[] { new PriorityDeque<int>() };
            yield return new object[] { new Pile<int>() };
        }

        [Theory]
        [MemberData(nameof(Queues))]
        public void EmptyPeekAndDequeueThrow(IQueue<int> q)
        {
            Assert.Throws<InvalidOperationException>(() => q.Peek());
            Assert.Throws<InvalidOperationException>(() => q.Dequeue());
            // Remove on an empty queue returns false rather than throwing.
            Assert.False(q.Remove(1));
            if (q is IDeque<int> d)
            {
                Assert.Throws<InvalidOperationException>(() => d.PeekLast());
                Assert.Throws<InvalidOperationException>(() => d.DequeueLast());
            }
        }

        [Theory]
        [MemberData(nameof(Queues))]
        public void ChangesAreNotifiedAndBreakOpenEnumerators(IQueue<int> q)
        {
            var seen = new List<int>();
            ChangeNotifyEventHandler h = (s, e) => seen.Add(e.NewChanges);
            // SortedQueue is subscribed through its own event, and the other types through
            // IChangeNotify.
            if (q is SortedQueue<int> sq) sq.CollectionChanged += h;
            else ((IChangeNotify)q).CollectionChanged += h;
            q.Enqueue(1);
            Assert.NotEmpty(seen);
            // The running Changes count matches the NewChanges of the latest event.
            Assert.Equal(((dynamic)q).Changes, seen[seen.Count - 1]);
            // Remove through ICollection works on each type.
            Assert.True(((ICollection<int>)q).Remove(1));
            q.Enqueue(2);
            q.Enqueue(2);
            var e1 = q.GetEnumerator();
            e1.MoveNext();
            // Dequeuing after the enumerator has started must make its next MoveNext throw.
            q.Dequeue();
            Assert.Throws<InvalidOperationException>(() => e1.MoveNext());
        }

        [Fact]
        public void PriorityDequeRaisesOneEventPerChange()
        {
            var pd = new PriorityDeque<int>();
            var seen = new List<int>();
            pd.CollectionChanged += (s, e) => seen.Add(e.NewChanges);
            // Two enqueues, two dequeues and a clear make five changes, with one event each.
            pd.Enqueue(1); pd.Enqueue(2); pd.DequeueFirst(); pd.DequeueLast(); pd.Clear();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, seen);
            Assert.Equal(5, pd.Changes);
        }

        [Fact]
        public void SearchingFollowsTheISearchableRules()
        {
            ISearchable<int> s = new Deque<int>(new[] { 1, 2, 3 });
            Assert.Equal(2, s.Find(x => x % 2 == 0));
            // Find returns the type's default, here 0, when nothing matches, so a match on 0
            // cannot be told apart from no match.
            Assert.Equal(0, s.Find(x => x > 5));
            Assert.True(s.Exists(x => x == 3));
            Assert.False(s.TrueForAll(x => x < 3));
            // On an empty collection, TrueForAll holds with nothing to test.
            Assert.True(new Deque<int>().TrueForAll(x => false));
            // A null predicate is refused by each search.
            Assert.Throws<ArgumentNullException>(() => s.Find(null));
            Assert.Throws<ArgumentNullException>(() => s.Exists(null));
            Assert.Throws<ArgumentNullException>(() => s.TrueForAll(null));
        }
    }
}
