#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
#endregion

namespace UseFullness {
	/// <summary>
	/// A two-way dictionary: a value can be found from its key, and a key from its value.
	/// </summary>
	/// <typeparam name="TKey"> The key type for the dictionary. </typeparam>
	/// <typeparam name="TValue"> The value type for the dictionary. </typeparam>
	/// <remarks>
	/// One value may be stored under several keys; looking it up then gives one of those keys.
	/// </remarks>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_DictionaryDebugView<,>))]
	public class DoubleDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
		#region Fields - private
		private Dictionary<TKey, TValue> _values;
		private Dictionary<TValue, HashSet<TKey>> _keys;
		#endregion

		#region Constructors - public
		/// <summary>
		/// Creates a new instance of the <see cref="DoubleDictionary{TKey,TValue}"/> class.
		/// </summary>
		/// <param name="keyComparer"> The comparer of the keys, or <see langword="null"/> for the default. </param>
		/// <param name="valueComparer"> The comparer of the values, or <see langword="null"/> for the default. </param>
		public DoubleDictionary(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer)
			: this(0, keyComparer, valueComparer) {
		}

		public DoubleDictionary(IEqualityComparer<TKey> keyComparer)
			: this(0, keyComparer, null) {
		}

		public DoubleDictionary(int capacity, IEqualityComparer<TKey> keyComparer)
			: this(capacity, keyComparer, null) {
		}

		private DoubleDictionary(int capacity, IEqualityComparer<TKey> keyComparer,
			IEqualityComparer<TValue> valueComparer) {
			_values = new Dictionary<TKey, TValue>(capacity, keyComparer);
			_keys = new Dictionary<TValue, HashSet<TKey>>(capacity, valueComparer);
		}
		#endregion

		#region Properties - public
		/// <summary>
		/// Gets or sets the value stored under the specified <paramref name="key"/>.
		/// </summary>
		/// <exception cref="KeyNotFoundException"> The key is got and does not exist. </exception>
		public TValue this[TKey key] {
			get { return _values[key]; }
			set {
				TValue old;
				if (_values.TryGetValue(key, out old))
					removeKey(key, old);
				_values[key] = value;
				addKey(key, value);
			}
		}

		public int Count {
			get { return _values.Count; }
		}

		public IEqualityComparer<TKey> KeyComparer {
			get { return _values.Comparer; }
		}
		#endregion

		#region Methods - public
		public void Add(TKey key, TValue value) {
			_values.Add(key, value);
			addKey(key, value);
		}

		public bool ContainsKey(TKey key) {
			return _values.ContainsKey(key);
		}

		public bool ContainsValue(TValue value) {
			return _keys.ContainsKey(value);
		}

		/// <summary>
		/// Gets a key under which the specified <paramref name="value"/> is stored.
		/// </summary>
		/// <exception cref="KeyNotFoundException"> The value does not exist. </exception>
		public TKey GetKey(TValue value) {
			return _keys[value].First();
		}

		/// <summary>
		/// Returns whether the specified <paramref name="value"/> is stored under the specified <paramref name="key"/>.
		/// </summary>
		public bool KeyValueMatch(TKey key, TValue value) {
			TValue current;
			return _values.TryGetValue(key, out current) && _keys.Comparer.Equals(current, value);
		}

		public bool TryGetValue(TKey key, out TValue value) {
			return _values.TryGetValue(key, out value);
		}

		public bool RemoveKey(TKey key) {
			TValue value;
			if (!_values.TryGetValue(key, out value))
				return false;

			_values.Remove(key);
			removeKey(key, value);
			return true;
		}

		/// <summary>
		/// Removes the specified <paramref name="value"/> with one key under which it is stored.
		/// </summary>
		public bool RemoveValue(TValue value) {
			return ContainsValue(value) && RemoveKey(GetKey(value));
		}

		public void Clear() {
			_values.Clear();
			_keys.Clear();
		}

		public KeyValuePair<TKey, TValue>[] ToArray() {
			return ExceptionHelper.ToArray(this);
		}

		public ReadOnly AsReadOnly() {
			return new ReadOnly(this);
		}

		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() {
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion

		#region Methods - private
		private void addKey(TKey key, TValue value) {
			HashSet<TKey> keys;
			if (!_keys.TryGetValue(value, out keys))
				_keys.Add(value, keys = new HashSet<TKey>(KeyComparer));
			keys.Add(key);
		}

		private void removeKey(TKey key, TValue value) {
			var keys = _keys[value];
			keys.Remove(key);
			if (keys.Count == 0)
				_keys.Remove(value);
		}
		#endregion

		#region Methods - interface
		ICollection<TKey> IDictionary<TKey, TValue>.Keys {
			get { return _values.Keys; }
		}

		ICollection<TValue> IDictionary<TKey, TValue>.Values {
			get { return _values.Values; }
		}

		bool IDictionary<TKey, TValue>.Remove(TKey key) {
			return RemoveKey(key);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) {
			return KeyValueMatch(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
			return KeyValueMatch(item.Key, item.Value) && RemoveKey(item.Key);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			((ICollection<KeyValuePair<TKey, TValue>>)_values).CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly {
			get { return false; }
		}
		#endregion

		#region Structs
		public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>, IDisposableCheck {
			#region Fields - private
			private Dictionary<TKey, TValue>.Enumerator _enum;
			private bool _disposed;
			#endregion

			#region Constructors - internal
			internal Enumerator(DoubleDictionary<TKey, TValue> dictionary) {
				_enum = dictionary._values.GetEnumerator();
				_disposed = false;
			}
			#endregion

			#region Properties - public
			public KeyValuePair<TKey, TValue> Current {
				get { return _enum.Current; }
			}

			object IEnumerator.Current {
				get { return Current; }
			}

			public bool IsDisposed {
				get { return _disposed; }
			}
			#endregion

			#region Methods - public
			public void Dispose() {
				if (IsDisposed)
					return;
				_disposed = true;
				_enum.Dispose();
			}

			public bool MoveNext() {
				return _enum.MoveNext();
			}
			#endregion

			#region Methods - interface
			void IEnumerator.Reset() {
				ExceptionHelper.EnumReset();
			}
			#endregion
		}
		#endregion

		#region Classes
		/// <summary>
		/// A read-only view of a <see cref="DoubleDictionary{TKey,TValue}"/>.
		/// </summary>
		public class ReadOnly : ReadOnlyDictionary<TKey, TValue> {
			private DoubleDictionary<TKey, TValue> _dict;

			public ReadOnly(DoubleDictionary<TKey, TValue> dictionary)
				: base(dictionary) {
				_dict = dictionary;
			}

			public override bool ContainsValue(TValue value) {
				return _dict.ContainsValue(value);
			}

			/// <inheritdoc cref="DoubleDictionary{TKey,TValue}.GetKey"/>
			public TKey GetKey(TValue value) {
				return _dict.GetKey(value);
			}
		}
		#endregion
	}
}
