/*
 * Supports picking from a set of nodes while excluding recently picked ones. RXNode pairs a value
 * with a Used flag and compares nodes by reference. RXQueue keeps a FIFO of recently used nodes:
 * adding sets Used, and removing or evicting clears it. Its length is bounded by the limits read
 * from an IRandExcluder. RXCol is a read-only view over a full node collection that yields only
 * nodes whose Used flag is false. Its enumerator fails if either the queue's change count or a
 * second counter for the underlying collection moves.
 */
#pragma warning disable 1591

namespace UseFullness {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    #region RXNode
    internal sealed class RXNode<T> : IEquatable<T>, IEquatable<RXNode<T>>{
        /// <summary>
        /// Orders nodes by their Value using the wrapped comparer; Default builds one around
        /// DefaultComparer&lt;T&gt;.Default.
        /// </summary>
        public struct Comparer : IComparer<RXNode<T>> {
            public readonly IComparer<T> comparer;
            public Comparer(IComparer<T> comparer) { this.comparer = comparer; }

            #region IComparer<RXNode<T>> members
            public int Compare(RXNode<T> x, RXNode<T> y) {
                return comparer.Compare(x.Value, y.Value);
            }
            #endregion

            public static Comparer Default {
                get { return new Comparer(DefaultComparer<T>.Default); }
            }
        }

        #region Properties
        public T Value { get; set; }
        /// <summary>
        /// True while the node sits in an RXQueue; RXQueue sets it on Add and clears it on every
        /// removal path.
        /// </summary>
        public bool Used { get; set; }
        #endregion

        #region Ctor
        public RXNode(T value) {
            Value = value;
        }
        #endregion

        #region IEquatable members
        /// <summary>
        /// Compares the wrapped value, unlike the node overloads below, which use identity.
        /// </summary>
        public bool Equals(T value) {
            return EqualityComparer<T>.Default.Equals(Value, value);
        }
        /// <summary>
        /// Identity equality, consistent with the inherited GetHashCode, lets two nodes holding
        /// equal values stay distinct. LinkedList.Remove and Contains therefore find the exact
        /// node.
        /// </summary>
        public bool Equals(RXNode<T> other) {
            return ReferenceEquals(this, other);
        }
        #endregion
        #region Overrides
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        public override bool Equals(object obj) {
            return ReferenceEquals(this, obj);
        }
        #endregion
        #region Implicit
        /// <summary>
        /// A null node throws NullReferenceException here.
        /// </summary>
        public static implicit operator T(RXNode<T> node) {
            return node.Value;
        }
        #endregion
        #region ToString
        public override string ToString() {
			// Shows the flag first, e.g. "[True, 5]" for a used node holding 5.
			return String.Format("[{0}, {1}]", Used,Value);
        }
        #endregion
    }
    #endregion
    #region RXQueue
    [DebuggerTypeProxy(typeof(RXNodeDebugView<>))]
    [DebuggerDisplay("Count = {Count}")]
    internal class RXQueue<T> : ICollection<RXNode<T>>, IArrayConvertible<RXNode<T>>, IEnumerable<RXNode<T>>, IChangeCounter {
        /// <summary>
        /// Supplies ExclusionMax (queue size limit) and RemoveAmount (batch size for eviction).
        /// </summary>
        private IRandExcluder<T> _col;
        private LinkedList<RXNode<T>> _ll;
        public RXQueue(IRandExcluder<T> col) {
            _col = col;
            _ll = new LinkedList<RXNode<T>>();
        }
        /// <summary>
        /// Restores the nodes and change count as given; their Used flags are not set and the size
        /// limit is not applied here.
        /// </summary>
        public RXQueue(IRandExcluder<T> col, IEnumerable<RXNode<T>> items, int changes) {
            _col = col;
            _ll = new LinkedList<RXNode<T>>(items);
            Changes = changes;
        }


        #region Properties
        public int Changes { get; private set; }
        #endregion


        #region ICollection members
        public int Count { get { return _ll.Count; } }
        bool ICollection<RXNode<T>>.IsReadOnly { get { return false; } }
        #endregion
        #region Methods
        #region Add
        /// <summary>
        /// A full queue evicts a batch before appending. Example: ExclusionMax 3, RemoveAmount 2,
        /// queue [a,b,c]; adding d removes a and b, giving [c,d]. With RemoveAmount 0 or above
        /// Count, everything is evicted, giving [d]. The eviction passes false so the whole Add
        /// counts as a single change.
        /// </summary>
        public void Add(RXNode<T> item) {
            if(Count>=_col.ExclusionMax)
                DequeueAmount(false);
            _ll.AddLast(item);
            item.Used=true;
            Changes++;
        }
        /// <summary>
        /// Drops oldest nodes while the queue holds more than ExclusionMax, e.g. after that limit
        /// shrinks or after the item-taking constructor. Example: limit 2 with 4 nodes removes the
        /// first 2, and Changes rises once only if doChanges is true.
        /// </summary>
        public void CheckCapacity(bool doChanges) {
            bool somethingChanged=false;
            while(Count>_col.ExclusionMax) {
                _ll.First.Value.Used=false;
                _ll.RemoveFirst();
                somethingChanged=true;
            }
            if(somethingChanged&&doChanges)
                Changes++;
        }
        #endregion

        #region Queue Members
        #region Peek
        /// <summary>
        /// Requires a non-empty queue; when empty, First is null and accessing it throws.
        /// </summary>
        public RXNode<T> Peek() {
            return _ll.First.Value;
        }
        #endregion
        #region Dequeue
        public RXNode<T> Dequeue() {
            RXNode<T> node = Peek();
            // Clearing Used makes the node visible in RXCol again.
            node.Used=false;
            _ll.RemoveFirst();
            Changes++;
            return node;
        }
        public void DequeueAmount(bool doChanges) {
            // An empty queue returns early, so the counter does not move even when doChanges is
            // true.
            if(Count==0)
                return;
            else if(_col.RemoveAmount<=0||_col.RemoveAmount>Count) {
                foreach(RXNode<T> node in _ll) node.Used=false;
                _ll.Clear();
            }
            else {
                for(int i = 0; i<_col.RemoveAmount; i++) {
                    _ll.First.Value.Used=false;
                    _ll.RemoveFirst();
                }
            }
            if(doChanges)
                Changes++;
        }
        #endregion
        #endregion

        #region CLR queue
        /// <summary>
        /// Counts as a change even when the queue was already empty.
        /// </summary>
        public void Clear() {
            foreach(RXNode<T> node in _ll)
                node.Used=false;
            _ll.Clear();
            Changes++;
        }
        public bool Contains(RXNode<T> node) {
            return _ll.Contains(node);
        }
        /// <summary>
        /// Linear scan by value, unlike the node overload, which looks for that exact node.
        /// </summary>
        public bool Contains(T item) {
            foreach(RXNode<T> node in _ll)
                if(EqualityComparer<T>.Default.Equals(node.Value, item))
                    return true;
            return false;
        }
        public void CopyTo(RXNode<T>[] array, int arrayIndex) {
            _ll.CopyTo(array, arrayIndex);
        }
        public bool Remove(RXNode<T> item) {
            if(_ll.Remove(item)) {
                item.Used=false;
                Changes++;
                return true;
            }
            else
                return false;
        }
        #endregion
        #endregion
        #region IEnumerable
        public Enumerator GetEnumerator() {
            // Trimming happens before the enumerator records Changes, so this trim does not
            // invalidate the enumerator being returned.
            CheckCapacity(true);
            return new Enumerator(this);
        }
        IEnumerator<RXNode<T>> IEnumerable<RXNode<T>>.GetEnumerator() { return GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion
        public RXNode<T>[] ToArray() {
            return ExceptionHelper.ToArray(this);
        }

        #region Enumerator
        public struct Enumerator : IEnumerator<RXNode<T>>, IDisposableCheck {
            #region Members
            private int _changes;
            private bool _disposed;
            private RXQueue<T> _q;
            private LinkedList<RXNode<T>>.Enumerator _enum;
            #endregion

            #region Ctor
            internal Enumerator(RXQueue<T> q) {
                _q=q;
                _changes=q.Changes;
                _enum=_q._ll.GetEnumerator();
                _disposed=false;
            }
            #endregion

            #region Methods
            private void checkChanged() {
                ExceptionHelper.CheckDisposed(this);
                if(_changes!=_q.Changes)
                    throw ExceptionHelper.EnumColModified();
            }

            #region IDisposableCheck members
            public bool IsDisposed { get { return _disposed; } }
            public void Dispose() {
                if(IsDisposed)
                    return;
                _disposed=true;
                _enum.Dispose();
                _q=null;
            }
            #endregion
            #region IEnumerator members
            public RXNode<T> Current { get { checkChanged(); return _enum.Current; } }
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
    #endregion
    #region RXCol
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof(RXNodeDebugView<>))]
    internal class RXCol<T> : ICollection<RXNode<T>>,IArrayConvertible<RXNode<T>>, IEnumerable<RXNode<T>>, IChangeCounter {
        #region Members
        private ICollection<RXNode<T>> _col;
        private IChangeCounter _ct;
        private RXQueue<T> _q;
        #endregion
        #region Ctor
        public RXCol(ICollection<RXNode<T>> col, RXQueue<T> q, IChangeCounter ct) {
            _col=col;
            _q=q;
            _ct=ct;
        }
        #endregion
        #region Members
        #region IChangeCounter members
        /// <summary>
        /// Uses the queue's counter, so marking or unmarking nodes invalidates RXCol enumerators.
        /// </summary>
        public int Changes { get { return _q.Changes; } }
        #endregion
        /// <summary>
        /// Assumes each queued node also appears once in the underlying collection: 10 nodes with 3
        /// queued gives 7.
        /// </summary>
        public int Count { get { return _col.Count-_q.Count; } }
        bool ICollection<RXNode<T>>.IsReadOnly { get { return true; } }
        public bool Contains(RXNode<T> item) {
            // A node counts only if it is present and not currently Used.
            return _col.Contains(item)&&!item.Used;
        }
        public void CopyTo(RXNode<T>[] array, int arrayIndex) {
            ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
        }
        #region IEnumerable
        public Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        IEnumerator<RXNode<T>> IEnumerable<RXNode<T>>.GetEnumerator() { return GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion

        public RXNode<T>[] ToArray() {
            return ExceptionHelper.ToArray(this);
        }
        void ICollection<RXNode<T>>.Add(RXNode<T> item) { throw ExceptionHelper.CollectReadOnly(); }
        void ICollection<RXNode<T>>.Clear() { throw ExceptionHelper.CollectReadOnly(); }
        bool ICollection<RXNode<T>>.Remove(RXNode<T> item) { throw ExceptionHelper.CollectReadOnly(); }
        #endregion
        #region Enumerator
        /// <summary>
        /// Records both the queue counter and the underlying collection's counter, so a change on
        /// either side breaks enumeration.
        /// </summary>
        public struct Enumerator : IEnumerator<RXNode<T>>, IDisposableCheck {
            #region Members
            private int _changesQ;
            private int _changesC;
            private RXCol<T> _col;
            private IEnumerator<RXNode<T>> _enum;
            private bool _disposed;
            #endregion
            #region Ctor
            internal Enumerator(RXCol<T> col) {
                _col=col;
                _disposed=false;
                _changesQ=col.Changes;
                _changesC=col._ct.Changes;
                _enum=col._col.GetEnumerator();
            }
            #endregion

            #region Methods
            #region IDisposableCheck members
            public bool IsDisposed { get { return _disposed; } }
            public void Dispose() {
                if(IsDisposed)
                    return;
                _disposed=true;
                _enum.Dispose();
                _col=null;
            }
            #endregion
            #region CheckChanged
            private void checkChanged() {
                ExceptionHelper.CheckDisposed(this);
                if(_changesQ!=_col.Changes||_changesC!=_col._ct.Changes)
                    throw ExceptionHelper.EnumColModified();
            }
            #endregion
            #region IEnumerator members
            public RXNode<T> Current { get { checkChanged(); return _enum.Current; } }

            object System.Collections.IEnumerator.Current { get { return this.Current; } }

            /// <summary>
            /// Skips Used nodes: over [a(used), b, c(used)] it yields only b, and then returns
            /// false.
            /// </summary>
            public bool MoveNext() {
                checkChanged();
                while(true) {
                    if(!_enum.MoveNext())
                        return false;
                    if(!_enum.Current.Used)
                        break;
                }
                return _enum.Current!=null;
            }

            void System.Collections.IEnumerator.Reset() {
                ExceptionHelper.EnumReset();
            }
            #endregion
            #endregion
        }
        #endregion
    }
    #endregion
    #region Debug views
    /// <summary>
    /// Lets the debugger list the collection's nodes by copying them into an array; RootHidden
    /// shows the array elements directly.
    /// </summary>
    internal sealed class RXNodeDebugView<T> {
        #region Members
        private readonly ICollection<RXNode<T>> collection;
        #endregion

        #region Ctor
        public RXNodeDebugView(ICollection<RXNode<T>> collection) {
            this.collection = collection;
        }
        #endregion

        #region Properties
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public RXNode<T>[] Items {
            get {
                RXNode<T>[] items = new RXNode<T>[collection.Count];
                collection.CopyTo(items, 0);
                return items;
            }
        }
        #endregion
    }
    #endregion
}
