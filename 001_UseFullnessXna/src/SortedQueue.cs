using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace UseFullness
{
    /// <summary>
    /// Represents a first-in-first-out collection of legal elements, sorted by a value.
    /// </summary>
    /// <typeparam name="T">Specifies the type of elements in the collection.</typeparam>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    public class SortedQueue<T> : IQueue<T>, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
    {
        #region Variables
        /// <summary>
        /// Keep in mind, this is all backend.
        /// </summary>
        private SortedDeque<T> _items;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SortedQueue()
        {
            _items = new SortedDeque<T>();
            // Every constructor must subscribe here; otherwise changes to the inner deque would
            // not reach this queue's CollectionChanged subscribers.
            _items.CollectionChanged += items_CollectionChanged;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="capacity">Specifies the initial maximum possible amount of elements.</param>
        public SortedQueue(Int32 capacity)
        {
            _items = new SortedDeque<T>(capacity);
            _items.CollectionChanged += items_CollectionChanged;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="comparer">Specifies the comparer to be used to test for element/value equality.</param>
        public SortedQueue(IComparer<T> comparer)
        {
            _items = new SortedDeque<T>(comparer);
            _items.CollectionChanged += items_CollectionChanged;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="collection">Speciies the collection containing the elements to fill the queue with.</param>
        public SortedQueue(IEnumerable<T> collection)
        {
            _items = new SortedDeque<T>(collection);
            _items.CollectionChanged += items_CollectionChanged;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="capacity">Specifies the initial maximum possible amount of elements.</param>
        /// <param name="comparer">Specifies the comparer to be used to test for element/value equality.</param>
        public SortedQueue(Int32 capacity, IComparer<T> comparer)
        {
            _items = new SortedDeque<T>(capacity, comparer);
            _items.CollectionChanged += items_CollectionChanged;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="collection">Speciies the collection containing the elements to fill the queue with.</param>
        /// <param name="comparer">Specifies the comparer to be used to test for element/value equality.</param>
        public SortedQueue(IEnumerable<T> collection, IComparer<T> comparer)
        {
            _items = new SortedDeque<T>(collection, comparer);
            _items.CollectionChanged += items_CollectionChanged;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the amount of elements in the queue.
        /// </summary>
        public Int32 Count
        { get { return _items.Count; } }

        /// <summary>
        /// Gets the amount of changes to the queue. THIS CAN OVERFLOW ERROR.
        /// </summary>
        public Int32 Changes
        { get { return _items.Changes; } }

 
        /// <summary>
        /// Gets the comparer that tests for value equality.
        /// </summary>
        public IComparer<T> Comparer
        { get { return _items.Comparer; } }
        #endregion

        #region Methods

        #region General Methods
        /// <summary>
        /// Removes all objects from the queue.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Determines whether an element is in the queue.
        /// </summary>
        /// <param name="item">Specifies the element to be tested for existence.</param>
        /// <returns>Returns true if the element was found, otherwise false.</returns>
        public Boolean Contains(T item)
        {
            return _items.Contains(item);
        }

        /// <summary>
        /// Searches for an element in the queue that matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to be checked on every element found, going from front to back.</param>
        /// <returns>Returns the first element to match the predicate.</returns>
        public T Find(Predicate<T> match)
        {
            return _items.Find(match);
        }

        /// <summary>
        /// Determines whether an element in the queue matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to be evaluated against each element sequentially, starting from front to back.</param>
        /// <returns>Returns true if the predicate was met at least once, otherwise false.</returns>
        public Boolean Exists(Predicate<T> match)
        {
            return _items.Exists(match);
        }

        /// <summary>
        /// Determines whether every element in the queue matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to be evaluated against each element sequentially, starting from front to back.</param>
        /// <returns>Returns true if every element matches the predicate, otherwise false.</returns>
        public Boolean TrueForAll(Predicate<T> match)
        {
            return _items.TrueForAll(match);
        }
        #endregion

        #region Queue Methods

        /// <summary>
        /// Inserts a new element to the back of the queue.
        /// </summary>
        /// <param name="item">Specifies the element to be placed into the queue.</param>
        public void Enqueue(T item)
        {
            _items.Enqueue(item);
        }

        /// <summary>
        /// Gets the element at the front of the queue without removing it.
        /// </summary>
        /// <returns>Returns the element that was found at the front of the queue.</returns>
        public T Peek()
        {
            // The front of the queue is the inner deque's first end; Dequeue removes from the same
            // end, so Peek always shows the next element Dequeue returns.
            return _items.PeekFirst();
        }
        /// <summary>
        /// Removes an element from the front of the queue.
        /// </summary>
        /// <returns>Returns the element that was taken from the front of the queue.</returns>
        public T Dequeue()
        {
            return _items.DequeueFirst();
        }

        /// <summary>
        /// Not supported. Makes not sense.
        /// </summary>
        /// <param name="item">Specifies the element to remove.</param>
        public Boolean Remove(T item)
        {
            // Doesn't make sense, because it contradicts the functionality.
            return ExceptionHelper.QueueRemove(this, item);
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// Gets an enumerator for the queue.
        /// </summary>
        /// <returns>Returns the enumerator representing the queue.</returns>
        public Enumerator GetEnumerator()
        {
            // Returns the struct itself so foreach over a SortedQueue<T> variable avoids boxing.
            // The interface overloads below return it boxed.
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
        /// Represents a first-in-first-out enumerator.
        /// </summary>
        public struct Enumerator : IEnumerator<T>, IDisposableCheck
        {
            /// <summary>
            /// Specifies the version of the queue when this enumerator was created.
            /// </summary>
            private readonly Int32 version;
            /// <summary>
            /// Specifies the queue being enumerated over.
            /// </summary>
            private SortedQueue<T> queue;

            /// <summary>
            /// Internal enumerator. Do not use externally.
            /// </summary>
            private SortedDeque<T>.Enumerator _enum;


            internal Enumerator(SortedQueue<T> q)
            {
                queue = q;
                // Snapshot of the change count; the enumerator stays valid only while the queue's
                // Changes equals this value.
                version = queue.Changes;
                // Iteration order is the inner deque's, from its first end to its last, matching
                // Peek and Dequeue.
                _enum = queue._items.GetEnumerator();
            }


            /// <summary>
            /// Gets the element at the current position of the enumerator.
            /// </summary>
            public T Current
            {
                get
                {
                    // Current checks for changes too, so reading the current element after a
                    // modification throws even if the preceding MoveNext succeeded.
                    checkChanged();
                    return _enum.Current;
                }
            }

            Object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Disposal is checked before the version comparison, which dereferences queue, and
            /// Dispose sets queue to null.
            /// </summary>
            private void checkChanged()
            {
                // Check call.
                ExceptionHelper.CheckDisposed(this);
                // Any change made through the queue after this enumerator was created fails every
                // later MoveNext and Current call. This includes Enqueue, Dequeue and Clear.
                if (version != queue.Changes)
                    throw ExceptionHelper.EnumColModified();
            }

            /// <summary>
            /// Determines if the enumerator was disposed.
            /// </summary>
            public Boolean IsDisposed
            {
                // Disposal state lives in the inner deque enumerator, so this struct needs no flag
                // of its own.
                get { return _enum.IsDisposed; }
            }

            /// <summary>
            /// Releases the internal queue.
            /// </summary>
            public void Dispose()
            {
                // Check to see if it was already disposed.
                if (IsDisposed)
                    return;
                _enum.Dispose();
                // Dropping the reference lets the queue be collected while a disposed enumerator
                // copy is still held.
                queue = null;
            }

            /// <summary>
            /// Advances to the next element in the enumerator.
            /// </summary>
            /// <returns>Returns true if there are further elements, otherwise false.</returns>
            public Boolean MoveNext()
            {
                checkChanged();
                return _enum.MoveNext();
            }

            /// <summary>
            /// Reset is routed to ExceptionHelper.EnumReset rather than rewinding; a new enumerator
            /// is needed to iterate again.
            /// </summary>
            void IEnumerator.Reset()
            {
                ExceptionHelper.EnumReset();
            }
        }
        #endregion

        #region Copies
        /// <summary>
        /// Copies the elements of the queue, from front to back, to an array starting at a particular index.
        /// </summary>
        /// <param name="array">Specifies the destionation array to copy the elements of the queue to.</param>
        /// <param name="arrayIndex">Specifies the index in the destination array to start copying to.</param>
        public void CopyTo(T[] array, Int32 arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Creates a new queue of a different type by executing a function on all elements of this queue.
        /// </summary>
        /// <typeparam name="TOutput">Specifies the type of elements the new queue will contain.</typeparam>
        /// <param name="converter">Specifies the function that converts the elements of this queue to the new queue.</param>
        /// <param name="comparer">Specifies the comparer of the new queue.</param>
        /// <returns>Returns the new converted queue.</returns>
        public SortedQueue<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter, IComparer<TOutput> comparer)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");
            // The target queue is presized to Count, so converting never grows it. The converter
            // is checked before any element is read or the new queue is filled.
            return ExceptionHelper.ConvertAll<SortedQueue<T>, SortedQueue<TOutput>, T, TOutput>(this, new SortedQueue<TOutput>(Count, comparer), converter);
        }

        /// <summary>
        /// Exports all of the elements in the queue to a new array starting from the front of the queue.
        /// </summary>
        /// <returns>Returns the new array/copy of the queue.</returns>
        public T[] ToArray()
        {
            return _items.ToArray();
        }
        #endregion

        #region Random Element

        /// <summary>
        /// Gets a random element in the queue.
        /// </summary>
        /// <param name="generator">Specifies the random generator to be used to allow for optimal access to a random element.</param>
        /// <returns>
        /// Returns the element that was found by the random generator.
        /// </returns>
        public T RandomElement(RandomGen generator)
        {
            return _items.RandomElement(generator);
        }

        /// <summary>
        /// Gets a random element in the queue.
        /// </summary>
        /// <param name="generator">Specifies the random generator to be used to allow for optimal access to a random element.</param>
        /// <returns>
        /// Returns the element that was found by the random generator.
        /// </returns>
        public T RandomElement(Random generator)
        {
            return _items.RandomElement(generator);
        }

        /// <summary>
        /// Gets a random element in the queue.
        /// </summary>
        /// <param name="generator">Specifies the random generator to be used to allow for optimal access to a random element.</param>
        /// <returns>
        /// Returns the element that was found by the random generator.
        /// </returns>
        public T RandomElement(RandomNumberGenerator generator)
        {
            return _items.RandomElement(generator);
        }
        #endregion

        #region Interface Implementations

        /// <summary>
        /// Routes ICollection&lt;T&gt;.Add, and therefore collection initializers, through Enqueue
        /// so both paths place elements identically.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            Enqueue(item);
        }

        Boolean ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// The non-generic copy is delegated to the deque's ICollection implementation, so array
        /// type and bounds checks happen there.
        /// </summary>
        void ICollection.CopyTo(Array array, Int32 index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        Boolean ICollection.IsSynchronized
        {
            get { return false; }
        }

        Object ICollection.SyncRoot
        {
            // The queue itself is the lock object; with IsSynchronized false there is no internal
            // locking, so callers sharing a queue across threads must all lock on this.
            get { return this; }
        }
        #endregion

        #endregion

        #region Events
        /// <summary>
        /// Re-raises the deque's event with this queue as sender, so subscribers never see the
        /// inner deque.
        /// </summary>
        private void items_CollectionChanged(Object sender, ChangeEventArgs e)
        {
            OnCollectionChanged(e);
        }

        /// <summary>
        /// Occurs when a change to the queue occurs.
        /// </summary>
        /// <param name="e">A ChangeEventArgs data structure that hold the change count ofthe queue.</param>
        protected void OnCollectionChanged(ChangeEventArgs e)
        {
            // If anyone is subscribes to the event, notify them.
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
        /// <summary>
        /// Adds or removes a delegate listeners from an event 'handler'.
        /// </summary>
        public event ChangeNotifyEventHandler CollectionChanged;
        #endregion

        #region Serialization
        /// <summary>
        /// The same key is used to write the deque in GetObjectData and to read it back in
        /// OnDeserialization. Renaming it makes previously serialized queues unreadable.
        /// </summary>
        private const String serCol = "collection";

        /// <summary>
		/// Used upon object serialization to decode the internal elements of this object.
		/// </summary>
		/// <param name="info">Specifies the serialization information to get all of the elements from.</param>
		/// <param name="context">Not used.</param>
		protected virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
            // Since one inner object is storing everything for us, simply use it for serialization.
            info.AddValue(serCol, _items, typeof(SortedDeque<T>));
		}

		/// <summary>
		/// Forwards to the protected virtual method so derived classes can add their own values by
		/// overriding it.
		/// </summary>
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			GetObjectData(info, context);
		}


		/// <summary>
		/// Holds the serialization info only between the deserialization constructor and
		/// OnDeserialization; instances built by the other constructors leave it null.
		/// </summary>
		System.Runtime.Serialization.SerializationInfo sInfo;

		/// <summary>
		/// Used upon object deserialization to encode the elements of this object.
		/// </summary>
		/// <param name="info">Specifies the serialization information to use when encoding elements of this object.</param>
		/// <param name="context">Not used.</param>
		protected SortedQueue(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Rejects a null info now, because the value is only stored here and read in
			// OnDeserialization.
			if (info == null)
				throw new ArgumentNullException(nameof(info));
			// The inner deque is not read here because nested objects may not be fully
			// deserialized yet when this constructor runs. Reading is deferred to
			// OnDeserialization, and until then _items is null, so no member may be used in
			// between.
			sInfo = info;
		}


		/// <summary>
		/// Called when en-mass deserialization finished, in order to ensure that the object shall be in a valid state.
		/// </summary>
		/// <param name="sender">Not used.</param>
		protected void OnDeserialization(Object sender)
		{
			// If this is null, we cannot do anything.
			if (sInfo == null)
				ExceptionHelper.SerialNull();

			// Get the values we need.
            _items = (SortedDeque<T>)sInfo.GetValue(serCol, typeof(SortedDeque<T>));
            // The serialization constructor leaves _items unset and unsubscribed, so this is the
            // only place a deserialized queue is hooked to its inner deque's change events.
            // Without it the queue would never raise CollectionChanged after being deserialized.
            _items.CollectionChanged += items_CollectionChanged;
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(Object sender)
		{
			OnDeserialization(sender);
		}
        #endregion
    }
}
