using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;

namespace UseFullness
{
	using Math = System.Math;

	/// <summary>
	/// A list generic that excludes recently selected entries when selecting Random elements...
	/// </summary>
	[Serializable()]
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
	public partial class RandExcludeList<T> : IList<T>, IRandExcluder<T>, IRandomSelect<T>, IArrayConvertible<T>, ICollection, IChangeNotify, ISerializable, IDeserializationCallback, ISearchable<T>
	{
		/// <summary>
		/// Default capacity of the list when unspecified. (4)
		/// </summary>
		const int DefaultCapacity = 4;
		/// <summary>
		/// Default exclusion max amount of the list when unspecified. (4)
		/// </summary>
		const int DefaultExMax = 4;
		/// <summary>
		/// Default removal amount of the list when unspecified. (2)
		/// </summary>
		const int DefaultRemAmt = 2;

		/// <summary>
		/// These keys name the stored values, so renaming one stops earlier serialized data from
		/// being read back.
		/// </summary>
		const string serLItems = "Litems";
		const string serLChanges = "Lchanges";
		const string serLCount = "Lcount";
		const string serXmax = "exclusionMax";
		const string serRemoveAmt = "removeAmount";
		const string serQCount = "Qcount";
		const string serQChanges = "Qchanges";
		const string serQItems = "Qitems";

		/// <summary>
		/// Every element is wrapped in a node, and the used queue holds those same node objects, so
		/// the used state follows the element and not its position.
		/// </summary>
		List<RXNode<T>> _items;
		RXQueue<T> _used;
		RXCol<T> _unused;

		int _xMax;

		/// <summary>
		/// Occurs when the list is modified.
		/// </summary>
		[field: NonSerialized()]
		public event ChangeNotifyEventHandler CollectionChanged;

		[NonSerialized()]
		SerializationInfo sInfo;

		/// <summary>
		/// The strict flag is how the collection constructor rejects a null collection while the
		/// capacity constructor passes null on purpose. The removeAmount value is never range
		/// checked here.
		/// </summary>
		RandExcludeList(
			IEnumerable<T> collection,
			int capacity,
			bool strict,
			int exclusionMax,
			int removeAmount)
		{
			if (capacity < 0) throw new ArgumentOutOfRangeException("capacity");
			if (exclusionMax < 0) throw new ArgumentOutOfRangeException(serXmax);
			if (collection == null)
			{
				if (strict) throw new ArgumentNullException("collection");
				_items = new List<RXNode<T>>(capacity);
			}
			else
			{
				// When a collection is given, the capacity argument is ignored and the list is
				// sized to the items instead.
				_items = new List<RXNode<T>>();
				foreach (var item in collection)
				{
					_items.Add(new RXNode<T>(item));
				}
				_items.Capacity = _items.Count;
			}
			_xMax = exclusionMax;
			RemoveAmount = removeAmount;
			// The used queue must exist before the unused view, because that view is built from
			// both _items and _used.
			_used = new RXQueue<T>(this);
			_unused = new RXCol<T>(_items, _used, this);

			// These wrappers read _used and _unused through the list each time, so they are
			// created after both.
			UsedElements = new UsedCollection(this);
			UnusedElements = new UnusedCollection(this);
		}

		/// <summary>
		/// Constructs a new <see cref="RandExcludeList{T}"/> using the items in the given collection.
		/// <remarks>Exclusion specific members are defaulted when unspecified</remarks>
		/// </summary>
		/// <param name="collection">The collection to use for the list.</param>
		/// <param name="exclusionMax">The maximum number of times an item can be excluded.</param>
		/// <param name="removeAmount">
		/// The amount of items to remove from the exclusion list when the amount of unused items goes to 0.
		/// <para>If the value specified is less than one or less than the amount of total items being removed,
		/// the exclusion list will be emptied.</para>
		/// </param>
		/// <exception cref="ArgumentNullException">The given collection is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The given exclusionMax is negative.
		/// </exception>
		public RandExcludeList(
			IEnumerable<T> collection,
			int exclusionMax = DefaultExMax,
			int removeAmount = DefaultRemAmt)
			: this(collection, 0, true, exclusionMax, removeAmount)
		{ }

		/// <summary>
		/// Constructs a new <see cref="RandExcludeList{T}"/> using the given capacity.
		/// <remarks>Exclusion specific members are defaulted when unspecified</remarks>
		/// </summary>
		/// <param name="capacity">A capacity for the list.</param>
		/// <param name="exclusionMax">The maximum number of times an item can be excluded.</param>
		/// <param name="removeAmount">
		/// The amount of items to remove from the exclusion list when the amount of unused items goes to 0.
		/// <para>If the value specified is less than one or less than the amount of total items being removed,
		/// the exclusion list will be emptied.</para>
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The given capacity is negative.
		/// <para>-or-</para>
		/// The given exclusionMax is negative.
		/// </exception>
		public RandExcludeList(
			int capacity,
			int exclusionMax = DefaultExMax,
			int removeAmount = DefaultRemAmt)
			: this(null, capacity, false, exclusionMax, removeAmount)
		{ }

		/// <summary>
		/// Constructs a new <see cref="RandExcludeList{T}"/>.
		/// </summary>
		public RandExcludeList()
			: this(DefaultCapacity, DefaultExMax, DefaultRemAmt)
		{ }

		/// <inheritdoc/>
		public T this[int index]
		{
			get
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				return _items[index].Value;
			}
			set
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				// Only the value inside the existing node is replaced, so the slot keeps its used
				// state. No change is raised, so open enumerators stay valid.
				_items[index].Value = value;
			}
		}

		/// <summary>
		/// Determines the amount of actions that have been taken which could modify the list during a possible enumeration.
		/// <para>Read-Only.</para>
		/// </summary>
		public int Changes { get; private set; }

		/// <summary>
		/// Determines the amount of items currently in the list.
		/// <para>Read-Only.</para>
		/// </summary>
		/// <returns>An <see cref="int"/> value.</returns>
		public int Count { get { return _items.Count; } }

		/// <summary>
		/// Determines the amount of items that can be stored within the instance without resizing.
		/// </summary>
		/// <returns>An <see cref="int"/> value.</returns>
		public int Capacity
		{
			get { return _items.Capacity; }
			set { _items.Capacity = value; }
		}

		/// <summary>
		/// Determines the amount of times that an item can be excluded from use
		/// before it can be selected again.
		/// </summary>
		public int ExclusionMax
		{
			get { return _xMax; }
			set
			{
				_xMax = value;
				// The used queue is re-checked against the new limit right away instead of at the
				// next selection.
				_used.CheckCapacity(true);
			}
		}

		/// <summary>
		/// Determines the number of items removed from the exclusion list when all items have been used.
		/// <para>If the value is lower than one or lower than the item removal amount the exclusion list will be emptied.</para>
		/// </summary>
		public int RemoveAmount { get; set; }

		/// <inheritdoc/>
		public UnusedCollection UnusedElements { get; private set; }
		ICollection<T> IRandExcluder<T>.UnusedElements { get { return UnusedElements; } }
		/// <inheritdoc/>
		public UsedCollection UsedElements { get; private set; }
		ICollection<T> IRandExcluder<T>.UsedElements { get { return UsedElements; } }

		/// <inheritdoc/>
		public int IndexOf(T item)
		{
			return FindIndex(valEquals(item));
		}

		/// <inheritdoc/>
		public int IndexOf(T item, int startIndex)
		{
			return FindIndex(startIndex, valEquals(item));
		}

		/// <inheritdoc/>
		public int IndexOf(T item, int startIndex, int count)
		{
			return FindIndex(startIndex, count, valEquals(item));
		}

		private Predicate<T> valEquals(T item)
		{
			// The default comparer handles null values, so a null item can be found.
			return curItem => EqualityComparer<T>.Default.Equals(curItem, item);
		}

		/// <inheritdoc/>
		public int LastIndexOf(T value)
		{
			return FindLastIndex(valEquals(value));
		}

		/// <inheritdoc/>
		public int LastIndexOf(T value, int startIndex)
		{
			return FindLastIndex(startIndex, valEquals(value));
		}

		/// <inheritdoc/>
		public int LastIndexOf(T value, int startIndex, int count)
		{
			return FindLastIndex(startIndex, count, valEquals(value));
		}

		/// <inheritdoc/>
		public int FindIndex(Predicate<T> match)
		{
			// On an empty list this searches a zero-length range and returns -1, while the
			// startIndex overload throws, because any startIndex is then out of range.
			return _getIndex(0, Count, match);
		}

		/// <inheritdoc/>
		public int FindIndex(int startIndex, Predicate<T> match)
		{
			if (startIndex < 0 || startIndex >= Count) throw new ArgumentOutOfRangeException("startIndex");
			return _getIndex(startIndex, Count - startIndex, match);
		}

		/// <inheritdoc/>
		public int FindIndex(int startIndex, int count, Predicate<T> match)
		{
			ExceptionHelper.IndexRange(startIndex, count, Count);
			return _getIndex(startIndex, count, match);
		}

		/// <inheritdoc/>
		public int FindLastIndex(Predicate<T> match)
		{
			// On an empty list this passes start -1 with count 0, so the loop never runs and -1 is
			// returned.
			return _getLastIndex(Count - 1, Count, match);
		}

		/// <inheritdoc/>
		public int FindLastIndex(int startIndex, Predicate<T> match)
		{
			if (startIndex < 0 || startIndex >= Count) throw new ArgumentOutOfRangeException("startIndex");
			// A count of startIndex + 1 makes the search run down to index 0. For example,
			// startIndex 4 checks 4, 3, 2, 1, 0.
			return _getLastIndex(startIndex, (startIndex + 1), match);
		}

		/// <inheritdoc/>
		public int FindLastIndex(int startIndex, int count, Predicate<T> match)
		{
			ExceptionHelper.IndexRange(startIndex, count, Count, true);
			return _getLastIndex(startIndex, count, match);
		}

		/// <inheritdoc/>
		public RandExcludeList<T> FindAll(Predicate<T> match)
		{
			if (match == null) throw new ArgumentNullException("match");
			// The result copies the exclusion settings but not the used queue, so every element in
			// it starts out selectable.
			var result = new RandExcludeList<T>(Count, ExclusionMax, RemoveAmount);
			T val;
			foreach (RXNode<T> item in _items)
			{
				// This goes through RXNode's conversion to T.
				val = (T)item;
				if (match(val)) result.Add(val);
			}
			result.Capacity = result.Count;
			return result;
		}

		/// <inheritdoc/>
		public T Find(Predicate<T> match)
		{
			var ind = FindIndex(match);
			// default(T) is returned when nothing matches, which cannot be told apart from a
			// stored default value.
			return ind == -1 ? default(T) : _items[ind].Value;
		}

		/// <inheritdoc/>
		public T FindLast(Predicate<T> match)
		{
			var ind = FindLastIndex(match);
			return ind == -1 ? default(T) : _items[ind].Value;
		}

		/// <inheritdoc/>
		public bool Contains(T item)
		{
			return IndexOf(item) >= 0;
		}

		/// <inheritdoc/>
		public bool Exists(Predicate<T> match)
		{
			return FindIndex(match) >= 0;
		}

		/// <inheritdoc/>
		public bool TrueForAll(Predicate<T> match)
		{
			return ExceptionHelper.TrueForAll(this, match);
		}

		private int _getIndex(int startIndex, int count, Predicate<T> match)
		{
			if (match == null) throw new ArgumentNullException("match");
			// endIndex is exclusive. For example, start 2 and count 3 visit 2, 3 and 4.
			var endIndex = startIndex + count;
			for (int i = startIndex; i < endIndex; i++)
			{
				if (match(_items[i].Value)) return i;
			}
			return -1;
		}

		private int _getLastIndex(int startIndex, int count, Predicate<T> match)
		{
			if (match == null) throw new ArgumentNullException("match");
			// endIndex is an exclusive lower bound. For example, start 9 and count 3 visit 9, 8
			// and 7.
			var endIndex = startIndex - count;
			for (int i = startIndex; i > endIndex; i--)
			{
				if (match(_items[i].Value)) return i;
			}
			return -1;
		}

		/// <inheritdoc/>
		public void Reverse()
		{
			// Reordering moves whole nodes, so each element keeps its used state after a reverse
			// or sort.
			_items.Reverse();
			CallChange();
		}

		/// <inheritdoc/>
		public void Reverse(int startIndex, int count)
		{
			ExceptionHelper.IndexRange(startIndex, count, Count);
			_items.Reverse(startIndex, count);
			CallChange();
		}

		/// <inheritdoc/>
		public void Sort()
		{
			Sort(DefaultComparer<T>.Default);
		}

		/// <inheritdoc/>
		public void Sort(Comparison<T> comparison)
		{
			_items.Sort((nX, nY) => comparison(nX.Value, nY.Value));
			CallChange();
		}

		/// <inheritdoc/>
		public void Sort(IComparer<T> comparer)
		{
			doSort(0, Count, comparer);
		}

		/// <inheritdoc/>
		public void Sort(int startIndex, int count, IComparer<T> comparer)
		{
			ExceptionHelper.IndexRange(startIndex, count, Count);
			doSort(startIndex, count, comparer);
		}
		private void doSort(int startIndex, int count, IComparer<T> comparer)
		{
			// The comparer is wrapped so it compares node values and not the nodes themselves.
			_items.Sort(startIndex, count, new RXNode<T>.Comparer(comparer));
			CallChange();
		}

		/// <inheritdoc/>
		public void Insert(int index, T item)
		{
			if (index < 0 || index > Count) throw new ArgumentOutOfRangeException("index");
			// A new node is not in the used queue, so it can be selected at once.
			_items.Insert(index, new RXNode<T>(item));
			CallChange();
		}

		/// <inheritdoc/>
		public void Add(T item)
		{
			_items.Add(new RXNode<T>(item));
			CallChange();
		}

		/// <summary>
		/// Inserts the elements of a collection to the end of the list.
		/// </summary>
		/// <param name="collection">A <see cref="IEnumerable{T}"/> containing elements to add.</param>
		/// <exception cref="ArgumentNullException"> <paramref name="collection"/> is null.</exception>
		public void AddRange(IEnumerable<T> collection)
		{
			if (collection == null) throw new ArgumentNullException("collection");
			foreach (var o in collection)
			{
				_items.Add(new RXNode<T>(o));
			}
			CallChange();
		}

		/// <inheritdoc/>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
			var item = _items[index];
			_items.RemoveAt(index);
			// The node is read before removal so it can also be taken out of the used queue.
			// Otherwise the queue would keep an element that is no longer in the list.
			_used.Remove(item);
			CallChange();
		}

		/// <inheritdoc/>
		public bool Remove(T item)
		{
			// Only the first element equal to item is removed.
			var ind = IndexOf(item);
			if (ind < 0) return false;
			RemoveAt(ind);
			return true;
		}

		/// <inheritdoc/>
		public void Clear()
		{
			// An empty list returns early, so Changes is not bumped and enumerators are not
			// invalidated.
			if (Count == 0) return;
			_items.Clear();
			_used.Clear();
			CallChange();
		}

		/// <summary>
		/// Clears the used queue which directly effects the exclusion selectivity.
		/// </summary>
		public void ClearUsed()
		{
			// No list change is raised here, so list enumerators stay valid. Only the used queue's
			// own counter is affected.
			_used.Clear();
		}

		/// <inheritdoc/>
		public void TrimExcess()
		{
			// The list only shrinks when it is under 90% full, and never below DefaultCapacity.
			// For example, capacity 20 with count 10 becomes 10, and capacity 16 with count 2
			// becomes 4.
			if (Count < (_items.Capacity * 0.9) && _items.Capacity >= DefaultCapacity) _items.Capacity = Math.Max(Count, DefaultCapacity);
		}

		/// <inheritdoc/>
		public void ForEach(Action<T> action)
		{
			if (action == null) throw new ArgumentNullException("action");
			foreach (RXNode<T> item in _items) action(item.Value);
		}

		/// <inheritdoc/>
		public void ForEach(RefAction<T> action)
		{
			if (action == null) throw new ArgumentNullException("action");
			T item;
			// Each value is written back into its node after the action runs. Count is re-read on
			// every pass.
			for (int i = 0; i < Count; i++)
			{
				item = _items[i].Value;
				action(ref item);
				_items[i].Value = item;
			}
			// One change is raised for the whole pass, even if the action altered nothing.
			CallChange();
		}

		/// <inheritdoc/>
		public RandExcludeList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
		{
			if (converter == null) throw new ArgumentNullException("converter");
			// As with FindAll, the settings are copied but no used state is carried over.
			var list = new RandExcludeList<TOutput>(Count, ExclusionMax, RemoveAmount);
			return ExceptionHelper.ConvertAll(this, list, converter);
		}

		/// <inheritdoc/>
		public void CopyTo(T[] array)
		{
			CopyTo(array, 0);
		}

		/// <inheritdoc/>
		public void CopyTo(T[] array, int arrayIndex)
		{
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}

		/// <inheritdoc/>
		public void CopyTo(int startIndex, T[] array, int arrayIndex, int count)
		{
			ExceptionHelper.DoCopyToArray(this, startIndex, array, arrayIndex, count);
		}

		/// <inheritdoc/>
		public T[] ToArray()
		{
			return ExceptionHelper.ToArray(this);
		}

		/// <inheritdoc/>
		public ReadOnlyList<T> AsReadOnly()
		{
			return new ReadOnlyList<T>(this);
		}

		/// <summary>
		/// Returning the struct lets foreach avoid boxing the enumerator.
		/// </summary>
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The generator is only null-checked here; the sampler closes over it. When nothing is
		/// unused, items are first released from the used queue, and only then is the sampler run,
		/// so it sees the refilled unused count. Picking the index walks the unused view, so
		/// selection is linear in its size.
		/// </summary>
		RXNode<T> getNode(object generator, Func<int> sampler)
		{
			if (generator == null) throw new ArgumentNullException("generator");
			if (Count == 0) throw ExceptionHelper.CollectEmpty();
			//if available array is empty, dequeue stuff.
			if (_unused.Count == 0) _used.DequeueAmount(true);
			int ind = sampler();
			//get selected item
			RXNode<T> selected = null;
			int i = 0;
			foreach (var item in _unused)
			{
				if (i == ind)
				{
					selected = item;
					break;
				}
				i++;
			}
			//add it to used queue
			_used.Add(selected);

			return selected;
		}

		RXNode<T> randomNode(RandomGen generator)
		{
			// Random.Next below takes an exclusive bound and gets the full unused count. This
			// generator and RandomCrypt are given Count - 1.
			return getNode(generator, () => generator.GetInt(_unused.Count - 1));
		}

		RXNode<T> randomNode(Random generator)
		{
			return getNode(generator, () => generator.Next(_unused.Count));
		}

		RXNode<T> randomNode(RandomNumberGenerator generator)
		{
			return getNode(generator, () => RandomCrypt.GetInt(generator, (_unused.Count - 1)));
		}

		/// <summary>
		/// Selects a random element from all unused elements.
		/// <para>The index selected will be added to the used queue if its specified.</para>
		/// </summary>
		/// <param name="generator">
		/// A <see cref="RandomGen"/> instance to idetify the random value generator to use.
		/// </param>
		/// <returns>The element selected.</returns>
		/// <exception cref="ArgumentException">Instance contains no elements.</exception>
		public T RandomElement(RandomGen generator)
		{
			return randomNode(generator).Value;
		}

		/// <summary>
		/// <para>Selects a random element from all unused elements.</para>
		/// <para>The index selected will be added to the used queue if its specified.</para>
		/// </summary>
		/// <param name="generator">
		/// A <see cref="Random"/> instance to idetify the random value generator to use.
		/// </param>
		/// <returns>The element selected.</returns>
		/// <exception cref="ArgumentException">Instance contains no elements.</exception>
		public T RandomElement(Random generator)
		{
			return randomNode(generator).Value;
		}

		/// <summary>
		/// <para>Selects a random element from all unused elements.</para>
		/// <para>The index selected will be added to the used queue if its specified.</para>
		/// </summary>
		/// <param name="generator">
		/// A <see cref="RandomNumberGenerator"/> instance to idetify the random value generator to use.
		/// </param>
		/// <returns>The element selected.</returns>
		/// <exception cref="ArgumentException">Instance contains no elements.</exception>
		public T RandomElement(RandomNumberGenerator generator)
		{
			return randomNode(generator).Value;
		}

		/// <summary>
		/// <para>Selects a random index from all unused elements.</para>
		/// <para>The index selected will be added to the used queue if its specified.</para>
		/// </summary>
		/// <param name="generator">
		/// A <see cref="RandomGen"/> instance to idetify the random value generator to use.
		/// </param>
		/// <returns>The element index selected.</returns>
		/// <exception cref="ArgumentException">Instance contains no elements.</exception>
		public int RandomIndex(RandomGen generator)
		{
			var item = randomNode(generator);
			// The index is the node's position in the whole list, not in the unused view. The
			// lookup is a linear search.
			return _items.IndexOf(item);
		}

		/// <summary>
		/// <para>Selects a random index from all unused elements.</para>
		/// <para>The index selected will be added to the used queue if its specified.</para>
		/// </summary>
		/// <param name="generator">
		/// A <see cref="Random"/> instance to idetify the random value generator to use.
		/// </param>
		/// <returns>The element index selected.</returns>
		/// <exception cref="ArgumentException">Instance contains no elements.</exception>
		public int RandomIndex(Random generator)
		{
			var item = randomNode(generator);
			return _items.IndexOf(item);
		}

		/// <summary>
		/// <para>Selects a random index from all unused elements.</para>
		/// <para>The index selected will be added to the used queue if its specified.</para>
		/// </summary>
		/// <param name="generator">
		/// A <see cref="RandomNumberGenerator"/> instance to idetify the random number generator to use.
		/// </param>
		/// <returns>The element index selected.</returns>
		/// <exception cref="ArgumentException">Instance contains no elements.</exception>
		public int RandomIndex(RandomNumberGenerator generator)
		{
			var item = randomNode(generator);
			return _items.IndexOf(item);
		}

		#region Events
		/// <summary>
		/// Raises the <see cref="CollectionChanged"/> event.
		/// </summary>
		protected void CallChange()
		{
			// Changes is incremented before the event fires, so handlers and enumerators both see
			// the new value.
			Changes++;
			OnCollectionChanged(new ChangeEventArgs(Changes));
		}

		/// <summary>
		/// Raises the <see cref="CollectionChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected void OnCollectionChanged(ChangeEventArgs e)
		{
			if (CollectionChanged != null) CollectionChanged(this, e);
		}
		#endregion

		#region Explicit Implementations
		bool ICollection<T>.IsReadOnly { get { return false; } }

		void ICollection.CopyTo(Array array, int index)
		{
			ExceptionHelper.CopyCast(array, this, index);
		}
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }

		[SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "Calling virtual member.")]
		[SuppressMessage("Microsoft.Performance", "CA1801:ReviewUnusedParameters", MessageId = "context", Justification = "Default implementation supports the usage.")]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// The used queue is stored as indices into the item array in queue order, because
			// nodes are not serialized themselves.
			info.AddValue(serLChanges, Changes);
			info.AddValue(serLCount, Count);
			var lItems = ToArray();
			info.AddValue(serLItems, lItems, typeof(T[]));
			info.AddValue(serXmax, _xMax);
			info.AddValue(serRemoveAmt, RemoveAmount);
			info.AddValue(serQChanges, _used.Changes);
			info.AddValue(serQCount, _used.Count);
			var qItems = new int[_used.Count];
			int ind = 0;
			foreach (var item in _used)
			{
				qItems[ind] = _items.IndexOf(item);
				ind++;
			}
			info.AddValue(serQItems, qItems, typeof(int[]));
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}
		[SecurityCritical()]
		protected RandExcludeList(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// Rebuilding waits for the deserialization callback, since the item array may not be
			// fully deserialized while this constructor runs.
			sInfo = info;
		}
		[SecurityCritical()]
		protected void OnDeserialization(object sender)
		{
			if (sInfo == null) ExceptionHelper.SerialNull();
			Changes = sInfo.GetInt32(serLChanges);
			int count = sInfo.GetInt32(serLCount);
			_xMax = sInfo.GetInt32(serXmax);
			RemoveAmount = sInfo.GetInt32(serRemoveAmt);
			var lItems = (T[])sInfo.GetValue(serLItems, typeof(T[]));
			if (lItems == null) ExceptionHelper.SerialMissingVals();
			if (lItems.Length != count) ExceptionHelper.SerialCountMismatch();
			// The item count is checked against the array length above before nodes are rebuilt.
			_items = new List<RXNode<T>>(count);
			foreach (var item in lItems)
			{
				_items.Add(new RXNode<T>(item));
			}
			//Used queue
			int change = sInfo.GetInt32(serQChanges);
			count = sInfo.GetInt32(serQCount);
			// A stored queue longer than ExclusionMax is rejected.
			if (count > _xMax) ExceptionHelper.SerialCountMismatch();
			var qItems = (int[])sInfo.GetValue(serQItems, typeof(int[]));
			if (qItems == null) ExceptionHelper.SerialMissingVals();
			if (qItems.Length != count) ExceptionHelper.SerialCountMismatch();
			var buffer = new List<RXNode<T>>();
			foreach (var item in qItems)
			{
				// Each stored index must be inside the item list and may appear only once.
				if (item < 0 || item >= _items.Count || buffer.Contains(_items[item])) ExceptionHelper.SerialInvalidData();
				buffer.Add(_items[item]);
			}
			// The queue keeps its saved change counter, and the unused view is rebuilt only after
			// it, as in the main constructor.
			_used = new RXQueue<T>(this, buffer, change);
			_unused = new RXCol<T>(_items, _used, this);
			UsedElements = new UsedCollection(this);
			UnusedElements = new UnusedCollection(this);
			// Clearing the stored info means a second callback trips the null check at the top.
			sInfo = null;
		}
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization(sender);
		}
		#endregion
	}
}
