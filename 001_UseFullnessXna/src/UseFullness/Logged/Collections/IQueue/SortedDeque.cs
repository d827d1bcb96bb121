#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading;
using UseFullness.Linq;

#endregion

namespace UseFullness {
	///<summary>
	/// First-in, first-out collection of generic objects stored in a certain order.
	/// </summary>
	///<typeparam name="T">Specifies the type of elements in the collection.</typeparam>
	///<filterpriority>1</filterpriority>
	[Serializable]
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
	public class SortedDeque<T> : IDeque<T>, IQueue<T>, ICollection, IChangeNotify, IChangeCounter,
		ISearchable<T>, ICollection<T>, IArrayConvertible<T>, ISerializable, IDeserializationCallback,
		IRandomSelect<T>
	{
		/// <summary>
		/// Only sizes the list when no collection is given; SetItems builds its own list and
		/// ignores it.
		/// </summary>
		private const int DefaultCapacity = 10;
		/// <summary>
		/// These strings are the keys GetObjectData writes and OnDeserialization reads; both sides
		/// must keep the same names.
		/// </summary>
		private const string serItems = "items";
		private const string serChanges = "changes";
		private const string serComparer = "comparer";
		private const string serCount = "count";

		private List<T> _items;

		private ChangeNotifyEventHandler CollectionChangedEvent;

		private SerializationInfo sInfo;

		#region Constructors - public
		/// <summary>
		/// strict is true only for the collection constructors, where a null collection throws; the
		/// other constructors pass null to get an empty list.
		/// </summary>
		private SortedDeque(int capacity, IEnumerable<T> collection, IComparer<T> comparer, bool strict) {
			if (capacity < 0)
				throw new ArgumentOutOfRangeException("capacity");

			// Must be set before SetItems, because insertItem orders items through Comparer.
			Comparer = DefaultComparer<T>.GetDefaultIfNull(comparer);

			if (collection == null) {
				if (strict)
					throw new ArgumentNullException("collection");
				_items = new List<T>(capacity);
			}
			else
				SetItems(collection);
		}

		///<summary>
		/// Initializes a new instance of the Queue class that is empty, has the default initial 
		/// capacity, and uses the default equality comparer for the type.
		/// </summary>
		public SortedDeque()
			: this(DefaultCapacity, null, null, false) {
		}

		///<summary>
		/// Initializes a new instance of the Queue class that is empty, has the specified 
		/// initial capacity, and uses the default equality comparer for the type.
		/// </summary>
		///
		///<param name="capacity">
		/// The initial number of elements that the Queue can contain.
		/// </param>
		///<exception cref="T:System.ArgumentOutOfRangeException">capacity is less than zero. </exception>
		public SortedDeque(int capacity)
			: this(capacity, null, null, false) {
		}

		///<summary>
		/// Initializes a new instance of the Queue class that is empty, has the default initial 
		/// capacity, and uses the specified IComparer.
		/// </summary>
		///
		///<param name="comparer">The IComparer to use when comparing types, or null to use the default EqualityComparer for the type.</param>
		public SortedDeque(IComparer<T> comparer)
			: this(DefaultCapacity, null, comparer, false) {
		}

		///<summary>
		/// Initializes a new instance of the Queue class that contains elements copied from the specified 
		/// collection and uses the default equality comparer for the type.
		/// </summary>
		///
		///<param name="collection">The collection whose elements are copied to the new Queue.</param>
		///<exception cref="T:System.ArgumentNullException">collection is null. </exception>
		public SortedDeque(IEnumerable<T> collection)
			: this(DefaultCapacity, collection, null, true) {
		}

		///<summary>
		/// Initializes a new instance of the Queue class that is empty, has the specified initial 
		/// capacity, and uses the specified IComparer.
		/// </summary>
		///
		///<param name="capacity">The initial number of elements that the Queue can contain.</param>
		///<param name="comparer">The IComparer to use when comparing types, or null to use the default EqualityComparer for the type.</param>
		///<exception cref="T:System.ArgumentOutOfRangeException">capacity is less than zero. </exception>
		public SortedDeque(int capacity, IComparer<T> comparer)
			: this(capacity, null, comparer, false) {
		}

		///<summary>
		/// Initializes a new instance of the Queue class that contains elements copied from the specified 
		/// collection and uses the specified IComparer.
		/// </summary>
		///
		///<param name="collection">The collection whose elements are copied to the new Queue.</param>
		///<param name="comparer">The IComparer to use when comparing types, or null to use the default EqualityComparer for the type.</param>
		///<exception cref="T:System.ArgumentNullException">collection is null. </exception>
		public SortedDeque(IEnumerable<T> collection, IComparer<T> comparer)
			: this(DefaultCapacity, collection, comparer, true) {
		}
		#endregion

		#region Properties - public
		public int Changes { get; private set; }

		public int Count {
			get {
				return _items.Count;
			}

		}

		public IComparer<T> Comparer { get; private set; }
		#endregion

		#region Methods - public
		/// <summary>
		/// Inserts one at a time, so the input need not be sorted, and _items is replaced only
		/// after the whole input has been enumerated.
		/// </summary>
		private void SetItems(IEnumerable<T> collection) {
			var items = new List<T>();

			foreach (T item in collection) {
				insertItem(item, items);
			}

			//Copies items to list
			_items = new List<T>(items);
		}

		/// <summary>
		/// Keeps list ascending under Comparer, placing a new item before existing equal items. It
		/// appends when greater than the last item, inserts at 0 when smaller than the first, and
		/// binary searches otherwise.
		/// </summary>
		private void insertItem(T item, List<T> list) { 
			if (list.Count == 0 || Comparer.Compare(item, list[list.Count - 1]) > 0) {
				list.Add(item);
			}
			else if (Comparer.Compare(item, list[0]) < 0) {
				list.Insert(0, item);
			}
			else {
				// A hit may land on any of several equal items, so the loop steps back to the
				// first; adding 3 to [1, 3, 3, 5] may hit 2, step to 1 and give [1, 3, 3, 3, 5].
				int index = list.BinarySearch(item, Comparer);
				while (index > 0 && Comparer.Compare(item, list[index - 1]) == 0) index--;
				// On a miss ~index is the insertion point: adding 4 to [1, 3, 5] returns ~2 and
				// inserts at 2.
				if (index < 0)
					list.Insert(~index, item);
				else
					list.Insert(index, item);
			}
		}
		private void checkPeek() {
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();
		}

		private T removeIndex(int i) {
			T item = _items[i];
			_items.RemoveAt(i);
			CallChange();
			return item;
		}

		///<summary>
		/// Removes all objects from the Queue.
		/// </summary>
		public void Clear() {
			_items.Clear();
			CallChange();
		}

		public bool Contains(T item) {
			// Relies on the sorted order: an item counts as present when Comparer returns 0 for
			// some element, not when Equals is true.
			return _items.BinarySearch(item, Comparer) >= 0;
		}

		public T Find(Predicate<T> match) {
			return ExceptionHelper.Find(_items, match);
		}

		public bool Exists(Predicate<T> match) {
			return ExceptionHelper.Exists(_items, match);
		}

		public bool TrueForAll(Predicate<T> match) {
			return ExceptionHelper.TrueForAll(_items, match);
		}

		///<summary>
		/// Adds an object to the end of the Queue,
		/// while keeping order.
		/// </summary>
		///
		///<param name="item">The object to add to the Queue. The value can be null for reference types.</param>
		///<filterpriority>2</filterpriority>
		public void Enqueue(T item) {
			// The slot comes from Comparer, not from arrival order, and every insert counts as a
			// change.
			insertItem(item, _items);
			CallChange();
		}

		/// <summary>
		/// Both ends insert the same way, since an item's position is fixed by the sort order.
		/// </summary>
		void IDeque<T>.EnqueueFirst(T item) {
			Enqueue(item);
		}

		void IDeque<T>.EnqueueLast(T item) {
			Enqueue(item);
		}

		///<summary>
		/// Returns the object at the beginning
		/// of the Queue without removing it.
		/// </summary>
		///
		///<returns>
		/// The object at the beginning of the Queue.
		/// </returns>
		///<exception cref="T:System.InvalidOperationException">The Queue is empty. </exception>
		///<filterpriority>2</filterpriority>
		public T PeekFirst() {
			checkPeek();
			// The first end is the highest item under Comparer, stored at the list's end; the last
			// end is index 0, the lowest.
			return _items[Count - 1];
		}

		///<summary>
		/// Returns the object at the beginning
		/// of the Queue without removing it.
		/// </summary>
		///
		///<returns>
		/// The object at the beginning of the Queue.
		/// </returns>
		///<exception cref="T:System.InvalidOperationException">The Queue is empty. </exception>
		///<filterpriority>2</filterpriority>
		T IQueue<T>.Peek() {
			return PeekFirst();
		}

		///<summary>
		/// Returns the object at the beginning
		/// of the Queue without removing it.
		/// </summary>
		///
		///<returns>
		/// The object at the beginning of the Queue.
		/// </returns>
		///<exception cref="T:System.InvalidOperationException">The Queue is empty. </exception>
		///<filterpriority>2</filterpriority>
		public T PeekLast() {
			checkPeek();
			return _items[0];
		}
		///<summary>
		/// Removes and returns the object at the beginning
		/// of the Queue.
		/// </summary>
		///
		///<returns>
		/// The object that is removed from the beginning of the Queue. 
		/// </returns>
		///<exception cref="T:System.InvalidOperationException">The Queue is empty. </exception>
		///<filterpriority>2</filterpriority>
		public T DequeueFirst() {
			checkPeek();
			// Removing the final list slot shifts nothing; DequeueLast removes index 0 and shifts
			// every remaining item.
			return removeIndex(Count - 1);
		}

		///<summary>
		/// Removes and returns the object at the beginning
		/// of the Queue.
		/// </summary>
		///<returns>
		/// The object that is removed from the beginning of the Queue. 
		/// </returns>
		///<exception cref="T:System.InvalidOperationException">The Queue is empty. </exception>
		///<filterpriority>2</filterpriority>
		T IQueue<T>.Dequeue() {
			return DequeueFirst();
		}

		///<summary>
		/// Removes and returns the object at the beginning
		/// of the Queue.
		/// </summary>
		///
		///<returns>
		/// The object that is removed from the beginning of the Queue. 
		/// </returns>
		///<exception cref="T:System.InvalidOperationException">The Queue is empty. </exception>
		///<filterpriority>2</filterpriority>
		public T DequeueLast() {
			checkPeek();
			return removeIndex(0);
		}

		///<summary>
		/// Locates specified item in queue and removes it, if found.
		/// </summary>
		/// <param name="item">The object to locate.
		/// The value can be null for reference types.</param>
		///
		/// <returns>
		/// Item removed.
		/// </returns>
		///
		///<filterpriority>2</filterpriority>
		public bool Remove(T item) {
			return ExceptionHelper.QueueRemove(this, item);
		}

		public void CopyTo(T[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}

		public SortedDeque<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter,
			IComparer<TOutput> comparer) {
			if (converter == null)
				throw new ArgumentNullException("converter");

			// The result has capacity Count and is re-sorted by the output comparer, so it need
			// not keep this deque's order.
			return ExceptionHelper.ConvertAll<SortedDeque<T>, SortedDeque<TOutput>, T, TOutput>(this,
				new SortedDeque<TOutput>(Count, comparer), converter);
		}

		public T[] ToArray() {
			return ExceptionHelper.ToArray(this);
		}

		///<summary>
		/// Returns an enumerator for this Queue. This method is an O(1) operation.
		/// </summary>
		///
		///<returns>
		/// An Queue.Enumerator for this Queue.
		/// </returns>
		///<filterpriority>1</filterpriority>
		public Enumerator GetEnumerator() {
			// Enumeration runs in list order, from the PeekLast item up to the PeekFirst item.
			return new Enumerator(this);
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		#endregion

		#region Methods - protected

		#endregion

		#region Methods - private

		#endregion

		#region Methods - interface
		/// <summary>
		/// Emptiness is checked before the generator, so an empty deque reports empty even when
		/// generator is null.
		/// </summary>
		public T RandomElement(RandomGen generator) {
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();
			if (generator == null)
				throw new ArgumentNullException("generator");

			int index = generator.GetInt(0, Count - 1);
			return _items[index];
		}

		public T RandomElement(Random generator) {
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();
			if (generator == null)
				throw new ArgumentNullException("generator");

			// Random.Next(Count) gives 0 to Count - 1; with Count 4 that is 0 to 3.
			var index = generator.Next(Count);
			return _items[index];
		}

		public T RandomElement(RandomNumberGenerator generator) {
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();
			if (generator == null)
				throw new ArgumentNullException("generator");

			int index = RandomCrypt.GetInt(generator, 0, Count - 1);
			return _items[index];
		}

		void ICollection<T>.Add(T item) {
			Enqueue(item);
		}

		bool ICollection<T>.IsReadOnly {
			get { return false; }
		}

		void ICollection.CopyTo(Array array, int index) {
			ExceptionHelper.CopyCast(array, _items, index);
		}

		bool ICollection.IsSynchronized {
			get { return false; }
		}

		object ICollection.SyncRoot {
			get { return this; }
		}
		#region Change
		/// <summary>
		/// Every mutation, including Clear on an empty deque, bumps Changes; enumerators compare
		/// against it to detect changes.
		/// </summary>
		protected void CallChange() {
			Changes++;
			OnCollectionChanged(new ChangeEventArgs(Changes));
		}

		protected void OnCollectionChanged(ChangeEventArgs e) {
			if (CollectionChangedEvent != null)
				CollectionChangedEvent(this, e);
		}

		/// <summary>
		/// Lock-free subscribe: Delegate.Combine builds a new delegate, and CompareExchange stores
		/// it only if no other thread swapped the field in between; otherwise the loop retries.
		/// </summary>
		public event ChangeNotifyEventHandler CollectionChanged {
			add {
				ChangeNotifyEventHandler handler;
				ChangeNotifyEventHandler oldHandler = CollectionChangedEvent;
				do {
					handler = oldHandler;
					var newHandler = (ChangeNotifyEventHandler)Delegate.Combine(handler, value);
					oldHandler = Interlocked.CompareExchange(ref CollectionChangedEvent, newHandler, handler);
				} while (oldHandler != handler);
			}
			remove {
				ChangeNotifyEventHandler handler;
				ChangeNotifyEventHandler oldHandler = CollectionChangedEvent;
				do {
					handler = oldHandler;
					var newHandler = (ChangeNotifyEventHandler)Delegate.Remove(handler, value);
					oldHandler = Interlocked.CompareExchange(ref CollectionChangedEvent, newHandler, handler);
				} while (handler != oldHandler);
			}
		}
		#endregion

		///<summary>Populates a SerializationInfo with the data needed to serialize the target object.</summary>
		///<param name="info">The SerializationInfo to populate with data.</param>
		///<param name="context">The destination (see StreamingContext) for this serialization.</param>
		///<exception cref="ArgumentNullException">info is null</exception>
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue(serChanges, Changes);

			info.AddValue(serComparer, Comparer, typeof(IComparer<T>));

			// Count is stored separately so deserialization can check it against the item array
			// length.
			info.AddValue(serCount, Count);

			info.AddValue(serItems, ToArray(), typeof(T[]));
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			GetObjectData(info, context);
		}

		/// <summary>
		/// Only keeps info; the state is read in OnDeserialization, once the comparer and items it
		/// refers to are fully deserialized.
		/// </summary>
		protected SortedDeque(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException("info");
			sInfo = info;
		}

		protected void OnDeserialization(object sender) {
			if (sInfo == null)
				ExceptionHelper.SerialNull();

			Changes = sInfo.GetInt32(serChanges);

			// Restored before SetItems, which orders the items through Comparer.
			Comparer = (IComparer<T>)sInfo.GetValue(serComparer, typeof(IComparer<T>));

			int count = sInfo.GetInt32(serCount);

			var items = (T[])sInfo.GetValue(serItems, typeof(T[]));
			if (items == null)
				ExceptionHelper.SerialMissingVals();
			if (items.Length != count)
				ExceptionHelper.SerialCountMismatch();

			// Items are re-inserted one by one, so their order comes from the restored Comparer.
			SetItems(items);

			// Cleared so this deque no longer holds the SerializationInfo.
			sInfo = null;
		}

		void IDeserializationCallback.OnDeserialization(object sender) {
			OnDeserialization(sender);
		}
		#endregion

		#region Operators
		#endregion

		#region Structs
		/// <summary>
		/// Records Changes at creation; after any later change to the deque, Current and MoveNext
		/// fail instead of reading on.
		/// </summary>
		public struct Enumerator : IEnumerator<T>, IDisposableCheck {
			#region Fields - private
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private bool _disposed;
			private readonly int _changes;
			/// <summary>
			/// Must stay non-readonly: List&lt;T&gt;.Enumerator is a mutable struct, and calls on a
			/// readonly field would act on a copy that never advances.
			/// </summary>
			private List<T>.Enumerator _enum;
			private SortedDeque<T> queue;
			#endregion

			#region Constructors - internal
			//
			// Only SortedDeque<T> can call this to create a new Enumerator
			//
			internal Enumerator(SortedDeque<T> q) {
				queue = q;
				_changes = queue.Changes;
				_enum = q._items.GetEnumerator();
				_disposed = false;
			}
			#endregion

			#region Properties - public
			public T Current {
				get {
					checkChanged();
					return _enum.Current;
				}
			}

			object IEnumerator.Current {
				get { return Current; }
			}
			#endregion

			#region Methods - public
			private void checkChanged() {
				// Runs before queue is read, since Dispose sets queue to null.
				ExceptionHelper.CheckDisposed(this);
				if (_changes != queue.Changes)
					throw ExceptionHelper.EnumColModified();
			}
			#endregion

			#region Methods - private

			#endregion

			#region Methods - interface
			#region Dispose
			public bool IsDisposed { get { return _disposed; } }

			///<summary>Allow the collection to legally no longer be used. (Does not affect the underlying collection)</summary>
			public void Dispose() {
				if (IsDisposed)
					return;
				_disposed = true;
				queue = null;
			}
			#endregion
			public bool MoveNext() {
				checkChanged();
				return _enum.MoveNext();
			}

			void IEnumerator.Reset() {
				ExceptionHelper.EnumReset();
			}
			#endregion
		}
		#endregion
	}
}
