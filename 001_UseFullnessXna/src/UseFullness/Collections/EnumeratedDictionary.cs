#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

namespace UseFullness {
	/// <summary>
	/// A dictionary over a fixed set of keys, enumerated in the order they were given; only the values
	/// can change.
	/// </summary>
	/// <typeparam name="TKey"> The key type for the dictionary. </typeparam>
	/// <typeparam name="TValue"> The value type for the dictionary. </typeparam>
	[DebuggerDisplay("Count = {_keys.Length}")]
	public class EnumeratedDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>,
		IChangeCounter, IChangeNotify
	{
		#region Fields - private
		private TKey[] _keys;
		private TValue[] _values;
		private Dictionary<TKey, int> _indices = new Dictionary<TKey, int>();
		#endregion

		#region Constructors - public
		/// <summary>
		/// Creates a new instance of the <see cref="EnumeratedDictionary{TKey,TValue}"/> class over
		/// <paramref name="keys"/>, each holding the default value of <typeparamref name="TValue"/>.
		/// </summary>
		/// <param name="keys"> The keys of the dictionary. </param>
		/// <exception cref="ArgumentNullException"> <paramref name="keys"/> is <see langword="null"/>. </exception>
		/// <exception cref="ArgumentException"> <paramref name="keys"/> holds a key twice. </exception>
		public EnumeratedDictionary(IEnumerable<TKey> keys) {
			_keys = ExceptionHelper.ToArrayCheckNull(keys, "keys");
			_values = new TValue[_keys.Length];
			for (int i = 0; i < _keys.Length; ++i)
				_indices.Add(_keys[i], i);
		}
		#endregion

		#region Properties - public
		/// <summary>
		/// Gets or sets the value of <paramref name="key"/>. Setting it raises <see cref="CollectionChanged"/>.
		/// </summary>
		/// <param name="key"> One of the keys the dictionary was created with. </param>
		/// <exception cref="KeyNotFoundException"> <paramref name="key"/> is not one of the keys. </exception>
		public TValue this[TKey key] {
			get { return _values[_indices[key]]; }
			set {
				_values[_indices[key]] = value;
				unchecked { ++Changes; }
				if (CollectionChanged != null) CollectionChanged(this, new ChangeEventArgs(Changes));
			}
		}

		/// <summary>
		/// The number of times a value has been set.
		/// </summary>
		public int Changes { get; private set; }
		#endregion

		#region Methods - public
		/// <summary>
		/// Returns an enumerator of the keys and their values, in the order the keys were given.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			for (int i = 0; i < _keys.Length; ++i)
				yield return new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion

		#region IChangeNotify
		/// <summary>
		/// Occurs when a value is set.
		/// </summary>
		public event ChangeNotifyEventHandler CollectionChanged;
		#endregion
	}
}
