#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

namespace UseFullness {
	/// <summary>
	/// A dictionary that keeps its elements in the order their keys were added.
	/// </summary>
	/// <typeparam name="TKey"> The key type for the dictionary. </typeparam>
	/// <typeparam name="TValue"> The value type for the dictionary. </typeparam>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_DictionaryDebugView<,>))]
	public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
		#region Fields - private
		private Dictionary<TKey, TValue> _dict;
		private List<TKey> _order = new List<TKey>();
		#endregion

		#region Constructors - public
		/// <summary>
		/// Creates a new, empty instance of the <see cref="OrderedDictionary{TKey,TValue}"/> class.
		/// </summary>
		/// <param name="comparer">
		/// The comparer of the keys, or <see langword="null"/> for the default comparer.
		/// </param>
		public OrderedDictionary(IEqualityComparer<TKey> comparer) {
			_dict = new Dictionary<TKey, TValue>(comparer);
		}
		#endregion

		#region Properties - public
		/// <summary>
		/// Gets or sets the value of <paramref name="key"/>; a new key is put after all the others.
		/// </summary>
		/// <param name="key"> The key whose value to get or set. </param>
		/// <exception cref="KeyNotFoundException">
		/// The property is retrieved and <paramref name="key"/> does not exist in the dictionary.
		/// </exception>
		public TValue this[TKey key] {
			get { return _dict[key]; }
			set {
				if (!_dict.ContainsKey(key))
					_order.Add(key);
				_dict[key] = value;
			}
		}

		/// <summary>
		/// Gets the keys, in the order they were added.
		/// </summary>
		public ICollection<TKey> Keys {
			get { return _order.AsReadOnly(); }
		}

		/// <summary>
		/// Gets the values, in the order of their keys.
		/// </summary>
		public ICollection<TValue> Values {
			get { return new DictionaryValueCollection<TKey, TValue>(this); }
		}

		/// <summary>
		/// Returns the number of elements in the <see cref="OrderedDictionary{TKey,TValue}"/>.
		/// </summary>
		public int Count {
			get { return _dict.Count; }
		}
		#endregion

		#region Methods - public
		/// <summary>
		/// Adds <paramref name="key"/> and its <paramref name="value"/> after all the other elements.
		/// </summary>
		/// <param name="key"> The key of the element to add. </param>
		/// <param name="value"> The value of the element to add. </param>
		/// <exception cref="ArgumentException"> <paramref name="key"/> already exists. </exception>
		public void Add(TKey key, TValue value) {
			_dict.Add(key, value);
			_order.Add(key);
		}

		public bool ContainsKey(TKey key) {
			return _dict.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TValue value) {
			return _dict.TryGetValue(key, out value);
		}

		/// <summary>
		/// Removes the element of <paramref name="key"/>; the others keep their order.
		/// </summary>
		/// <param name="key"> The key of the element to remove. </param>
		/// <returns> <see langword="true"/> if the element was found and removed. </returns>
		public bool Remove(TKey key) {
			if (!_dict.Remove(key))
				return false;
			_order.RemoveAt(_order.FindIndex(k => _dict.Comparer.Equals(k, key)));
			return true;
		}

		public void Clear() {
			_dict.Clear();
			_order.Clear();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the elements in the order they were added.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			foreach (var key in _order)
				yield return new KeyValuePair<TKey, TValue>(key, _dict[key]);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion

		#region Methods - interface
		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) {
			return ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Contains(item);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
			return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly {
			get { return false; }
		}
		#endregion

		#region Classes
		/// <summary>
		/// A read-only view of an <see cref="OrderedDictionary{TKey,TValue}"/>.
		/// </summary>
		public sealed class ReadOnly {
			private OrderedDictionary<TKey, TValue> _dict;

			/// <summary>
			/// Creates a read-only view of <paramref name="dictionary"/>.
			/// </summary>
			/// <param name="dictionary"> The base dictionary. </param>
			/// <exception cref="ArgumentNullException">
			/// The <paramref name="dictionary"/> is <see langword="null"/>.
			/// </exception>
			public ReadOnly(OrderedDictionary<TKey, TValue> dictionary) {
				if (dictionary == null)
					throw new ArgumentNullException("dictionary");

				_dict = dictionary;
			}

			/// <summary>
			/// Gets the value of <paramref name="key"/>.
			/// </summary>
			/// <exception cref="KeyNotFoundException"> <paramref name="key"/> does not exist. </exception>
			public TValue this[TKey key] {
				get { return _dict[key]; }
			}

			public bool ContainsKey(TKey key) {
				return _dict.ContainsKey(key);
			}
		}
		#endregion
	}
}
