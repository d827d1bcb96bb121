/*
 * A single-ended priority queue built by wrapping a PriorityDeque<T> and exposing only its first
 * end. Peek and Dequeue use the deque's first node, and every Enqueue goes to the deque's sorted
 * insert. Searches, copies and random picks are forwarded to the deque or to ExceptionHelper.
 * CollectionChanged from the deque is re-raised with this queue as sender. Changes is the deque's
 * value, which is the SortedDeque's counter, so the nested Enumerator and the deque's enumerator
 * check the same version number. A deserialized queue needs its deserialization callback before
 * any use.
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
    /// Implements the queue, collection, search, conversion and random-selection interfaces for
    /// both PriorityNode&lt;T&gt; and T; the node forms that would clash with public members are
    /// explicit.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(UseFullness_PriorityDebugView<>))]
    [DebuggerDisplay("Count = {Count}")]
    public class PriorityQueue<T> : IQueue<PriorityNode<T>>,
                                ICollection<PriorityNode<T>>,
                                IQueue<T>,
                                ICollection,
                                IChangeNotify,
                                IChangeCounter,
                                ISearchable<T>,
                                ICollection<T>,
                                IArrayConvertible<PriorityNode<T>>,
                                IArrayConvertible<T>,
                                IRandomSelect<T>,
                                IEnumerable<T>,
                                IRandomSelect<PriorityNode<T>>,
                                IEnumerable<PriorityNode<T>>,
                                ISerializable,
                                IDeserializationCallback
    {
        public PriorityQueue()
        {
            // -- Initialize the PriorityDeque
            _items = new PriorityDeque<T>();
            _items.CollectionChanged += items_CollectionChanged;
        }

        /// <summary>
        /// The capacity goes to the deque constructor; the subscription after each construction is
        /// what makes CollectionChanged on this queue fire.
        /// </summary>
        public PriorityQueue(int capacity)
        {
            _items = new PriorityDeque<T>(capacity);
            _items.CollectionChanged += items_CollectionChanged;
        }

        public PriorityQueue(IEnumerable<PriorityNode<T>> collection)
        {
            _items = new PriorityDeque<T>(collection);
            _items.CollectionChanged += items_CollectionChanged;
        }

        public int Changes { get { return _items.Changes; } }

        public int Count { get { return _items.Count; } }

        /// <summary>
        /// A negative priority throws from PriorityNode before anything is added.
        /// </summary>
        public void Enqueue(double priority, T item)
        {
            Enqueue(new PriorityNode<T>(priority, item));
        }

        public void Enqueue(PriorityNode<T> node)
        {
            _items.Enqueue(node);
        }

        /// <summary>
        /// Values added without a priority get 0.
        /// </summary>
        public void Enqueue(T item)
        {
            Enqueue(0, item);
        }

        /// <summary>
        /// Peek and Dequeue use the deque's first node, the same end as PriorityDeque.PeekFirst; on
        /// an empty queue the result comes from the SortedDeque underneath.
        /// </summary>
        public T Peek()
        {
            return PeekNode().Value;
        }

        public PriorityNode<T> PeekNode()
        {
            return _items.PeekFirstNode();
        }

        PriorityNode<T> IQueue<PriorityNode<T>>.Peek()
        {
            return PeekNode();
        }

        public T Dequeue()
        {
            return DequeueNode().Value;
        }

        public PriorityNode<T> DequeueNode()
        {
            return _items.DequeueFirstNode();
        }

        PriorityNode<T> IQueue<PriorityNode<T>>.Dequeue()
        {
            return DequeueNode();
        }

        /// <summary>
        /// Removes only when the value equals the head. For queue [a, b], Remove(a) dequeues a and
        /// returns true, while Remove(b) returns false and leaves b in place. Count is tested first
        /// so Peek is never called on an empty queue.
        /// </summary>
        public bool Remove(T item)
        {
            if (Count > 0 && EqualityComparer<T>.Default.Equals(item, Peek()))
            {
                Dequeue();
                return true;
            }
            else
                return false;
        }

        public bool RemoveNode(PriorityNode<T> node)
        {
            return ExceptionHelper.QueueRemove(this, node);
        }

        bool ICollection<PriorityNode<T>>.Remove(PriorityNode<T> item)
        {
            return RemoveNode(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Forwards to the deque's linear scan, which matches on Value only and ignores Priority.
        /// </summary>
        public bool Contains(T value)
        {
            return _items.Contains(value);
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
        /// Match wraps the predicate, or yields null for a null one, before the node search; the
        /// found node's Value is returned.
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

        /// <summary>
        /// Unlike Exists and Find, this passes the value predicate straight to the deque's
        /// Predicate&lt;T&gt; overload, which does the wrapping itself.
        /// </summary>
        public bool TrueForAll(Predicate<T> match)
        {
            return _items.TrueForAll(match);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<T>(this, array, arrayIndex);
        }

        /// <summary>
        /// Both CopyTo overloads go through ExceptionHelper.DoCopyToArray with this queue as
        /// source, not through the deque's own CopyTo.
        /// </summary>
        public void CopyTo(PriorityNode<T>[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<PriorityNode<T>>(this, array, arrayIndex);
        }
        
        public T[] ToArray()
        {
            return ExceptionHelper.ToArray<T>(this);
        }

        /// <summary>
        /// Hands this, a new queue pre-sized to Count and the converter to
        /// ExceptionHelper.ConvertAll; the null check throws before that target is built.
        /// </summary>
        public PriorityQueue<TOutput> ConvertAll<TOutput>(Converter<PriorityNode<T>, PriorityNode<TOutput>> converter)
        {
            if (converter == null) throw new ArgumentNullException("converter");
            return ExceptionHelper.ConvertAll<PriorityQueue<T>, PriorityQueue<TOutput>, PriorityNode<T>, PriorityNode<TOutput>>(this, new PriorityQueue<TOutput>(Count), converter);
        }

        public PriorityQueue<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        {
            return ConvertAll<TOutput>(PriorityNode<T>.Converter(converter)); // will throws argumentnullexception
        }

        public PriorityNode<T>[] ToNodeArray()
        {
            return ExceptionHelper.ToArray<PriorityNode<T>>(this);
        }

        PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray()
        {
            return ToNodeArray();
        }

        /// <summary>
        /// Returns the struct Enumerator so foreach over PriorityQueue&lt;T&gt; avoids boxing; the
        /// interface versions box it.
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

        /// <summary>
        /// Random picks go to the deque's RandomElement for values and RandomNode for nodes, with
        /// the same generator.
        /// </summary>
        public T RandomElement(RandomGen generator)
        {
            return _items.RandomElement(generator);
        }

        public T RandomElement(Random generator)
        {
            return _items.RandomElement(generator);
        }

        public T RandomElement(RandomNumberGenerator generator)
        {
            return _items.RandomElement(generator);
        }

        public PriorityNode<T> RandomNode(RandomGen generator)
        {
            return _items.RandomNode(generator);
        }

        PriorityNode<T> IRandomSelect<PriorityNode<T>>.RandomElement(RandomGen generator)
        {
            return RandomNode(generator);
        }

        public PriorityNode<T> RandomNode(Random generator)
        {
            return _items.RandomNode(generator);
        }

        PriorityNode<T> IRandomSelect<PriorityNode<T>>.RandomElement(Random generator)
        {
            return RandomNode(generator);
        }

        public PriorityNode<T> RandomNode(RandomNumberGenerator generator)
        {
            return _items.RandomNode(generator);
        }

        PriorityNode<T> IRandomSelect<PriorityNode<T>>.RandomElement(RandomNumberGenerator generator)
        {
            return RandomNode(generator);
        }

        public ReadOnlyQueue<T> AsReadOnly()
        {
            return new ReadOnlyQueue<T>(this);
        }

        void ICollection<PriorityNode<T>>.Add(PriorityNode<T> item)
        {
            Enqueue(item);
        }

        void ICollection<T>.Add(T item)
        {
            Enqueue(item);
        }

        bool ICollection<PriorityNode<T>>.IsReadOnly { get { return false; } }

        bool ICollection<T>.IsReadOnly { get { return false; } }

        /// <summary>
        /// The untyped copy goes to the deque's ICollection.CopyTo, so the array receives
        /// PriorityNode&lt;T&gt; values.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// SyncRoot is this queue and IsSynchronized is false; nothing in this class locks on it.
        /// </summary>
        object ICollection.SyncRoot { get { return this; } }

        /// <summary>
        /// _items is written by hand in GetObjectData, and subscribers are not serialized, so a
        /// deserialized queue starts with no CollectionChanged handlers.
        /// </summary>
        [NonSerialized]
        private PriorityDeque<T> _items;
        [NonSerialized]
        private ChangeNotifyEventHandler CollectionChangedEvent;
        /// <summary>
        /// Re-raises the deque's change with this queue as sender and the same arguments.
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
            // Compare-and-swap loop. If another thread replaced the delegate between the read and
            // CompareExchange, the returned delegate differs from orig, and the combine is redone
            // on it so no concurrent subscription is lost.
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
            // Unsubscribing uses the same retry loop with Delegate.Remove.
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
        /// Stores only the wrapped deque, under the key in serCol and typed as
        /// PriorityDeque&lt;T&gt;; that deque's own GetObjectData then writes its SortedDeque.
        /// </summary>
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serCol, _items, typeof(PriorityDeque<T>));
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }
        [NonSerialized]
        private SerializationInfo sInfo;
        /// <summary>
        /// Only keeps info, since the deque read from it may not be fully deserialized inside this
        /// constructor; _items stays null until OnDeserialization.
        /// </summary>
        protected PriorityQueue(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            sInfo = info;
        }
        /// <summary>
        /// Reads the deque back with the same key and type used when writing, then resubscribes to
        /// its changes; any other member called before this runs meets a null _items.
        /// </summary>
        protected void OnDeserialization(object sender)
        {
            if (sInfo == null) ExceptionHelper.SerialNull();
            _items = (PriorityDeque<T>)sInfo.GetValue(serCol, typeof(PriorityDeque<T>));
            _items.CollectionChanged += items_CollectionChanged;
        }
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization(sender);
        }

        /// <summary>
        /// Checks its own snapshot of Changes on every MoveNext and Current before delegating to
        /// the deque's enumerator, which repeats the check against the same counter.
        /// </summary>
        public struct Enumerator : IEnumerator<PriorityNode<T>>, IEnumerator<T>, IDisposableCheck
        {
            private readonly int changes;
            private PriorityQueue<T> queue;
            private PriorityDeque<T>.Enumerator _enum;

            internal Enumerator(PriorityQueue<T> q)
            {
                queue = q;
                changes = queue.Changes;
                _enum = queue._items.GetEnumerator();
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
                // Disposal is tested before queue.Changes is read, since Dispose sets queue to
                // null.
                ExceptionHelper.CheckDisposed(this);
                if (changes != queue.Changes)
                    throw ExceptionHelper.EnumColModified();
            }

            #region IDisposableCheck Members

            public bool IsDisposed
            {
                get { return _enum.IsDisposed; }
            }

            /// <summary>
            /// IsDisposed is the inner enumerator's state, so a second Dispose returns at once.
            /// </summary>
            public void Dispose()
            {
                if (IsDisposed)
                    return;
                _enum.Dispose();
                queue = null;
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
    }
}
