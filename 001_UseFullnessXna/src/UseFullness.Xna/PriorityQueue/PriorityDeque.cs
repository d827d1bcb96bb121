/*
 * Keeps PriorityNode<T> items in a SortedDeque and exposes them both as nodes and as bare values,
 * so callers can peek, dequeue and search at either end by node or by T. Every add, whichever end
 * a caller names, goes to the same Enqueue on the sorted deque, so the deque decides placement,
 * not the caller. The inner deque's change counter is the version number read by Changes and by
 * the nested Enumerator. Its CollectionChanged events are re-raised with this object as sender.
 * Serialization writes only the inner deque, and a deserialized instance is unusable until the
 * deserialization callback rebuilds _items and its event hookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace UseFullness
{
	/// <summary>
	/// Implements each collection interface twice, once over PriorityNode&lt;T&gt; and once over T.
	/// Most T members unwrap Value from the matching node member, and signatures that would clash
	/// are implemented explicitly.
	/// </summary>
	[Serializable]
    [DebuggerTypeProxy(typeof(UseFullness_PriorityDebugView<>))]
    [DebuggerDisplay("Count = {Count}")]
	public class PriorityDeque<T> : IDeque<PriorityNode<T>>,
								IQueue<PriorityNode<T>>,
								ICollection<PriorityNode<T>>,
					            IDeque<T>,
					            IQueue<T>,
					            ICollection,
		                        IChangeNotify,
                                IChangeCounter,
                                ISearchable<T>,
                                ICollection<T>,
                                IArrayConvertible<PriorityNode<T>>,
                                IArrayConvertible<T>,
                                ISerializable,
                                IDeserializationCallback,
                                IRandomSelect<PriorityNode<T>>,
                                IEnumerable<PriorityNode<T>>,
                                IRandomSelect<T>,
                                IEnumerable<T>
	{
		/// <summary>
		/// Each constructor subscribes to the new inner deque so its changes reach this object's
		/// subscribers; without that line CollectionChanged here would never fire.
		/// </summary>
		public PriorityDeque()
		{
			_items = new SortedDeque<PriorityNode<T>>();
			_items.CollectionChanged += items_CollectionChanged;
		}
		public PriorityDeque(int capacity)
		{
			_items = new SortedDeque<PriorityNode<T>>(capacity);
			_items.CollectionChanged += items_CollectionChanged;
		}
		/// <summary>
		/// The collection's nodes are handed to the SortedDeque constructor, which decides their
		/// order.
		/// </summary>
		public PriorityDeque(IEnumerable<PriorityNode<T>> collection)
		{
			_items = new SortedDeque<PriorityNode<T>>(collection);
			_items.CollectionChanged += items_CollectionChanged;
		}

		/// <summary>
		/// Count and Changes both read straight through, so Changes moves whenever the inner
		/// deque's counter moves.
		/// </summary>
		public int Count { get { return _items.Count; } }
		public int Changes { get { return _items.Changes; } }
		public void Clear()
		{
			_items.Clear();
		}
        /// <summary>
        /// Walks every node and compares only Value with the default equality comparer, ignoring
        /// Priority, so the cost grows linearly with Count.
        /// </summary>
        public bool Contains(T item)
        {
            foreach (var val in _items)
            {
                if (EqualityComparer<T>.Default.Equals(val.Value, item))
                    return true;
            }
            return false;
        }
		public bool Contains(PriorityNode<T> node)
		{
			return _items.Contains(node);
		}
		public PriorityNode<T> Find(Predicate<PriorityNode<T>> match)
		{
			return _items.Find(match);
		}
		/// <summary>
		/// Wraps the value predicate into a node predicate and returns the Value of the node found.
		/// Match turns a null predicate into null, which is then passed on to _items.Find.
		/// </summary>
		public T Find(Predicate<T> match)
		{
			return Find(PriorityNode<T>.Match(match)).Value;
		}
		public bool Exists(Predicate<PriorityNode<T>> match)
		{
			return _items.Exists(match);
		}
        public bool Exists(Predicate<T> match)
        {
            return Exists(PriorityNode<T>.Match(match));
        }
		public bool TrueForAll(Predicate<PriorityNode<T>> match)
		{
			return _items.TrueForAll(match);
		}
        public bool TrueForAll(Predicate<T> match)
        {
            return TrueForAll(PriorityNode<T>.Match(match));
        }
        /// <summary>
        /// Hands this object to ExceptionHelper.DoCopyToArray, whereas the node overload below
        /// copies from _items directly.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<T>(this, array, arrayIndex);
        }
		public void CopyTo(PriorityNode<T>[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		public void Enqueue(PriorityNode<T> node)
		{
			_items.Enqueue(node);
		}
        /// <summary>
        /// A negative priority throws ArgumentOutOfRangeException from the PriorityNode constructor
        /// before _items is touched.
        /// </summary>
        public void Enqueue(double priority, T item)
        {
            Enqueue(new PriorityNode<T>(priority, item));
        }
        /// <summary>
        /// Both end-specific adds go to the one Enqueue, so EnqueueFirst and EnqueueLast give the
        /// same result for the same node.
        /// </summary>
        void IDeque<PriorityNode<T>>.EnqueueLast(PriorityNode<T> item)
        {
            Enqueue(item);
        }
        void IDeque<PriorityNode<T>>.EnqueueFirst(PriorityNode<T> item)
        {
            Enqueue(item);
        }
        /// <summary>
        /// A bare value gets priority 0, the smallest priority the node constructor accepts.
        /// </summary>
        public void Enqueue(T item)
        {
            Enqueue(0, item);
        }
        void IDeque<T>.EnqueueLast(T item)
        {
            Enqueue(item);
        }
        void IDeque<T>.EnqueueFirst(T item)
        {
            Enqueue(item);
        }
        void ICollection<T>.Add(T item)
        {
            Enqueue(item);
        }

		/// <summary>
		/// The T peek and dequeue methods take Value from the matching node method; behaviour on an
		/// empty deque comes from the SortedDeque call underneath.
		/// </summary>
		public T PeekFirst()
		{
			return PeekFirstNode().Value;
		}
		T IQueue<T>.Peek()
		{
			return PeekFirst();
		}
		public PriorityNode<T> PeekFirstNode()
		{
			return _items.PeekFirst();
		}
        PriorityNode<T> IQueue<PriorityNode<T>>.Peek()
        {
            return PeekFirstNode();
        }
		PriorityNode<T> IDeque<PriorityNode<T>>.PeekFirst()
		{
			return PeekFirstNode();
		}

		public T PeekLast()
		{
			return PeekLastNode().Value;
		}
		public PriorityNode<T> PeekLastNode()
		{
			return _items.PeekLast();
		}
		PriorityNode<T> IDeque<PriorityNode<T>>.PeekLast()
		{
			return PeekLastNode();
		}

		public T DequeueFirst()
		{
			return DequeueFirstNode().Value;
		}
		T IQueue<T>.Dequeue()
		{
			return DequeueFirst();
		}
		public PriorityNode<T> DequeueFirstNode()
		{
			var item = _items.DequeueFirst();
			return item;
		}
		PriorityNode<T> IDeque<PriorityNode<T>>.DequeueFirst()
		{
			return DequeueFirstNode();
		}
		PriorityNode<T> IQueue<PriorityNode<T>>.Dequeue()
		{
			return DequeueFirstNode();
		}

		public T DequeueLast()
		{
			return DequeueLastNode().Value;
		}
		public PriorityNode<T> DequeueLastNode()
		{
			var item = _items.DequeueLast();
			return item;
		}
		PriorityNode<T> IDeque<PriorityNode<T>>.DequeueLast()
		{
			return DequeueLastNode();
		}

		/// <summary>
		/// Only the two ends are tried. For deque [a, b, c], Remove(b) finds b at neither end, so
		/// it returns false and removes nothing. The Count test comes first so PeekFirst and
		/// PeekLast are never called on an empty deque.
		/// </summary>
		public bool Remove(T item)
		{
			var compare = EqualityComparer<T>.Default;
			if (Count == 0)
				return false;
			// The first end is checked before the last, so when one element is present, or the
			// value sits at both ends, the first node is the one dequeued.
			if (compare.Equals(item, PeekFirst()))
			{
				DequeueFirst();
				return true;
			}
			if (compare.Equals(item, PeekLast()))
			{
				DequeueLast();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Removal of a specific node is handed to ExceptionHelper.QueueRemove together with this
		/// collection.
		/// </summary>
		public bool RemoveNode(PriorityNode<T> node)
		{
		    return ExceptionHelper.QueueRemove(this, node);
		}
		bool ICollection<PriorityNode<T>>.Remove(PriorityNode<T> item)
		{
		    return RemoveNode(item);
		}

		/// <summary>
		/// Returns the struct Enumerator directly so foreach over a PriorityDeque&lt;T&gt; uses it
		/// without boxing; the three interface versions below box that same enumerator.
		/// </summary>
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		IEnumerator<PriorityNode<T>> IEnumerable<PriorityNode<T>>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
        
        public T[] ToArray()
        {
            return ExceptionHelper.ToArray<T>(this);
        }

        /// <summary>
        /// Passes this, a new deque pre-sized to Count and the converter to
        /// ExceptionHelper.ConvertAll; the null check throws before that target deque is created.
        /// </summary>
        public PriorityDeque<TOutput> ConvertAll<TOutput>(
            Converter<PriorityNode<T>, PriorityNode<TOutput>> converter)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");
            return ExceptionHelper.ConvertAll<PriorityDeque<T>, PriorityDeque<TOutput>, PriorityNode<T>, PriorityNode<TOutput>>(
                this, new PriorityDeque<TOutput>(Count), converter);
        }

        public PriorityDeque<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        {
            return ConvertAll<TOutput>(PriorityNode<T>.Converter<TOutput>(converter)); // will throws argumentnullexception
        }

        /// <summary>
        /// The array is sized from Count just before CopyTo, so it holds exactly the nodes present
        /// at that moment.
        /// </summary>
        public PriorityNode<T>[] ToNodeArray()
        {
            var array = new PriorityNode<T>[Count];
            CopyTo(array, 0);
            return array;
        }
        PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray()
        {
            return ToNodeArray();
        }

        public ReadOnlyDeque<T> AsReadOnly()
        {
            return new ReadOnlyDeque<T>(this);
        }

        /// <summary>
        /// Adds a version check over the SortedDeque enumerator. version is taken from Changes at
        /// creation and compared again on every MoveNext and Current, so any change to the deque
        /// after creation makes the next access throw.
        /// </summary>
        public struct Enumerator : IEnumerator<PriorityNode<T>>, IEnumerator<T>, IDisposableCheck
        {
            private readonly int version;
            private PriorityDeque<T> q;
            private SortedDeque<PriorityNode<T>>.Enumerator _enum;

            internal Enumerator(PriorityDeque<T> q)
            {
                this.q = q;
                version = q.Changes;
                _enum = q._items.GetEnumerator();
            }

            public PriorityNode<T> Current
            {
                get
                {
                    checkChanged();
                    return _enum.Current;
                }
            }

            T IEnumerator<T>.Current
            {
                get { return Current.Value; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            private void checkChanged()
            {
                // Disposal is checked first because Dispose sets q to null; reading q.Changes on a
                // disposed enumerator would otherwise fail with a null reference instead of the
                // disposed error.
                ExceptionHelper.CheckDisposed(this);
                if (version != q.Changes)
                    throw ExceptionHelper.EnumColModified();
            }

            #region IDisposableCheck Members

            public bool IsDisposed
            {
                get { return _enum.IsDisposed; }
            }

            /// <summary>
            /// Disposed state belongs to the inner enumerator, so a second Dispose returns early;
            /// clearing q drops the reference to the collection.
            /// </summary>
            public void Dispose()
            {
                if (IsDisposed)
                    return;
                _enum.Dispose();
                q = null;
            }

            #endregion

            #region IEnumerator Members

            public bool MoveNext()
            {
                checkChanged();
                return _enum.MoveNext();
            }

            /// <summary>
            /// Reset never rewinds _enum; it only calls ExceptionHelper.EnumReset.
            /// </summary>
            void IEnumerator.Reset()
            {
                ExceptionHelper.EnumReset();
            }

            #endregion
        }

        /// <summary>
        /// All random selections pick a node from _items with the supplied generator; the T
        /// versions return that node's Value.
        /// </summary>
        public T RandomElement(RandomGen generator)
        {
            return RandomNode(generator).Value;
        }

        public T RandomElement(Random generator)
        {
            return RandomNode(generator).Value;
        }

        public T RandomElement(RandomNumberGenerator generator)
        {
            return RandomNode(generator).Value;
        }

        public PriorityNode<T> RandomNode(RandomGen generator)
        {
            return _items.RandomElement(generator);
        }

        PriorityNode<T> IRandomSelect<PriorityNode<T>>.RandomElement(RandomGen generator)
        {
            return RandomNode(generator);
        }

        public PriorityNode<T> RandomNode(Random generator)
        {
            return _items.RandomElement(generator);
        }

        PriorityNode<T> IRandomSelect<PriorityNode<T>>.RandomElement(Random generator)
        {
            return RandomNode(generator);
        }


        public PriorityNode<T> RandomNode(RandomNumberGenerator generator)
        {
            return _items.RandomElement(generator);
        }

        PriorityNode<T> IRandomSelect<PriorityNode<T>>.RandomElement(RandomNumberGenerator generator)
        {
            return RandomNode(generator);
        }


        /// <summary>
        /// Adding through ICollection&lt;PriorityNode&lt;T&gt;&gt; is the same as Enqueue, and
        /// IsReadOnly is false for both element views.
        /// </summary>
        void ICollection<PriorityNode<T>>.Add(PriorityNode<T> item)
        {
            Enqueue(item);
        }

        bool ICollection<PriorityNode<T>>.IsReadOnly { get { return false; } }

        bool ICollection<T>.IsReadOnly { get { return false; } }

        /// <summary>
        /// The untyped copy goes straight to the inner deque, so the array receives
        /// PriorityNode&lt;T&gt; values, not bare T values.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// SyncRoot is this instance and IsSynchronized is false; no member in this class takes a
        /// lock.
        /// </summary>
        object ICollection.SyncRoot { get { return this; } }

        /// <summary>
        /// Both fields are skipped by default serialization. _items is written by hand in
        /// GetObjectData, and subscribers are not written at all, so a deserialized deque starts
        /// with no handlers.
        /// </summary>
        [NonSerialized]
        private SortedDeque<PriorityNode<T>> _items;
        [NonSerialized]
        private ChangeNotifyEventHandler CollectionChangedEvent;
        /// <summary>
        /// Re-raises the inner deque's change with this deque as sender and the same event
        /// arguments.
        /// </summary>
        void items_CollectionChanged(object sender, ChangeEventArgs e)
        {
            OnCollectionChanged(e);
        }
        protected void OnCollectionChanged(ChangeEventArgs e)
        {
            if (CollectionChangedEvent != null)
                CollectionChangedEvent(this, e);
        }
        public event ChangeNotifyEventHandler CollectionChanged
        {
            // Lock-free subscribe. A combined delegate is built from the last seen value and
            // installed only if the field still holds that value. If another thread changed it in
            // between, CompareExchange returns the newer delegate, and the loop retries with it so
            // no subscription is lost.
            add
            {
                var col = CollectionChangedEvent;
                while (true)
                {
                    var orig = col;
                    var @new = (ChangeNotifyEventHandler)Delegate.Combine(orig, value);
                    col = System.Threading.Interlocked.CompareExchange(ref CollectionChangedEvent, @new, orig);
                    if (object.ReferenceEquals(col, orig))
                        break;
                }
            }
            // Unsubscribing uses the same compare-and-retry loop with Delegate.Remove.
            remove
            {
                var col = CollectionChangedEvent;
                while (true)
                {
                    var orig = col;
                    var @new = (ChangeNotifyEventHandler)Delegate.Remove(orig, value);
                    col = System.Threading.Interlocked.CompareExchange(ref CollectionChangedEvent, @new, orig);
                    if (object.ReferenceEquals(col, orig))
                        break;
                }
            }
        }

        // -- Serialization

        private const string serCol = "collection";
        /// <summary>
        /// Only the inner deque is stored, under the key in serCol; derived classes can override
        /// this to add their own values.
        /// </summary>
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serCol, _items, typeof(SortedDeque<PriorityNode<T>>));
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }
        [NonSerialized]
        private SerializationInfo sInfo;
        /// <summary>
        /// Only keeps info, because an object read from a SerializationInfo may not be fully
        /// deserialized yet inside this constructor; _items stays null here.
        /// </summary>
        protected PriorityDeque(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            sInfo = info;
            // -- The rest of the deserialization is performed in OnDeserialization
        }
        /// <summary>
        /// Must run before the deque is used. It reads the inner deque back with the same key and
        /// type GetObjectData wrote, then resubscribes to its change events, since that
        /// subscription was not serialized.
        /// </summary>
        protected void OnDeserialization(object sender)
        {
            if (sInfo == null)
                ExceptionHelper.SerialNull();
            _items = (SortedDeque<PriorityNode<T>>)sInfo.GetValue(serCol, typeof(SortedDeque<PriorityNode<T>>));
            _items.CollectionChanged += items_CollectionChanged;
        }
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization(sender);
        }
	}
}
