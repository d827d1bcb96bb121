#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using UseFullness.Linq;

#endregion

namespace UseFullness {
	/// <summary>
	/// A read-only dictionary.
	/// </summary>
	/// <typeparam name="TKey"> The key type for the dictionary. </typeparam>
	/// <typeparam name="TValue"> The value type for the dictionary. </typeparam>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_DictionaryDebugView<,>))]
	public class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>,
		ICollection, IRandomSelect<KeyValuePair<TKey, TValue>>,
		ISearchable<KeyValuePair<TKey, TValue>>
	{
		#region Fields - private
		/// <summary>
		/// Holds the caller's dictionary by reference; writes through this type are blocked, but
		/// changes made through the original reference still show here.
		/// </summary>
		private IDictionary<TKey, TValue> _dict;
		#endregion

		#region Constructors - public
		/// <summary>
		/// Creates a new instance of the <see cref="ReadOnlyDictionary{TKey,TValue}"/> class using the
		/// specified <paramref name="dictionary"/> as its base.
		/// </summary>
		/// <param name="dictionary"> The base dictionary. </param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="dictionary"/> is <see langword="null"/>.
		/// </exception>
		public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) {
			if (dictionary == null)
				throw new ArgumentNullException("dictionary");

			_dict = dictionary;
			// Keys and Values are built once and wrap the same dictionary, so they stay current
			// without being rebuilt.
			Keys = new DictionaryKeyCollection<TKey, TValue>(_dict);
			Values = new DictionaryValueCollection<TKey, TValue>(_dict);
		}
		#endregion

		#region Properties - public
		/// <summary>
		/// Gets the value associated with the specified <paramref name="key"/>.
		/// </summary>
		/// <param name="key"> The key whose value to get. </param>
		/// <returns>
		/// When this method returns, the value associated with the specified key, if the key is found;
		/// otherwise, the default value for the type of the value parameter. This parameter is passed
		/// uninitialized.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="key"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="KeyNotFoundException">
		/// The property is retrieved and <paramref name="key"/> does not exist in the collection.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This <see cref="ReadOnlyDictionary{TKey,TValue}"/> class is an immutable collection (a
		/// collection that cannot be modified after it is created) based on an existing
		/// <see cref="IDictionary{TKey,TValue}"/>.
		/// </para>
		/// <para>
		/// The get accessor is an O(1) operation.
		/// </para>
		/// Use the get accessor of the Item property in languages that support indexed properties to get
		/// values.
		/// </remarks>
		public virtual TValue this[TKey key] {
			// Forwards to the wrapped dictionary, so null keys and missing keys behave as that
			// dictionary defines.
			get { return _dict[key]; }
		}

		/// <summary>
		/// Gets a collection containing the keys in this <see cref="ReadOnlyDictionary{TKey,TValue}"/>.
		/// </summary>
		/// <returns> An <see cref="DictionaryKeyCollection{TKey,TValue}"/> containing the keys. </returns>
		public DictionaryKeyCollection<TKey, TValue> Keys { get; private set; }

		ICollection<TKey> IDictionary<TKey, TValue>.Keys {
			get { return Keys; }
		}

		/// <summary>
		/// Gets a collection containing the values in this <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		/// <returns>
		/// Indexed collection containing the values in this <see cref="IDictionary{TKey,TValue}"/>.
		/// </returns>
		public DictionaryValueCollection<TKey, TValue> Values { get; private set; }

		ICollection<TValue> IDictionary<TKey, TValue>.Values {
			get { return Values; }
		}

		/// <summary>
		/// Returns the number of <see cref="KeyValuePair{TKey,TValue}"/> in this
		/// <see cref="ReadOnlyDictionary{TKey,TValue}"/>.
		/// </summary>
		/// <returns>
		/// The number of <see cref="KeyValuePair{TKey,TValue}"/> in this
		/// <see cref="ReadOnlyDictionary{TKey,TValue}"/>.
		/// </returns>
		public int Count {
			get { return _dict.Count; }
		}
		#endregion

		#region Methods - public

		public KeyValuePair<TKey, TValue> Find(Predicate<KeyValuePair<TKey, TValue>> match) {
			return ExceptionHelper.Find(this, match);
		}

		public KeyValuePair<TKey, TValue> FindKey(Predicate<TKey> match) {
			// The PredicateConvert overload is chosen at compile time by the delegate type of
			// match, so FindKey and FindValue stay distinct even when TKey and TValue are the same
			// type.
			return Find(ExceptionHelper.PredicateConvert<TKey, TValue>(match));
		}

		public KeyValuePair<TKey, TValue> FindValue(Predicate<TValue> match) {
			return
				Find(ExceptionHelper.PredicateConvert<TKey, TValue>(match));
		}

		public bool Exists(Predicate<KeyValuePair<TKey, TValue>> match) {
			return ExceptionHelper.Exists(this, match);
		}

		public bool ExistsKey(Predicate<TKey> match) {
			return Exists(ExceptionHelper.PredicateConvert<TKey, TValue>(match));
		}

		public bool ExistsValue(Predicate<TValue> match) {
			return
				Exists(ExceptionHelper.PredicateConvert<TKey, TValue>(match));
		}

		public bool TrueForAll(Predicate<KeyValuePair<TKey, TValue>> match) {
			return ExceptionHelper.TrueForAll(this, match);
		}

		public bool TrueForAllKeys(Predicate<TKey> match) {
			return TrueForAll(ExceptionHelper.PredicateConvert<TKey, TValue>(match));
		}

		public bool TrueForAllValues(Predicate<TValue> match) {
			return TrueForAll(ExceptionHelper.PredicateConvert<TKey, TValue>(match));
		}

		/// <summary>
		/// Determines whether this <see cref="ReadOnlyDictionary{TKey,TValue}"/> contains the specified key.
		/// </summary>
		/// <param name="key"> The key to locate in this <see cref="IDictionary{TKey,TValue}"/>. </param>
		/// <returns>
		/// <see langword="true"/> if this <see cref="IDictionary{TKey,TValue}"/> contains an element with
		/// the specified <paramref name="key"/>; otherwise, <see langword="false"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="key"/> is <see langword="null"/>.
		/// </exception>
		public bool ContainsKey(TKey key) {
			// Goes to the dictionary's own key lookup, unlike ContainsValue, which scans every
			// pair.
			return _dict.ContainsKey(key);
		}

		/// <summary>
		/// Determines whether the <see cref="ReadOnlyDictionary{TKey,TValue}"/> contains the specified
		/// <paramref name="value"/>.
		/// </summary>
		/// <param name="value"> The value to locate in the <see cref="IDictionary{TKey,TValue}"/>. </param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="ReadOnlyDictionary{TKey,TValue}"/> contains an element
		/// with the specified <paramref name="value"/>; otherwise; otherwise, <see langword="false"/>.
		/// </returns>
		/// <remarks>
		/// This method determines equality by using the default equality comparer, as defined by the
		/// object's implementation of the <see cref="IEquatable{T}"/> interface for <typeparamref name="TValue"/>.
		/// </remarks>
		public virtual bool ContainsValue(TValue value) {
			// Linear scan over every pair with the default comparer for TValue.
			return Exists(
				curKVP => EqualityComparer<TValue>.Default.Equals(value, curKVP.Value));
		}

		public bool TryGetValue(TKey key, out TValue value) {
			return _dict.TryGetValue(key, out value);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the
		/// <see cref="ReadOnlyDictionary{TKey,TValue}"/>.  This method is an O(1) operation.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator{T}"/> structure for the
		/// <see cref="ReadOnlyDictionary{TKey,TValue}"/>.
		/// </returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			// Hands out the wrapped dictionary's enumerator directly, so that dictionary's rules
			// on changes during enumeration apply.
			return _dict.GetEnumerator();
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.
			GetEnumerator() {
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion

		#region Methods - protected

		#endregion

		#region Methods - private

		#endregion

		#region Methods - interface

		/// <summary>
		/// Picks a key first, then reads its value with a second lookup through the indexer.
		/// </summary>
		public KeyValuePair<TKey, TValue> RandomKeyValuePair(RandomGen generator) {
			var key = RandomKey(generator);
			return new KeyValuePair<TKey, TValue>(key, this[key]);
		}

		KeyValuePair<TKey, TValue> IRandomSelect<KeyValuePair<TKey, TValue>>.RandomElement(RandomGen generator) {
			return RandomKeyValuePair(generator);
		}

		public KeyValuePair<TKey, TValue> RandomKeyValuePair(Random generator) {
			var key = RandomKey(generator);
			return new KeyValuePair<TKey, TValue>(key, this[key]);
		}

		KeyValuePair<TKey, TValue> IRandomSelect<KeyValuePair<TKey, TValue>>.RandomElement(Random generator) {
			return RandomKeyValuePair(generator);
		}

		public KeyValuePair<TKey, TValue> RandomKeyValuePair(RandomNumberGenerator generator) {
			var key = RandomKey(generator);
			return new KeyValuePair<TKey, TValue>(key, this[key]);
		}

		KeyValuePair<TKey, TValue>
			IRandomSelect<KeyValuePair<TKey, TValue>>.RandomElement(RandomNumberGenerator generator) {
			return RandomKeyValuePair(generator);
		}

		/// <summary>
		/// A null generator and an empty dictionary are rejected before the generator is used, so
		/// no empty index range is ever requested.
		/// </summary>
		public TKey RandomKey(RandomGen generator) {
			if (generator == null)
				throw new ArgumentNullException("generator");
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();

			// Prefers random selection offered by the wrapped dictionary, then by its Keys
			// collection, and only then picks a position in Keys.
			var keyValIndex = _dict as IRandomSelect<KeyValuePair<TKey, TValue>>;
			if (keyValIndex != null)
				return keyValIndex.RandomElement(generator).Key;

			var keyIndex = _dict.Keys as IRandomSelect<TKey>;
			// The bounds 0 and Count - 1 are the first and last positions in Keys; with Count 5
			// they are 0 and 4.
			return keyIndex != null
				? keyIndex.RandomElement(generator)
				: ExceptionHelper.ElementAtCheckAll(Keys, generator.GetInt(0, Count - 1), Count);
		}

		public TKey RandomKey(Random generator) {
			if (generator == null)
				throw new ArgumentNullException("generator");
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();

			var keyValIndex = _dict as IRandomSelect<KeyValuePair<TKey, TValue>>;
			if (keyValIndex != null)
				return keyValIndex.RandomElement(generator).Key;

			var keyIndex = _dict.Keys as IRandomSelect<TKey>;
			// Random.Next(Count) returns 0 to Count - 1, for example 0 to 4 when Count is 5.
			return keyIndex != null
				? keyIndex.RandomElement(generator)
				: ExceptionHelper.ElementAtCheckAll(Keys, generator.Next(Count), Count);
		}

		public TKey RandomKey(RandomNumberGenerator generator) {
			if (generator == null)
				throw new ArgumentNullException("generator");
			if (Count == 0)
				throw ExceptionHelper.CollectEmpty();

			var keyValIndex = _dict as IRandomSelect<KeyValuePair<TKey, TValue>>;
			if (keyValIndex != null)
				return keyValIndex.RandomElement(generator).Key;

			var keyIndex = _dict.Keys as IRandomSelect<TKey>;
			// RandomCrypt.GetInt gets the same 0 and Count - 1 bounds as the RandomGen overload.
			return keyIndex != null
				? keyIndex.RandomElement(generator)
				: ExceptionHelper.ElementAtCheckAll(Keys, RandomCrypt.GetInt(generator, 0, Count - 1), Count);
		}

		/// <summary>
		/// Goes through RandomKeyValuePair, so the same null and empty checks apply.
		/// </summary>
		public TValue RandomValue(RandomGen generator) {
			return RandomKeyValuePair(generator).Value;
		}

		public TValue RandomValue(Random generator) {
			return RandomKeyValuePair(generator).Value;
		}

		public TValue RandomValue(RandomNumberGenerator generator) {
			return RandomKeyValuePair(generator).Value;
		}

		/// <summary>
		/// Every mutating IDictionary and ICollection member throws; reads go through to the
		/// wrapped dictionary.
		/// </summary>
		void IDictionary<TKey, TValue>.Add(TKey key, TValue value) {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool IDictionary<TKey, TValue>.Remove(TKey key) {
			throw ExceptionHelper.CollectReadOnly();
		}

		/// <summary>
		/// Reading through IDictionary works; setting always throws.
		/// </summary>
		TValue IDictionary<TKey, TValue>.this[TKey key] {
			get { return this[key]; }
			set { throw ExceptionHelper.CollectReadOnly(); }
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
			throw ExceptionHelper.CollectReadOnly();
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Clear() {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly {
			get { return true; }
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) {
			// Pair matching is left to the wrapped dictionary, which decides how keys and values
			// are compared.
			return ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Contains(item);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(_dict, array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int index) {
			ExceptionHelper.CopyCast<TKey, TValue>(array, _dict, index);
		}

		bool ICollection.IsSynchronized {
			get { return false; }
		}

		object ICollection.SyncRoot {
			// SyncRoot is this wrapper, whereas the Values collection returns the wrapped
			// dictionary; locking one does not lock the other.
			get { return this; }
		}
		#endregion

		#region Operators
		#endregion

		#region Structs
		#endregion
	}
}
