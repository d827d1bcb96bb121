using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DalmeDex
{
    /// <summary>Provides a debug view of the collection.</summary>
    /// <typeparam name="T">The type of element in this collection.</typeparam>
    internal sealed class DalmeDex_CollectionDebugView<T>
    {
        /// <summary>The collection that will be viewed</summary>
        private readonly IEnumerable<T> collection;

        /// <summary>Construct a new debug viewer based on a collection</summary>
        /// <param name="collection">The collection to view</param>
        public DalmeDex_CollectionDebugView(IEnumerable<T> collection)
        {
            this.collection = collection;
        }

        /// <summary>The items in the collection</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public T[] Items
        {
            get { return collection.ToArray(); }
        }
    }
}
