using System; //ArgumentNullException
using System.Collections.Generic; //ICollection<T>, IDictionary<T,T>
using System.Diagnostics; // DebuggerDisplay, DebuggerBrowsable, DebuggerTypeProxy

namespace UseFullness {
    /// <summary>
    /// Provides a debug view of a dictionary.
    /// </summary>
    /// <typeparam name="TKey">The type of key in the dictionary.</typeparam>
    /// <typeparam name="TValue">The type of values in the dictionary.</typeparam>
    internal sealed class UseFullness_DictionaryDebugView<TKey, TValue> {

        /// <summary>The dictionary that will be viewed by the debug view</summary>
        private readonly IDictionary<TKey, TValue> dictionary;

        /// <summary>Construct a new debug view</summary>
        /// <param name="dictionary">The dictionary to construct the viewer around</param>
        public UseFullness_DictionaryDebugView( IDictionary<TKey, TValue> dictionary ) {
            // The dictionary is stored as passed; nothing is copied until the debugger asks for
            // Items.
            this.dictionary = dictionary;
        }

        /// <summary>Items contained within the dictionary</summary>
        [DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
        public KeyValuePair<TKey, TValue>[] Items {
            // Each read produces a fresh array of key/value pairs, and RootHidden lists those
            // pairs directly under the dictionary.
            get { return ExceptionHelper.ToArray( dictionary ); }
        }
    }
}//namespace
