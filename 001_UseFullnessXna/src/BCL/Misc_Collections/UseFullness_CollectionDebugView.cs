using System; //ArgumentNullException
using System.Collections.Generic; //ICollection<T>
using System.Diagnostics; // DebuggerDisplay, DebuggerBrowsable, DebuggerTypeProxy

namespace UseFullness {
    /// <summary>Provides a debug view of the collection.</summary>
    /// <typeparam name="T">The type of element in this collection.</typeparam>
    internal sealed class UseFullness_CollectionDebugView<T> {

        /// <summary>The collection that will be viewed</summary>
        private readonly IEnumerable<T> collection;

        /// <summary>Construct a new debug viewer based on a collection</summary>
        /// <param name="collection">The collection to view</param>
        public UseFullness_CollectionDebugView( IEnumerable<T> collection ) {
            // The collection is stored without a check and is read only when the debugger expands
            // the view.
            this.collection = collection;
        }

        /// <summary>The items in the collection</summary>
        [DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
        public T[] Items {
            // A new array is built on every debugger read, and RootHidden shows its elements
            // directly instead of an Items node.
            get { return ExceptionHelper.ToArrayCheckNull( collection, "" ); }
        }
    }

} //namespace
