using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ComponentModel;

namespace UseFullness
{
    /// <summary>
    /// A collection of objects of the same type. 
    /// When an element is added, it is placed on the back of the collection, when an element is elimnated, it is typically eliminated from the front of the Collection.
    /// It has a set amount of positions in the collection, and can hold up to max positions of elements. 
    /// With a circle buffer, if an element is added after the max are already in the collection, it will go back to the beginning of the collection, and replace the element in the first position.
    /// </summary>
    [Serializable, DebuggerDisplay("Count = {Count}"), DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    public class CircleBuffer<T> : ICollection<T>, ICollection, IRandomSelect<T>, IChangeNotify, IChangeCounter, IArrayConvertible<T>, ISerializable, IDeserializationCallback
    {
        #region Proper
        /// <summary>
        /// Its length is the capacity. Slots outside the live range hold default(T) once their
        /// element has been removed.
        /// </summary>
        private T[] _items;
        private int _count;
        private int _changes;
        /// <summary>
        /// _start indexes the oldest element and _endPlusOne the slot the next Add writes. When the
        /// buffer is full the two are equal, so only Count tells a full buffer from an empty one.
        /// </summary>
        private int _start = 0;
        private int _endPlusOne = 0;
        /// <summary>
        /// Creates a new instance of <see cref="CircleBuffer"/> with the specified capacity.
        /// </summary>
        /// <param name="capacity">The number of element the collection will be able to contain at a single time.</param>
        public CircleBuffer(int capacity)
        {
            if (capacity < 0) throw new ArgumentOutOfRangeException("capacity");
            _items = new T[capacity];
        }

        /// <summary>
        /// Creates a new instance of <see cref="CircleBuffer"/> with the specified collection of elements. 
        /// The capacity of the collection is the number of the specified elements.
        /// </summary>
        /// <param name="items">A collection with the specified initial elements.</param>
        public CircleBuffer(IEnumerable<T> items)
        {
            // The capacity equals the item count, so the buffer starts full with _start and
            // _endPlusOne both 0, which is what the full-state rule expects.
            _items = ExceptionHelper.ToArrayCheckNull(items, serItems);
            Count = _items.Length;
        }


        /// <summary>
        /// Gets the count of the set or number of elements in the collection.
        /// </summary>
        public int Count
        {
            get { return _count; }
            private set { _count = value; }
        }
        /// <summary>
        /// The maximum number of objects this collection will hold.
        /// </summary>
        public int Capacity
        {
            get { return _items.Length; }
        }

        /// <summary>
        /// The number of times elements have been added to or removed from the collection. 
        /// Can help determine if an enumeration process has changed over time, since normal enumerators will not do this.
        /// </summary>
        public int Changes
        {
            get { return _changes; }
            private set { _changes = value; }
        }

        /// <summary>
        /// Constrains the position pos to the range of the collection. 
        /// For example constrains 250 to 50 if capacity is 200, -1 to 199 and so on. Both counting up and down are not fatal.
        /// </summary>
        private int constrain(int pos)
        {
            // The exact-Capacity case is handled first because the loop below only subtracts while
            // pos is greater than Capacity.
            if (pos == Capacity) pos = 0;
            while (pos > Capacity) pos -= Capacity;
            while (pos < 0) pos += Capacity;
            return pos;
        }

        /// <summary>
        /// Adds +1 to the postion, and then constrains it. Just for ease of use.
        /// </summary>
        private void advance(ref int pos)
        {
            pos += 1;
            pos = constrain(pos);
        }

        /// <summary>
        /// Copies elements from the front or the back of the collection into the array, wrapping around the end of the buffer.
        /// </summary>
        /// <param name="remove">Indicates if the returned elements are to be removed from the collection when the method retuns.</param>
        private void getItems(bool toEnd, T[] array, int amount, bool remove)
        {
            // Reading from the back starts amount slots before _endPlusOne, so items still come
            // out oldest first. Example: capacity 5, _endPlusOne 1, amount 3 gives constrain(-2) =
            // 3, and slots 3, 4 and 0 are read.
            int pos = toEnd ? constrain(_endPlusOne - amount) : _start;
            for (int i = 0; i < amount; i++)
            {
                array[i] = _items[pos];
                // Clearing the slot drops the buffer's reference to the removed element.
                if (remove) { _items[pos] = default(T); Count -= 1; }
                advance(ref pos);
            }
            // Callers remove only with toEnd false, so removal always consumes from the front and
            // _start moves to the slot after the last one read. Only one change is counted per
            // call.
            if (remove) { _start = pos; CallChange(); }
        }

        private T[] getArray(bool toEnd, int amount, bool remove)
        {
            // Validation runs before the allocation, so a bad amount never yields a partial array.
            checkCount(amount);
            T[] values = new T[amount];
            getItems(toEnd, values, amount, remove);
            return values;
        }

        private void checkCount(int amount)
        {
            // Emptiness is checked first so that an empty buffer reports that condition rather
            // than a bad count. Otherwise amount must lie in 1..Count.
            if (Count == 0) throw ExceptionHelper.CollectEmpty();
            if (amount > Count || amount <= 0) throw new ArgumentOutOfRangeException(serCount);
        }
        #endregion
        #region Add
        /// <summary>
        /// Adds the specified objects to the collection.
        /// </summary>
        public void Add(IEnumerable<T> items)
        {
            if (items == null) throw new ArgumentNullException(serItems);
            foreach (var item in items)
            {
                // The item is written first and the index advanced after, so the slot just filled
                // holds the newest element.
                _items[_endPlusOne] = item;
                advance(ref _endPlusOne);
                // When the buffer is full, the write replaced the oldest element, so _start
                // follows _endPlusOne and Count stays at Capacity. Example: capacity 3, full,
                // start 0: the new item lands in slot 0 and both indices become 1.
                if (Count == Capacity) _start = _endPlusOne;
                else Count += 1;
            }
            // This is raised once per call however many items were added, including none.
            CallChange();
        }

        public void Add(params T[] items)
        {
            Add((IEnumerable<T>)items);
        }

        void ICollection<T>.Add(T item)
        {
            // A single item goes through the bulk path, so it also counts as exactly one change.
            Add(new T[] { item });
        }
        #endregion

        #region Remove and Peek
        /// <summary>
        /// Gets a elements from the front of the collection, without removing them.
        /// </summary>
        /// <param name="count">The number of elements to return.</param>
        /// <returns>A new object of type T, that is the item in the collection.</returns>
        public T[] Peek(int count)
        {
            return getArray(false, count, false);
        }
        /// <summary>
        /// Gets a element from the front of the collection, without removing it.
        /// </summary>
        /// <returns>A new object of type T, that is the item in the collection.</returns>
        public T Peek()
        {
            // Throws through checkCount when the buffer is empty.
            return Peek(1)[0];
        }
        /// <summary>
        /// Gets a elements from the back of the collection, without removing them.
        /// </summary>
        /// <param name="count">The number of elements to return.</param>
        /// <returns>A new object of type T, that is the item in the collection.</returns>
        public T[] PeekLast(int count)
        {
            return getArray(true, count, false);
        }
        /// <summary>
        /// Gets a element from the back of the collection, without removing it.
        /// </summary>
        /// <returns>A new object of type T, that is the item in the collection.</returns>
        public T PeekLast()
        {
            return PeekLast(1)[0];
        }
        /// <summary>
        /// Gets a elements from the front of the collection, removing them.
        /// </summary>
        /// <param name="count">The number of elements to return.</param>
        /// <returns>A new object of type T, that is the item in the collection.</returns>
        public T[] Dequeue(int count)
        {
            return getArray(false, count, true);
        }
        /// <summary>
        /// Gets a element from the front of the collection, removing it.
        /// </summary>
        /// <returns>A new object of type T, that is the item in the collection.</returns>
        public T Dequeue()
        {
            return Dequeue(1)[0];
        }
        #endregion
        #region Other Stuff
        public void CopyTo(T[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
        }
        public void Clear()
        {
            Array.Clear(_items, 0, _items.Length);
            // The indices go back to 0, the same state a new buffer has.
            _start = _endPlusOne = 0;
            Count = 0;
            CallChange();
        }
        public bool Contains(T item)
        {
            // Enumerates oldest to newest with the default comparer and stops at the first match.
            foreach (T obj in this)
            {
                if (EqualityComparer<T>.Default.Equals(item, obj)) return true;
            }
            return false;
        }

        public T[] ToArray()
        {
            // Peek(0) would be rejected by checkCount, so an empty buffer needs its own branch.
            if (Count == 0) return new T[0];
            return Peek(Count);
        }
        #endregion

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #region Random
        public T RandomElement(RandomGen generator)
        {
            return RandomElement(generator, () => generator.GetInt(this.Count - 1));
        }

        public T RandomElement(Random generator)
        {
            // Random.Next takes an exclusive upper bound, so it receives Count, while the other
            // two samplers receive Count - 1.
            return RandomElement(generator, () => generator.Next(this.Count));
        }

        public T RandomElement(RandomNumberGenerator generator)
        {
            return RandomElement(generator, () => RandomCrypt.GetInt(generator, this.Count - 1));
        }

        private T RandomElement(object generator, Func<int> sampler)
        {
            // The sampler runs only after both checks, so it is never called on an empty buffer or
            // with a null generator.
            if (Count == 0) throw ExceptionHelper.CollectEmpty();
            if (generator == null) throw new ArgumentNullException("generator");
            int point = sampler();
            // The sample is an offset from the oldest element, wrapped onto the physical array.
            return _items[constrain(point + _start)];
        }
        #endregion
        /// <summary>
        /// Returns a read-only collection centered around this collection.
        /// </summary>
        public ReadOnly AsReadOnly()
        {
            // The wrapper holds this buffer, not a copy, so it sees later changes.
            return new ReadOnly(this);
        }


        /// <summary>
        /// Adds more memory or removes memory from the collection. If memory is added, the existing element positions remain intact. If memory is removed, the collection might have to copy overflow memory to another position.
        /// </summary>
        /// <param name="collection">The collection to change. If null, a new one is created and returned.</param>
        /// <param name="NewCapacity">The new capacity and number of positions in the collection.</param>
        public static void Resize(ref CircleBuffer<T> collection, int NewCapacity)
        {
            // Shrinking below Count is refused so that no element is dropped.
            if (collection != null && NewCapacity < collection.Count) throw new ArgumentOutOfRangeException("NewCapacity");
            if (collection == null) { collection = new CircleBuffer<T>(NewCapacity); }
            else
            {
                T[] newItems = new T[NewCapacity];
                // The elements are laid out from index 0 of the new array, which is why _start is
                // reset to 0.
                collection.CopyTo(newItems, 0);
                collection._items = newItems;
                collection._start = 0;
                // The value is wrapped so that a full buffer gets 0, which matches the full-state
                // rule. Example: Count 4 with capacity 4 gives 0, and with capacity 6 gives 4.
                collection._endPlusOne = collection.constrain(collection.Count);
            }
        }

        #region Events
        protected void CallChange()
        {
            // The counter is bumped before the event fires, so handlers see the new value and
            // every enumerator created earlier becomes stale.
            Changes += 1;
            OnCollectionChanged(new ChangeEventArgs(Changes));
        }
        protected void OnCollectionChanged(ChangeEventArgs e)
        {
            if (CollectionChanged != null) CollectionChanged(this, e);
        }
        public event ChangeNotifyEventHandler CollectionChanged;
        #endregion
        #region Non-Generic Implementations
        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<T>.Remove(T item)
        {
            // Removing an arbitrary element is not supported. Elements leave only through Dequeue
            // or Clear.
            throw ExceptionHelper.CollectFixedSize();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ExceptionHelper.CopyCast(array, this, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }
        #endregion

        #region Serialization
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // These keys must match the ones read back in OnDeserialization.
            info.AddValue(serChang, Changes);
            info.AddValue(serStart, _start);
            info.AddValue(serEnd, _endPlusOne);
            info.AddValue(serItems, _items, typeof(T[]));
            info.AddValue(serCount, Count);
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }
        // serialization
        private const string serItems = "items";
        private const string serStart = "start";
        private const string serEnd = "end";
        private const string serCount = "count";
        private const string serChang = "changes";
        private SerializationInfo sInfo;
        protected CircleBuffer(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // Only the info is kept here. The fields are restored in OnDeserialization, once the
            // formatter has finished the whole object graph.
            sInfo = info;
        }
        protected void OnDeserialization(object sender)
        {
            if (sInfo == null) ExceptionHelper.SerialNull();
            Changes = sInfo.GetInt32(serChang);
            _start = sInfo.GetInt32(serStart);
            _endPlusOne = sInfo.GetInt32(serEnd);
            Count = sInfo.GetInt32(serCount);
            var t = (T[])sInfo.GetValue(serItems, typeof(T[]));
            if (t == null) ExceptionHelper.SerialMissingVals();
            _items = t;
            // Released so that the SerializationInfo is not kept alive by the buffer.
            sInfo = null;
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization(sender);
        }
        #endregion
        /// <summary>
        /// Provides a type-safe and read-only iteration over the CircleBuffer. 
        /// It is normal struct now.
        /// </summary>
        public struct Enumerator : IEnumerator<T>, IDisposableCheck
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private bool _disposed;
            private readonly int changes;
            private int curPos;
            private T _current;
            private CircleBuffer<T> _col;

            internal Enumerator(CircleBuffer<T> col)
            {
                _col = col;
                _disposed = false;
                // This snapshot of the change counter means any later Add, Dequeue or Clear makes
                // MoveNext throw.
                changes = col.Changes;
                // -1 means before the first element, so the first MoveNext reads offset 0.
                curPos = -1;
                _current = default(T);
            }

            private void checkChange()
            {
                // The disposed check comes first because Dispose nulls _col, and the comparison
                // would otherwise dereference it.
                ExceptionHelper.CheckDisposed(this);
                if (!(changes == _col.Changes)) throw ExceptionHelper.EnumColModified();
            }
            public T Current
            {
                get
                {
                    return _current;
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }
            public bool IsDisposed
            {
                get { return _disposed; }
            }
            public void Dispose()
            {
                if (IsDisposed) return;
                _disposed = true;
                // Drops the reference to the buffer once enumeration is over.
                _col = null;
                curPos = -1;
                _current = default(T);
            }

            public bool MoveNext()
            {
                checkChange();
                // Enumeration stops after offset Count - 1 and resets Current to default.
                if (curPos == _col.Count - 1)
                {
                    _current = default(T); return false;
                }
                curPos++;
                // Turns the logical offset into the physical slot, wrapping past the array end.
                _current = _col._items[_col.constrain(curPos + _col._start)];
                return true;
            }

            void IEnumerator.Reset()
            {
                ExceptionHelper.EnumReset();
            }
        }

        /// <summary>
        /// A read-only version of the Circle buffer. The content of this collection cannot change.
        /// </summary>
        public class ReadOnly : ICollection<T>, ICollection, IRandomSelect<T>, IChangeCounter, IArrayConvertible<T>
        {
            private CircleBuffer<T> _arrList;
            public ReadOnly(CircleBuffer<T> buffer)
            {
                if (buffer == null) throw new ArgumentNullException("buffer");
                // The buffer is wrapped, not copied. Every member reads the live buffer.
                _arrList = buffer;
            }
            public int Count
            {
                get { return _arrList.Count; }
            }
            /// <summary>
            /// The number of times elements have been added to or removed from the collecton. Can help determine if an enumeration process has changed over time, since normal enumerators will not do this.
            /// </summary>
            public int Changes
            {
                get { return _arrList.Changes; }
            }
            /// <summary>
            /// Gets a elements from the front of the collection, without removing them.
            /// </summary>
            /// <param name="count">The number of elements to return.</param>
            /// <returns>A new object of type T, that is the item in the collection.</returns>
            public T[] Peek(int count)
            {
                return _arrList.Peek(count);
            }
            /// <summary>
            /// Gets a element from the front of the collection, without removing it.
            /// </summary>
            /// <returns>A new object of type T, that is the item in the collection.</returns>
            public T Peek()
            {
                return _arrList.Peek();
            }
            /// <summary>
            /// Gets a elements from the back of the collection, without removing them.
            /// </summary>
            /// <param name="count">The number of elements to return.</param>
            /// <returns>A new object of type T, that is the item in the collection.</returns>
            public T[] PeekLast(int count)
            {
                return _arrList.PeekLast(count);
            }
            /// <summary>
            /// Gets a element from the back of the collection, without removing it.
            /// </summary>
            /// <returns>A new object of type T, that is the item in the collection.</returns>
            public T PeekLast()
            {
                return _arrList.PeekLast();
            }
            public bool Contains(T item)
            {
                return _arrList.Contains(item);
            }
            public void CopyTo(T[] array, int arrayIndex)
            {
                _arrList.CopyTo(array, arrayIndex);
            }

            public Enumerator GetEnumerator()
            {
                return _arrList.GetEnumerator();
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
                return _arrList.ToArray();
            }
            public T RandomElement(RandomGen generator)
            {
                return _arrList.RandomElement(generator);
            }

            public T RandomElement(Random generator)
            {
                return _arrList.RandomElement(generator);
            }

            public T RandomElement(RandomNumberGenerator generator)
            {
                return _arrList.RandomElement(generator);
            }
            #region Non-Generic Implementations
            void ICollection<T>.Add(T item)
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            void ICollection<T>.Clear()
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            bool ICollection<T>.Remove(T item)
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            void ICollection.CopyTo(Array array, int index)
            {
                ((ICollection)_arrList).CopyTo(array, index);
            }

            bool ICollection<T>.IsReadOnly
            {
                get { return true; }
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return this; }
            }
            #endregion
        }
    }
}
