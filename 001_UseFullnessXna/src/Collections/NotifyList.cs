/*
 * Wraps a List<T> so that each change to its contents is counted and reported. Read and search
 * members pass straight through to the inner list. Mutating members first change the inner list,
 * then call CallChange, which bumps Changes and raises CollectionChanged with the new count. The
 * nested Enumerator records Changes when it is created and throws once the count moves.
 * Serialization writes the count, the change total and an element array; rebuilding the list waits
 * for the deserialization callback.
 */
#pragma warning disable 1591

namespace UseFullness {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Xml.Serialization;

    [Serializable]
    [DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    [DebuggerDisplay("Count = {Count}")]
    public class NotifyList<T> : IList<T>, IRandomSelect<T>, ISearchable<T>, ICollection<T>, IArrayConvertible<T>, IEnumerable<T>, System.Collections.ICollection, IChangeNotify, IChangeCounter, System.Collections.IEnumerable, ISerializable, IDeserializationCallback {
        /// <summary>
        /// Key names shared by GetObjectData and OnDeserialization; both sides must use the same
        /// strings or stored data can no longer be read back.
        /// </summary>
        private const string serList = "list";
        private const string serChanges = "changes";
        private const string serCount = "count";

        private List<T> _items;
        private ChangeNotifyEventHandler _changed;
        /// <summary>
        /// Holds the SerializationInfo only between the serialization constructor and
        /// OnDeserialization, which reads it and sets it back to null.
        /// </summary>
        private SerializationInfo sInfo;
        /// <summary>
        /// Running total of reported changes; enumerators compare their snapshot of it to detect
        /// modification.
        /// </summary>
        private int _changes;


        public NotifyList() { _items = new List<T>(); }
        public NotifyList(int capacity) { _items = new List<T>(capacity); }
        public NotifyList(IEnumerable<T> collection) { _items = new List<T>(collection); }

        /// <summary>
        /// Adopts the given list as the backing store without copying it. Callers pass freshly
        /// built lists (FindAll, GetRange, ConvertAll), so the result starts with Changes at 0, has
        /// no handlers and is independent of this instance.
        /// </summary>
        private static NotifyList<T> MakeList(List<T> items) { 
            return new NotifyList<T>() { _items = items };
        }



        #region IList<T> Members
        #region Properties
        /// <summary>
        /// The setter reports a change even when the same value is stored again; a bad index throws
        /// from List&lt;T&gt; before CallChange runs.
        /// </summary>
        public T this[int index] { get { return _items[index]; } set { _items[index] = value; CallChange(); } }
        public int Changes { get { return _changes; } private set { _changes = value; } }
        #endregion

        #region Passthrough members
        #region Properties
        /// <summary>
        /// Capacity is passed through and does not call CallChange; List&lt;T&gt; throws if it is
        /// set below Count.
        /// </summary>
        public int Capacity { get { return _items.Capacity; } set { _items.Capacity = value; } }
        public int Count { get { return _items.Count; } }
        #endregion

        #region Methods
        public int IndexOf(T item) {
            return _items.IndexOf(item);
        }
        public int IndexOf(T item, int startIndex) {
            return _items.IndexOf(item, startIndex);
        }
        public int IndexOf(T item, int startIndex, int count) {
            return _items.IndexOf(item, startIndex, count);
        }
        public int LastIndexOf(T item) {
            return _items.LastIndexOf(item);
        }
        public int LastIndexOf(T item, int index) {
            return _items.LastIndexOf(item, index);
        }
        public int LastIndexOf(T value, int index, int count) {
            return _items.LastIndexOf(value, index, count);
        }

        public int FindIndex(Predicate<T> match) {
            return _items.FindIndex(match);
        }
        public int FindIndex(int startIndex, Predicate<T> match) {
            return _items.FindIndex(startIndex, match);
        }
        public int FindIndex(int startIndex, int count, Predicate<T> match) {
            return _items.FindIndex(startIndex, count, match);
        }
        public int FindLastIndex(Predicate<T> match) {
            return _items.FindLastIndex(match);
        }
        public int FindLastIndex(int startIndex, Predicate<T> match) {
            return _items.FindLastIndex(startIndex, match);
        }
        public int FindLastIndex(int startIndex, int count, Predicate<T> match) {
            return _items.FindLastIndex(startIndex, count, match);
        }

        /// <summary>
        /// The returned list is separate, so adding to or removing from it raises no event on this
        /// one.
        /// </summary>
        public NotifyList<T> FindAll(Predicate<T> match) {
            List<T> list = _items.FindAll(match);
            return MakeList(list);
        }

        public T Find(Predicate<T> match) {
            return _items.Find(match);
        }
        public T FindLast(Predicate<T> match) {
            return _items.FindLast(match);
        }
        public bool Contains(T item) {
            return _items.Contains(item);
        }
        public bool Exists(Predicate<T> match) {
            return _items.Exists(match);
        }
        public bool TrueForAll(Predicate<T> match) {
            return _items.TrueForAll(match);
        }

        /// <summary>
        /// Notifies unconditionally, even when the list is empty or has one element.
        /// </summary>
        public void Reverse() {
            _items.Reverse();
            CallChange();
        }

        public void Reverse(int startIndex, int count) {
            _items.Reverse(startIndex, count);
            CallChange();
        }

        public void Sort() {
            // Routes through the IComparer overload so the default sort shares the same single
            // notification.
            Sort(DefaultComparer<T>.Default);
        }

        public void Sort(Comparison<T> comparison) {
            _items.Sort(comparison);
            CallChange();
        }

        public void Sort(IComparer<T> comparer) {
            _items.Sort(comparer);
            CallChange();
        }

        public void Sort(int startIndex, int count, IComparer<T> comparer) {
            _items.Sort(startIndex, count, comparer);
            CallChange();
        }

        #endregion
        #endregion

        #region Modifying Methods

        public void Add(T item) {
            // The inner operation runs before CallChange, so if it throws (bad index, null
            // collection), Changes stays the same and no event fires.
            _items.Add(item);
            CallChange();
        }



        /// <summary>
        /// A whole range produces one notification, even when the collection is empty.
        /// </summary>
        public void AddRange(IEnumerable<T> collection) {
            _items.AddRange(collection);
            CallChange();
        }

        public void Insert(int index, T item) {
            _items.Insert(index, item);
            CallChange();
        }
        public void InsertRange(int index, IEnumerable<T> collection) {
            _items.InsertRange(index, collection);
            CallChange();
        }

        public void RemoveAt(int index) {
            _items.RemoveAt(index);
            CallChange();
        }

        public void RemoveRange(int index, int count) {
            _items.RemoveRange(index, count);
            CallChange();
        }

        public bool Remove(T item) {
            // Only a successful removal counts as a change; a missing item leaves Changes
            // untouched.
            if(!_items.Remove(item))
				return false;
            CallChange();
			return true;
        }

        public int RemoveAll(Predicate<T> match) {
            int removed = _items.RemoveAll(match);
            // One notification per call, not per element: removing 3 matches raises Changes by 1;
            // removing none raises nothing.
            if(removed>0)
                CallChange();
            return removed;
        }

		public void Clear() {
				
            // An empty list is left alone so that clearing it does not count as a change.
            if(Count!=0) {
                _items.Clear();
                CallChange();
            }
        }

        #region CopyTo
        public void CopyTo(T[] array) {
            _items.CopyTo(array);
        }

        public void CopyTo(T[] array, int arrayIndex) {
            _items.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int index, T[] array, int arrayIndex, int count) {
            _items.CopyTo(index, array, arrayIndex, count);
        }
        #endregion

        #endregion

        public NotifyList<T> GetRange(int index, int count) {
            return MakeList(_items.GetRange(index, count));
        }

        public T[] ToArray() {
            return _items.ToArray();
        }
       
        public ReadOnlyList<T> AsReadOnly() {
            return new ReadOnlyList<T>(this);
        }

        #region Enumerator
        /// <summary>
        /// Returns the struct so foreach over a NotifyList&lt;T&gt; avoids boxing; the interface
        /// versions below box it.
        /// </summary>
        public Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion

        #region Action methods
        /// <summary>
        /// The callback gets each element by value, so this overload cannot replace elements and
        /// reports no change.
        /// </summary>
        public void ForEach(Action<T> action) {
            _items.ForEach(action);
        }

        /// <summary>
        /// Each element is copied to a local, passed by ref and written back, so the action can
        /// replace an element or mutate a value-type element in place. One notification follows the
        /// loop, even for an empty list.
        /// </summary>
        public void ForEach(RefAction<T> action) {
            if(action==null)
                throw new ArgumentNullException("action");

            for(int i = 0; i<Count; i++) {
                T item = _items[i];
                action(ref item);
                _items[i] = item;
            }

            CallChange();
        }
        #endregion

        public NotifyList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter) {
            // MakeList is reachable across generic instantiations because private access applies
            // to the whole class definition.
            return NotifyList<TOutput>.MakeList(_items.ConvertAll(converter)); 
        }

        public void TrimExcess() {
            _items.TrimExcess();
        }

        #endregion

        #region IRandomSelect methods
        public T RandomElement(RandomGen generator) {
            return RandomGen.RandomGrab(_items, generator);
        }
        public T RandomElement(System.Random generator) {
            return RandomGen.RandomGrab(_items, generator);
        }
        public T RandomElement(RandomNumberGenerator generator) {
            return RandomGen.RandomGrab(_items, generator);
        }
		#endregion

        #region CallChange Members
        /// <summary>
        /// The counter goes up before the event fires, so the args carry the new total: the third
        /// change raises an event holding 3.
        /// </summary>
        protected void CallChange() {
            Changes++;
            OnCollectionChanged(new ChangeEventArgs(Changes));
        }

        protected void OnCollectionChanged(ChangeEventArgs e) {
            if(_changed!=null)
                _changed(this, e);
        }
        #endregion

        #region IChangeNotify members
        /// <summary>
        /// Lock-free add and remove: build a new combined delegate from the value just read, and
        /// install it with CompareExchange only if the field still holds that value. Otherwise
        /// retry with the value CompareExchange returned, so no concurrent subscription is lost.
        /// </summary>
        public event ChangeNotifyEventHandler CollectionChanged {
            add {
                ChangeNotifyEventHandler h;
                ChangeNotifyEventHandler nh = _changed;
                do {
                    h = nh;
                    ChangeNotifyEventHandler h2 = (ChangeNotifyEventHandler)Delegate.Combine(h, value);
                    nh = Interlocked.CompareExchange(ref _changed, h2, h);
                } while(nh!=h);
            }
            remove {
                ChangeNotifyEventHandler h;
                ChangeNotifyEventHandler nh = _changed;
                do {
                    h = nh;
                    ChangeNotifyEventHandler h2 = (ChangeNotifyEventHandler)Delegate.Remove(h, value);
                    nh = Interlocked.CompareExchange(ref _changed, h2, h);
                } while(nh!=h);
            }
        }
        #endregion


        #region ICollection Members
        bool System.Collections.Generic.ICollection<T>.IsReadOnly { get { return false; } }
        void System.Collections.ICollection.CopyTo(Array array, int index) {
            ExceptionHelper.CopyCast(array, this, index);
        }
        bool System.Collections.ICollection.IsSynchronized { get { return false; } }
        /// <summary>
        /// The list itself serves as the lock object; IsSynchronized is false because no member
        /// takes that lock.
        /// </summary>
        Object System.Collections.ICollection.SyncRoot { get { return this; } }
        #endregion

        #region ISerializable methods
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
            if(info==null)
                throw new ArgumentNullException("info");
            info.AddValue(serChanges, Changes);
            // Count is stored next to the array so that OnDeserialization can check the array
            // length against it.
            info.AddValue(serCount, Count);
            T[] items = _items.ToArray();
            info.AddValue(serList, items, typeof(T[]));
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            GetObjectData(info, context);
        }
        #endregion
        #region Ctor with SerializationInfo
        /// <summary>
        /// Only keeps the info: _items stays null until OnDeserialization runs, after the formatter
        /// has finished the whole object graph, so the elements are complete when copied.
        /// </summary>
        protected NotifyList(SerializationInfo info, StreamingContext context) {
            if(info==null)
                throw new ArgumentNullException("info");
            sInfo = info;
        }
        #endregion
        #region IDeserializationCallback members
        /// <summary>
        /// Restores Changes, checks that the array exists and matches the stored count, then builds
        /// a new backing list. Clearing sInfo means a second call takes the SerialNull path.
        /// </summary>
        protected void OnDeserialization(object sender) {
            if(sInfo==null)
                ExceptionHelper.SerialNull();

            Changes = sInfo.GetInt32(serChanges);
            int count = sInfo.GetInt32(serCount);

            T[] items = (T[])sInfo.GetValue(serList, typeof(T[]));

            if(items==null)
                ExceptionHelper.SerialMissingVals();
            if(items.Length!=count)
                ExceptionHelper.SerialCountMismatch();

            _items=new List<T>(items);
            sInfo=null;
        }
        void IDeserializationCallback.OnDeserialization(object sender) { OnDeserialization(sender); }
        #endregion



        #region Enumerator
        /// <summary>
        /// Pairs the inner List&lt;T&gt; enumerator with the Changes value taken when enumeration
        /// began.
        /// </summary>
        public struct Enumerator : IEnumerator<T>, System.Collections.IEnumerator, IDisposableCheck {
            #region Members
            private int _changes;
            private bool _disposed;
            private List<T>.Enumerator _enum;
            private NotifyList<T> _list;
            #endregion

            #region Ctor
            internal Enumerator(NotifyList<T> list) {
                _list = list;
                _disposed = false;
                _changes = list.Changes;
                _enum = list._items.GetEnumerator();
            }
            #endregion

            #region Methods
            #region IDisposableCheck members
            public bool IsDisposed { get { return _disposed; } }
            /// <summary>
            /// Repeated calls do nothing; after the first, the list reference is dropped, and later
            /// use is caught by CheckDisposed.
            /// </summary>
            public void Dispose() {
                if(_disposed)
                    return;
                _disposed = true;
                _enum.Dispose();
                _list = null;
            }
            #endregion
            #region CheckChanged
            /// <summary>
            /// Any CallChange since construction, through any mutating member of this list, makes
            /// the snapshot stale and the enumerator throw.
            /// </summary>
            private void checkChanged() {
                ExceptionHelper.CheckDisposed(this);
                if(_changes!=_list.Changes)
                    throw ExceptionHelper.EnumColModified();
            }
            #endregion
            #region IEnumerator members
            /// <summary>
            /// Current checks as well as MoveNext, so reading Current after a change also throws.
            /// </summary>
            public T Current { get { checkChanged(); return _enum.Current; } }
            object System.Collections.IEnumerator.Current { get { return this.Current; } }
            public bool MoveNext() {
                checkChanged();
                return _enum.MoveNext();
            }
            void System.Collections.IEnumerator.Reset() {
                ExceptionHelper.EnumReset();
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
