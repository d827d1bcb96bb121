using System; //ArgumentNullException
using System.Collections.Generic; //ICollection<T>
using System.Diagnostics; // DebuggerDisplay, DebuggerBrowsable, DebuggerTypeProxy

namespace UseFullness {

    /// <summary>
    /// Provides a debug view for the key set of a dictionary.
    /// </summary>
    /// <typeparam name="TKey">Type of key in the dictionary.</typeparam>
    /// <typeparam name="TValue">Type of value in the dictionary.</typeparam>
    internal sealed class UseFullness_KeyCollectionDebugView<TKey, TValue> {

        /// <summary>Key collection that is being viewed</summary>
        private readonly ICollection<TKey> collect;

        /// <summary>Construct a debug view for a key collection</summary>
        /// <param name="collect">Collection to construct the view around</param>
        public UseFullness_KeyCollectionDebugView( ICollection<TKey> collect ) {
            // The key collection is kept by reference, so the view always reflects the live keys.
            this.collect = collect;
        }

        /// <summary>Keys within the collection</summary>
        [DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
        public TKey[] Items {
            // The array is rebuilt on every debugger read, and RootHidden flattens it into the
            // keys themselves.
            get { return ExceptionHelper.ToArrayCheckNull( collect, "" ); }
        }
    }
}//namespace
