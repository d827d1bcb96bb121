/*
 * Keeps an ordered list of value–priority nodes and picks entries at random, weighted by each
 * node's priority. A List<PriorityNode<T>> holds the nodes, and the class exposes them both as
 * nodes and as plain values. Most value-based overloads wrap their predicate, converter or
 * comparer through a PriorityNode helper and then fall into the node-based overload. Mutating
 * methods call CallChange, which bumps the Changes counter and raises CollectionChanged; the
 * nested Enumerator compares that counter on each MoveNext to detect edits made during iteration.
 * The #define DEBUG makes the Debug.WriteLine calls in selectWeight compile in this file in every
 * build, since those calls are conditional on that symbol.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace UseFullness
{
    /// <summary>
    /// DebuggerTypeProxy shows the list through UseFullness_PriorityDebugView in the debugger, and
    /// DebuggerDisplay shows only Count on the collapsed line.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(UseFullness_PriorityDebugView<>))]
    [DebuggerDisplay("Count = {Count}")]
    public class ProbabilityList<T> : IProbabilityCollection<T>,
                                      IRandomSelect<PriorityNode<T>>,
                                      IList<PriorityNode<T>>,
                                      IList<T>,
                                      IArrayConvertible<PriorityNode<T>>,
                                      IArrayConvertible<T>,
                                      System.Collections.ICollection,
                                      IChangeNotify,
                                      IChangeCounter,
                                      ISearchable<T>,
                                      ISerializable,
                                      IDeserializationCallback
    {
#region Constructors

#region Constants
        /// <summary>
        /// Initial capacity for the parameterless constructor, and also the floor that TrimExcess
        /// never shrinks below.
        /// </summary>
        private const Int32 DefaultCapacity = 4;
#endregion

        public ProbabilityList()
            : this(DefaultCapacity)
        { }

        /// <summary>
        /// The capacity goes straight to List&lt;T&gt;, which rejects a negative value itself.
        /// </summary>
        public ProbabilityList(Int32 capacity)
        {
            _items = new List<PriorityNode<T>>(capacity);
        }
        /// <summary>
        /// The collection is enumerated twice: once to reject any node with a negative priority,
        /// and once to copy. It must yield the same nodes on both passes, and nothing is stored if
        /// validation throws.
        /// </summary>
        public ProbabilityList(IEnumerable<PriorityNode<T>> collection)
        {
            foreach (var node in collection)
            {
                if (node.Priority < 0)
                    throw new ArgumentException("A node in the specified collection had a Priority less than 0.", "collection");
            }

            _items = new List<PriorityNode<T>>(collection);
        }
#endregion

#region Fields
        /// <summary>
        /// Backing store in insertion order. Indexes, search ranges and the cumulative walk in
        /// selectWeight all follow this order, and OnDeserialization replaces it wholesale.
        /// </summary>
        private List<PriorityNode<T>> _items;

        /// <summary>
        /// Modification counter advanced by CallChange. Enumerators take a snapshot of it, and it
        /// is saved and restored with serialization.
        /// </summary>
        public Int32 Changes
        {
            get;
            private set;
        }
#endregion

#region Properties
#region Indexers
        /// <summary>
        /// The setter raises a change only when the new node differs from the old one under
        /// PriorityNode's != operator, so assigning an equal node leaves Changes untouched.
        /// </summary>
        public PriorityNode<T> this[Int32 index]
        {
            get { return _items[index]; }
            set
            {
                var oldValue = _items[index];
                _items[index] = value;
                if (value != oldValue)
                    CallChange();
            }
        }
        /// <summary>
        /// Value view of the indexer. Writing keeps the slot's existing priority and replaces only
        /// the value, going through the node indexer so the same change check applies.
        /// </summary>
        T IList<T>.this[Int32 index]
        {
            get { return this[index].Value; }
            set
            {
                var oldValue = this[index];
                this[index] = new PriorityNode<T>(oldValue.Priority, value);
            }
        }
        #endregion
#region Collection
        public Int32 Count
        {
            get
            {
                return _items.Count;
            }
        }
        /// <summary>
        /// List&lt;T&gt; rejects a capacity below Count.
        /// </summary>
        public Int32 Capacity
        {
            get
            {
                return _items.Capacity;
            }
            set
            {
                _items.Capacity = value;
            }
        }
#endregion
#endregion

#region Methods
/// <summary>
/// Shared guard for Add and Insert. The exception names "node" whichever overload called it.
/// </summary>
private void checkPriority(Double priority)
{
    if (priority < 0)
        throw new ArgumentException("The priority of the specified node was less than zero.", "node");
}
#region List<PriorityNode<T>>
#region Add
        /// <summary>
        /// Overloads that take a value build a node and funnel into Add(PriorityNode&lt;T&gt;), so
        /// the priority check lives in one place.
        /// </summary>
        public void Add(T value, Double priority)
        { Add(new PriorityNode<T>(priority, value)); }
        /// <summary>
        /// A bare value gets priority 0. Weighted selection skips zero-priority nodes unless every
        /// priority in the list is equal.
        /// </summary>
        public void Add(T value)
        { Add(value, 0); }
        public void Add(PriorityNode<T> node)
        {
            this.checkPriority(node.Priority);
            _items.Add(node);
            this.CallChange();
        }

        /// <summary>
        /// Appends the whole range in one List&lt;T&gt;.AddRange call and raises a single change
        /// for it.
        /// </summary>
        public void AddRange(IEnumerable<PriorityNode<T>> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            _items.AddRange(collection);
            CallChange();
        }
#endregion
#region Insert
        public void Insert(Int32 index, T value, Double priority)
        { Insert(index, new PriorityNode<T>(priority, value)); }
        public void Insert(Int32 index, T value)
        { Insert(index, value, 0); }
        /// <summary>
        /// An index equal to Count appends at the end. A negative or larger index throws before the
        /// priority is checked.
        /// </summary>
        public void Insert(Int32 index, PriorityNode<T> node)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            this.checkPriority(node.Priority);
            _items.Insert(index, node);
            CallChange();
        }
#endregion
#region IndexOf
        /// <summary>
        /// Value searches wrap the value with PriorityNode&lt;T&gt;.Match and reuse FindIndex, so
        /// they match on the value whatever its priority.
        /// </summary>
        public Int32 IndexOf(T value)
        {
            return FindIndex(PriorityNode<T>.Match(value));
        }
        public Int32 IndexOf(T value, Int32 startIndex)
        {
            return FindIndex(startIndex, PriorityNode<T>.Match(value));
        }
        public Int32 IndexOf(T value, Int32 startIndex, Int32 count)
        {
            return FindIndex(startIndex, count, PriorityNode<T>.Match(value));
        }
        
        /// <summary>
        /// Calls _getIndex over the full range directly, which gives the same result as
        /// FindIndex(match).
        /// </summary>
        public Int32 IndexOf(PriorityNode<T> node)
        {
            return _getIndex(0, Count, PriorityNode<T>.Match(node));
        }
        public Int32 IndexOf(PriorityNode<T> node, Int32 startIndex)
        {
            return FindIndex(startIndex, PriorityNode<T>.Match(node));
        }
        public Int32 IndexOf(PriorityNode<T> node, Int32 startIndex, Int32 count)
        {
            return FindIndex(startIndex, count, PriorityNode<T>.Match(node));
        }
#endregion
#region LastIndexOf
        /// <summary>
        /// Backward counterparts of IndexOf: each returns the highest matching index, or -1.
        /// </summary>
        public Int32 LastIndexOf(T value)
        {
            return FindLastIndex(PriorityNode<T>.Match(value));
        }
        public Int32 LastIndexOf(T value, Int32 startIndex)
        {
            return FindLastIndex(startIndex, PriorityNode<T>.Match(value));
        }
        public Int32 LastIndexOf(T value, Int32 startIndex, Int32 count)
        {
            return FindLastIndex(startIndex, count, PriorityNode<T>.Match(value));
        }
        
        public Int32 LastIndexOf(PriorityNode<T> node)
        {
            return FindLastIndex(PriorityNode<T>.Match(node));
        }
        public Int32 LastIndexOf(PriorityNode<T> node, Int32 startIndex)
        {
            return FindLastIndex(startIndex, PriorityNode<T>.Match(node));
        }
        public Int32 LastIndexOf(PriorityNode<T> node, Int32 startIndex, Int32 count)
        {
            return FindLastIndex(startIndex, count, PriorityNode<T>.Match(node));
        }
#endregion
#region Find
        /// <summary>
        /// Searches through the node overload and returns the Value of whatever node that overload
        /// yields.
        /// </summary>
        public T Find(Predicate<T> match)
        { return Find(PriorityNode<T>.Match(match)).Value; }
        /// <summary>
        /// Returns default(PriorityNode&lt;T&gt;) when nothing matches. Callers that must tell a
        /// miss apart should test FindIndex for -1 instead.
        /// </summary>
        public PriorityNode<T> Find(Predicate<PriorityNode<T>> match)
        {
            Int32 index = FindIndex(match);
            return (index == -1) ? default(PriorityNode<T>) : _items[index];
        }
#endregion
#region FindLast
        public PriorityNode<T> FindLast(Predicate<PriorityNode<T>> match)
        {
            Int32 index = FindLastIndex(match);
            return (index == -1) ? default(PriorityNode<T>) : _items[index];
        }
        public T FindLast(Predicate<T> match)
        { return FindLast(PriorityNode<T>.Match(match)).Value; }
#endregion
#region FindAll
        public ProbabilityList<T> FindAll(Predicate<T> match)
        { return FindAll(PriorityNode<T>.Match(match)); }
        /// <summary>
        /// Builds a new list presized to Count and copies matching nodes through Add, so each node
        /// is priority-checked again and the new list keeps its own change count. It then trims
        /// capacity to the number found, e.g. 10 nodes with 3 matches go from capacity 10 to 3.
        /// Event subscribers are not carried over.
        /// </summary>
        public ProbabilityList<T> FindAll(Predicate<PriorityNode<T>> match)
        {
            if (match == null)
                throw new ArgumentNullException("match");

            var newList = new ProbabilityList<T>(Count);
            foreach (var node in _items)
            {
                if (match(node))
                    newList.Add(node);
            }

            newList.Capacity = newList.Count;
            return newList;
        }
#endregion
#region FindIndex
        /// <summary>
        /// Whole-list search. An empty list simply returns -1.
        /// </summary>
        public Int32 FindIndex(Predicate<PriorityNode<T>> match)
        {
            return _getIndex(0, Count, match);
        }
        /// <summary>
        /// startIndex must name an existing element, so this overload throws on an empty list. It
        /// searches from startIndex to the end, e.g. Count 6 and startIndex 2 checks indexes 2 to
        /// 5.
        /// </summary>
        public Int32 FindIndex(Int32 startIndex, Predicate<PriorityNode<T>> match)
        {
            if (startIndex < 0 || startIndex >= Count)
                throw new ArgumentOutOfRangeException("startIndex");
            return _getIndex(startIndex, Count - startIndex, match);
        }
        /// <summary>
        /// Range validation is delegated to ExceptionHelper.IndexRange; serCount doubles as the
        /// name reported for the count argument.
        /// </summary>
        public Int32 FindIndex(Int32 startIndex, Int32 count, Predicate<PriorityNode<T>> match)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", serCount, null);
            return _getIndex(startIndex, count, match);
        }

        public Int32 FindIndex(Predicate<T> match)
        { return FindIndex(PriorityNode<T>.Match(match)); }
        public Int32 FindIndex(Int32 startIndex, Predicate<T> match)
        { return FindIndex(startIndex, PriorityNode<T>.Match(match)); }
        public Int32 FindIndex(Int32 startIndex, Int32 count, Predicate<T> match)
        { return FindIndex(startIndex, count, PriorityNode<T>.Match(match)); }
#endregion
#region FindLastIndex
        /// <summary>
        /// Starts at the last element and walks all Count elements down to 0. On an empty list the
        /// start is -1 and the loop never runs, giving -1.
        /// </summary>
        public Int32 FindLastIndex(Predicate<PriorityNode<T>> match)
        {
            return _getLastIndex(Count - 1, Count, match);
        }
        /// <summary>
        /// Searches from startIndex down to 0, which is startIndex + 1 elements, e.g. startIndex 3
        /// checks 3, 2, 1, 0.
        /// </summary>
        public Int32 FindLastIndex(Int32 startIndex, Predicate<PriorityNode<T>> match)
        {
            if (startIndex < 0 || startIndex >= Count)
                throw new ArgumentOutOfRangeException("startIndex");
            return _getLastIndex(startIndex, startIndex + 1, match);
        }
        /// <summary>
        /// Unlike the forward overload, this passes an extra true to IndexRange; the search then
        /// walks count elements downward from startIndex.
        /// </summary>
        public Int32 FindLastIndex(Int32 startIndex, Int32 count, Predicate<PriorityNode<T>> match)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", serCount, true, null);
            return _getLastIndex(startIndex, count, match);
        }

        public Int32 FindLastIndex(Predicate<T> match)
        { return FindLastIndex(PriorityNode<T>.Match(match)); }
        public Int32 FindLastIndex(Int32 startIndex, Predicate<T> match)
        { return FindLastIndex(startIndex, PriorityNode<T>.Match(match)); }
        public Int32 FindLastIndex(Int32 startIndex, Int32 count, Predicate<T> match)
        { return FindLastIndex(startIndex, count, PriorityNode<T>.Match(match)); }
#endregion
#region Contains
        /// <summary>
        /// Matches on the value only, so a node of any priority counts.
        /// </summary>
        public Boolean Contains(T item)
        {
            return IndexOf(item) >= 0;
        }
        public Boolean Contains(T value, Double priority)
        {
            return Contains(new PriorityNode<T>(priority, value));
        }
        /// <summary>
        /// Add, Insert and the validating constructor refuse negative priorities, so the search is
        /// skipped for such a node.
        /// </summary>
        public Boolean Contains(PriorityNode<T> node)
        {
            if (node.Priority < 0) return false;
            return IndexOf(node) >= 0;
        }
#endregion
#region Exists
        public Boolean Exists(Predicate<T> match)
        {
            return FindIndex(match) >= 0;
        }
        public Boolean Exists(Predicate<PriorityNode<T>> match)
        {
            return FindIndex(match) >= 0;
        }
#endregion
#region TrueForAll
        /// <summary>
        /// Both overloads delegate to ExceptionHelper.TrueForAll, viewing this list as values or as
        /// nodes.
        /// </summary>
        public Boolean TrueForAll(Predicate<T> match)
        { return ExceptionHelper.TrueForAll<T>(this, match); }
        public Boolean TrueForAll(Predicate<PriorityNode<T>> match)
        { return ExceptionHelper.TrueForAll<PriorityNode<T>>(this, match); }
#endregion
        /// <summary>
        /// Forward linear scan over startIndex up to, but not including, startIndex + count;
        /// callers validate the range first. For example, start 2 and count 3 checks 2, 3, 4. A
        /// null match throws even when the range is empty.
        /// </summary>
        private Int32 _getIndex(Int32 startIndex, Int32 count, Predicate<PriorityNode<T>> match)
        {
            if (match == null)
                throw new ArgumentNullException("match");

            Int32 finalIndex = startIndex + count;

            for (Int32 i = startIndex; i < finalIndex; i++)
            {
                if (match(_items[i]))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Backward scan of count elements from startIndex, stopping above startIndex - count. For
        /// example, start 5 and count 3 checks 5, 4, 3.
        /// </summary>
        private Int32 _getLastIndex(Int32 startIndex, Int32 count, Predicate<PriorityNode<T>> match)
        {
            if (match == null)
                throw new ArgumentNullException("match");

            Int32 finalIndex = startIndex - count;

            for (Int32 i = startIndex; i > finalIndex; i--)
            {
                if (match(_items[i]))
                    return i;
            }
            return -1;
        }
#region Remove
        /// <summary>
        /// Removes only the first node whose value matches, whatever its priority. A miss returns
        /// false and raises no change.
        /// </summary>
        public Boolean Remove(T value)
        {
            Int32 ind = IndexOf(value);
            if (ind < 0) return false;
            _items.RemoveAt(ind);
            this.CallChange();
            return true;
        }
        public Boolean Remove(T value, Double priority)
        {
            return Remove(new PriorityNode<T>(priority, value));
        }
        /// <summary>
        /// Goes through List&lt;T&gt;.Remove, which compares with
        /// EqualityComparer&lt;PriorityNode&lt;T&gt;&gt;.Default, so whatever equality
        /// PriorityNode&lt;T&gt; defines decides the match.
        /// </summary>
        public Boolean Remove(PriorityNode<T> node)
        {
            if (_remove(node))
            {
                this.CallChange();
                return true;
            }
            return false;
        }
        private Boolean _remove(PriorityNode<T> node)
        {

            return _items.Remove(node);
        }
#endregion
#region RemoveAt
        /// <summary>
        /// An invalid index throws from List&lt;T&gt; before any change is raised.
        /// </summary>
        public void RemoveAt(Int32 index)
        {
            _items.RemoveAt(index);
            this.CallChange();
        }
#endregion
#region RemoveRange
        public void RemoveRange(Int32 startIndex, Int32 count)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", serCount, null);
            _items.RemoveRange(startIndex, count);
            this.CallChange();
        }
#endregion
#region RemoveAll
        /// <summary>
        /// Raises a change only when at least one node was removed, and returns how many were.
        /// </summary>
        public Int32 RemoveAll(Predicate<PriorityNode<T>> match)
        {
            if (match == null)
                throw new ArgumentNullException("match");
            Int32 removedCount = _items.RemoveAll(match);
            if (removedCount > 0)
                this.CallChange();
            return removedCount;
        }
        public Int32 RemoveAll(Predicate<T> match)
        { return RemoveAll(PriorityNode<T>.Match(match)); }
#endregion
#region Clear
        /// <summary>
        /// Raises a change every time, even on an already empty list, so open enumerators fail
        /// afterwards.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
            this.CallChange();
        }
#endregion
#region Reverse
        public void Reverse()
        {
            _items.Reverse();
            this.CallChange();
        }
        public void Reverse(Int32 startIndex, Int32 count)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", serCount, null);
            _items.Reverse(startIndex, count);
            this.CallChange();
        }
#endregion
#region Sort
        /// <summary>
        /// Orders nodes by value with DefaultComparer&lt;T&gt;.Default; each priority travels with
        /// its value.
        /// </summary>
        public void Sort()
        {
            Sort((IComparer<T>)DefaultComparer<T>.Default);
        }
        /// <summary>
        /// The local function adapts the value comparison to nodes. List&lt;T&gt;.Sort is not
        /// stable, so nodes with equal values may swap places.
        /// </summary>
        public void Sort(Comparison<T> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException("comparison");
            _items.Sort(nodeComparer);
            this.CallChange();
            Int32 nodeComparer(PriorityNode<T> nX, PriorityNode<T> nY)
            {
                return comparison(nX.Value, nY.Value);
            }
        }
        public void Sort(IComparer<T> comparer)
        {
            sortValues(0, Count, comparer);
        }
        public void Sort(Int32 startIndex, Int32 count, IComparer<T> comparer)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", serCount, null);
            sortValues(startIndex, count, comparer);
        }

        /// <summary>
        /// Wraps the value comparer in PriorityNode&lt;T&gt;.ValueComparer so nodes are ordered by
        /// value. A null comparer is handed to DefaultComparer&lt;T&gt;.GetDefaultIfNull rather
        /// than rejected here.
        /// </summary>
        private void sortValues(Int32 index, Int32 count, IComparer<T> comparer)
        {

            _items.Sort(index, count, new PriorityNode<T>.ValueComparer(DefaultComparer<T>.GetDefaultIfNull(comparer)));
            this.CallChange();
        }
        /// <summary>
        /// Uses List&lt;T&gt;.Sort with no comparer, so the order is whatever default comparison
        /// PriorityNode&lt;T&gt; defines.
        /// </summary>
        public void SortPriority()
        {
            _items.Sort();
            this.CallChange();
        }
        public void SortPriority(Comparison<PriorityNode<T>> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException("comparison");
            _items.Sort(comparison);
            this.CallChange();
        }
        public void SortPriority(IComparer<PriorityNode<T>> comparer)
        {
            _items.Sort(comparer);
        }
        public void SortPriority(Int32 startIndex, Int32 count, IComparer<PriorityNode<T>> comparer)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", serCount, null);
            _items.Sort(startIndex, count, comparer);
        }
        #endregion
#region CopyTo
        public void CopyTo(PriorityNode<T>[] array)
        { CopyTo(array, 0); }
        /// <summary>
        /// The interface casts choose which view ExceptionHelper copies: here the nodes themselves.
        /// </summary>
        public void CopyTo(PriorityNode<T>[] array, Int32 arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<PriorityNode<T>>((ICollection<PriorityNode<T>>)this, array, arrayIndex);
        }
        public void CopyTo(Int32 startIndex, PriorityNode<T>[] array, Int32 arrayIndex, Int32 count)
        {
            ExceptionHelper.DoCopyToArray<PriorityNode<T>>((IList<PriorityNode<T>>)this, startIndex, array, arrayIndex, count);
        }

        public void CopyTo(T[] array)
        { CopyTo(array, 0); }
        /// <summary>
        /// Casting to ICollection&lt;T&gt; or IList&lt;T&gt; makes ExceptionHelper copy plain
        /// values instead of nodes.
        /// </summary>
        public void CopyTo(T[] array, Int32 arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<T>((ICollection<T>)this, array, arrayIndex);
        }
        public void CopyTo(Int32 startIndex, T[] array, Int32 arrayIndex, Int32 count)
        {
            ExceptionHelper.DoCopyToArray<T>((IList<T>)this, startIndex, array, arrayIndex, count);
        }

#endregion
#region ForEach
        /// <summary>
        /// Iterates with the List&lt;T&gt; enumerator, so an action that adds or removes through
        /// this list makes that enumerator throw. No change is raised.
        /// </summary>
        private void _forEach(Action<PriorityNode<T>> action)
        {
            foreach (var node in _items)
                action(node);
        }
        public void ForEach(Action<PriorityNode<T>> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _forEach(action);
        }
        public void ForEach(Action<T> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _forEach(nodeAction);
            void nodeAction(PriorityNode<T> node)
            {
                action(node.Value);
            }
        }

        /// <summary>
        /// Walks by index so each node can be replaced: it is copied to a local, passed by ref and
        /// written back. Count is re-read on each step. CallChange runs once after the loop, even
        /// when the list is empty or nothing was altered.
        /// </summary>
        private void _forEach(RefAction<PriorityNode<T>> action)
        {
            for (Int32 i = 0; i < Count; i++)
            {
                PriorityNode<T> node = _items[i];
                action(ref node);
                _items[i] = node;
            }
            this.CallChange();
        }
        public void ForEach(RefAction<PriorityNode<T>> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _forEach(action);
        }
        /// <summary>
        /// The value is passed by ref and then stored in a new node with the old priority, so only
        /// the value can change.
        /// </summary>
        public void ForEach(RefAction<T> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _forEach(nodeAction);
            void nodeAction(ref PriorityNode<T> curNode)
            {
                T val = curNode.Value;
                action(ref val);
                curNode = new PriorityNode<T>(curNode.Priority, val);
            }
        }
#endregion
#region ConvertAll

        /// <summary>
        /// PriorityNode&lt;T&gt;.Converter lifts the value converter to a node converter, and the
        /// node overload does the work.
        /// </summary>
        public ProbabilityList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        { return ConvertAll(PriorityNode<T>.Converter(converter)); }
        /// <summary>
        /// The result list is presized to Count; ExceptionHelper.ConvertAll fills it from this
        /// list.
        /// </summary>
        public ProbabilityList<TOutput> ConvertAll<TOutput>(Converter<PriorityNode<T>, PriorityNode<TOutput>> converter)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");

            return ExceptionHelper.ConvertAll<ProbabilityList<T>, ProbabilityList<TOutput>, PriorityNode<T>, PriorityNode<TOutput>>(this, new ProbabilityList<TOutput>(Count), converter);
        }
        #endregion

        /// <summary>
        /// Plain sum of priorities; an empty list gives 0.
        /// </summary>
        public Double PrioritySum()
        {
            Double r = 0;
            foreach (PriorityNode<T> node in this._items)
            {
                r += node.Priority;
            }
            return r;
        }
        /// <summary>
        /// Also reports whether each priority equals the one before it, using exact double
        /// comparison. An empty or single-node list gives true. For example, [1, 1, 2] returns a
        /// sum of 4 with AllEqual false. Once false, the flag is never rechecked.
        /// </summary>
        public Double PrioritySum(out Boolean AllEqual)
        {
            AllEqual = true;
            Double sum = 0;
            Double cur = 0;
            Boolean first = true;
            foreach (PriorityNode<T> node in this._items)
            {
                if (!first && AllEqual && node.Priority != cur)
                    AllEqual = false;
                sum += node.Priority;
                cur = node.Priority;
                first = false;
            }
            return sum;
        }
        /// <summary>
        /// Same equality test without the sum, returning false at the first difference.
        /// </summary>
        public Boolean PriorityAllEqual()
        {
            Boolean first = true;
            Double cur = 0;
            foreach (PriorityNode<T> node in this._items)
            {
                if (!first && node.Priority != cur)
                    return false;
                cur = node.Priority;
                first = false;
            }
            return true;
        }

        /// <summary>
        /// Maps percentage in [0, 1] to an index. When all priorities are equal, including all
        /// zero, the pick is uniform; otherwise each non-zero node is chosen in proportion to its
        /// priority.
        /// </summary>
        private Int32 selectWeight(Double percentage)
        {
            if (percentage < 0 || percentage > 1)
                throw new ArgumentOutOfRangeException("percentage");
            Boolean AllEqual;
            Double sum = PrioritySum(out AllEqual);
            // These Debug lines run in every build because of the #define at the top. The "Current
            // item" lines read _items at the chosen index.
            Debug.WriteLine("Total Elements: {0}", this.Count);
            Debug.WriteLine("Percentage Given: {0}", percentage);
            if (AllEqual)
            {
                // Scaling by UInt32.MaxValue / (UInt32.MaxValue + 1) pulls percentage just below
                // 1, so truncation never reaches Count. With Count 4, an input of 1.0 becomes
                // about 3.999999999, giving index 3. An input of 0.5 becomes 2 - 2/2^32, giving
                // index 1, not 2.
                percentage *= UInt32.MaxValue;
                percentage /= ((Int64)UInt32.MaxValue) + 1;
                Int32 index = (Int32)(percentage * (Double)Count);
                Debug.WriteLine("All equal");
                Debug.WriteLine("Current item: {0}", this._items[index]);
                Debug.WriteLine("Selected index: {0}", index);
                return index;
            }
            else
            {
                // Turns percentage into a point in [0, sum], then walks running totals of non-zero
                // priorities until the total reaches it. With priorities [2, 0, 3] (sum 5), 0.4
                // gives 2.0 ≤ 2, so index 0. An input of 0.5 gives 2.5, which passes 2, skips
                // index 1 and stops at 5, so index 2. An input of 0 picks the first non-zero node.
                percentage *= sum;
                Debug.WriteLine("Priority Sum: {0}", sum);
                Debug.WriteLine("Modified Percentage: {0}", percentage);
                Double weight = 0;
                int index;
                for (index = 0; index < this._items.Count; index++)
                {
                    PriorityNode<T> n = this._items[index];
                    if (n.Priority == 0)
                        continue;
                    weight += n.Priority;
                    if (percentage <= weight)
                        break;
                }
                Debug.WriteLine("Final weight: {0}", weight);
                Debug.WriteLine("Current item: {0}", this._items[index]);
                Debug.WriteLine("Selected index: {0}", index);
                return index;
            }
        }

        /// <summary>
        /// Checks for an empty list before the null generator, then draws a double via
        /// generator.GetDouble(false, variability).
        /// </summary>
        public Int32 RandomIndex(RandomGen generator, RandomDoubleVar variability)
        {
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();
            if (generator == null)
                throw new ArgumentNullException("generator");

            return selectWeight(generator.GetDouble(false, variability));
        }
        /// <summary>
        /// Parameterless-variability overloads use RandomDoubleVar.Simple.
        /// </summary>
        public Int32 RandomIndex(RandomGen generator)
        { return RandomIndex(generator, RandomDoubleVar.Simple); }
        /// <summary>
        /// Random.NextDouble returns values in [0, 1), inside the range selectWeight accepts.
        /// </summary>
        public Int32 RandomIndex(Random generator)
        {
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();
            if (generator == null)
                throw new ArgumentNullException("generator");
            return selectWeight(generator.NextDouble());
        }
        /// <summary>
        /// The draw comes from RandomCrypt.GetDouble, which receives the generator as given.
        /// </summary>
        public Int32 RandomIndex(RandomNumberGenerator generator, RandomDoubleVar variability)
        {
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();
            return selectWeight(RandomCrypt.GetDouble(generator, false, variability));
        }
        public Int32 RandomIndex(RandomNumberGenerator generator)
        { return RandomIndex(generator, RandomDoubleVar.Simple); }

        /// <summary>
        /// RandomElement overloads obtain an index from the matching RandomIndex overload, so the
        /// same empty-list and argument rules apply, and return that node.
        /// </summary>
        public PriorityNode<T> RandomElement(RandomGen generator)
        {
            Int32 index = RandomIndex(generator);
            return _items[index];
        }
        public PriorityNode<T> RandomElement(RandomGen generator, RandomDoubleVar variability)
        {
            return _items[RandomIndex(generator, variability)];
        }
        public PriorityNode<T> RandomElement(Random generator)
        {
            return _items[RandomIndex(generator)];
        }
        public PriorityNode<T> RandomElement(RandomNumberGenerator generator)
        {
            return _items[RandomIndex(generator)];
        }
        public PriorityNode<T> RandomElement(RandomNumberGenerator generator, RandomDoubleVar variability)
        {
            return _items[RandomIndex(generator, variability)];
        }

        /// <summary>
        /// ToArray yields values and ToNodeArray yields nodes. The explicit
        /// IArrayConvertible&lt;PriorityNode&lt;T&gt;&gt;.ToArray maps to ToNodeArray because the
        /// public ToArray already returns T[].
        /// </summary>
        public T[] ToArray()
        { return ExceptionHelper.ToArray<T>(this); }
        public PriorityNode<T>[] ToNodeArray()
        { return ExceptionHelper.ToArray<PriorityNode<T>>(this); }
        PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray()
        { return this.ToNodeArray(); }
#region IEnumerator
        /// <summary>
        /// Wraps the List&lt;T&gt; enumerator with a snapshot of Changes taken at construction.
        /// MoveNext checks disposal and the counter; Current checks neither. Being a struct, each
        /// copy keeps its own position and disposed flag.
        /// </summary>
        public struct Enumerator : IEnumerator<PriorityNode<T>>, IEnumerator<T>, IDisposableCheck
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private Boolean _disposed;
            private List<PriorityNode<T>>.Enumerator _enum;
            private ProbabilityList<T> _list;
            private Int32 changes;

            internal Enumerator(ProbabilityList<T> list)
            {
                _enum = list._items.GetEnumerator();
                _list = list;
                _disposed = false;
                changes = list.Changes;
            }
            /// <summary>
            /// Fails after any CallChange since creation, even one that left the contents equal,
            /// such as Clear on an empty list.
            /// </summary>
            private void checkChange()
            {
                ExceptionHelper.CheckDisposed(this);
                if (changes != _list.Changes)
                    throw ExceptionHelper.EnumColModified();
            }

            public PriorityNode<T> Current
            {
                get
                {
                    return _enum.Current;
                }
            }
            T IEnumerator<T>.Current
            {
                get
                {
                    return this.Current.Value;
                }
            }
            Object System.Collections.IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }
            public Boolean IsDisposed
            {
                get
                {
                    return _disposed;
                }
            }
            /// <summary>
            /// Repeated calls do nothing after the first.
            /// </summary>
            public void Dispose()
            {
                if (_disposed)
                    return;
                _disposed = true;
                _enum.Dispose();
            }
            public Boolean MoveNext()
            {
                checkChange();
                return _enum.MoveNext();
            }
            /// <summary>
            /// Reset is not supported by rewinding; it is handed to ExceptionHelper.EnumReset.
            /// </summary>
            void System.Collections.IEnumerator.Reset()
            {
                ExceptionHelper.EnumReset();
            }
        }

        /// <summary>
        /// The public method returns the struct directly; the interface implementations box it.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }
        IEnumerator<PriorityNode<T>> IEnumerable<PriorityNode<T>>.GetEnumerator()
        {
            return GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { return GetEnumerator(); }
#endregion
        /// <summary>
        /// Shrinks only when the list is less than 90% full, and never below DefaultCapacity. For
        /// example, Count 3 with Capacity 16 becomes 4, while Count 10 with Capacity 11 stays
        /// because 10 ≥ 9.9.
        /// </summary>
        public void TrimExcess()
        {
            if (Count < 0.9 * Capacity)
                Capacity = Math.Max(Count, DefaultCapacity);
        }
        /// <summary>
        /// The read-only wrapper is built over this list itself.
        /// </summary>
        public ReadOnlyList<PriorityNode<T>> AsReadOnly()
        {
            return new ReadOnlyList<PriorityNode<T>>(this);
        }
#endregion
#endregion

#region ChangeNotify Stuff
        /// <summary>
        /// Increments before raising, so handlers receive the new counter value. Enumerators
        /// compare only for equality.
        /// </summary>
        protected void CallChange()
        {
            ++this.Changes;
            OnCollectionChanged(new ChangeEventArgs(this.Changes));
        }
        /// <summary>
        /// With no subscribers nothing is raised, but Changes has already moved.
        /// </summary>
        protected void OnCollectionChanged(ChangeEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
        public event ChangeNotifyEventHandler CollectionChanged;
#endregion
#region Explicit Imp
        #region ICollection<PriorityNode<T>>
        Boolean ICollection<PriorityNode<T>>.IsReadOnly
        {
            get { return false; }
        }
        #endregion
        #region ICollection<T>
        Boolean ICollection<T>.IsReadOnly
        {
            get { return false; }
        }
        #endregion
        #region ICollection
        /// <summary>
        /// Delegated to ExceptionHelper.CopyCast, with T as the element type argument.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, Int32 index)
        { ExceptionHelper.CopyCast<T, ProbabilityList<T>>(array, this, index); }
        Boolean System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }
        /// <summary>
        /// The list itself serves as SyncRoot, and IsSynchronized is false: this class takes no
        /// locks.
        /// </summary>
        Object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }
        #endregion
#region ISerailizable Imp

        private const String serList = "list";
        private const String serChanges = "changes";
        /// <summary>
        /// Besides naming the serialized count, this string is passed to IndexRange as the name of
        /// the count argument.
        /// </summary>
        private const String serCount = "count";

        /// <summary>
        /// Saves the change counter, the element count and the nodes as an array. The separate
        /// count lets OnDeserialization cross-check the array length. The method is virtual so
        /// subclasses can extend what is saved.
        /// </summary>
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue(serChanges, this.Changes);
            info.AddValue(serCount, this.Count);
            PriorityNode<T>[] array = this._items.ToArray();
            info.AddValue(serList, array, typeof(PriorityNode<T>[]));
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        { GetObjectData(info, context); }
        #region IDeserializationCallback Imp
        /// <summary>
        /// Holds the serialization info between the deserialization constructor and the callback;
        /// it is null otherwise.
        /// </summary>
        SerializationInfo sInfo;

        /// <summary>
        /// Only stores info. _items stays unset until OnDeserialization runs, so the list cannot be
        /// used before the callback.
        /// </summary>
        protected ProbabilityList(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            this.sInfo = info;
        }
        /// <summary>
        /// Restores state once the object graph is complete: Changes first, then the node array,
        /// which is checked for presence and against the saved count. Those checks are delegated to
        /// ExceptionHelper. sInfo is then cleared so the info is not held after restore.
        /// </summary>
        protected void OnDeserialization(Object sender)
        {
            if (this.sInfo == null)
                ExceptionHelper.SerialNull();
            this.Changes = sInfo.GetInt32(serChanges);
            Int32 count = sInfo.GetInt32(serCount);
            PriorityNode<T>[] array = (PriorityNode<T>[])sInfo.GetValue(serList, typeof(PriorityNode<T>[]));
            if (array == null)
                ExceptionHelper.SerialMissingVals();
            if (array.Length != count)
                ExceptionHelper.SerialCountMismatch();
            this._items = new List<PriorityNode<T>>(array);
            this.sInfo = null;
        }
        /// <summary>
        /// Forwards to the protected OnDeserialization.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(Object sender)
        { OnDeserialization(sender); }
#endregion
#endregion
#endregion
    }
}
