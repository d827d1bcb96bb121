using System; //ArgumentNullException
using System.Collections.Generic; //ICollection<T>
using System.Diagnostics; // DebuggerDisplay, DebuggerBrowsable, DebuggerTypeProxy

namespace UseFullness {

    /// <summary>
    /// Provides a debug view for the value set of a dictionary.
    /// </summary>
    /// <remarks>Almost exactly the same as the Key debug method</remarks>
    /// <typeparam name="TKey">Type of key in the dictionary.</typeparam>
    /// <typeparam name="TValue">Type of value in the dictionary.</typeparam>
    internal sealed class UseFullness_ValueCollectionDebugView<TKey, TValue> {

        /// <summary>The value collection that is being viewed</summary>
        private readonly ICollection<TValue> collect;

        /// <summary>Construct a debug view for a value collection</summary>
        /// <param name="collect">Collection to construct the view around</param>
        public UseFullness_ValueCollectionDebugView( ICollection<TValue> collect ) {
            // The value collection is kept by reference, so the view always reflects the live
            // values.
            this.collect = collect;
        }

        /// <summary>Items within the collection</summary>
        [DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
        public TValue[] Items {
            // The array is rebuilt on every debugger read, and RootHidden shows the values without
            // an extra Items level.
            get { return ExceptionHelper.ToArrayCheckNull( collect, "" ); }
        }
    }
}//namespace
