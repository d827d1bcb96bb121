using System; //ArgumentNullException
using System.Collections.Generic; //ICollection<T>
using System.Diagnostics; // DebuggerDisplay, DebuggerBrowsable, DebuggerTypeProxy

namespace UseFullness {

    /// <summary>Provides a debug view of the collection.
    /// <remarks>This is similar to the class above but instead requires
    /// an IArrayConvertible interface.</remarks></summary> 
    /// <typeparam name="T">The type of element in this collection.</typeparam>
    internal sealed class UseFullness_PriorityDebugView<T> {

        /// <summary>The collection that will be debugged</summary>
        private readonly IArrayConvertible<PriorityNode<T>> collection;

        /// <summary>
        /// Construct a new debug viewer.
        /// </summary>
        /// <param name="collection">
        /// The collection to view
        /// </param>
        public UseFullness_PriorityDebugView( IArrayConvertible<PriorityNode<T>> collection ) {
            // The collection is held through IArrayConvertible, so the view needs only ToArray and
            // no enumeration logic of its own.
            this.collection = collection;
        }

        /// <summary>
        /// Retrieve the items in the collection.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
        public PriorityNode<T>[] Items {
            // The collection's own ToArray decides the order in which nodes appear, and the result
            // is rebuilt on each debugger read.
            get { return collection.ToArray(); }
        }
    }
}//namespace
