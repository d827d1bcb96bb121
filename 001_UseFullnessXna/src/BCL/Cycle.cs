using System; //KeyValuePair/IEquatable/ArgumentNullException/IDisposable/Converter/Predicate/Attribute
using System.Collections; //ICollection/IEnumerator
using System.Collections.Generic; //IList<T>/IEnumerable<T>/Generic Collection
using System.Threading; //Interlocked
using System.Diagnostics; //DebuggerDisplay/DebuggerTypeProxy
using System.Runtime.Serialization; //ISer/DeISer

namespace UseFullness {
    /// <summary>Provides a constant-sized collection interface that rotates through it's items.</summary>
    /// <remarks>Usage: IList interface calls methods/properties act relative to
    /// the current position.<br />
    /// Calling Item[i] returns Item[( i + pos ) % Count].<br />
    /// Calling RemoveAt(i) is same as Current = default<br />
    /// Calling Insert(i, item) is same as Move(i); Current = item</remarks>
    [DebuggerTypeProxy( typeof( UseFullness_CollectionDebugView<> ))]
    [DebuggerDisplay( "Count = {Count}" )] [Serializable]
    public class Cycle<T> : ICycle<T>, ICollection, IChangeNotify, ISerializable, IDeserializationCallback,
    IRandomSelect<T>, ISearchable<T>, IChangeCounter, IArrayConvertible<T> {
        /// <summary>The items stored in the cycle</summary>
        private T[] _items;
        /// <summary>The current position within the cycle</summary>
        private int _pos = 0;
        /// <summary>The amount of changes made to the collection</summary>
        private int _changes; public int Changes { get { return _changes; } private set { _changes = value; } }
        /// <summary>The event used for change notification</summary>
        private ChangeNotifyEventHandler _notify;

    #region Constructors
        /// <summary>Construct a cycle big enough to hold the items with a specified size</summary>
        /// <param name="size">The size of the cycle to create</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="size"/> is not greater than 0</exception>
        public Cycle( int size ) {
            // The size must be positive because Move takes the position modulo Count, and a
            // zero-length array would divide by zero.
            if( ! ( size > 0 ) ) throw new ArgumentOutOfRangeException( "size" );
            _items = new T[size];
        }

        /// <summary>Constructs a cycle with the exact size of the collection</summary>
        /// <param name="collection">The items to pass through</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is null</exception>
        public Cycle( IEnumerable<T> collection ) {
            _items = ExceptionHelper.ToArrayCheckNull( collection, "collection" );
            // An empty collection is refused for the same reason: Count 0 breaks the modulus in
            // Move and the index in Current.
            if( _items.Length == 0 ) throw ExceptionHelper.CollectEmpty();
        }


        /// <summary>Constructs a cycle with the exact size of the collection</summary>
        /// <param name="collection">The items to pass through</param>
        /// <param name="size">The size of the cycle</param>
        public Cycle( IEnumerable<T> collection, int size ) {
            // Error checking
            _items = ExceptionHelper.ToArrayCheckNull( collection, "collection" );
            // The size may not be smaller than the collection, so no item is dropped. The size <=
            // 0 test catches an empty collection with size 0.
            if( size < _items.Length || size <= 0 ) throw new ArgumentOutOfRangeException( "size" );

            // Existing items keep indices 0..n-1 and the extra tail slots hold default(T).
            // Example: 3 items with size 5 leaves slots 3 and 4 at default.
            Array.Resize<T>( ref _items, size );
        }
    #endregion

    #region Public Properties
        /// <summary>Current position of the array; values equal Item[0]</summary>
        /// <remarks>Setting the current field replaces the current item with the
        /// specified value and then invokes the cycle changed event</remarks>
        /// <returns>The value stored at the location</returns>
        public T Current {
            get { return _items[_pos]; }
            set {
                T old = _items[_pos];
                _items[_pos] = value;
                // Every write bumps Changes, which makes any live enumerator throw on its next
                // MoveNext.
                CallChange();
            } //end set
        }

        /// <summary>Number of elements able to be processed by the cycle</summary>
        /// <value>Size of the array created to store the items</value>
        public int Count { get { return _items.Length; } }

        /// <summary>True if the Cycle is of fixed size.</summary>
        bool ICycle<T>.IsFixedSize { get { return true; } }

        /// <summary>Whether the collection is considered read-only</summary>
        /// <returns>False</returns>
        bool ICollection<T>.IsReadOnly { get { return false; } }
    #endregion

    #region Public Methods
        /// <summary>Get the value stored at a position relative to the current position</summary>
        /// <remarks>Rotation computed by: pos = ( pos + amount ) % Count</remarks>
        /// <param name="amount">The amount to adjust the pos by</param>
        /// <returns>The value stored at the new position</returns>
        public T Move( int amount ) {
            // Moving never calls CallChange, so repositioning does not invalidate enumerators.
            if( amount == 0 ) return _items[_pos]; // return item at current pos

            // C# % keeps the sign of the dividend. Example: pos 1, amount -3, Count 4 gives -2,
            // which the next line turns into 2.
            int p = ( _pos + amount ) % Count;
            if( p < 0 ) p += Count; // to ensure positive number
            _pos = p;

            return _items[_pos];
        }

        /// <summary>Moves to the next location; Move( 1 )</summary>
        /// <returns>The value stored at the new position</returns>
        /// <remarks>Calling this is the same as calling Move( 1 )</remarks>
        public T MoveNext() { return Move( 1 ); }

        /// <summary>Move to the next previous; Move( -1 )</summary>
        /// <returns>The value stored at the new position</returns>
        /// <remarks>Calling this is the same as calling Move( -1 )</remarks>
        public T MoveBack() { return Move( -1 ); }

        /// <summary>Moves the position and sets the current field to the
        /// specified item</summary>
        /// <remarks>Calling this method is the same as performing the following code<br />
        /// Move( amount ); Current = item;</remarks>
        /// <param name="amount">The amount to move</param>
        /// <param name="item">The value to set the resulting position to</param>
        public void MoveSet( int amount, T item ) { Move( amount ); Current = item; }

        /// <summary>Replaces the current item with the new item and then moves to
        /// a new position</summary>
        /// <param name="item">The item to replace the current item with</param>
        /// <param name="amount">The amount to move to a new position</param>
        /// <returns>The value stored at the new position</returns>
        public T SetMove( T item, int amount ) { Current = item; return Move( amount ); }

        /// <summary>Reset all the items to the default value of the type</summary>
        public void Clear() {
            // Only the values are reset; Count and the current position stay as they were.
            Array.Clear( _items, 0, _items.Length );
            CallChange();
        }

        /// <summary>Check whether the item is stored in the collection</summary>
        /// <param name="item">The item to search for; null allowed</param>
        /// <returns>True if the item is located inside the collection</returns>
        public bool Contains( T item ) { return Array.IndexOf<T>( _items, item ) > -1; }

        /// <summary>Returns the first item to match the specified predicate</summary>
        /// <param name="match">The predicate to match the elements against</param>
        /// <returns>Item if match returns true for item; default otherwise</returns>
        public T Find( Predicate<T> match ) { return ExceptionHelper.Find( this, match ); }

        /// <summary>Determines whether any items match the given predicate</summary>
        /// <param name="match">The predicate used to determine matching</param>
        /// <returns>True if any items satisfy the given predicate</returns>
        public bool Exists( Predicate<T> match ) { return ExceptionHelper.Exists( this, match ); }

        /// <summary>Determines whether all items satisfy the predicate</summary>
        /// <param name="match">The predicate to test all items against</param>
        /// <returns>True if all items satisfy the predicate, false if any fail</returns>
        public bool TrueForAll( Predicate<T> match ) { return ExceptionHelper.TrueForAll( this, match ); }

        /// <summary>Copy all items ordered in the array and place them at the specified
        /// index</summary>
        /// <param name="array">Array to copy into</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">Combined length is above array length</exception>
        public void CopyTo( T[] array ) { CopyTo( array, 0 ); }

        /// <summary>Copy all items ordered in the array and place them at the specified
        /// index</summary>
        /// <param name="array">Array to copy into</param>
        /// <param name="arrayIndex">The starting location within the new array to place
        /// all the items</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than
        /// zero or combined length is above array length</exception>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is null</exception>
        public void CopyTo( T[] array, int arrayIndex ) {
            CopyTo( array, arrayIndex, Count );
        }

        /// <summary>Copy all items ordered in the array and place them at the specified
        /// index</summary>
        /// <param name="array">Array to copy into</param>
        /// <param name="arrayIndex">The starting location within the new array to place
        /// all the items</param>
        /// <param name="count">The amount of elements to copy</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than
        /// zero or combined length is above array length</exception>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is null</exception>
        public void CopyTo( T[] array, int arrayIndex, int count ) { ExceptionHelper.DoCopyToArray( this, array, arrayIndex, count ); }

        /// <summary>Copys items stored in this class to the array</summary>
        /// <param name="array">The array to place items into</param>
        /// <param name="index">The starting index</param>
        void ICollection.CopyTo( Array array, int index ) { ExceptionHelper.CopyCast( array, this, index ); }

        /// <summary>Converts the contents of collection to an array</summary>
        /// <returns>An array of exact length containing all items</returns>
        public T[] ToArray() { return ExceptionHelper.ToArray( this ); }

        /// <summary>Convert the current collection to output with a converter function that converts each input to output</summary>
        /// <typeparam name="TOutput">The out type that the converter converts to</typeparam>
        /// <param name="converter">The converter used to convert each element in the collection</param>
        public Cycle<TOutput> ConvertAll<TOutput>( Converter<T, TOutput> converter ) {
            if( converter == null ) throw new ArgumentNullException( "converter" );

            // The new cycle starts at position 0. SetMove writes a value and then steps 1, so
            // after Count steps the position wraps back to 0.
            Cycle<TOutput> res = new Cycle<TOutput>( Count );
            // Enumeration starts at this cycle's current item, so that item lands at index 0 of
            // the result. Example: with pos 2 of 4, source slots 2,3,0,1 go to result slots 0..3.
            foreach( T i in this ) res.SetMove( converter.Invoke( i ), 1 );

            return res;
        }
    #endregion

    #region Enumerator
        /// <summary>Gets an enumerator that iterates through the Cycle</summary>
        /// <returns>Enumerator that iterates through the Cycle</returns>
        public Enumerator GetEnumerator() { return new Enumerator( this ); }
        /// <summary>
        /// The explicit interface forms box the struct enumerator; foreach over a Cycle&lt;T&gt;
        /// uses the public struct directly.
        /// </summary>
        System.Collections.Generic.IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>Supports a simple iteration over a generic cycle</summary>
        public struct Enumerator : IEnumerator<T>, IDisposableCheck {
            /// <summary>
            /// The fields below are a snapshot taken when the enumerator is created.
            /// </summary>
            private Cycle<T> cycle;
            private readonly int changes, position, numItems;

            /// <summary>Represents the current position within the enumeration</summary>
            private int curPos;
            private T _current;
            private bool _disposed;
            internal Enumerator( Cycle<T> Cycle ) {
                cycle = Cycle;
                // Any CallChange after this point makes MoveNext throw.
                changes = Cycle.Changes; // Get Changes
                // The start position is fixed here. A later Move does not bump Changes, so it
                // leaves both the order and the validity of this enumeration unchanged.
                position = Cycle._pos;
                numItems = Cycle.Count;

                // The value -1 means before the first element; Current stays default(T) until
                // MoveNext succeeds.
                curPos = -1;
                _disposed = false;
                _current = default( T );
            }

            private void checkChange() {
                ExceptionHelper.CheckDisposed( this );
                // This check runs before the bounds test, so a modified or disposed enumerator
                // fails even when it is already past the end.
                if( changes != cycle.Changes ) throw ExceptionHelper.EnumColModified();
            }

            /// <summary>Gets the element at the current position of the enumerator.</summary>
            /// <returns>The element in the cycle at the current position of the
            /// enumerator.</returns>
            public T Current { get { return _current; } }
            /// <summary>Gets the element at the current position of the enumerator.</summary>
            /// <returns>The element in the cycle at the current position of the
            /// enumerator.</returns>
            object IEnumerator.Current { get { return Current; } }
            public bool IsDisposed { get { return _disposed; } }

            /// <summary>Releases all resources used by this enumerator</summary>
            public void Dispose() {
                if( IsDisposed ) return;

                _disposed = true;
                // The cycle and the current item are released so the enumerator holds no
                // references after disposal.
                cycle = null;
                // curPos is parked on the last index, so the end-of-sequence branch is the one
                // left to take.
                curPos = numItems - 1;
                _current = default( T );
            }

            /// <summary>Advances the enumerator to the next element of the collection.</summary>
            /// <returns>true if the enumerator was successfully advanced to the next element;
            /// false if the enumerator has passed the end of the collection.</returns>
            /// <exception cref="T:System.InvalidOperationException">The collection was modified
            /// after the enumerator was created.</exception>
            public bool MoveNext() {
                checkChange();
                // The end is measured against the count captured at creation, not the live Count.
                if( curPos == numItems - 1 ) {
                    _current = default( T );

                    return false;
                } else {
                    curPos++;
                    // Indices wrap from the captured position. Example: position 2 with 4 items
                    // reads slots 2, 3, 0, 1.
                    _current = cycle._items[( curPos + position ) % numItems];

                    return true;
                } //end if checks
            } // end movenext

            void IEnumerator.Reset() { ExceptionHelper.EnumReset(); }

        } // end enumerator
    #endregion

    #region Fixed Collection Methods
        /// <summary>
        /// The size is fixed, so Add and Remove always throw rather than change Count.
        /// </summary>
        bool ICollection<T>.Remove( T item ) { throw ExceptionHelper.CollectFixedSize(); }
        void ICollection<T>.Add( T item ) { throw ExceptionHelper.CollectFixedSize(); }
        
        /// <summary>Gets a value indicating whether access to the ICollection is not thread-safe.</summary>
        /// <returns>false because all operations must be done on the same thread.</returns>
        bool ICollection.IsSynchronized { get { return false; } }
        /// <summary>Gets an object that can be used to synchronize access to the ICollection.</summary>
        /// <returns>The instance of the cycle class.</returns>
        object ICollection.SyncRoot { get { return this; } }

        /// <summary>Invokes the collection changed event</summary>
        protected void CallChange() {
            // Changes is incremented first so handlers receive the new count in the event args.
            Changes++;
            OnCollectionChanged( new ChangeEventArgs( Changes ) );
        } // end change

        /// <summary>Invokes the collection changed event</summary>
        /// <param name="e">The argument to pass to the event</param>
        protected void OnCollectionChanged( ChangeEventArgs e ) {
            // The handler is copied to a local so an unsubscribe between the null test and the
            // call cannot leave a null to invoke.
            var ev = _notify; if( ev != null ) ev( this, e );
        } // end change

        /// <summary>Raised when the collection is changed</summary>
        public event ChangeNotifyEventHandler CollectionChanged { add {
            // This is a lock-free subscribe: the combined delegate is swapped in only if _notify
            // still holds what was read; otherwise the loop retries.
            ChangeNotifyEventHandler ev;
            ChangeNotifyEventHandler mine = _notify;
            do {
                ev = mine;
                // Delegate.Combine with a null first argument returns value, so the first
                // subscriber needs no special case.
                ChangeNotifyEventHandler next = ( ChangeNotifyEventHandler )Delegate.Combine( ev, value );
                mine = Interlocked.CompareExchange( ref _notify, next, ev );
            } while( mine != ev );
        } remove {
            ChangeNotifyEventHandler ev;
            ChangeNotifyEventHandler mine = _notify;
            do {
                ev = mine;
                // Delegate.Remove returns the list unchanged when value is not in it, so removing
                // an unknown handler is harmless.
                ChangeNotifyEventHandler next = ( ChangeNotifyEventHandler )Delegate.Remove( ev, value );
                mine = Interlocked.CompareExchange( ref _notify, next, ev );
            } while( mine != ev );
        } //remove
        } //event
    #endregion

    #region Serialization
        /// <summary>Serializes contents of the array for future deserialization</summary>
        /// <param name="info">The serializer used to serialize the collection</param>
        /// <param name="context">The context of the serialization</param>
        protected virtual void GetObjectData( SerializationInfo info, StreamingContext context ) {
            if( info == null ) throw new ArgumentNullException( "info" );

            // These keys must match the ones read back in OnDeserialization.
            info.AddValue( serChanges, Changes );
            info.AddValue( serPosition, _pos );
            // The count is stored separately so the array length can be checked against it on
            // load.
            info.AddValue( serCount, Count );
            info.AddValue( serList, _items, typeof( T[] ) );
        }

        // Explicit interface implementation for GetObjectData
        void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context ) {
            GetObjectData( info, context );
        }

        /// <summary>The serializer attached to the deserialization process gets stored in this
        /// field for future use (OnDeserialization(object) call)</summary>
        private SerializationInfo sInfo;

        /// <summary>Serialization constructor of the array</summary>
        /// <param name="info">The serializer used to deserialize the collection</param>
        /// <param name="context">The context of the serialization</param>
        protected Cycle( SerializationInfo info, StreamingContext context ) {
            if( info == null ) throw new ArgumentNullException( "info" );
            // Only the info is kept here. Reading waits for OnDeserialization, when the object
            // graph, including the array, is fully restored.
            sInfo = info;
        }

        /// <summary>Callback called when all the objects are deserialized</summary>
        /// <param name="sender">The sender of the event (null)</param>
        protected void OnDeserialization( object sender ) {
            if( sInfo == null ) ExceptionHelper.SerialNull();

            Changes = sInfo.GetInt32( serChanges );
            _pos = sInfo.GetInt32( serPosition );

            int count = sInfo.GetInt32( serCount );
            T[] data = ( T[] )sInfo.GetValue( serList, typeof( T[] ) );
            if( data == null ) ExceptionHelper.SerialMissingVals();

            if( !( data.Length == count ) ) ExceptionHelper.SerialCountMismatch();

            _items = data;
            // The info is released once consumed.
            sInfo = null;
        }

        /// <summary>The serialize value used when serializing the list</summary>
        private const string serList = "list",
                             serChanges = "changes",
                             serPosition = "position",
                             serCount = "count";

        // Explicit interface implementation for OnDeserialization
        void IDeserializationCallback.OnDeserialization( object sender ) {
            OnDeserialization( sender );
        }
    #endregion

    #region Static Methods
        /// <summary>Resize the specified collection to a different size; checks if the
        /// collection is null or has the same size; or copies supporting either
        /// size</summary>
        /// <param name="cycle">The collection to resize</param>
        /// <param name="newSize">The new size of the collection</param>
        public static void Resize( ref Cycle<T> cycle, int newSize ) {
            // The new size must be positive for the same modulus reason as in the constructor.
            if( ! ( newSize > 0 ) ) throw new ArgumentOutOfRangeException( "newSize" );

            if( cycle == null ) {
                // A null reference is replaced with a fresh cycle of newSize holding default
                // values.
                cycle = new Cycle<T>( newSize ); // At least create it...
            } //null check
            else {
                // When the size is unchanged, nothing happens: no event is raised and the position
                // is kept.
                if( cycle.Count == newSize ) return;

                T[] temp = new T[newSize]; // Create a new temp array to hold old stuff
                // Math.Min drops items past newSize when shrinking; when growing, the extra slots
                // stay default(T).
                cycle.CopyTo( temp, 0, Math.Min( cycle.Count, newSize ) );
                cycle._items = temp; // Assign new array; saves memory coping

                // The old position has no meaning in the new array, so the position restarts at 0.
                cycle._pos = 0; // Reset pos
                // The change event invalidates enumerators that still point at the old array.
                cycle.CallChange(); // Fire of event
            }
        } //resize
    #endregion

    #region Random Gens
        /// <summary>Retrieves a random element from the cycle using a random class</summary>
        /// <param name="generator">The class to generate a random number with</param>
        /// <returns>Random element within the collection</returns>
        public T RandomElement( RandomGen generator ) { return RandomGen.RandomGrab( _items, generator ); }
        /// <summary>Retrieves a random element from the cycle using a random class</summary>
        /// <param name="generator">The class to generate a random number with</param>
        /// <returns>Random element within the collection</returns>
        public T RandomElement( Random generator ) { return RandomGen.RandomGrab( _items, generator ); }
        /// <summary>Retrieves a random element from the cycle using a random class</summary>
        /// <param name="generator">The class to generate a random number with</param>
        /// <returns>Random element within the collection</returns>
        public T RandomElement( System.Security.Cryptography.RandomNumberGenerator generator ) { return RandomGen.RandomGrab( _items, generator ); }
    #endregion

    } //cycle
} //namespace
