/*
 * Wraps an existing collection, list, sequence, queue or deque so that callers can read, search,
 * copy and randomly sample it but not change it. Each wrapper stores the instance given to its
 * constructor and forwards reads to it on every call, so no snapshot of the elements is taken.
 * Search, copy and array conversion mostly go through ExceptionHelper. Random selection first asks
 * the wrapped instance whether it implements IRandomSelect<T> and hands it the generator;
 * otherwise it draws an index and fetches that element itself. The mutating interface members are
 * implemented explicitly and throw the exception returned by ExceptionHelper.CollectReadOnly, and
 * IsReadOnly reports true.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UseFullness;

namespace UseFullness
{
    /// <summary>
    /// <see cref="ICollection{T}"/> wrapper which does not allow any modifications to instances which implement <see cref="ICollection{T}"/>.  Modifying interface methods will and properties will throw exceptions
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    public class ReadOnlyCollection<T> : System.Collections.ICollection, IArrayConvertible<T>, IRandomSelect<T>, ISearchable<T>, ICollection<T>
    {
        /// <summary>
        /// The wrapped collection, assigned once in the constructor; its elements are never copied,
        /// so every member reflects its current contents.
        /// </summary>
        ICollection<T> _col;
        /// <summary>
        /// Creates a new instance based on <see cref="ICollection{T}"/> instance
        /// </summary>
        /// <param name="collection">Collection to use base for <see cref="ReadOnlyCollection{T}"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is null</exception>
        public ReadOnlyCollection(ICollection<T> collection)
        {
            // Null is rejected here, so no other member needs to test _col before using it.
            if (collection == null) throw new System.ArgumentNullException("collection");
            _col = collection;
        }

        #region ISearch<T> Members

        public T Find(System.Predicate<T> match)
        {
            return ExceptionHelper.Find(_col, match);
        }

        public bool Exists(System.Predicate<T> match)
        {
            return ExceptionHelper.Exists(_col, match);
        }

        public bool TrueForAll(System.Predicate<T> match)
        {
            return ExceptionHelper.TrueForAll(_col, match);
        }

        public int Count
        {
            get { return _col.Count; }
        }
        public bool Contains(T item)
        {
            return _col.Contains(item);
        }
        public void CopyTo(T[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray(_col, array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IArrayTransform<T> Members

        public T[] ToArray()
        {
            return ExceptionHelper.ToArray(_col);
        }
        #endregion

        #region IRandomSelect<T> Members

        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(RandomGen generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            // If the wrapped collection can pick its own random element, the choice is delegated
            // to it. Otherwise an index is drawn and ElementAtCheckAll receives that index
            // together with Count.
            if ((rs = _col as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return ExceptionHelper.ElementAtCheckAll(_col, generator.GetInt(Count - 1), Count);
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Random generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _col as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return ExceptionHelper.ElementAtCheckAll(_col, generator.Next(Count), Count);
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Security.Cryptography.RandomNumberGenerator generator)
        {
            IRandomSelect<T> rs;
            if ((rs = _col as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return ExceptionHelper.ElementAtCheckAll(_col, RandomCrypt.GetInt(generator, Count - 1), Count);
        }
        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// The mutators are explicit ICollection&lt;T&gt; implementations, reachable only through
        /// an interface reference, and each one throws instead of touching _col.
        /// </summary>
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

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region ICollection Members

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            ExceptionHelper.CopyCast(array, _col, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            // SyncRoot is the wrapper itself and not the wrapped collection, so a lock taken on it
            // does not coordinate with code that locks the wrapped collection.
            get { return this; }
        }

        #endregion
    }
        /// <summary>
    /// <see cref="IList{T}"/> wrapper which does not allow any modifications to instances which implement <see cref="IList{T}"/>.  Modifying interface methods will throw exceptions
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    public class ReadOnlyList<T> : IList<T>, System.Collections.IList, System.Collections.ICollection, IArrayConvertible<T>, IRandomSelect<T>, ISearchable<T>
    {
        /// <summary>
        /// The wrapped list, assigned once in the constructor. Indexing, searching and copying all
        /// read it directly, so its current contents are always what is seen.
        /// </summary>
        IList<T> _list;
        /// <summary>
        /// Creates a new instance based on <see cref="IList{T}"/> instance
        /// </summary>
        /// <param name="list">List to use base for <see cref="ReadOnlyList{T}"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/> is null</exception>
        public ReadOnlyList(IList<T> list)
        {
            if (list == null) throw new System.ArgumentNullException("list");
            _list = list;
        }

        #region IList<T> Members

        public T this[int index]
        {
            // The public indexer is get-only. The IList<T> and IList indexers below reuse it for
            // reads and throw on writes.
            get { return _list[index]; }
        }

        T IList<T>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw ExceptionHelper.CollectReadOnly();
            }
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw ExceptionHelper.CollectReadOnly();
            }
        }
        public int Count
        {
            get { return _list.Count; }
        }

        public int IndexOf(T item)
        {
            // IndexOf builds an equality predicate and reuses the FindIndex overloads, so it gets
            // their argument checks. For example, IndexOf(x, 5) on a five-element list throws
            // ArgumentOutOfRangeException instead of returning -1.
            return this.FindIndex(valEquals(item));
        }

        public int IndexOf(T item, int startIndex)
        {
            return this.FindIndex(startIndex, valEquals(item));
        }

        public int IndexOf(T item, int startIndex, int count)
        {
            return this.FindIndex(startIndex, count, valEquals(item));
        }
        private System.Predicate<T> valEquals(T item)
        {
            // Returns a closure over item that compares each candidate through
            // EqualityComparer<T>.Default, so IEquatable<T> or an overridden Equals is used, and
            // null elements compare without a NullReferenceException.
            return delegate(T curItem) { return EqualityComparer<T>.Default.Equals(curItem, item); };
        }
        public int LastIndexOf(T value)
        {
            // Searches backward from the last index, so the first hit on the way down is the
            // highest index holding an equal value.
            return this.FindLastIndex(valEquals(value));
        }

        public int LastIndexOf(T value, int startIndex)
        {
            return this.FindLastIndex(startIndex, valEquals(value));
        }

        public int LastIndexOf(T value, int startIndex, int count)
        {
            return this.FindLastIndex(startIndex, count, valEquals(value));
        }

        #region Searching Methods

        public int FindIndex(System.Predicate<T> match)
        {
            // Scans indexes 0 to Count - 1. For an empty list endIndex is 0, the loop never runs
            // and -1 is returned.
            return _getIndex(0, Count, match);
        }

        public int FindIndex(int startIndex, System.Predicate<T> match)
        {
            // A startIndex equal to Count is rejected even though it would name an empty range, so
            // on an empty list every startIndex throws.
            if (startIndex < 0 || startIndex >= Count)
                throw new System.ArgumentOutOfRangeException("startIndex");
            // The count runs to the end of the list. With Count 5 and startIndex 2, count is 3, so
            // indexes 2, 3 and 4 are tested.
            return this._getIndex(startIndex, Count - startIndex, match);
        }

        public int FindIndex(int startIndex, int count, System.Predicate<T> match)
        {
            // IndexRange validates the startIndex and count pair against Count before any element
            // is read.
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count");
            return this._getIndex(startIndex, count, match);
        }

        public int FindLastIndex(System.Predicate<T> match)
        {
            // Starts at the last index and walks Count steps down. For an empty list startIndex
            // and endIndex are both -1, so nothing is read and -1 is returned.
            return _getLastIndex(Count - 1, Count, match);
        }

        public int FindLastIndex(int startIndex, System.Predicate<T> match)
        {
            if (startIndex < 0 || startIndex >= Count)
                throw new System.ArgumentOutOfRangeException("startIndex");
            // The count is startIndex + 1 so that the backward scan reaches index 0. With
            // startIndex 4, endIndex is 4 - 5 = -1, so indexes 4 down to 0 are tested.
            return _getLastIndex(startIndex, startIndex + 1, match);
        }

        public int FindLastIndex(int startIndex, int count, System.Predicate<T> match)
        {
            // Passes true to IndexRange, which the forward overload does not, because this count
            // runs backward from startIndex and not forward.
            ExceptionHelper.IndexRange(startIndex, count, Count, "startIndex", "count", true);
            return _getLastIndex(startIndex, count, match);
        }

        public List<T> FindAll(System.Predicate<T> match)
        {
            // Checked here because FindAll scans with foreach and never reaches the null check in
            // _getIndex.
            if (match == null) throw new System.ArgumentNullException("match");
            // Reserves Count slots so that adding never regrows the list, then trims Capacity to
            // the number of matches. For example, 2 matches out of 100 elements leave a capacity
            // of 2.
            List<T> lst = new List<T>(Count);
            foreach (T tVal in _list)
            {
                if (match(tVal)) lst.Add(tVal);
            }
            lst.Capacity = lst.Count;
            return lst;
        }

        public T Find(System.Predicate<T> match)
        {
            // A failed search and a stored default value both return default(T); call FindIndex
            // when the two must be told apart.
            int index = FindIndex(match);
            //bool func wont return index out of bounds
            if (index == -1) return default(T);
            return _list[index];
        }

        public T FindLast(System.Predicate<T> match)
        {
            int index = FindLastIndex(match);
            if (index == -1) return default(T);
            return _list[index];
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Forward scan over startIndex up to but excluding startIndex + count; callers check the
        /// range. A null match throws even for an empty range, because the check comes before the
        /// loop.
        /// </summary>
        private int _getIndex(int startIndex, int count, System.Predicate<T> match)
        {
            if (match == null) throw new System.ArgumentNullException("match");
            int endIndex = startIndex + count;
            for (int i = startIndex; i < endIndex; i++)
            {
                if (match(_list[i])) return i;
            }
            return -1;
        }
        private int _getLastIndex(int startIndex, int count, System.Predicate<T> match)
        {
            if (match == null) throw new System.ArgumentNullException("match");
            // The loop stops above startIndex - count. With startIndex 6 and count 3, endIndex is
            // 3, so indexes 6, 5 and 4 are tested.
            int endIndex = startIndex - count;
            for (int i = startIndex; i > endIndex; i--)
            {
                if (match(_list[i])) return i;
            }
            return -1;
        }
        public bool Exists(System.Predicate<T> match)
        {
            return ExceptionHelper.Exists(_list, match);
        }

        public bool TrueForAll(System.Predicate<T> match)
        {
            return ExceptionHelper.TrueForAll(_list, match);
        }
        #endregion

        #region Copy To
        public void CopyTo(T[] array)
        {
            // The whole list is copied into array starting at its first slot.
            this.CopyTo(array, 0);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray(_list, array, arrayIndex);
        }

        public void CopyTo(int startIndex, T[] array, int arrayIndex, int count)
        {
            // Copies count elements starting at list position startIndex into array from
            // arrayIndex on.
            ExceptionHelper.DoCopyToArray(_list, startIndex, array, arrayIndex, count);
        }
        #endregion
        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IArrayTransform<T> Members

        public T[] ToArray()
        {
            return ExceptionHelper.ToArray(_list);
        }
        #endregion

        #region IRandomSelect<T> Members

        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(RandomGen generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            // Lacking a delegate, this overload indexes _list directly instead of walking it.
            // RandomGen receives Count - 1, while the System.Random overload below passes Count to
            // Next, whose bound is exclusive.
            if ((rs = _list as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return _list[generator.GetInt(Count - 1)];
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Random generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _list as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return _list[generator.Next(Count)];
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Security.Cryptography.RandomNumberGenerator generator)
        {
            IRandomSelect<T> rs;
            if ((rs = _list as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return _list[RandomCrypt.GetInt(generator, Count - 1)];
        }
        #endregion

        #region IList<T> Members

        void IList<T>.Insert(int index, T item)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        void System.Collections.IList.Clear()
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw ExceptionHelper.CollectReadOnly();
        }
        #endregion

        #region ICollection<T> Members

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

        #endregion

        #region IList Members

        void System.Collections.IList.Insert(int index, object value)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        int System.Collections.IList.Add(object value)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        void System.Collections.IList.Remove(object value)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        #endregion

        #region ICollection<T> Members


        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region ICollection Members

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            // Passes the wrapper itself to CopyCast, which then reads the list through this
            // class's own members.
            ExceptionHelper.CopyCast(array, this, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion

        #region IList Members


        bool System.Collections.IList.Contains(object value)
        {
            try
            {
                // The object is cast to T. A value of another type, or null when T is a value
                // type, makes the cast throw, and any exception raised here, including one from
                // the search, is turned into false.
                return this.Contains((T)value);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        int System.Collections.IList.IndexOf(object value)
        {
            try
            {
                // As in Contains above, a failed cast or any other exception raised during the
                // search is reported as -1, meaning "not found".
                return this.IndexOf((T)value);
            }
            catch (System.Exception)
            {
                return -1;
            }
        }

        bool System.Collections.IList.IsFixedSize
        {
            // Non-generic callers are told the size cannot change, which matches Add, Insert and
            // Remove all throwing.
            get { return true; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return true; }
        }
        #endregion
    }
        /// <summary>
    /// <see cref="IEnumerable{T}"/> wrapper which does not allow any modifications to instances which implement <see cref="IEnumerable{T}"/>.  Modifying interface methods and properties (Such as <see cref="ICollection{T}.Add"/>) will throw exceptions
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    public class ReadOnlyEnumerable<T> : System.Collections.ICollection, IArrayConvertible<T>, ISearchable<T>, ICollection<T>, IRandomSelect<T>
    {
        /// <summary>
        /// The wrapped sequence, which may be any IEnumerable&lt;T&gt;; Contains and RandomElement
        /// first probe it for richer interfaces before enumerating.
        /// </summary>
        IEnumerable<T> _col;
        /// <summary>
        /// Creates a new instance based on <see cref="IEnumerable{T}"/> instance
        /// </summary>
        /// <param name="collection">Collection to use base for <see cref="ReadOnlyEnumerable{T}"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is null</exception>
        public ReadOnlyEnumerable(IEnumerable<T> collection)
        {
            if (collection == null) throw new System.ArgumentNullException("collection");
            _col = collection;
        }
        /// <summary>
        /// Gets enumerator for current instance
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region ICollection<T> Members

        /// <summary>
        /// Gets number of elements within collection
        /// </summary>
        public int Count
        {
            get { return ExceptionHelper.GetLengthCheckNull(_col); }
        }

        public bool Contains(T item)
        {
            // Tries the wrapped object's own ICollection<T>.Contains first, then
            // IQueue<T>.Contains. Only when neither is available does it enumerate, stopping at
            // the first element that EqualityComparer<T>.Default calls equal.
            ICollection<T> col = _col as ICollection<T>;
            if (col != null) return col.Contains(item);
            else
            {
                UseFullness.IQueue<T> uq;
                if ((uq = _col as UseFullness.IQueue<T>) != null) return uq.Contains(item);
                else {
                    foreach (T val in _col)
                    {
                        if (EqualityComparer<T>.Default.Equals(val, item)) return true;
                    }
                    return false;
                }
            }
        }

        #endregion

        #region ISearch<T> Members

        public T Find(System.Predicate<T> match)
        {
            return ExceptionHelper.Find(_col, match);
        }

        public bool Exists(System.Predicate<T> match)
        {
            return ExceptionHelper.Exists(_col, match);
        }

        public bool TrueForAll(System.Predicate<T> match)
        {
            return ExceptionHelper.TrueForAll(_col, match);
        }
        #endregion

        #region CopyTo
        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copies from the wrapper itself, which supplies Count and enumerates _col, so
            // sequences without a CopyTo of their own can still be copied.
            ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
        }
        #endregion

        #region IArrayTransform<T> Members

        public T[] ToArray()
        {
            return ExceptionHelper.ToArrayCheckNull(_col);
        }

        #endregion

        #region selecting
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(RandomGen generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _col as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else
            {
                // Count is read once into a local, so the same value bounds the drawn index and is
                // handed to ElementAtCheckAll.
                int count = Count;
                return ExceptionHelper.ElementAtCheckAll(_col, generator.GetInt(count - 1), count);
            }
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Random generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _col as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else
            {
                int count = Count;
                return ExceptionHelper.ElementAtCheckAll(_col, generator.Next(count), count);
            }
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Security.Cryptography.RandomNumberGenerator generator)
        {
            IRandomSelect<T> rs;
            if ((rs = _col as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else
            {
                int count = Count;
                return ExceptionHelper.ElementAtCheckAll(_col, RandomCrypt.GetInt(generator, count - 1), count);
            }
        }
        #endregion

        #region ICollection<T> Members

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

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region ICollection Members

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            ExceptionHelper.CopyCast(array, this, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }
        #endregion
    }
    /// <summary>
    /// <see cref="IQueue{T}"/> wrapper which does not allow any modifications to instances which implement <see cref="Queue{T}"/>.
    /// Modifying interface methods and properties (Such as <see cref="IQueue{T}.Enqueue"/>) will throw exceptions
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    public class ReadOnlyQueue<T> : IQueue<T>, System.Collections.ICollection, IArrayConvertible<T>, ISearchable<T>
    {
        /// <summary>
        /// Exactly one of _iq and _sysq is non-null, set by whichever constructor ran. The
        /// forwarding members test _sysq first and otherwise use _iq.
        /// </summary>
        IQueue<T> _iq = null;
        /// <summary>
        /// A System.Collections.Generic.Queue&lt;T&gt; gets its own field and constructor because
        /// that type is used through its own Count, Peek, Contains, CopyTo and enumerator, not
        /// through IQueue&lt;T&gt;.
        /// </summary>
        System.Collections.Generic.Queue<T> _sysq = null;
        /// <summary>
        /// Creates a new instance based on <see cref="IQueue{T}"/> instance
        /// </summary>
        /// <param name="queue">Queue to use base for <see cref="ReadOnlyQueue{T}"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="queue"/> is null</exception>
        public ReadOnlyQueue(IQueue<T> queue)
        {
            if (queue == null) throw new System.ArgumentNullException("queue");
            _iq = queue;
        }
        /// <summary>
        /// Creates a new instance based on <see cref="Queue{T}"/> instance
        /// </summary>
        /// <param name="queue">Queue to use base for <see cref="ReadOnlyQueue{T}"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="queue"/> is null</exception>
        public ReadOnlyQueue(System.Collections.Generic.Queue<T> queue)
        {
            if (queue == null) throw new System.ArgumentNullException("queue");
            _sysq = queue;
        }

        #region IQueue<T> Members
        /// <summary>
        /// Gets number of elements within collection
        /// </summary>
        public int Count
        {
            get { 
                if (_sysq != null) return _sysq.Count;
                else return _iq.Count;
            }
        }
        /// <summary>
        /// Gets element at front of queue without removing it
        /// </summary>
        public T Peek()
        {
            if (_sysq != null) return _sysq.Peek();
            else return _iq.Peek();
        }
        public bool Contains(T item)
        {
            if (_sysq != null) return _sysq.Contains(item);
            else return _iq.Contains(item);
        }
        #endregion

        #region ISearch<T> Members

        public T Find(System.Predicate<T> match)
        {
            // The search helpers receive the wrapper, whose GetEnumerator picks whichever queue
            // field is set.
            return ExceptionHelper.Find(this, match);
        }

        public bool Exists(System.Predicate<T> match)
        {
            return ExceptionHelper.Exists(this, match);
        }

        public bool TrueForAll(System.Predicate<T> match)
        {
            return ExceptionHelper.TrueForAll(this, match);
        }

        #endregion

        #region CopyTo
        public void CopyTo(T[] array, int arrayIndex)
        {
            if (_sysq != null)
            {
                // A system queue copies itself, and an IQueue<T> is copied by DoCopyToArray;
                // either way the order is the wrapped queue's enumeration order.
                _sysq.CopyTo(array, arrayIndex);
            }
            else
            {
                ExceptionHelper.DoCopyToArray(_iq, array, arrayIndex);
            }
        }
        #endregion

        #region IEnumerable<T> Members
        /// <summary>
        /// Gets enumerator for current instance
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            if (_sysq != null) return _sysq.GetEnumerator();
            else return _iq.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IArrayTransform<T> Members

        public T[] ToArray()
        {
            // The array is sized from Count and filled through CopyTo, so it follows the same
            // system-queue or IQueue<T> branch as copying does.
            T[] values = new T[Count];
            CopyTo(values, 0);
            return values;
        }

        #endregion

        #region selecting
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(RandomGen generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;

            // A cast with as on a null field yields null, so this can only find an
            // IRandomSelect<T> on the field that is set. When neither offers one, an index is
            // drawn and ElementAtCheckAll walks the set queue.
            if ((rs = _iq as IRandomSelect<T>) == null)rs = _sysq as IRandomSelect<T>;
            if (rs != null) return rs.RandomElement(generator);
            else
            {
                int count = Count;
                int element = generator.GetInt(count - 1);
                if(_sysq != null) return ExceptionHelper.ElementAtCheckAll(_sysq, element, count);
                else return ExceptionHelper.ElementAtCheckAll(_iq, element, count);
            }
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Random generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _iq as IRandomSelect<T>) == null) rs = _sysq as IRandomSelect<T>;
            if (rs != null) return rs.RandomElement(generator);
            else
            {
                int count = Count;
                int element = generator.Next(count);
                if (_sysq != null) return ExceptionHelper.ElementAtCheckAll(_sysq, element, count);
                else return ExceptionHelper.ElementAtCheckAll(_iq, element, count);
            }
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Security.Cryptography.RandomNumberGenerator generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _iq as IRandomSelect<T>) == null) rs = _sysq as IRandomSelect<T>;
            if (rs != null) return rs.RandomElement(generator);
            else
            {
                int count = Count;
                // Count is read again here, while count above is what ElementAtCheckAll receives.
                int element = RandomCrypt.GetInt(generator, Count - 1);
                if (_sysq != null) return ExceptionHelper.ElementAtCheckAll(_sysq, element, count);
                else return ExceptionHelper.ElementAtCheckAll(_iq, element, count);
            }
        }
        #endregion

        #region IQueue<T> Members

        /// <summary>
        /// Enqueue and Dequeue both throw, so the front element can only be read, through Peek.
        /// </summary>
        void IQueue<T>.Enqueue(T item)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        T IQueue<T>.Dequeue()
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        #endregion

        #region ICollection<T> Members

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

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region ICollection Members

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            ExceptionHelper.CopyCast(array, this, index);
        }
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion
    }
    /// <summary>
    /// <see cref="IDeque{T}"/> wrapper which does not allow any modifications to instances which implement <see cref="IDeque{T}"/>.  Modifying interface methods and properties (Such as <see cref="ICollection{T}.Add"/>) will throw exceptions
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    public class ReadOnlyDeque<T> : IDeque<T>, System.Collections.ICollection, IArrayConvertible<T>, ISearchable<T>
    {
        /// <summary>
        /// The wrapped deque, assigned once; every read, peek and enumeration goes to it.
        /// </summary>
        IDeque<T> _deq;
        /// <summary>
        /// Creates a new instance based on <see cref="IDeque{T}"/> instance
        /// </summary>
        /// <param name="deque">Dequeue to use base for <see cref="ReadOnlyDeque{T}"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="deque"/> is null</exception>
        public ReadOnlyDeque(IDeque<T> deque)
        {
            if (deque == null) throw new System.ArgumentNullException("deque");
            _deq = deque;
        }
        #region IDeque<T> Members

        /// <summary>
        /// Gets number of elements within collection
        /// </summary>
        public int Count{get { return _deq.Count;}}
        /// <summary>
        /// Gets element at front of queue without removing it
        /// </summary>
        public T PeekFirst(){return _deq.PeekFirst(); }
        /// <summary>
        /// The explicit IQueue&lt;T&gt;.Peek forwards to the wrapped deque's Peek, not to
        /// PeekFirst.
        /// </summary>
        T IQueue<T>.Peek(){ return _deq.Peek();}
        /// <summary>
        /// Gets element at end of queue without removing it
        /// </summary>
        public T PeekLast(){ return _deq.PeekLast();}
        public bool Contains(T item){ return _deq.Contains(item);}
        #endregion

        #region ISearch<T> Members

        public T Find(System.Predicate<T> match){ return ExceptionHelper.Find(_deq, match); }

        public bool Exists(System.Predicate<T> match) { return ExceptionHelper.Exists(_deq, match) ; }

        public bool TrueForAll(System.Predicate<T> match) { return ExceptionHelper.TrueForAll(_deq, match); }

        #endregion

        #region CopyTo
        public void CopyTo(T[] array, int arrayIndex)
        {
            ExceptionHelper.DoCopyToArray(_deq, array, arrayIndex);
        }
        #endregion
        #region IEnumerable<T> Members
        /// <summary>
        /// Gets enumerator for current instance
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator() { return _deq.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion

        #region IArrayTransform<T> Members

        public T[] ToArray() {return ExceptionHelper.ToArray(_deq);}

        #endregion

        #region selecting
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(RandomGen generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            // The wrapped deque chooses if it implements IRandomSelect<T>; otherwise
            // ElementAtCheckAll fetches the drawn index, with Count read afresh for each argument.
            if ((rs = _deq as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return ExceptionHelper.ElementAtCheckAll(_deq, generator.GetInt(Count - 1), Count);
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Random generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _deq as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return ExceptionHelper.ElementAtCheckAll(_deq, generator.Next(Count), Count);
        }
        /// <summary>
        /// Selects any element within using <paramref name="generator"/>
        /// </summary>
        /// <param name="generator"></param>
        /// <returns></returns>
        public T RandomElement(System.Security.Cryptography.RandomNumberGenerator generator)
        {
            if (generator == null) throw new System.ArgumentNullException("generator");
            IRandomSelect<T> rs;
            if ((rs = _deq as IRandomSelect<T>) != null) return rs.RandomElement(generator);
            else return ExceptionHelper.ElementAtCheckAll(_deq, RandomCrypt.GetInt(generator, Count - 1), Count);
        }
        #endregion

        #region IDeque<T> Members

        /// <summary>
        /// Both ends are closed: the IDeque&lt;T&gt; and IQueue&lt;T&gt; enqueue and dequeue
        /// members all throw, so only the Peek members expose either end.
        /// </summary>
        T IDeque<T>.DequeueFirst()
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        T IDeque<T>.DequeueLast()
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        void IDeque<T>.EnqueueLast(T item)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        void IDeque<T>.EnqueueFirst(T item)
        {
            throw ExceptionHelper.CollectReadOnly();
        }
        #endregion

        #region IQueue<T> Members

        void IQueue<T>.Enqueue(T item)
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        T IQueue<T>.Dequeue()
        {
            throw ExceptionHelper.CollectReadOnly();
        }

        #endregion

        #region ICollection<T> Members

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

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region ICollection Members

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            // Unlike the queue and list wrappers, this passes the wrapped deque itself to
            // CopyCast, not the wrapper.
            ExceptionHelper.CopyCast(array, _deq, index);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            // As in the other wrappers, SyncRoot is the wrapper, so a lock on it does not
            // coordinate with code that locks the wrapped deque.
            get { return this; }
        }

        #endregion
    }
}
