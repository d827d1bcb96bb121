using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace UseFullness {

	/// <summary>
	/// Represents a <first-in-first-out/first-in-last-out> collection of objects.
	/// </summary>
	/// <typeparam name="T">Specifies the type of the objects inside the deque.</typeparam>
	/// <remarks>
	/// This collection is similar to the 'Queue' class, but a 'deque' allows changes to occur
	/// at either end, as opposed to only the ends being able to be either added or removed.
	/// Also, a deque provides additional methods for common interactions with a collection,
	/// such as copy and convert.
	/// </remarks>
	[Serializable]
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
	public class Deque<T> : IDeque<T>, IChangeNotify, IChangeCounter, IArrayConvertible<T>, ISerializable, IDeserializationCallback, IRandomSelect<T>, ISearchable<T> {

		#region Ctor

		/// <summary>
		/// Initializes a new, empty instance of the deque.
		/// </summary>
		/// <remarks>
		/// The capacity of a 'Deque' is the number of elements that the 'Deque' can hold.
		/// Adding elements to a 'Deque' automatically increases its capacity as needed through reallocation.
		/// </remarks>
		public Deque() {
			_items = new LinkedList<T>();
		}
		/// <summary>
		/// Initializes a new instance of the deque, containing elements copied
		/// from the specified enumerable and referencing the same element type.
		/// </summary>
		/// <param name="collection">
		/// The enumerable whose elements are to be copied to the new deque.
		/// </param>
		/// <remarks>
		/// The capacity of a 'Deque' is the number of elements that the 'Deque' can hold.
		/// Adding elements to a 'Deque' automatically increases its capacity as needed through reallocation.
		/// </remarks>
		public Deque(IEnumerable<T> collection) {
			if (collection == null) throw new ArgumentNullException("collection");
			// Elements keep the enumeration order of collection, so its first item becomes the
			// front. Building the deque does not count as a change and raises no event.
			_items = new LinkedList<T>(collection);
		}
        #endregion

        /// <summary>
        /// Gets the number of elements contained in the deque.
        /// </summary>
        public int Count {
            get { return _items.Count; }
        }

        /// <summary>
        /// Gets the number of changes made to the deque.
        /// </summary>
        /// <remarks>
        /// This property is for programmers, to easily tell whether a deque has
        /// been modified since a given time. This property may overflow.
        /// </remarks>
        public int Changes { get; private set; }

        /// <summary>
        /// Shared guard for every member that reads an end or picks an element. It must run before
        /// First or Last is touched, because both are null on an empty list.
        /// </summary>
        private void checkPeek() {
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();
            
        }

        /// <summary>
        /// Removes all objects from the deque.
        /// </summary>
        public void Clear() {
            // This counts as a change and raises CollectionChanged even when the deque was already
            // empty. Any open enumerator is invalidated either way.
            _items.Clear();
            CallChange();
        }
        /// <summary>
        /// Determines whether an element is in the deque.
        /// </summary>
        /// <returns>
        /// True if 'item' is found in the <see cref="Deque{T}"/>;
        /// otherwise, false.
        /// </returns>
        /// <param name="item">The object to locate in the deque. The value can be null for reference types.</param>
        public bool Contains(T item) {
            // Linear scan using the default equality comparer for T. A null item can match a null
            // element.
            return _items.Contains(item);
        }

        /// <summary>
        /// Copies the deque to an existing one-dimensional array, starting at the specified array index.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="arrayIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para><paramref name="arrayIndex"/>
        /// is equal to or greater than the length of <paramref name="array"/>.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>The number of elements in the source <see cref="Deque{T}"/> is
        /// greater than the available space from <paramref name="arrayIndex"/>
        /// to the end of the destination <paramref name="array"/>.</para>
        /// </exception>
        public void CopyTo(T[] array, int arrayIndex) {
            ExceptionHelper.DoCopyToArray(_items, array, arrayIndex);
        }

        #region Find Methods
        /// <summary>
        /// Searches for an element that matches the conditions defined by the specified predicate, and returns the first occurrence within the entire deque.
        /// </summary>
        /// <param name="match">The predicate that defines the conditions of the element to search for.</param>
        /// <returns>
        /// The first element that matches the conditions defined by the specified predicate, if found; otherwise, the default value for type T.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="match"/> is null.
        /// </exception>
        public T Find(Predicate<T> match) {
            return ExceptionHelper.Find(_items, match);
        }

        /// <summary>
        /// Determines whether the deque contains elements that match the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">
        /// The delegate that defines the conditions of the elements to search for.
        /// </param>
        /// <returns>
        /// True if the <see cref="Deque{T}"/> contains one or more elements that match the conditions defined by the specified predicate; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="match"/> is null.
        /// </exception>
        public bool Exists(Predicate<T> match) {
            return ExceptionHelper.Exists(_items, match);
        }

        /// <summary>
        /// Determines whether every element in the deque matches the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match">
        /// The predicate that defines the conditions to check against the elements.
        /// </param>
        /// <returns>
        /// True if every element in the <see cref="Deque{T}"/> matches the conditions defined 
        /// by the specified predicate; otherwise, false. If the list has no elements, 
        /// the return value is true.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="match"/> is null.
        /// </exception>
        public bool TrueForAll(Predicate<T> match) {
            return ExceptionHelper.TrueForAll(_items, match);
        }
        #endregion

        /// <summary>
        /// Adds an object to the front of the deque.
        /// </summary>
        /// <param name="item">The object to be added to the deque. The value can be null for reference types.</param>
        public void EnqueueFirst(T item) {
            // The counter is raised after the node is linked, so CollectionChanged handlers
            // already see the new element.
            _items.AddFirst(item);
            CallChange();
        }
        /// <summary>
        /// Adds an object to the rear of the deque.
        /// </summary>
        /// <param name="item">The object to be added to the deque. The value can be null for reference types.</param>
        public void EnqueueLast(T item) {
            // Same order as EnqueueFirst: link the node first, then count the change.
            _items.AddLast(item);
            CallChange();
        }
        
        /// <summary>
        /// Plain queue use maps Enqueue to the rear and Peek and Dequeue to the front. This gives
        /// first-in-first-out order.
        /// </summary>
        void IQueue<T>.Enqueue(T item) {
            EnqueueLast(item);
        }

        /// <summary>
        /// Returns the object at the front of the deque without removing it.
        /// </summary>
        /// <returns>
        /// The object at the front of the deque.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The deque is empty.
        /// </exception>
        public T PeekFirst() {
            checkPeek();
            return _items.First.Value;
        }
        T IQueue<T>.Peek() {
            return PeekFirst();
        }

        /// <summary>
        /// Returns the object at the rear of the deque without removing it
        /// </summary>
        /// <returns>
        /// The object at the rear of the deque.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The deque is empty.
        /// </exception>
        public T PeekLast() {
            checkPeek();
            return _items.Last.Value;
        }
        /// <summary>
        /// Removes and returns the object at the front of the deque.
        /// </summary>
        /// <returns>
        /// The object that is removed from the front of the deque.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The deque is empty.
        /// </exception>
        public T DequeueFirst() {
            checkPeek();
            // The value is read before RemoveFirst because that call unlinks the First node.
            T t = _items.First.Value;
            _items.RemoveFirst();
            // Raised after removal, so handlers see the shorter deque. Any enumerator created
            // before this call is invalidated.
            CallChange();
            return t;
        }
        T IQueue<T>.Dequeue() {
            return DequeueFirst();
        }
        /// <summary>
        /// Removes and returns the object at the rear of the deque.
        /// </summary>
        /// <returns>
        /// The object that is removed from the rear of the deque.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The deque is empty.
        /// </exception>
        public T DequeueLast() {
            checkPeek();
            // The value is read before RemoveLast unlinks the Last node.
            T t = _items.Last.Value;
            _items.RemoveLast();
            CallChange();
            return t;
        }
		/// <summary>
		/// Removes a specific object from the front or, failing that, from the rear of the deque.
		/// </summary>
		/// <returns>
		/// True if 'item' is successfully removed; otherwise, false.  This method
		/// also returns false if 'item' was not found at either end of the deque.
		/// </returns>
		/// <param name="item">
		/// The object to remove from the deque. The value can be null for reference types.
		/// </param>
		public bool Remove(T item) {
            // Only the two ends are examined. An equal item in the middle returns false, even
            // though Contains would find it.
            if (Count == 0)
                return false;
            else {
                // This is the same default comparer that Contains uses, so a null item matches a
                // null element.
                EqualityComparer<T> comp = EqualityComparer<T>.Default;
                // With one element, First and Last are the same node, so the front test removes
                // it. When both ends match, the front is removed.
                if (comp.Equals(item, _items.First.Value)) {
                    DequeueFirst();
                    return true;
                }
                else if (comp.Equals(item, _items.Last.Value)) {
                    DequeueLast();
                    return true;
                }
                else
                    return false;
            }
        }

        #region Enumerator

        /// <summary>
        /// Enumerates the elements of a <see cref="Deque{T}"/>.
        /// </summary>
		public struct Enumerator : IEnumerator<T>, IDisposableCheck {
			/// <summary>
			/// Each struct copy has its own flag. Disposing one copy does not mark the others.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private bool _disposed;

			private LinkedList<T>.Enumerator _enum;
			private Deque<T> deq;
			/// <summary>
			/// Snapshot of Changes at creation. Any later enqueue, dequeue, successful Remove or
			/// Clear makes Current and MoveNext throw.
			/// </summary>
			private readonly int version;
			internal Enumerator(Deque<T> q) {
				deq = q;
				_enum = deq._items.GetEnumerator();
				version = deq.Changes;
				_disposed = false;
			}
			public T Current { get {
				// Current is guarded too, so reading it after a modification fails even without
				// another MoveNext.
				checkChanged();
				return _enum.Current;
			} }
            object IEnumerator.Current {
                get { return Current; }
            }

            private void checkChanged() {
                // Disposal is checked first because Dispose sets deq to null, and the next line
                // reads deq.Changes.
                ExceptionHelper.CheckDisposed(this);
				// Equality rather than ordering, so the test still works after Changes wraps past
				// int.MaxValue.
				if (!(version == deq.Changes))
					throw ExceptionHelper.EnumColModified();
			}
            /// <summary>
            /// Gets whether the enumerator has been disposed.
            /// </summary>
            public bool IsDisposed {
                get { return _disposed; }
            }

            /// <summary>
            /// Releases the enumerator.
            /// </summary>
            public void Dispose() {
                // Repeated calls to Dispose do nothing.
                if (IsDisposed) return;
                _disposed = true;
				_enum.Dispose();
				// Drops the reference so a disposed enumerator no longer keeps the deque
				// reachable.
				deq = null;
			}
			/// <summary>
			/// Advances the enumerator to the next element of the collection.
			/// </summary>
			/// <returns>
			/// true if the enumerator was successfully advanced to the next element; 
			/// false if the enumerator has passed the end of the collection.
			/// </returns>
			/// <exception cref="InvalidOperationException">
			/// The collection was modified after the enumerator was created.
			/// </exception>
			public bool MoveNext() {
				checkChanged();
				return _enum.MoveNext();
			}
			void IEnumerator.Reset() {
				// Reset never rewinds _enum. The call goes straight to ExceptionHelper.EnumReset.
				ExceptionHelper.EnumReset();
			}
		}
        /// <summary>
        /// Returns an enumerator that iterates through the deque.
        /// </summary>
        /// <returns>
        /// A <see cref="Deque{T}.Enumerator"/> for the <see cref="Deque{T}"/>.
        /// </returns>
        public Deque<T>.Enumerator GetEnumerator() {
			// Returning the struct lets foreach run without boxing. The interface versions below
			// box it.
			return new Deque<T>.Enumerator(this);
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
        #endregion
        #region CollectionConversions
        /// <summary>
        /// Copies the elements of the <see cref="Deque{T}"/> to a new array.
        /// </summary>
        /// <returns>
        /// An array containing copies of the elements of the <see cref="Deque{T}"/>.
        /// </returns>
        public T[] ToArray() {
            return ExceptionHelper.ToArray(this);
        }
        /// <summary>
        /// Returns a read-only <see cref="ReadOnlyDeque{T}"/> wrapper for the current collection.
        /// </summary>
        /// <returns>
        /// A <see cref="ReadOnlyDeque{T}"/> that acts as a read-only wrapper around the current <see cref="Deque{T}"/>.
        /// </returns>
        public ReadOnlyDeque<T> AsReadOnly() {
            return new ReadOnlyDeque<T>(this);
        }
        /// <summary>
        /// Converts the elements in the current <see cref="Deque{T}"/> to another type, 
        /// and returns a <see cref="Deque{T}"/> containing the converted elements.
        /// </summary>
        /// <param name="converter">
        /// A <see cref="Converter{TInput, TOutput}"/> delegate that converts each 
        /// element from one type to another type.
        /// </param>
        /// <typeparam name="TOutput">
        /// The type of the elements of the target deque.
        /// </typeparam>
        /// <returns>
        /// A <see cref="Deque{T}"/> of the target type containing the converted elements
        /// from the current <see cref="Deque{T}"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="converter"/> is null.</exception>
        public Deque<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter) {
            return ExceptionHelper.ConvertAll<Deque<T>, Deque<TOutput>, T, TOutput>(this, converter);
        }

        /// <summary>
        /// Copies the <see cref="Deque{T}"/> elements to a new <see cref="Queue{T}"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="Queue{T}"/> containing copies of the elements of 
        /// the <see cref="Deque{T}"/> in the same order.
        /// </returns>
        public Queue<T> ToQueue() {
            // Queue<T> copies in enumeration order, so its Dequeue order matches repeated
            // DequeueFirst calls.
            return new Queue<T>(this);
        }
        /// <summary>
        /// Copies the <see cref="Deque{T}"/> elements to a new <see cref="Stack{T}"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="Stack{T}"/> containing copies of the elements of 
        /// the <see cref="Deque{T}"/> in the same order.
        /// </returns>
        public Stack<T> ToStack() {
            // Stack<T> pushes in enumeration order, so the rear element ends up on top and is
            // popped first.
            return new Stack<T>(this);
        }
        #endregion

        /// <summary>
        /// Selects a random element from the deque.
        /// </summary>
        /// <param name="generator">The <see cref="RandomGen"/> to use in the grab.</param>
        /// <returns>A random element from the deque.</returns>
        /// <exception cref="InvalidOperationException">
        /// The deque contains no elements.
        /// </exception>
        public T RandomElement(RandomGen generator) {
            // An empty deque fails in checkPeek before the generator is consulted.
            checkPeek();
            return RandomGen.RandomGrab(this, generator);
        }
        /// <summary>
        /// Selects a random element from the deque.
        /// </summary>
        /// <param name="generator">The <see cref="System.Random"/> to use in the grab.</param>
        /// <returns>A random element from the deque.</returns>
        /// <exception cref="InvalidOperationException">
        /// The deque contains no elements.
        /// </exception>
        public T RandomElement(Random generator) {
            checkPeek();
            return RandomGen.RandomGrab(this, generator);
        }
        /// <summary>
        /// Selects a random element from the deque.
        /// </summary>
        /// <param name="generator">The <see cref="RandomNumberGenerator"/> to use in the grab.</param>
        /// <returns>A random element from the deque.</returns>
        /// <exception cref="InvalidOperationException">
        /// The deque contains no elements.
        /// </exception>
        public T RandomElement(RandomNumberGenerator generator) {
            checkPeek();
            return RandomGen.RandomGrab(this, generator);
        }

        #region Interfaces
        #region ICollection

        /// <summary>
        /// Adding through ICollection appends at the rear, the same as Enqueue.
        /// </summary>
        void ICollection<T>.Add(T item) {
            EnqueueLast(item);
        }
        bool ICollection<T>.IsReadOnly {
            get { return false; }
        }

        void ICollection.CopyTo(Array array, int index) {
            ExceptionHelper.CopyCast(array, this, index);
        }
        bool ICollection.IsSynchronized {
            get { return false; }
        }
        object ICollection.SyncRoot {
            // The deque itself is the lock object. IsSynchronized stays false because no member
            // here takes that lock.
            get { return this; }
        }

        #endregion

        #region IChangeNotify
        /// <summary>
        /// Occurs when a change in the internal structure of the collection is made.
        /// </summary>
        public event ChangeNotifyEventHandler CollectionChanged;

        /// <summary>
        /// Increases the change count by one, and calls OnCollectionChanged.
        /// </summary>
        protected void CallChange() {
            // unchecked lets the counter wrap from int.MaxValue to int.MinValue instead of
            // throwing in a checked build. Enumerators test only for equality, so a wrapped value
            // still differs from their snapshot unless exactly 2^32 changes occur between checks.
            unchecked { ++Changes; }
            // The counter is raised before the event, so handlers receive the new Changes value.
            OnCollectionChanged(new ChangeEventArgs(Changes));
        }

        /// <summary>
        /// Calls the event reference for <see cref="CollectionChanged"/>.
        /// </summary>
        /// <param name="e">A <see cref="ChangeEventArgs"/> that contains information regarding the triggering of the event.</param>
        protected void OnCollectionChanged(ChangeEventArgs e) {
            // Handlers run synchronously on the calling thread, after the structural change is
            // complete.
            if (CollectionChanged != null) CollectionChanged(this, e);
        }

        #endregion
        #region ISerializable
        /// <summary>
        /// These keys must match between GetObjectData and OnDeserialization. Renaming one breaks
        /// existing serialized data.
        /// </summary>
        private const string serList = "items";
        private const string serChanges = "changes";
        private const string serCount = "count";

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the deque.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Null info is checked.")]
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");
            // Changes is saved so the counter continues from the same value after a round trip.
            info.AddValue(serChanges, this.Changes);
            // Count is written apart from the array so the reader can check that the two agree.
            info.AddValue(serCount, this.Count);
            // The contents are flattened to an array; the linked nodes themselves are not
            // serialized.
            T[] items = this.ToArray();
            info.AddValue(serList, items, typeof(T[]));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            GetObjectData(info, context);
        }

        #endregion
        #region IDeserializationCallback
        private SerializationInfo sInfo;


        /// <summary>
        /// For use by inheriting classes.  Represents data about the destination of a deserialization.
        /// </summary>
        /// <param name="info">Serialization information about the instance..</param>
        /// <param name="context">Context information about the source or  destination.</param>
        protected Deque(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");
            // Only the info is kept here. The list is rebuilt in OnDeserialization, once the
            // object graph is complete and the element values can be used.
            sInfo = info;
        }

        /// <summary>
        /// Runs the deserialization process for this instance.
        /// </summary>
        /// <param name="sender">The object that initiated the deserialization.</param>
        protected void OnDeserialization(object sender) {
            if (sInfo == null)
                ExceptionHelper.SerialNull();
            // Restoring Changes raises no CollectionChanged event.
            Changes = sInfo.GetInt32(serChanges);
            int count = sInfo.GetInt32(serCount);
            T[] items = (T[])sInfo.GetValue(serList, typeof(T[]));
            if (items == null)
                ExceptionHelper.SerialMissingVals();
            if (items.Length != count)
                ExceptionHelper.SerialCountMismatch();
            // A fresh LinkedList is built from the array, so the deque is backed by a list again.
            _items = new LinkedList<T>(items);
            // Released once used, so the deque no longer holds the SerializationInfo.
            this.sInfo = null;
        }

        void IDeserializationCallback.OnDeserialization(object sender) {
            OnDeserialization(sender);
        }

        #endregion
		#endregion

		/// <summary>
		/// The whole contents live in this list, with the front at First and the rear at Last. It
		/// is null between the serialization constructor and OnDeserialization, so no other member
		/// may run in that gap.
		/// </summary>
		private LinkedList<T> _items;
    }
}
