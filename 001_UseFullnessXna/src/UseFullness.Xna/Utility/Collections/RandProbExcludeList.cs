using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace UseFullness
{
    /// <summary>
    /// Uses Probability based random selection and an exclusion queue.
    /// </summary>
    /// <typeparam name="T">Generic Type</typeparam>
    [Serializable]
    public class RandProbExcludeList<T> : IProbabilityCollection<T>, IList<T>, IList<PriorityNode<T>>, IRandExcluder<PriorityNode<T>>,
        IArrayConvertible<PriorityNode<T>>, System.Collections.ICollection, ISerializable, IDeserializationCallback
    {
        #region Values and Constructors
        /// <summary>
        /// DefaultCapacity is also the floor TrimExcess shrinks to.
        /// </summary>
        private const int DefaultCapacity = 4, DefaultExMax = 4, DefaultRemAmt = 2;
        private const String serLItems = "Litems", serLChanges = "Lchanges", serLCount = "Lcount", serXmax = "exclusionMax", serRemoveAmt="removeAmount",
            serQCount = "Qcount", serQChanges = "Qchanges", serQItems = "Qitems";
        
        /// <summary>
        /// Each item sits in its own wrapper. The exclusion queue and the saved queue indices refer
        /// to these wrapper instances, so code that swaps a wrapper, rather than its Value, cuts
        /// the item loose from its exclusion state.
        /// </summary>
        private List<RXNode<PriorityNode<T>>> _items;

        /// <summary>
        /// _used is the exclusion queue and _unused is a view built over _items and _used. Both
        /// work on the same wrapper instances as _items, so every path that drops a wrapper from
        /// _items also removes it from _used.
        /// </summary>
        RXQueue<PriorityNode<T>> _used; RXCol<PriorityNode<T>> _unused;
        
        int _xMax;


        /// <summary>
        /// Create a new PriorityRandSelector with the specified priority of 0, and the specified value.
        /// </summary>
        /// <param name="collection">Collection of values to start with. If left blank, an empty collection with an initial capacity of 4 is constructed.</param>
        /// <param name="exclusionMax">The maximum number of items in the exclusion queue, and the default amount of high priority items to exclude before allowing them.</param>
        /// <param name="removeAmount">The maximum number of items in the exclusion queue, before an item is finally allowed to be selected again.</param>
        public RandProbExcludeList(IEnumerable<T> collection, int exclusionMax = DefaultExMax, int removeAmount = DefaultRemAmt)
            : this(collection, 0, true, exclusionMax, removeAmount) { }

        /// <summary>
        /// Create a new PriorityRandSelector with the specified priority of 0, and the specified value.
        /// </summary>
        /// <param name="capacity">The initial capacity of the main collection.</param>
        /// <param name="exclusionMax">The maximum number of items in the exclusion queue, and the default amount of high priority items to exlude before.</param>
        /// <param name="removeAmount">The maximum number of items in the exclusion queue, before an item is finally allowed to be selected again.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified capacity is less than zero.</exception>
        public RandProbExcludeList(int capacity, int exclusionMax = DefaultExMax, int removeAmount = DefaultRemAmt) : this(null, capacity, false, exclusionMax, removeAmount) { }

        /// <summary>
        /// Create a new PriorityRandSelector with the default values.
        /// </summary>
        public RandProbExcludeList() : this(DefaultCapacity, DefaultExMax, DefaultRemAmt) { }

        /// <summary>
        /// strict is true only for the public collection constructor, so a null collection throws
        /// there. The capacity constructors pass null on purpose and get an empty list of the given
        /// capacity.
        /// </summary>
        private RandProbExcludeList(IEnumerable<T> collection, int capacity, bool strict, int exclusionMax, int removeAmount)
        {
            //initialize items
            if (capacity < 0) throw new ArgumentOutOfRangeException("capacity");
            // The parameter name reported is the serialization key string, which has the same text
            // as the parameter.
            if (exclusionMax < 0) throw new ArgumentOutOfRangeException(serXmax);
            if (collection == null)
            {
                if (strict) throw new ArgumentNullException("collection"); // I like Explicit like this.
                _items=new List<RXNode<PriorityNode<T>>>(capacity);
            }
            else
            {
                _items = new List<RXNode<PriorityNode<T>>>();
                PriorityNode<T> tmp;
                foreach (T tvl in collection)
                {
                    // Each element goes through the explicit conversion from T to PriorityNode<T>;
                    // whatever priority that conversion gives is the item's priority.
                    tmp = (PriorityNode<T>)tvl;
                    _items.Add(new RXNode<PriorityNode<T>>(tmp));
                }
                // Capacity is trimmed to the exact element count, which is 0 for an empty
                // collection.
                _items.Capacity = _items.Count; //get rid of the waiting addition space.
            }
            //End initialize items

            _xMax = exclusionMax;
            // RemoveAmount is stored as given; only capacity and exclusionMax are range-checked.
            RemoveAmount = removeAmount;

            _used = new RXQueue<PriorityNode<T>>(this);
            // _unused is built from _items and _used, so both must exist before this line.
            _unused = new RXCol<PriorityNode<T>>(_items, _used, this);

            // The views read _used and _unused through the list on every call, so they follow
            // these fields even when deserialization replaces them.
            UsedElements = new UsedCollection(this); UnusedElements = new UnusedCollection(this);

        }


        /// <summary>
        /// Returns the T object at the specified index.
        /// </summary>
        /// <param name="index">The specified index.</param>
        /// <returns></returns>
        public PriorityNode<T> this[int index]
        {
            get
            {
                // Checked against Count here so the exception names "index".
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
                return _items[index].Value;
            }
            set
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
                // Only the node inside the existing wrapper is replaced, so an item that is in the
                // exclusion queue stays there with its new node.
                _items[index].Value = value;
            }
        }

        T IList<T>.this[int index]
        {
            get
            {
                return this[index].Value;
            }
            set
            {
                // Keeps the existing priority and swaps only the value: a node with priority 2.5
                // and value "a", set to "b", becomes priority 2.5 with value "b".
                var CurNode = this[index];
                this[index] = new PriorityNode<T>(CurNode.Priority, value);
            }
        }
        #endregion

        #region Settings

        /// <summary>
        /// The number of changes kept track of by the controlled modification counter.
        /// </summary>
        public int Changes { get; private set; }

        /// <summary>
        /// The number of main collection elements.
        /// </summary>
        public int Count { get { return _items.Count; } }
        /// <summary>
        /// The available capacity of the main collection.
        /// </summary>
        public int Capacity { get { return _items.Capacity; } set { _items.Capacity = value; } }

        /// <summary>
        /// The maximum amount of really high priority items to exclude before allowing them back on the list.
        /// Any remainder that goes above this amount will be removed.
        /// </summary>
        public int ExclusionMax {
            // CheckCapacity runs on the exclusion queue right after the new limit is stored, so
            // the queue works against the new value at once.
            get { return _xMax; } set { _xMax = value; _used.CheckCapacity(true);} }

        /// <summary>
        /// The amount the exclusion queue will be cleared of when the exclusion max is reached.
        /// The oldest entries are the first ones to go.
        /// </summary>
        public int RemoveAmount { get; set; }

        /// <summary>
        /// A collection of remaining nodes.
        /// </summary>
        public UnusedCollection UnusedElements { get; private set; }
        ICollection<PriorityNode<T>> IRandExcluder<PriorityNode<T>>.UnusedElements { get { return UnusedElements; } }
        /// <summary>
        /// A collection of nodes left in the exclusion queue.
        /// </summary>
        public UsedCollection UsedElements { get; private set; }
        ICollection<PriorityNode<T>> IRandExcluder<PriorityNode<T>>.UsedElements { get { return UsedElements; } }

        #endregion

        #region Adding and Inserting

        //Should be fine, it changes nothing about the selected sequence.
        void checkPriority(double priority)
        {
            // Priorities feed the cumulative sums in selectWeight, so a negative one would pull
            // the running sum down; zero is allowed. The argument name reported is "node" for
            // every caller.
            if (priority < 0) throw new ArgumentException("The specified priority was less than zero.", "node");
        }

        /// <summary>
        /// Adds an object with the specified priority to the list.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <param name="priority">The priority of the specified object.</param>
        public void Add(T value, double priority) { Add(new PriorityNode<T>(priority, value)); }
        /// <summary>
        /// Adds an object that has a priority of 0. Generally these objects will never be returned on random requests.
        /// </summary>
        /// <param name="value">The value to add.</param>
        public void Add(T value) { Add(value, 0); }
        public void Add(PriorityNode<T> node)
        {
            checkPriority(node.Priority);
            // Every add gets a new wrapper, so the same node added twice has two independent
            // exclusion states.
            _items.Add(new RXNode<PriorityNode<T>>(node));
            CallChange();
        }

        /// <summary>
        /// Inserts an item into the collection at the specified index, with the given priority.
        /// </summary>
        /// <param name="index">The position to insert the item at.</param>
        /// <param name="value">The value to insert.</param>
        /// <param name="priority">The priority of the value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified index is out of range.</exception>
        public void Insert(int index, T value, double priority) { Insert(index, new PriorityNode<T>(priority, value)); }
        /// <summary>
        /// Inserts an item into the collection with a priority of 0. Generally this item will never get selected on random requests,
        /// although it will be an equal part of the rest of the collection.
        /// </summary>
        /// <param name="index">The position to Insert the value at.</param>
        /// <param name="value">The value to insert into the collection.</param>
        public void Insert(int index, T value) { Insert(index, value, 0); }
        public void Insert(int index, PriorityNode<T> node)
        {
            // index may equal Count, which appends.
            if (index < 0 || index > Count) throw new ArgumentOutOfRangeException("index");
            checkPriority(node.Priority);
            _items.Insert(index, new RXNode<PriorityNode<T>>(node));
            CallChange();
        }

        #endregion

        #region Searching

        #region First IndexOf

        /// <summary>
        /// Searches for a value in this collection, returning its first occurrence, or a negative one if not
        /// found. This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <returns>The first occurrence of the specified value in this collection, or -1 if not found.</returns>
        public int IndexOf(T value) { return FindIndex(PriorityNode<T>.Match(value)); }
        /// <summary>
        /// Searches for a priority node in this collection, returning its first occurrence, or a negative one if not
        /// found.
        /// </summary>
        /// <param name="node">The priority node to search for.</param>
        /// <returns>The first occurrence of the specified node in this collection, or -1 if not found.</returns>
        public int IndexOf(PriorityNode<T> node) { return _getIndex(0, Count, PriorityNode<T>.Match(node)); }

        /// <summary>
        /// Searches for a value in a range of this collection, starting from the specified index.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <param name="startIndex">The index to start searching from.</param>
        /// <returns>The first occurrence of the specified value in the specified range of this collection,
        /// or -1 if not found.</returns>
        public int IndexOf(T value, int startIndex) { return FindIndex(startIndex, PriorityNode<T>.Match(value)); }
        /// <summary>
        /// Searches for a priority node in a range of this collection, starting from the specified index.
        /// </summary>
        /// <param name="node">The priority node to search for.</param>
        /// <param name="startIndex">The index to start searching from.</param>
        /// <returns>The first occurrence of the specified priority node in the specified range of this 
        /// collection, or -1 if not found.</returns>
        public int IndexOf(PriorityNode<T> node, int startIndex) { return FindIndex(startIndex, PriorityNode<T>.Match(node)); }

        /// <summary>
        /// Searches for a value in a range of this collection, starting from the specified index and ending
        /// after a specific number of elements.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <param name="startIndex">The index to start searching from.</param>
        /// <param name="count">The number of elements to search.</param>
        /// <returns>The first occurrence of the specified range of the specified range of this collection,
        /// or -1 if not found.</returns>
        public int IndexOf(T value, int startIndex, int count) { return FindIndex(startIndex, count, PriorityNode<T>.Match(value)); }
        /// <summary>
        /// Searches for a priority node in a range of this collection, starting from the specified index and ending
        /// after a specific number of elements.
        /// </summary>
        /// <param name="node">The node to search for.</param>
        /// <param name="startIndex">The index to start searching from.</param>
        /// <param name="count">The number of elements to search.</param>
        /// <returns>The first occurrence of the specified node in the specified range of this collection,
        /// or -1 if not found.</returns>
        public int IndexOf(PriorityNode<T> node, int startIndex, int count) { return FindIndex(startIndex, count, PriorityNode<T>.Match(node)); }

        #endregion

        #region Last IndexOf
        /// <summary>
        /// Searches for a value in this collection, returning its last occurrence, or a negative one if not 
        /// found.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <returns>The last occurrence of the specified value in this collection, or -1 if not found.</returns>
        public int LastIndexOf(T value) { return FindLastIndex(PriorityNode<T>.Match(value)); }
        /// <summary>
        /// Searches for a priority node in this collection, returning its last occurrence, or a negative one
        /// if not found.
        /// </summary>
        /// <param name="node">The priority node to search for.</param>
        /// <returns>The last occurrence of the specified node in this collection, or -1 if not found.</returns>
        public int LastIndexOf(PriorityNode<T> node) { return FindLastIndex(PriorityNode<T>.Match(node)); }

        /// <summary>
        /// Searches for a value in a range of this collection, starting from the end of the list and ending
        /// at the specified index.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <param name="startIndex">The last (highest) index to search. Searching starts with the last element.</param>
        /// <returns>The last occurrence of the specified value in the specified range of this collection,
        /// or -1 if not found.</returns>
        public int LastIndexOf(T value, int startIndex) { return FindLastIndex(startIndex, PriorityNode<T>.Match(value)); }
        /// <summary>
        /// Searches for a priority node in a range of this collection, starting from the end of the list and ending
        /// at the specified index.
        /// </summary>
        /// <param name="node">The node to search for.</param>
        /// <param name="startIndex">The last (highest) index to search. Searching starts with the last element.</param>
        /// <returns>The last occurrence of the specified node in this collection, or -1 if not found.</returns>
        public int LastIndexOf(PriorityNode<T> node, int startIndex) { return FindLastIndex(startIndex, PriorityNode<T>.Match(node)); }

        /// <summary>
        /// Searches for a value in a range of this collection, starting from a specified last index and searching
        /// backwards for a specified amount of items.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <param name="startIndex">The last (highest) index to search. Searching starts with the last element.</param>
        /// <param name="count">The number of elements to search.</param>
        /// <returns>The first occurrence of the specified value in the specified range of this collection,
        /// or -1 if not found.</returns>
        public int LastIndexOf(T value, int startIndex, int count) { return FindLastIndex(startIndex, count, PriorityNode<T>.Match(value)); }
        /// <summary>
        /// Searches for a priority node in a range of this collection, starting from a specified last index and searching
        /// backwards for a specified amount of items.
        /// </summary>
        /// <param name="node">The node to search for.</param>
        /// <param name="startIndex">The last (highest) index to search. Searching starts with the last element.</param>
        /// <param name="count">The number of elements to search.</param>
        /// <returns>The first occurrence of the specified priority node in the specified range of this collection,
        /// or -1 if not found.</returns>
        public int LastIndexOf(PriorityNode<T> node, int startIndex, int count) { return FindLastIndex(startIndex, count, PriorityNode<T>.Match(node)); }
        #endregion

        #region Find Methods
        /// <summary>
        /// Searches this collection for the first occurrence of a value that meets the conditions defined by the specified
        /// predicate.
        /// </summary>
        /// <param name="match">The conditions to check against.</param>
        /// <returns>The first value that meets the conditions, or the default value of the item type if not found.</returns>
        public T Find(Predicate<T> match) { return Find(PriorityNode<T>.Match(match)).Value; }

        /// <summary>
        /// Searches this collection for the first occurrence of a priority node that meets the conditions defined
        /// by the specified predicate.
        /// </summary>
        /// <param name="match">The conditions to check against.</param>
        /// <returns>The first node to meet the conditions, or the default value of the node struct if not found.</returns>
        public PriorityNode<T> Find(Predicate<PriorityNode<T>> match)
        {
            // A miss returns default(PriorityNode<T>), which cannot be told apart from a stored
            // default node; FindIndex gives -1 instead.
            int index = FindIndex(match);
            if (index == -1) return default(PriorityNode<T>);
            else return (PriorityNode<T>)_items[index];
        }

        /// <summary>
        /// Seaches for the first occurrence of a value in a collection, starting from the end of the list and
        /// working backwards, where the value meets the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">The conditions to check against.</param>
        /// <returns>The first value to meet the specified conditions, or the default value for the generic type if not found.</returns>
        public PriorityNode<T> FindLast(Predicate<PriorityNode<T>> match)
        {
            // Same as Find: a miss and a stored default node look alike.
            int index = FindLastIndex(match);
            if (index == -1) return default(PriorityNode<T>);
            else return (PriorityNode<T>)_items[index];
        }

        /// <summary>
        /// Searches for the first occurrence of a priority node in a collection, starting from the end of the list and 
        /// working backwards, where the value meets the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">The conditions to check against.</param>
        /// <returns>The first value to meet the specified conditions, or the default value for the generic type if not found.</returns>
        public T FindLast(Predicate<T> match) { return FindLast(PriorityNode<T>.Match(match)).Value; }


        /// <summary>
        /// Searches for all values that match the conditions defined by the specified predicate in this collection.
        /// </summary>
        /// <param name="match">The conditions to check against.</param>
        /// <returns>A collection of all values in this collection that met the specified conditions, the collection is 
        /// empty if no matches were found.</returns>
        public RandProbExcludeList<T> FindAll(Predicate<T> match) { return FindAll(PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Searches for all priority nodes that match the conditions defined by the specified predicate in this collection,
        /// returning the object as a new generic collection.
        /// </summary>
        /// <param name="match">The conditions to check against.</param>
        /// <returns>A collection of all nodes in this collection that met the specified conditions, the collection is 
        /// empty if no matches were found.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="match"/> is a null reference.</exception>
        public RandProbExcludeList<T> FindAll(Predicate<PriorityNode<T>> match)
        {
            if (match == null) throw new ArgumentNullException("match");
            // The copy keeps ExclusionMax and RemoveAmount but starts with an empty exclusion
            // queue. Items go through Add, so each one is priority-checked and bumps the copy's
            // counter.
            var nCol = new RandProbExcludeList<T>(Count, ExclusionMax, RemoveAmount); //Defaults fitting.
            PriorityNode<T> tItem;
            foreach (RXNode<PriorityNode<T>> cNode in _items)
            {
                tItem = (PriorityNode<T>)cNode;
                if (match(tItem)) nCol.Add(tItem);
            }
            // Shrinks the capacity from the source Count to the number of matches.
            nCol.Capacity = nCol.Count;
            return nCol;
        }

        /// <summary>
        /// Searches a collection for the first occurrence of a value that meets the specified conditions.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first value in this collection that meets the specified conditions,
        /// or -1 if not found.</returns>
        public int FindIndex(Predicate<PriorityNode<T>> match) { return _getIndex(0, Count, match); }

        /// <summary>
        /// Searches a range of this collection for the first occurrence of a value that meets the specified conditions,
        /// searching from the beginning of the specified range to the end of the collection.
        /// </summary>
        /// <param name="startIndex">The index to include the <paramref name="match"/> in.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first value to meet the specified conditions in the specified range of this collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified start index is negative
        /// or greater than the index of the last element in the collection.</exception>
        public int FindIndex(int startIndex, Predicate<PriorityNode<T>> match)
        {
            // startIndex must name an existing item, so on an empty list even 0 throws. With Count
            // 5 and startIndex 2 the search covers indices 2 to 4.
            if (startIndex < 0 || startIndex >= Count) throw new ArgumentOutOfRangeException("startIndex");
            return _getIndex(startIndex, Count - startIndex, match);
        }

        /// <summary>
        /// Searches a range of this collection for the first occurrence of a value that meets the specified conditions,
        /// searching from the beginning of the specified range to the end of the collection.
        /// </summary>
        /// <param name="startIndex">The index to include the <paramref name="match"/> in.</param>
        /// <param name="count">The number of elements to search.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first value to meet the specified conditions in the specified range of this collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The 
        /// <para><paramref name="startIndex"/> is negative or greater than the index of the last element.</para>
        /// <para>count/> is negative, or startIndex + count exceeds the index of the last element.</para></exception>
        /// <exception cref="UseFullness.ExceptionHelper.RangeCheckEx">The
        /// <para><paramref name="startIndex"/> is negative or greater than the index of the last element.</para>
        /// <para>or count is negative, or startIndex + count exceeds the index of the last element.</para></exception>
        public int FindIndex(int startIndex, int count, Predicate<PriorityNode<T>> match)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count");
            return _getIndex(startIndex, count, match);
        }

        /// <summary>
        /// Searches a collection for the first occurrence of a value that meets the specified conditions.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first value in this collection that meets the specified conditions,
        /// or -1 if not found.</returns>
        public int FindIndex(Predicate<T> match) { return FindIndex(PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Searches a range of this collection for the first occurrence of a value that meets the specified conditions,
        /// searching from the beginning of the specified range to the end of the collection.
        /// </summary>
        /// <param name="startIndex">The index to include the <paramref name="match"/> in.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first value to meet the specified conditions in the specified range of this collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified start index is negative
        /// or greater than the index of the last element in the collection.</exception>
        public int FindIndex(int startIndex, Predicate<T> match) { return FindIndex(startIndex, PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Searches a range of this collection for the first occurrence of a value that meets the specified conditions,
        /// searching from the beginning of the specified range to the end of the collection.
        /// </summary>
        /// <param name="startIndex">The index to include the <paramref name="match"/> in.</param>
        /// <param name="count">The number of elements to search.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first value to meet the specified conditions in the specified range of this collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The 
        /// <para><paramref name="startIndex"/> is negative or greater than the index of the last element.</para>
        /// <para>count/> is negative, or startIndex + count exceeds the index of the last element.</para></exception>
        /// <exception cref="UseFullness.ExceptionHelper.RangeCheckEx">The
        /// <para><paramref name="startIndex"/> is negative or greater than the index of the last element.</para>
        /// <para>or count is negative, or startIndex + count exceeds the index of the last element.</para></exception>
        public int FindIndex(int startIndex, int count, Predicate<T> match) { return FindIndex(startIndex, count, PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Searches a collection, starting at the end of the collection and working backwards for the first (last) occurrence of a value
        /// that meets the specified conditions.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first (last) value to meet the specified conditions in this collection,
        /// or -1 if not found.</returns>
        public int FindLastIndex(Predicate<PriorityNode<T>> match) { return _getLastIndex(Count - 1, Count, match); }

        /// <summary>
        /// Searches a range of the collection, starting from a specified index and searching backwards, for a value
        /// that meets the specified conditions.
        /// </summary>
        /// <param name="startIndex">The index to start searching backwards from.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the last value to meet the specified conditions in the specified range of the collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified start index is negative or greater than the
        /// index of the last element in the collection.</exception>
        public int FindLastIndex(int startIndex, Predicate<PriorityNode<T>> match)
        {
            if (startIndex < 0 || startIndex >= Count) throw new ArgumentOutOfRangeException("startIndex");
            // The search runs from startIndex down to index 0, so count is startIndex + 1:
            // startIndex 3 covers 3, 2, 1 and 0.
            return _getLastIndex(startIndex, startIndex + 1, match);
        }

        /// <summary>
        /// Searches a range of the collection, starting from a specified index and searching backwards for a specified
        /// number of elements, returning the first (last) value that meets the specified conditions.
        /// </summary>
        /// <param name="startIndex">The index to start searching backwards from.</param>
        /// <param name="count">The amount of elements to search backwards through.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the last value to meet the specified conditions in the specified range of the collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The
        /// <para><paramref name="startIndex"/> is negative or greater than the index of the last element.</para>
        /// <para>or count is negative, or the startIndex minus count has less than zero elements to search through.</para></exception>
        public int FindLastIndex(int startIndex, int count, Predicate<PriorityNode<T>> match)
        {
            // _getLastIndex walks down from startIndex, so the range lies below it: startIndex 4
            // with count 3 covers 4, 3 and 2.
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count", true);
            return _getLastIndex(startIndex, count, match);
        }

        /// <summary>
        /// Searches a collection, starting at the end of the collection and working backwards for the first (last) occurrence of a value
        /// that meets the specified conditions.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the first (last) value to meet the specified conditions in this collection,
        /// or -1 if not found.</returns>
        public int FindLastIndex(Predicate<T> match) { return FindLastIndex(PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Searches a range of the collection, starting from a specified index and searching backwards, for a value
        /// that meets the specified conditions.
        /// </summary>
        /// <param name="startIndex">The index to start searching backwards from.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the last value to meet the specified conditions in the specified range of the collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified start index is negative or greater than the
        /// index of the last element in the collection.</exception>
        public int FindLastIndex(int startIndex, Predicate<T> match) { return FindLastIndex(startIndex, PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Searches a range of the collection, starting from a specified index and searching backwards for a specified
        /// number of elements, returning the first (last) value that meets the specified conditions.
        /// </summary>
        /// <param name="startIndex">The index to start searching backwards from.</param>
        /// <param name="count">The amount of elements to search backwards through.</param>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>The index of the last value to meet the specified conditions in the specified range of the collection,
        /// or -1 if not found.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The
        /// <para><paramref name="startIndex"/> is negative or greater than the index of the last element.</para>
        /// <para>count is negative, or the startIndex minus count has less than zero elements to search through.</para></exception>
        public int FindLastIndex(int startIndex, int count, Predicate<T> match) { return FindLastIndex(startIndex, count, PriorityNode<T>.Match(match)); }

        #endregion

        #region Simple validations

        /// <summary>
        /// Determines whether the specified value is present in this collection.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="item">The value to check for.</param>
        /// <returns>true if the value is present in this collection, otherwise false.</returns>
        public bool Contains(T item) { return IndexOf(item) >= 0; }

        /// <summary>
        /// Determines whether the specified value with the specified priority is present in this collection.
        /// This method is optimized for value types.
        /// </summary>
        /// <param name="value">The value to check for.</param>
        /// <returns>true if the value and priority is present in this collection, otherwise false.</returns>
        public bool Contains(T value, double priority) { return Contains(new PriorityNode<T>(priority, value)); }

        /// <summary>
        /// Determines whether the specified priority node is present in this collection.
        /// </summary>
        /// <param name="node">The node to check for.</param>
        /// <returns>true if the node is present in this collection, otherwise false.</returns>
        public bool Contains(PriorityNode<T> node) { return node.Priority < 0 ? false : IndexOf(node) >= 0; }

        /// <summary>
        /// Determines whether a value in this collection meets the conditions specified by the search predicate.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>true if the list contains one or more values that match the conditions defined by the specified predicate;
        /// otherwise false.</returns>
        public bool Exists(Predicate<T> match) { return FindIndex(match) >= 0; }
        /// <summary>
        /// Determines whether a priority node in this collection meets the conditions specified by the search predicate.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>true if the list contains one or more nodes that match the conditions defined by the specified predicate;
        /// otherwise false.</returns>
        public bool Exists(Predicate<PriorityNode<T>> match) { return FindIndex(match) >= 0; }

        /// <summary>
        /// Determines whether the conditions defined by the specified predicate exist for all values in this collection.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>true if all values in the collection contain the conditions defined by the specified predicate;
        /// otherwise false.</returns>
        public bool TrueForAll(Predicate<T> match) { return ExceptionHelper.TrueForAll<T>(this, match); }

        /// <summary>
        /// Determines whether the seach conditions defined by the specified predicate exist for all priority nodes in this collection.
        /// </summary>
        /// <param name="match">The conditions to search for.</param>
        /// <returns>true if all priority nodes in the collection contain the seach conditions defined by the specified predicate;
        /// otherwise false.</returns>
        public bool TrueForAll(Predicate<PriorityNode<T>> match) { return ExceptionHelper.TrueForAll<PriorityNode<T>>(this, match); }

        #endregion
        #region Internals

        private int _getIndex(int startIndex, int count, Predicate<PriorityNode<T>> match)
        {
            if (match == null) throw new ArgumentNullException("match");
            // end is exclusive and nothing is bounds-checked here. Callers either validate
            // startIndex and count first or pass the full range 0 to Count.
            int end = startIndex + count;
            for (int i = startIndex; i < end; i++)
                if (match(_items[i].Value)) return i;
            return -1;
        }
        private int _getLastIndex(int startIndex, int count, Predicate<PriorityNode<T>> match)
        {
            if (match == null) throw new ArgumentNullException("match");
            // end is the exclusive lower bound. For the whole list of an empty collection,
            // startIndex is -1 and count is 0, so end is -1, the loop does not run and -1 is
            // returned.
            int end = startIndex - count;
            for (int i = startIndex; i > end; i--)
                if (match(_items[i].Value)) return i;
            return -1;
        }

        #endregion
        #endregion

        #region Removal and Clearing
        /// <summary>
        /// Removes the first occurrence of a value in the collection, by scanning for a matching priority of zero
        /// and then an equal value.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <returns>True if the value is successfully removed, otherwise false.</returns>
        public bool Remove(T value)
        {
            int index = IndexOf(value);
            if (index < 0) return false;
            else
            {
                // The wrapper is read from _items and removed from the exclusion queue before
                // RemoveAt shifts the list. The queue then never keeps a wrapper that is no longer
                // in _items.
                _used.Remove(_items[index]); _items.RemoveAt(index);
                CallChange();
                return true;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a value in the collection, by scanning for a matching node.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <param name="priority">The priority of the value to search for.</param>
        /// <returns>True if the value is successfully removed, otherwise false.</returns>
        public bool Remove(T value, double priority) { return Remove(new PriorityNode<T>(priority, value)); }
        /// <summary>
        /// Removes the first occurrence of a value in the collection, by scanning for a matching node.
        /// </summary>
        /// <param name="node">The node of the value to search for.</param>
        /// <returns>True if the value is successfully removed, otherwise false.</returns>
        public bool Remove(PriorityNode<T> node)
        {
            // _remove does the work without touching the counter, so Changes moves only on a
            // successful removal.
            if (_remove(node)) { CallChange(); return true; }
            else return false;
        }
        private bool _remove(PriorityNode<T> node)
        {
            int index = IndexOf(node);
            if (index < 0) return false;
            else
            {
                _used.Remove(_items[index]); _items.RemoveAt(index);
                return true;
            }
        }
        /// <summary>
        /// Removes the value at the specified index in the collection.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified index was not valid.</exception>
        public void RemoveAt(int index) { _used.Remove(_items[index]); _items.RemoveAt(index); CallChange(); }

        /// <summary>
        /// Removes a range of values from the collection.
        /// </summary>
        /// <param name="startIndex">The index to start removing elements from.</param>
        /// <param name="count">The amount of elements to remove, beginning with startIndex.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The specified start index is negative or greater than the number of elements.</para>
        /// <para>-OR-</para>
        /// <para>The specified count is either negative or startIndex + count is greater
        /// than the number of elements.</para>
        /// </exception>
        public void RemoveRange(int startIndex, int count)
        {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count");
            // GetRange copies the wrapper references first, so each one can still be taken out of
            // the exclusion queue; the list range is removed only afterwards.
            _items.GetRange(startIndex, count).ForEach(cNode => _used.Remove(cNode)); _items.RemoveRange(startIndex, count);
            CallChange();
        }

        /// <summary>
        /// Removes all values in this collection that meet the conditions specified by the specified predicate.
        /// Returns the amount of items removed.
        /// </summary>
        /// <param name="match">The conditions to remove all values for.</param>
        /// <returns>The number of values removed.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="match"/> is a null reference.</exception>
        public int RemoveAll(Predicate<PriorityNode<T>> match)
        {
            int rem;
            if (match == null) throw new ArgumentNullException("match");
            // List.RemoveAll calls the predicate once per wrapper, so the exclusion queue is
            // updated for exactly the wrappers that get removed.
            rem = _items.RemoveAll(cNode => { bool rm = match(cNode.Value); if (rm) _used.Remove(cNode); return rm; });
            // The counter moves only when something was removed, so enumerators stay valid after a
            // call that matched nothing. Clear, by contrast, bumps it even on an empty list.
            if (rem > 0) CallChange();
            return rem;
        }

        /// <summary>
        /// Removes all values in this collection that meet the conditions specified by the specified predicate.
        /// Returns the amount of items removed.
        /// </summary>
        /// <param name="match">The conditions to remove all values for.</param>
        /// <returns>The number of values removed.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="match"/> is a null reference.</exception>
        public int RemoveAll(Predicate<T> match) { return RemoveAll(PriorityNode<T>.Match(match)); }

        /// <summary>
        /// Removes all values from this collection, and resets the modification counters.
        /// </summary>
        public void Clear() { _items.Clear(); _used.Clear(); CallChange(); }
        #endregion

        #region Sorting and Reversing
        /// <summary>
        /// Reverse the ordering of all of the elements of this list.
        /// </summary>
        public void Reverse() { _items.Reverse(); CallChange(); }

        /// <summary>
        /// Reverses the ordering of elements of a portion of this list.
        /// </summary>
        /// <param name="startIndex">The start index to reverse from.</param>
        /// <param name="count">The number of elements to reverse.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified start index is negative or greater than the number of elements,
        /// or the count is either negative or less than startIndex plus count.</exception>
        public void Reverse(int startIndex, int count) { 
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count");
            // Wrappers move as a whole, so each item keeps its exclusion state after reversing.
            _items.Reverse(startIndex, count);
            CallChange();
        }

        /// <summary>
        /// Sorts the elements in the collection with the default comparer.
        /// </summary>
        public void Sort() { Sort((IComparer<T>)DefaultComparer<T>.Default); }
        /// <summary>
        /// Sorts the elements in the collection with the specific comparison.
        /// </summary>
        /// <param name="comparison">The comparision to sort with.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="comparison"/> is a null reference.</exception>
        public void Sort(Comparison<T> comparison) {
            if (comparison == null) throw new ArgumentNullException("comparison");
            // List.Sort is not stable, so items with equal values may change order; exclusion
            // state moves with each wrapper.
            _items.Sort((nX, nY) => comparison(nX.Value.Value, nY.Value.Value));
            CallChange();
        }

        /// <summary>
        /// Sorts all values in the collection with the specified comparer.
        /// Pass null to use the default comparer.
        /// </summary>
        /// <param name="comparer">The comparer to sort with.</param>
        public void Sort(IComparer<T> comparer) { sortValues(0, Count, comparer); }
        /// <summary>
        /// Sorts a portion of the values in the collection with the specified comparer.
        /// Pass null to use the default comparer.
        /// </summary>
        /// <param name="startIndex">The index to start sorting from.</param>
        /// <param name="count">The amount of items to sort.</param>
        /// <param name="comparer">The comparer to sort with. Pass null to use default comparer.</param>
        public void Sort(int startIndex, int count, IComparer<T> comparer) {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count");
            sortValues(startIndex, count, comparer);
        }

        /// <summary>
        /// Adapts an IComparer&lt;T&gt; to the wrappers. It compares only the stored values and
        /// ignores priority.
        /// </summary>
        private struct valueComparer : IComparer<RXNode<PriorityNode<T>>>
        {
            IComparer<T> comparer;
            public valueComparer(IComparer<T> comparer) { this.comparer = DefaultComparer<T>.GetDefaultIfNull(comparer); }
            public int Compare(RXNode<PriorityNode<T>> x, RXNode<PriorityNode<T>> y)
            {
                return comparer.Compare(x.Value.Value, y.Value.Value);
            }
        }

        private void sortValues(int index, int count, IComparer<T> comparer)
        {
            _items.Sort(index, count, new valueComparer(DefaultComparer<T>.GetDefaultIfNull(comparer)));
            CallChange();
        }

        /// <summary>
        /// Sorts all values in the collection with the priority comparer.
        /// </summary>
        public void SortPriority() { SortPriority((p,q)=> p.Priority.CompareTo(q.Priority)); }
        /// <summary>
        /// Sorts all values in the collection with the specified comparison.
        /// </summary>
        /// <param name="comparison">The comparison to sort with.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="comparison"/> is a null reference.</exception>
        public void SortPriority(Comparison<PriorityNode<T>> comparison)
        {
            if (comparison == null) throw new ArgumentNullException("comparison");
            // The default comparison orders by ascending priority: 3, 0, 1.5 becomes 0, 1.5, 3.
            _items.Sort((nX, nY) => comparison(nX.Value, nY.Value));
            CallChange();
        }
        /// <summary>
        /// Sorts all comparers in the collection with the specified comparer.
        /// </summary>
        /// <param name="comparer">The comparer to sort with.</param>
        public void SortPriority(IComparer<PriorityNode<T>> comparer) { doSort(0, Count, comparer); }
        /// <summary>
        /// Sorts a portion of the nodes in the collection with the specified comparer.
        /// Pass null to use the default node comparer.
        /// </summary>
        /// <param name="startIndex">The index to start sorting from.</param>
        /// <param name="count">The amount of items to sort.</param>
        /// <param name="comparer">The node comparer to sort with. Pass null to use priority comparer.</param>
        public void SortPriority(int startIndex, int count, IComparer<PriorityNode<T>> comparer) {
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count");
            doSort(startIndex, count, comparer);
        }

        private void doSort(int startIndex, int count, IComparer<PriorityNode<T>> comparer)
        {
            // Null is rejected here, whereas the value sorts fall back to the default comparer.
            if (comparer == null) throw new ArgumentNullException("comparer");
            _items.Sort(startIndex, count, new RXNode<PriorityNode<T>>.Comparer(comparer));
            CallChange();
        }

        #endregion

        #region Array Operations

        #region ARRAY COPY FUNCTIONS
        /// <summary>
        /// Copies values from this collection to the specified array.
        /// </summary>
        /// <param name="array">The destination array.</param>
        public void CopyTo(PriorityNode<T>[] array) { CopyTo(array, 0); }
        /// <summary>
        /// Copies values from this collection to the specified array at a specified index.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The start index on the destination array to copy to.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The specified array index is either negative or greater than the length of the array.</para>
        /// <para>-OR-</para>
        /// <para>The specified array has insufficient length to support another copy.</para>
        /// </exception>
        public void CopyTo(PriorityNode<T>[] array, int arrayIndex) { ExceptionHelper.DoCopyToArray((ICollection<PriorityNode<T>>)this, array, arrayIndex); }

        /// <summary>
        /// Copies a range of values from this collection to the specified array at a specified index.
        /// </summary>
        /// <param name="startIndex">The start index to start copying elements from.</param>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The start index on the destination array to copy to.</param>
        /// <param name="count">The number of elements to copy.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The specified array index is either negative or greater than the length of the array.</para>
        /// <para>-OR-</para>
        /// <para>The specified array has insufficient length to support another copy.</para>
        /// </exception>
        public void CopyTo(int startIndex, PriorityNode<T>[] array, int arrayIndex, int count) { ExceptionHelper.DoCopyToArray((IList<PriorityNode<T>>)this, startIndex, array, arrayIndex, count); }

        /// <summary>
        /// Copies values from this collection to the specified array.
        /// </summary>
        /// <param name="array">The destination array.</param>
        public void CopyTo(T[] array) { CopyTo(array, 0); }

        /// <summary>
        /// Copies values from this collection to the specified array at a specified index.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The start index on the destination array to copy to.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The specified array index is either negative or greater than the length of the array.</para>
        /// <para>-OR-</para>
        /// <para>The specified array has insufficient length to support another copy.</para>
        /// </exception>
        public void CopyTo(T[] array, int arrayIndex) { ExceptionHelper.DoCopyToArray((ICollection<T>)this, array, arrayIndex); }

        /// <summary>
        /// Copies a range of values from this collection to the specified array at a specified index.
        /// </summary>
        /// <param name="startIndex">The start index to start copying elements from.</param>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The start index on the destination array to copy to.</param>
        /// <param name="count">The number of elements to copy.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The specified array index is either negative or greater than the length of the array.</para>
        /// <para>-OR-</para>
        /// <para>The specified array has insufficient length to support another copy.</para>
        /// </exception>
        public void CopyTo(int startIndex, T[] array, int arrayIndex, int count) { ExceptionHelper.DoCopyToArray((IList<T>)this, startIndex, array, arrayIndex, count); }
        #endregion

        #region List Functions

        /// <summary>
        /// Performs an action on all priority nodes in the collection.
        /// </summary>
        /// <param name="action">The Action to Perform.</param>
        private void _forEach(Action<PriorityNode<T>> action)
        {
            // Goes through List's own enumerator, so an action that adds or removes items of
            // _items makes the loop throw InvalidOperationException.
            foreach (RXNode<PriorityNode<T>> cItem in _items)
                action(cItem.Value);
        }

        /// <summary>
        /// Performs an action on all priority nodes in the collection.
        /// </summary>
        /// <param name="action">The Action to Perform.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="action"/> is a null reference.</exception>
        public void ForEach(Action<PriorityNode<T>> action) { if (action == null) throw new ArgumentNullException("action"); _forEach(action); }

        /// <summary>
        /// Performs an callback on the values of all nodes in the collection.
        /// </summary>
        /// <param name="action">The option to Perform.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="action"/> is a null reference.</exception>
        public void ForEach(Action<T> action) { if (action == null) throw new ArgumentNullException("action"); _forEach((PriorityNode<T> node) => action(node.Value)); }

        /// <summary>
        /// Performs a modifying function on all priority nodes in the collection.
        /// </summary>
        /// <param name="action">The action to perform on all elements.</param>
        private void _forEach(RefAction<PriorityNode<T>> action)
        {
            for (int i = 0; i < Count; i++)
            {
                var _items_i = _items[i];
                var t = _items_i.Value;
                // A property cannot be passed by ref, so the node is copied into a local, handed
                // to the action and written back into the same wrapper. Count is read again on
                // each pass. CallChange runs once after the loop, even if no node changed.
                action(ref t);
                _items_i.Value = t;
            }
            CallChange();
        }

        /// <summary>
        /// Performs a modifying function on all priority nodes in the collection.
        /// </summary>
        /// <param name="action">The action to perform on all elements.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="action"/> is a null reference.</exception>
        public void ForEach(RefAction<PriorityNode<T>> action) { if (action == null) throw new ArgumentNullException("action"); _forEach(action); }

        /// <summary>
        /// Performs a modifying function on the values of all nodes in the collection, keeping their priorities.
        /// </summary>
        /// <param name="action">The action to perform on all elements.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="action"/> is a null reference.</exception>
        public void ForEach(RefAction<T> action) { 
            if (action == null) throw new ArgumentNullException("action");
            RefAction<PriorityNode<T>> nAction;
            nAction = (ref PriorityNode<T> curNode) =>
            {
                var tvl = curNode.Value;
                action(ref tvl);
                // Rebuilds the node with the old priority and the changed value, so this overload
                // never alters priorities.
                curNode=new PriorityNode<T>(curNode.Priority,tvl);
            };
            _forEach(nAction);
        }

        //----Converting----
        /// <summary>
        /// Converts the elements in the current collection to a destination collection,
        /// outputting a new collection in the process.
        /// </summary>
        /// <typeparam name="TOutput">The type of the collection created.</typeparam>
        /// <param name="converter">The converter to apply to all elements.</param>
        /// <returns>A converted collection.</returns>
        public RandProbExcludeList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter) { return ConvertAll(PriorityNode<T>.Converter<TOutput>(converter)); }
        /// <summary>
        /// Converts the elements in the current collection to a destination collection,
        /// outputting a new collection in the process.
        /// </summary>
        /// <typeparam name="TOutput">The type of the collection created.</typeparam>
        /// <param name="converter">The converter to apply to all elements.</param>
        /// <returns>A converted collection.</returns>
        public RandProbExcludeList<TOutput> ConvertAll<TOutput>(Converter<PriorityNode<T>,PriorityNode<TOutput>> converter)
        {
            if (converter == null) throw new ArgumentNullException("converter");
            // The target list gets room for Count items and the same settings, but starts with an
            // empty exclusion queue.
            return ExceptionHelper.ConvertAll<RandProbExcludeList<T>, RandProbExcludeList<TOutput>, PriorityNode<T>, PriorityNode<TOutput>>(this, new RandProbExcludeList<TOutput>(Count, ExclusionMax, RemoveAmount), converter);
        }

        /// <summary>
        /// Returns a new collection with all priority nodes represented as their generic
        /// values.
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            return ExceptionHelper.ToArray<T>(this);
        }

        /// <summary>
        /// Returns a new collection with all priority nodes represented.
        /// </summary>
        /// <returns></returns>
        public PriorityNode<T>[] ToNodeArray() { return ExceptionHelper.ToArray<PriorityNode<T>>(this); }

        /// <summary>
        /// The interface ToArray returns nodes, while the public ToArray returns bare values.
        /// </summary>
        PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray() { return ToNodeArray(); }

        #endregion

        #region Capacities and AsReadOnly

        //Matches List, and provides the minimum overhead
        /// <summary>
        /// Sets the Capacity to the actual number of elements only.
        /// </summary>
        public void TrimExcess()
        {
            // Shrinks only when the list is under 90% full and the capacity is at least 4, and
            // never below 4. Capacity 20 with 10 items becomes 10. With 19 items it stays 20,
            // because 19 is not below 18. With 2 items and capacity 10 it becomes 4. A capacity
            // under 4 is left alone.
            if (Count < _items.Capacity * 0.9
                  && _items.Capacity >= DefaultCapacity)
                _items.Capacity = Math.Max(Count, DefaultCapacity);
        }
        /// <summary>
        /// Creates read only wrapper around the collection.
        /// Actually uses a standard list, because it better
        /// represents the nature of the data, and removes presumption
        /// </summary>
        /// <returns></returns>
        public ReadOnlyList<PriorityNode<T>> AsReadOnly() { return new ReadOnlyList<PriorityNode<T>>(this); }

        #endregion

        #endregion

        #region Enumerator

        /// <summary>
        /// Returns an enumerator for the list.
        /// </summary>
        /// <returns></returns>
        public Enumerator GetEnumerator() { return new Enumerator(this); }
        /// <summary>
        /// Returning the struct through an interface boxes it, so the caller works on the boxed
        /// copy.
        /// </summary>
        System.Collections.Generic.IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator<PriorityNode<T>> IEnumerable<PriorityNode<T>>.GetEnumerator() { return GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Enumerates a PriorityRandSelector.
        /// </summary>
        public struct Enumerator:IEnumerator<PriorityNode<T>>, IEnumerator<T>, IDisposableCheck
        {
            List<RXNode<PriorityNode<T>>>.Enumerator _enum;
            RandProbExcludeList<T> _list;
            /// <summary>
            /// Being a struct, a copy made before Dispose keeps its own _disposed flag and inner
            /// enumerator state.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            bool _disposed;
            int changes;
            internal Enumerator(RandProbExcludeList<T> list)
            {
                _enum = list._items.GetEnumerator();
                _list = list;
                _disposed = false;
                // Snapshots the list's counter; MoveNext throws once CallChange has run since
                // then. Current does not re-check.
                changes = list.Changes;
            }
            /// <summary>
            /// Gets the current element of the collection.
            /// </summary>
            public PriorityNode<T> Current { get { return (PriorityNode<T>)_enum.Current; } }
            
            T IEnumerator<T>.Current { get { return Current.Value; } }
            object System.Collections.IEnumerator.Current { get { return Current; } }

            /// <summary>
            /// The disposed check comes first, so a disposed enumerator is reported as such before
            /// the versions are compared.
            /// </summary>
            void checkChange() { ExceptionHelper.CheckDisposed(this);
                if (changes != _list.Changes) throw ExceptionHelper.EnumColModified(); }
            
            /// <summary>
            /// Gets whether the enumerator has been disposed.
            /// </summary>
            public bool IsDisposed { get { return _disposed; } }

            /// <summary>
            /// Releases unmanaged and - optionally - managed resources.
            /// </summary>
            public void Dispose()
            {
                // Repeated Dispose calls return early, so the inner List enumerator is disposed
                // only once.
                if (_disposed) return;
                _disposed = true;
                _enum.Dispose();
            }
            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            public bool MoveNext()
            {
                checkChange();
                return _enum.MoveNext();
            }
            void System.Collections.IEnumerator.Reset() {
                // Reset does not restart the inner enumerator; it defers to
                // ExceptionHelper.EnumReset.
                ExceptionHelper.EnumReset();
            }
        }
        #endregion

        #region Conversions (Arrays, Lists)

        #region Used Class
        /// <summary>
        /// Collection used to represent the exclusion queue.
        /// </summary>
        [DebuggerDisplay("Count = {Count}"), DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
        public class UsedCollection : IQueue<PriorityNode<T>>, ICollection<PriorityNode<T>>, IQueue<T>, ICollection<T>, IChangeCounter,
            System.Collections.ICollection, IArrayConvertible<T>, IArrayConvertible<PriorityNode<T>>
        {
            /// <summary>
            /// The view holds no items of its own; every member reads _list._used at call time.
            /// </summary>
            RandProbExcludeList<T> _list;

            internal UsedCollection(RandProbExcludeList<T> list) { _list = list; }

            /// <summary>
            /// The number of items currently in the queue.
            /// </summary>
            public int Count { get { return _list._used.Count; } }

            /// <summary>
            /// The controlled changes, generated by my modification counter.
            /// </summary>
            public int Changes { get { return _list._used.Changes; } }


            /// <summary>
            /// Returns the value at the end of the queue.
            /// </summary>
            /// <returns></returns>
            public T Peek() 
            {
                // Only the value overload checks for an empty queue here; the node overload leaves
                // that case to _used.Peek.
                if (Count == 0) throw ExceptionHelper.CollectEmpty();
                return _list._used.Peek().Value.Value; }
            PriorityNode<T> IQueue<PriorityNode<T>>.Peek() {
                return _list._used.Peek().Value; }

            /// <summary>
            /// Determines whether the queue contains the specified element.
            /// </summary>
            /// <param name="value">The value to locate in the queue.</param>
            /// <returns>true if the value is found in the queue, otherwise false.</returns>
            public bool Contains(T value)
            {
                // Compares values only, with the default equality comparer, so a value matches
                // whatever priority it was excluded with.
                foreach(var val in _list._used)
                    if (EqualityComparer<T>.Default.Equals(value, val.Value.Value)) return true;
                return false;
            }
            /// <summary>
            /// Determines whether the queue contains the specified element.
            /// </summary>
            /// <param name="node">The node to locate in the queue.</param>
            /// <returns>true if the node is found in the queue, otherwise false.</returns>
            public bool Contains(PriorityNode<T> node) { return _list._used.Contains(node); }

            /// <summary>
            /// Copies values from the queue to an array destination.
            /// Elements are copied in the order they are stored in the queue,
            /// in other words it Enqueues values at each index.
            /// </summary>
            /// <param name="array">The destination array.</param>
            /// <param name="arrayIndex">The start index in the destination array to copy to.</param>
            /// <exception cref="System.ArgumentNullException"><paramref name="array"/> is a null reference.</exception>
            /// <exception cref="System.ArgumentOutOfRangeException">
            /// <para>arrayIndex is negative or greater than the length of the destination array.</para>
            /// <para>-OR-</para>
            /// <para>There are too many elements in the queue to fit in the array, based on the arrayIndex.</para></exception>
            public void CopyTo(T[] array, int arrayIndex) { ExceptionHelper.DoCopyToArray((ICollection<T>)this, array, arrayIndex); }
            /// <summary>
            /// Copies values from the queue to an array destination.
            /// Elements are copied in the order they are stored in the queue,
            /// in other words it Enqueues values at each index.
            /// </summary>
            /// <param name="array">The destination array.</param>
            /// <param name="arrayIndex">The start index in the destination array to copy to.</param>
            /// <exception cref="System.ArgumentNullException"><paramref name="array"/> is a null reference.</exception>
            /// <exception cref="System.ArgumentOutOfRangeException">arrayIndex is negative or greater than
            /// the length of the destination array.</exception>
            public void CopyTo(PriorityNode<T>[] array, int arrayIndex) { ExceptionHelper.DoCopyToArray((ICollection<PriorityNode<T>>)this, array, arrayIndex); }

            /// <summary>
            /// Returns an enumerator for the queue.
            /// The returned enumerator will yield
            /// values in the same order a newly instantiated queue would.
            /// </summary>
            /// <returns></returns>
            public Enumerator GetEnumerator() { return new Enumerator(this); }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }
            IEnumerator<PriorityNode<T>> IEnumerable<PriorityNode<T>>.GetEnumerator() { return GetEnumerator(); }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

            /// <summary>
            /// Enumerates a Used Queue.
            /// </summary>
            public struct Enumerator:IEnumerator<T>, IEnumerator<PriorityNode<T>>, IDisposableCheck
            {
                int _changes;
                bool _disposed;
                RXQueue<PriorityNode<T>>.Enumerator _enum;
                UsedCollection _col;

                internal Enumerator(UsedCollection col)
                {
                    _col = col; _disposed = false;
                    // Takes the queue's counter, not the list's, so only changes counted by the
                    // exclusion queue invalidate this enumerator.
                    _changes = col.Changes;
                    _enum = col._list._used.GetEnumerator();
                }
                /// <summary>
                /// Gets whether the enumerator has been disposed.
                /// </summary>
                public bool IsDisposed { get { return _disposed; } }

                /// <summary>
                /// Closes the enumerator.
                /// </summary>
                public void Dispose()
                {
                    if (_disposed) return;
                    _disposed = true;
                    _enum.Dispose();
                    // Clearing _col drops the reference to the owning list once enumeration is
                    // over.
                    _col = null;
                }
                void checkChanged()
                {
                    // The disposed check must run first. Dispose sets _col to null, and reading
                    // _col.Changes after that would throw NullReferenceException.
                    ExceptionHelper.CheckDisposed(this);
                    if (_changes != _col.Changes) throw ExceptionHelper.EnumColModified();
                }
                /// <summary>
                /// Gets the current element in the queue.
                /// </summary>
                public PriorityNode<T> Current { get { checkChanged(); return (PriorityNode<T>)_enum.Current; } }
                T IEnumerator<T>.Current { get { return Current.Value; } }
                object System.Collections.IEnumerator.Current { get { return Current; } }
                /// <summary>
                /// Advances the enumerator to the next element in the queue.
                /// </summary>
                /// <returns></returns>
                public bool MoveNext() { checkChanged(); return _enum.MoveNext(); }
                void System.Collections.IEnumerator.Reset() {
                    ExceptionHelper.EnumReset();
                }
            }

            #region ReadOnly values.

            /// <summary>
            /// Adds an item to the queue.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            /// <param name="item"></param>
            void IQueue<PriorityNode<T>>.Enqueue(PriorityNode<T> item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes a node from the end of the queue.
            /// This operation is not supported on UsedQueue exclusion collections.
            /// </summary>
            PriorityNode<T> IQueue<PriorityNode<T>>.Dequeue() {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Adds an item to the queue.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            /// <param name="item"></param>
            public void Add(PriorityNode<T> item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes all queue elements.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            void ICollection<PriorityNode<T>>.Clear() { throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Searches for the specified priority node and removes the first
            /// occurrence of it from the queue.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            public bool Remove(PriorityNode<T> item) { throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Adds an item to the queue.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            /// <param name="item"></param>
            void IQueue<T>.Enqueue(T item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes a value from the end of the queue.
            /// This operation is not supported on UsedQueue exclusion collections.
            /// </summary>
            T IQueue<T>.Dequeue() {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Adds an item to the queue.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            /// <param name="item"></param>
            void ICollection<T>.Add(T item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Searches for the specified value and removes the first node with
            /// a priority of zero and matching value from the queue.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            bool ICollection<T>.Remove(T item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes all queue elements.
            /// This operation is not supported on UsedQueue exclusion collections and will always
            /// throw a NotSupportedException.
            /// </summary>
            void ICollection<T>.Clear() {throw ExceptionHelper.CollectReadOnly(); }
            #endregion

            #region Conversions
            /// <summary>
            /// Creates an array of the current elements in the collection,
            /// converted into their main values.
            /// </summary>
            /// <returns></returns>
            public T[] ToArray() { return ExceptionHelper.ToArray<T>(this); }
            /// <summary>
            /// Creates an array of the current elements in the collection,
            /// converted into their node values.
            /// </summary>
            /// <returns></returns>
            public PriorityNode<T>[] ToNodeArray() { return ExceptionHelper.ToArray<PriorityNode<T>>(this); }
            PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray() { return ToNodeArray(); }
            #endregion

            /// <summary>
            /// Returns true. UsedQueue exclusion collections are always read only.
            /// </summary>
            bool ICollection<T>.IsReadOnly { get { return true; } }
            /// <summary>
            /// Returns true. UsedQueue exclusion collections are always read only.
            /// </summary>
            bool ICollection<PriorityNode<T>>.IsReadOnly { get { return true; } }

            #region Non-Generic Collection Interfaces
            void System.Collections.ICollection.CopyTo(Array array, int index) { ExceptionHelper.CopyCast<T, RandProbExcludeList<T>.UsedCollection>(array, this, index); }
            bool System.Collections.ICollection.IsSynchronized { get { return false; } }
            /// <summary>
            /// SyncRoot is the view itself, not the owning list, so locking it does not lock the
            /// list.
            /// </summary>
            object System.Collections.ICollection.SyncRoot { get { return this; } }
            #endregion
        }
        #endregion
        #region Unused Class
        /// <summary>
        /// Collection to manage a read-only interpretation of the main collection,
        /// sans the values currently part of the exclusion queue.
        /// </summary>
        [DebuggerDisplay("Count = {Count}"), DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
        public class UnusedCollection: ICollection<T>,ICollection<PriorityNode<T>>, IChangeCounter,
            System.Collections.ICollection, IArrayConvertible<T>, IArrayConvertible<PriorityNode<T>>
        {
            /// <summary>
            /// Like UsedCollection, this keeps only the owning list and reads _list._unused at call
            /// time, and Changes comes from the exclusion queue's counter. Contains looks only at
            /// the first matching index. With duplicates where the first copy is excluded, it
            /// returns false even when a later copy is not.
            /// </summary>
            RandProbExcludeList<T> _list;

            internal UnusedCollection(RandProbExcludeList<T> list)
            {
                _list = list;
            }

            /// <summary>
            /// The number of items avaliable for immediate selection.
            /// </summary>
            public int Count { get { return _list._unused.Count; } }
            /// <summary>
            /// A count of all changes to the values within, that have happened since the collection
            /// was created or the fidelity was reset.
            /// </summary>
            public int Changes { get { return _list._used.Changes; } }


            /// <summary>
            /// Determines whether the collection contains the specified element with a priority
            /// of zero.
            /// </summary>
            /// <param name="node">The value to search for. NOTE: Values cannot be searched with a priority of zero.</param>
            /// <returns>true if the item is found and the priority is zero, otherwise false.</returns>
            public bool Contains(T node) { int index = _list.IndexOf(node); return index >= 0 && !_list._items[index].Used; }
            /// <summary>
            /// Determines whether the collection contains the specified node.
            /// </summary>
            /// <param name="node">The value to search for.</param>
            /// <returns>true if the item is found, otherwise false.</returns>
            public bool Contains(PriorityNode<T> node) { int index = _list.IndexOf(node); return index >= 0 && !_list._items[index].Used; }
            /// <summary>
            /// Copies items from the collection into an array, in the same order as they were iterated
            /// through. (Except those that are already within the exclusion queue).
            /// </summary>
            /// <param name="array">The destination array.</param>
            /// <param name="arrayIndex">The starting index in the destination array to copy to.</param>
            /// <exception cref="System.ArgumentNullException"><paramref name="array"/> is a null reference.</exception>
            /// <exception cref="System.ArgumentOutOfRangeException">arrayIndex is negative or greater than
            /// the length of the destination array.</exception>
            public void CopyTo(T[] array, int arrayIndex) { ExceptionHelper.DoCopyToArray((ICollection<T>)this, array, arrayIndex); }
            /// <summary>
            /// Copies items from the collection into an array, in the same order as they were iterated
            /// through. (Except those that are already within the exclusion queue).
            /// </summary>
            /// <param name="array">The destination array.</param>
            /// <param name="arrayIndex">The starting index in the destination array to copy to.</param>
            /// <exception cref="System.ArgumentNullException"><paramref name="array"/> is a null reference.</exception>
            /// <exception cref="System.ArgumentOutOfRangeException">arrayIndex is negative or greater than
            /// the length of the destination array.</exception>
            public void CopyTo(PriorityNode<T>[] array, int arrayIndex) { ExceptionHelper.DoCopyToArray((ICollection<PriorityNode<T>>)this, array, arrayIndex); }

            /// <summary>
            /// Returns an enumerator, that yields all of the remaining priority nodes,
            /// in the same order as they would appear in the main list.
            /// </summary>
            /// <returns></returns>
            public Enumerator GetEnumerator() { return new Enumerator(this); }
            IEnumerator<PriorityNode<T>> IEnumerable<PriorityNode<T>>.GetEnumerator() { return GetEnumerator(); }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
            
            /// <summary>
            /// Enumerates an Unused Collection
            /// </summary>
            public struct Enumerator:IEnumerator<T>,IEnumerator<PriorityNode<T>>, IDisposableCheck
            {
                int _changes;
                bool _disposed;
                RXCol<PriorityNode<T>>.Enumerator _enum;
                UnusedCollection _col;
                internal Enumerator(UnusedCollection col)
                {
                    _col = col; _disposed = false; _changes = col.Changes;
                    // Enumerates _unused in list order, checked against the exclusion queue's
                    // counter like the used enumerator.
                    _enum = col._list._unused.GetEnumerator();
                }
                /// <summary>
                /// Gets whether the enumerator has been disposed.
                /// </summary>
                public bool IsDisposed { get { return _disposed; } }

                /// <summary>
                /// Releases unmanaged and - optionally - managed resources.
                /// </summary>
                public void Dispose()
                {
                    if (_disposed) return;
                    _disposed = true;
                    _enum.Dispose();
                    _col = null;
                }
                void checkChanged()
                {
                    ExceptionHelper.CheckDisposed(this);
                    if (_changes != _col.Changes) throw ExceptionHelper.EnumColModified();
                }
                /// <summary>
                /// Gets the current element in the queue.
                /// </summary>
                public PriorityNode<T> Current { get { checkChanged(); return (PriorityNode<T>)_enum.Current; } }
                T IEnumerator<T>.Current { get { return Current.Value; } }
                object System.Collections.IEnumerator.Current { get { return Current; } }
                /// <summary>
                /// Advances the enumerator to the next element in the queue.
                /// </summary>
                /// <returns></returns>
                public bool MoveNext() { checkChanged(); return _enum.MoveNext(); }
                void System.Collections.IEnumerator.Reset() {
                    ExceptionHelper.EnumReset();
                }
            }

            #region Conversions
            /// <summary>
            /// Copies all remaining elements in the list into a new array,
            /// and returns it.
            /// </summary>
            public T[] ToArray() { return ExceptionHelper.ToArray<T>(this); }
            /// <summary>
            /// Copies all remaining priority nodes in the list into a new array,
            /// and returns it.
            /// </summary>
            public PriorityNode<T>[] ToNodeArray() { return ExceptionHelper.ToArray<PriorityNode<T>>(this); }
            PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray() { return ToNodeArray(); }
            #endregion
            #region ReadOnly Methods
            /// <summary>
            /// Adds an item to the list.
            /// This collection is read only, and this operation will
            /// always throw a NotSupportedException.
            /// </summary>
            /// <param name="item">The priority rand value to add.</param>
            void ICollection<T>.Add(T item) { throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Adds an item to the list.
            /// This collection is read only, and this operation will
            /// always throw a NotSupportedException.
            /// </summary>
            /// <param name="item">The priority rand value to add.</param>
            void ICollection<PriorityNode<T>>.Add(PriorityNode<T> item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes all items from the list.
            /// This collection is read only, and this operation will
            /// always throw a NotSupportedException.
            /// </summary>
            void ICollection<T>.Clear() {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes all items from the list.
            /// This collection is read only, and this operation will
            /// always throw a NotSupportedException.
            /// </summary>
            void ICollection<PriorityNode<T>>.Clear() {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes an item from the list.
            /// This collection is read only, and this operation will
            /// always throw a NotSupportedException.
            /// </summary>
            /// <param name="item">The item to remove.</param>
            bool ICollection<T>.Remove(T item) {throw ExceptionHelper.CollectReadOnly(); }
            /// <summary>
            /// Removes an item from the list.
            /// This collection is read only, and this operation will
            /// always throw a NotSupportedException.
            /// </summary>
            /// <param name="item">The item to remove.</param>
            bool ICollection<PriorityNode<T>>.Remove(PriorityNode<T> item) {throw ExceptionHelper.CollectReadOnly(); }
            #endregion
            /// <summary>
            /// Always returns true. Unused collections are read only.
            /// </summary>
            bool ICollection<T>.IsReadOnly { get { return true; } }
            /// <summary>
            /// Always returns true. Unused collections are read only.
            /// </summary>
            bool ICollection<PriorityNode<T>>.IsReadOnly { get { return true; } }

            #region Non-Generic Collection Interfaces
            void System.Collections.ICollection.CopyTo(Array array, int index) { ExceptionHelper.CopyCast<T, RandProbExcludeList<T>.UnusedCollection>(array, this, index);}
            bool System.Collections.ICollection.IsSynchronized { get { return false; } }
            /// <summary>
            /// As in the used view, locking this object does not lock the owning list.
            /// </summary>
            object System.Collections.ICollection.SyncRoot { get { return this; } }
            #endregion
        }
        #endregion

        #endregion

        #region Selection Methods

        private int _getWeightIndex(double percentage)
        {
            double nSum = 0;
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                nSum += this[i].Priority;
                if (nSum > percentage) return i;
            }
            return count - 1;
        }
        /// <summary>
        /// Returns percentage weight without doing any checks,
        /// starts with the first and works to the end.
        /// </summary>
        /// <param name="percentage"></param>
        /// <returns></returns>
        private RXNode<PriorityNode<T>> selectWeight(double percentage)
        {
            if (Count == 0) throw ExceptionHelper.CollectEmpty();
            // Count can be nonzero while every item sits in the exclusion queue; this second check
            // reports that case as empty too.
            if (_unused.Count == 0) throw ExceptionHelper.CollectEmpty();
            bool allEq;
            // The sum and the equality test look only at items outside the exclusion queue. The
            // same list can therefore switch between the uniform and the weighted path as items
            // enter and leave the queue.
            double sum = PrioritySum(out allEq);
            RXNode<PriorityNode<T>> tRet = null;
            // This branch also takes the case where every unused priority is 0, and the case of a
            // single unused item, because AllEqual stays true for both. In that case items of
            // priority 0 are drawn with equal chance, even though the weighted pass below never
            // picks them.
            if (allEq)
            {
                Debug.WriteLine("All equal.");
                //Scale to fit in the amount, so that 100% is still 100%
                percentage *= (double)uint.MaxValue;
                // Scaling by uint.MaxValue / (uint.MaxValue + 1) keeps an input of exactly 1.0
                // just below 1, so the index computed next stays inside the unused count. With 4
                // unused items, 1.0 becomes about 0.99999999977 and gives index 3 instead of 4;
                // index 4 would walk past the last unused item and leave tRet null. The same shift
                // moves exact boundaries down one slot: 0.5 with 4 items gives 1.99999999953, so
                // index 1 rather than 2.
                percentage /= ((double)uint.MaxValue + 1);
                int i = (int)(percentage * _unused.Count);
                int v = 0;
                // Walks _unused up to its i-th item, in list order; the scaling above keeps i
                // below the unused count.
                foreach (var t in _unused)
                {
                    RXNode<PriorityNode<T>> cItem = t;
                    if (v < i) ++v;
                    else { tRet = cItem; break; }
                }
                Debug.WriteLine("Final index: {0}", i);
                Debug.WriteLine("Selected item: {0}", tRet);
                // Adding the chosen wrapper to _used takes it out of _unused, so later draws
                // cannot return it until the exclusion queue lets it go. The weighted branch below
                // does the same before returning.
                _used.Add(tRet);
                return tRet;
            }

            // Maps the input onto the cumulative priority range of the unused items. With
            // priorities 1, 0 and 3 (sum 4), an input of 0.3 becomes 1.2, passes the first item at
            // 1 and stops at the third at 4. An input of 0.2 becomes 0.8 and stops at the first.
            // Because the test is <=, an input of 0 picks the first item with a nonzero priority.
            percentage *= sum;
            Debug.WriteLine("Modified Percentage: {0}", percentage);
            double nSum = 0;
            foreach (var vtl in _unused)
            {
                RXNode<PriorityNode<T>> tItem = vtl;
                // A zero priority adds nothing to nSum, and with the <= test below a zero item
                // could win whenever percentage equals the running sum. With priorities 0 and 2
                // and an input of 0, the first item would match at nSum 0; skipping it makes the
                // draw land on the item with priority 2.
                if (tItem.Value.Priority == 0) continue;
                nSum += tItem.Value.Priority;
                if (percentage <= nSum) { tRet = tItem; break; }
            }
            _used.Add(tRet);
            Debug.WriteLine("Final weight: {0}", nSum);
            Debug.WriteLine("Selected item: {0}", tRet);
            return tRet;
        }
        /// <summary>
        /// Returns the sum of all values in the collection of remaining values,
        /// [i.e. all values except those in the exclusion queue].
        /// </summary>
        /// <returns>The total of the priority in each value.</returns>
        public double PrioritySum()
        {
            double sum = 0;
            foreach (RXNode<PriorityNode<T>> tvl in _unused)
                sum += tvl.Value.Priority;
            return sum;
        }
        /// <summary>
        /// Gets the sum of all values in the collection of remaining values,
        /// [i.e. all values except those in the exclusion queue].
        /// </summary>
        /// <param name="AllEqual"></param>
        /// <returns>The total of the priority in each value.</returns>
        public double PrioritySum(out bool AllEqual) { AllEqual = true;
            // With no unused items the sum is 0 and AllEqual stays true; with exactly one unused
            // item AllEqual is also true.
            double sum = 0, tLast = 0; bool fst = true;
            foreach (RXNode<PriorityNode<T>> cItem in _unused)
            {
                // Priorities are compared exactly, so 1.0 and 1.0000001 count as different and
                // send selection down the weighted path. The first item only sets tLast.
                if (!fst && AllEqual && cItem.Value.Priority != tLast) AllEqual = false;
                sum += cItem.Value.Priority;
                tLast = cItem.Value.Priority;
                fst = false;
            }
            return sum;
        }
        /// <summary>
        /// Returns true if all priorities are equal.
        /// </summary>
        /// <returns></returns>
        public bool PriorityAllEqual()
        {
            // Unlike PrioritySum(out), which reports all-equal for an empty set, this returns
            // false when no item is left to select.
            if (_unused.Count == 0) return false;
            bool fst = true; double last = 0;
            foreach (RXNode<PriorityNode<T>> cItem in _unused)
            {
                if (!fst && cItem.Value.Priority != last) return false;
                last = cItem.Value.Priority;
                fst = false;
            }
            return true;
        }

        private RXNode<PriorityNode<T>> randomNode(RandomGen generator)
        {
            return randomNode(generator, RandomDoubleVar.Uninclusive);
        }
        private RXNode<PriorityNode<T>> randomNode(RandomGen generator, RandomDoubleVar Variability)
        {
            // A null generator is rejected before selectWeight runs, so nothing enters the
            // exclusion queue on that failure.
            if (generator == null) throw new ArgumentNullException("generator");
            return selectWeight(generator.GetDouble(Variability));
        }
        private RXNode<PriorityNode<T>> randomNode(Random generator)
        {
            if (generator == null) throw new ArgumentNullException("generator");
            // Random.NextDouble returns values in [0, 1), so this path never passes 1.0 to
            // selectWeight.
            return selectWeight(generator.NextDouble());
        }
        private RXNode<PriorityNode<T>> randomNode(System.Security.Cryptography.RandomNumberGenerator generator)
        {
            return randomNode(generator, RandomDoubleVar.Uninclusive);
        }
        private RXNode<PriorityNode<T>> randomNode(System.Security.Cryptography.RandomNumberGenerator generator, RandomDoubleVar Variability)
        {
            if (generator == null) throw new ArgumentNullException("generator");
            return selectWeight(RandomCrypt.GetDouble(generator, Variability));
        }

        /// <summary>
        /// Returns a random element from this collection using the given random number generator.
        /// </summary>
        /// <param name="rand">The UseFullness random number generator.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public PriorityNode<T> RandomElement(RandomGen generator) { return randomNode(generator).Value; }
        /// <summary>
        /// Returns a random element from this collection using the given random number generator.
        /// </summary>
        /// <param name="generator">The UseFullness random number generator.</param>
        /// <param name="variablility">The variability of the generator.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public PriorityNode<T> RandomElement(RandomGen generator, RandomDoubleVar variability) { return randomNode(generator, variability).Value; }
        /// <summary>
        /// Returns a random element from this collection using the given random number generator.
        /// </summary>
        /// <param name="generator">The random number generator to use.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public PriorityNode<T> RandomElement(Random generator) { return randomNode(generator).Value; }
        /// <summary>
        /// Returns a random element from this collection using the given instance of a random number generator.
        /// </summary>
        /// <param name="generator">The random number generator to use.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public PriorityNode<T> RandomElement(System.Security.Cryptography.RandomNumberGenerator generator) { return randomNode(generator).Value; }
        /// <summary>
        /// Returns a random element from this collection using the given instance of a random number generator.
        /// </summary>
        /// <param name="generator">The random number generator to use.</param>
        /// <param name="variability">The degree of variability the generator should achieve.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public PriorityNode<T> RandomElement(System.Security.Cryptography.RandomNumberGenerator generator, RandomDoubleVar variability) { return randomNode(generator, variability).Value; }
        /// <summary>
        /// Returns a random index from this collection using the given random number generator.
        /// </summary>
        /// <param name="rand">The UseFullness random number generator.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public int RandomIndex(RandomGen generator) { var v = randomNode(generator); return _items.IndexOf(v); }
        /// <summary>
        /// Returns a random index from this collection using the given random number generator.
        /// </summary>
        /// <param name="generator">The UseFullness random number generator.</param>
        /// <param name="variablility">The variability of the generator.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public int RandomIndex(RandomGen generator, RandomDoubleVar variability) { var v = randomNode(generator, variability); return _items.IndexOf(v); }
        /// <summary>
        /// Returns a random index from this collection using the given random number generator.
        /// </summary>
        /// <param name="generator">The random number generator to use.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public int RandomIndex(Random generator) { var v = randomNode(generator); return _items.IndexOf(v); }
        /// <summary>
        /// Returns a random index from this collection using the given instance of a random number generator.
        /// </summary>
        /// <param name="generator">The random number generator to use.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public int RandomIndex(System.Security.Cryptography.RandomNumberGenerator generator) { var v = randomNode(generator); return _items.IndexOf(v); }
        /// <summary>
        /// Returns a random index from this collection using the given instance of a random number generator.
        /// </summary>
        /// <param name="generator">The random number generator to use.</param>
        /// <param name="variability">The degree of variability the generator should achieve.</param>
        /// <returns>A random element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="generator"/> is a null reference.</exception>
        /// <exception cref="UseFullness.ExceptionHelper.CollectEmptyEx"><para><see cref="RandProbList{T}.Count">The count</see>
        /// is zero.</para>
        /// <para>-OR-</para>
        /// <para>All elements have been excluded, and remain in the exclusion collection.</para></exception>
        public int RandomIndex(System.Security.Cryptography.RandomNumberGenerator generator, RandomDoubleVar variability) { var v = randomNode(generator, variability); return _items.IndexOf(v); }
        #endregion

        #region Events

        /// <summary>
        /// Calls the changed event, and increments the change counter.
        /// </summary>
        protected void CallChange()
        {
            // Changes is a plain int, incremented unchecked by default, so after int.MaxValue it
            // wraps to int.MinValue. Enumerators only test for equality, so the wrap itself does
            // not trip them.
            Changes += 1;
            OnCollectionChanged(new ChangeEventArgs(Changes));
        }

        /// <summary>
        /// Raised with every call to CallChange. The modification counter has already been updated.
        /// </summary>
        /// <param name="e"></param>
        protected void OnCollectionChanged(ChangeEventArgs e) { if (CollectionChanged != null) CollectionChanged(this, e); }
        /// <summary>
        /// Raised with every call to CallChange. The modification counter has already been updated.
        /// </summary>
        public event ChangeNotifyEventHandler CollectionChanged;
        #endregion

        #region Interface definitions
        /// <summary>
        /// The main list is writable through both collection interfaces, unlike the two views.
        /// </summary>
        bool ICollection<T>.IsReadOnly { get { return false; } }
        bool ICollection<PriorityNode<T>>.IsReadOnly { get { return false; } }

        void System.Collections.ICollection.CopyTo(Array array, int index) { ExceptionHelper.CopyCast<T, RandProbExcludeList<T>>(array, this, index); }
        bool System.Collections.ICollection.IsSynchronized { get { return false; } }
        object System.Collections.ICollection.SyncRoot { get { return this; } }
        #endregion

        #region Serialization
        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed
        /// to serialize the current Exc List object.
        /// </summary>
        /// <param name="info">The object to populate.</param>
        /// <param name="context">The destination.</param>
        protected virtual void GetObjectData(SerializationInfo info,StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue(serLChanges, Changes);
            info.AddValue(serLCount, Count);
            var vls = ToNodeArray();
            info.AddValue(serLItems, vls, typeof(PriorityNode<T>[]));

            info.AddValue(serXmax, _xMax);
            info.AddValue(serRemoveAmt, RemoveAmount);

            info.AddValue(serQChanges, _used.Changes);
            info.AddValue(serQCount, _used.Count);

            var arr = new int[_used.Count];
            int cnt = 0;
            // The exclusion queue is stored as positions in _items, in queue order, so the restore
            // can point the queue back at the wrappers rebuilt from the item array.
            foreach (var v in _used) { arr[cnt] = _items.IndexOf(v); cnt++; }
            info.AddValue(serQItems, arr, typeof(int[]));
        }

        /// <summary>
        /// Routes the interface call to the protected virtual method, so a derived class can
        /// override it and call the base.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) { GetObjectData(info, context); }

        SerializationInfo sInfo;
        /// <summary>
        /// Initializes a new instance of the UseFullness.RandProbExcludeList(Of T) class with
        /// the given serialization data.
        /// </summary>
        /// <param name="info">The object holding the serialized data.</param>
        /// <param name="context">The destination of the serialized data.</param>
        protected RandProbExcludeList(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // Only the info is kept here. The rebuild waits for OnDeserialization, which the
            // serializer calls once the whole object graph, including the saved node array, has
            // been deserialized. Until then _items, _used, _unused and the two view properties are
            // null.
            sInfo = info;
        }

        /// <summary>
        /// Finishes up item creation for deserialization.
        /// </summary>
        /// <param name="sender"></param>
        protected void OnDeserialization(object sender)
        {
            if (sInfo == null) ExceptionHelper.SerialNull();
            // Changes is restored directly rather than through CallChange, so no CollectionChanged
            // event is raised while deserializing.
            Changes = sInfo.GetInt32(serLChanges);
            int count = sInfo.GetInt32(serLCount);

            _xMax = sInfo.GetInt32(serXmax);
            RemoveAmount = sInfo.GetInt32(serRemoveAmt);

            // The item array and its length are checked against the saved count before any wrapper
            // is built.
            var Items = (PriorityNode<T>[])sInfo.GetValue(serLItems, typeof(PriorityNode<T>[]));
            if (Items == null) ExceptionHelper.SerialMissingVals();
            if (Items.Length != count) ExceptionHelper.SerialCountMismatch();

            _items = new List<RXNode<PriorityNode<T>>>(count);
            foreach (var vls in Items)
                _items.Add(new RXNode<PriorityNode<T>>(vls));

            //First item entirely OnDeserialized.
            //Deserialize second item components.
            int qChanges = sInfo.GetInt32(serQChanges);
            count = sInfo.GetInt32(serQCount);

            // _xMax was restored above, so a saved queue longer than the saved ExclusionMax is
            // rejected here. Moving the settings reads below this check would compare against a
            // limit that is not yet set.
            if (count > ExclusionMax) ExceptionHelper.SerialCountMismatch();

            int[] arry = (int[])sInfo.GetValue(serQItems, typeof(int[]));
            if (arry == null) ExceptionHelper.SerialMissingVals();
            if (arry.Length != count) ExceptionHelper.SerialCountMismatch();

            List<RXNode<PriorityNode<T>>> col = new List<RXNode<PriorityNode<T>>>();
            foreach (int itx in arry)
            {
                // Each saved queue entry must be a distinct index inside the restored list; an
                // index out of range or repeated is treated as invalid data.
                if (itx < 0 || itx >= _items.Count || col.Contains(_items[itx]))
                    ExceptionHelper.SerialInvalidData(); //Number out of Range - CORRUPTED DATA!
                col.Add(_items[itx]);
            }
            // The saved counter is passed on so the queue's Changes continues from the stored
            // value. _used is created before _unused because _unused takes it, as in the
            // constructor.
            _used = new RXQueue<PriorityNode<T>>(this, col, qChanges);
            _unused = new RXCol<PriorityNode<T>>(_items, _used, this);

            UsedElements = new UsedCollection(this); UnusedElements = new UnusedCollection(this);

            // Dropping the info releases it once the object is complete; a second callback reaches
            // the sInfo null branch above.
            sInfo = null;
        }

        void IDeserializationCallback.OnDeserialization(object sender) { OnDeserialization(sender); }
#endregion


    }
}
