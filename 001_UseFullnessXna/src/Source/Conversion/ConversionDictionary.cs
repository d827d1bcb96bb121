/*
 * Read-only dictionary view that keeps the keys of a wrapped dictionary and converts each value
 * through a delegate whenever it is read. Lookups go to the wrapped dictionary and convert the
 * value found. Enumeration uses the nested struct enumerator, which rebuilds each pair with the
 * converted value. Key and value collections are created once in the constructor around this
 * instance, and searches, copies and key or value predicates are routed through ExceptionHelper
 * over this view's pairs. A random pick first tries the wrapped dictionary, then its key
 * collection, and only then walks the keys; every member that would change entries throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;

namespace UseFullness {
	[DebuggerDisplay("Count = {Count}")]
	public class ConversionDictionary<TKey, TValueIn, TValueOut> : IDictionary<TKey, TValueOut>, ICollection, IRandomSelect<KeyValuePair<TKey, TValueOut>>, ISearchable<KeyValuePair<TKey, TValueOut>> {
		/// <summary>
		/// Both arguments are required. The dictionary is held by reference, so additions and
		/// removals in it appear in this view, in Keys and Values, and in Count.
		/// </summary>
		public ConversionDictionary(IDictionary<TKey, TValueIn> dictionary, Converter<TValueIn, TValueOut> converter) {
			if(dictionary == null) throw new System.ArgumentNullException("dictionary");
			if(converter == null) throw new System.ArgumentNullException("converter");

			this.Dictionary = dictionary;
			this.Converter = converter;
			// Keys and Values are built once and given this wrapper, so they stay the same objects
			// for the wrapper's lifetime.
			this.Keys = new DictionaryKeyCollection<TKey, TValueOut>(this);
			this.Values = new DictionaryValueCollection<TKey, TValueOut>(this);
		}

		public TValueOut this[TKey key] {
			get {
				// ContainsKey runs first, so a null key raises ArgumentNullException and a missing
				// key raises KeyNotFoundException before the wrapped indexer is reached. For a
				// present key, the wrapped dictionary is therefore searched twice.
				if(!this.ContainsKey(key)) {
					throw new System.Collections.Generic.KeyNotFoundException();
				}
				else {
					// Conversion runs on every read and nothing is cached, so reading the same key
					// twice calls the converter twice.
					return this.Converter(this.Dictionary[key]);
				}
			}
		}
		public System.Collections.Generic.IDictionary<TKey, TValueIn> Dictionary { get; private set; }
		public System.Converter<TValueIn, TValueOut> Converter { get; private set; }

		public int Count { get { return Dictionary.Count; } }
		public DictionaryKeyCollection<TKey, TValueOut> Keys { get; private set; }
		ICollection<TKey> IDictionary<TKey, TValueOut>.Keys { get { return this.Keys; } }
		public DictionaryValueCollection<TKey, TValueOut> Values { get; private set; }
		ICollection<TValueOut> IDictionary<TKey, TValueOut>.Values { get { return this.Values; } }

		#region ISearchable implementation
		/// <summary>
		/// The firsts entry that matches
		/// </summary>
		public System.Collections.Generic.KeyValuePair<TKey, TValueOut> Find(System.Predicate<KeyValuePair<TKey, TValueOut>> match) {
			return ExceptionHelper.Find(this, match);
		}
		/// <summary>
		/// The firsts entry that matches
		/// </summary>
		public KeyValuePair<TKey, TValueOut> FindKey(System.Predicate<TKey> match) {
			// ExceptionHelper.PredicateConvert turns the key-only predicate into a predicate on
			// pairs, and the search then runs like Find over this view's converted pairs.
			return this.Find(ExceptionHelper.PredicateConvert<TKey, TValueOut>(match));
		}
		/// <summary>
		/// The firsts entry that matches
		/// </summary>
		public KeyValuePair<TKey, TValueOut> FindValue(System.Predicate<TValueOut> match) {
			// The value-only predicate is turned into a pair predicate in the same way, so the
			// match is tested against converted values.
			return this.Find(ExceptionHelper.PredicateConvert<TKey, TValueOut>(match));
		}

		/// <summary>
		/// Checks if an matching entry.
		/// </summary>
		public bool Exists(System.Predicate<KeyValuePair<TKey, TValueOut>> match) {
			return ExceptionHelper.Exists(this, match);
		}
		/// <summary>
		/// Checks if an matching entry.
		/// </summary>
		public bool ExistsKey(System.Predicate<TKey> match) {
			return this.Exists(ExceptionHelper.PredicateConvert<TKey, TValueOut>(match));
		}
		/// <summary>
		/// Checks if an matching entry.
		/// </summary>
		public bool ExistsValue(System.Predicate<TValueOut> match) {
			return this.Exists(ExceptionHelper.PredicateConvert<TKey, TValueOut>(match));
		}

		/// <summary>
		/// Checks if all entries matches the conditions.
		/// </summary>
		public bool TrueForAll(System.Predicate<KeyValuePair<TKey, TValueOut>> match) {
			return ExceptionHelper.TrueForAll(this, match);
		}
		/// <summary>
		/// Checks if all entries matches the conditions.
		/// </summary>
		public bool TrueForAllKeys(System.Predicate<TKey> match) {
			return this.TrueForAll(ExceptionHelper.PredicateConvert<TKey, TValueOut>(match));
		}
		/// <summary>
		/// Checks if all entries matches the conditions.
		/// </summary>
		public bool TrueForAllValues(System.Predicate<TValueOut> match) {
			return this.TrueForAll(ExceptionHelper.PredicateConvert<TKey, TValueOut>(match));
		}
		#endregion
		#region IDictionary<TKey,TValueOut> implementation
		public bool ContainsKey(TKey key) {
			// A null key is rejected here with ArgumentNullException before the wrapped dictionary
			// is consulted.
			if(key == null) throw new System.ArgumentNullException("key");
			return Dictionary.ContainsKey(key);
		}
		public bool ContainsValue(TValueOut value) {
			// Membership is answered by the Values collection built in the constructor, not by the
			// wrapped dictionary.
			return this.Values.Contains(value);
		}
		public bool TryGetValue(TKey key, out TValueOut value) {
			TValueIn val;
			// This needs only one lookup, and the converter is called only when the key is found.
			// On a miss, value is set to default(TValueOut), for example null for a reference type
			// or 0 for int.
			if(Dictionary.TryGetValue(key, out val)) {
				value = this.Converter(val);
				return true;
			}
			else {
				value = default(TValueOut);
				return false;
			}
		}
		#endregion
		#region IEnumerable/IEnumerator implementation
		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}
		IEnumerator<KeyValuePair<TKey, TValueOut>> IEnumerable<KeyValuePair<TKey, TValueOut>>.GetEnumerator() {
			return this.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
		#endregion
		#region IRandomSelect<T> implementation
		public KeyValuePair<TKey, TValueOut> RandomKeyValuePair(RandomGen generator) {
			// The key is chosen first and the value is then fetched through the indexer, so the
			// pair holds a freshly converted value and RandomKey's emptiness check applies.
			TKey key = this.RandomKey(generator);
			return new KeyValuePair<TKey, TValueOut>(key, this[key]);
		}
		/// <summary>
		/// These explicit IRandomSelect members forward to the public RandomKeyValuePair overloads,
		/// so the interface and the named methods give the same result.
		/// </summary>
		KeyValuePair<TKey, TValueOut> IRandomSelect<KeyValuePair<TKey, TValueOut>>.RandomElement(RandomGen generator) {
			return this.RandomKeyValuePair(generator);
		}

		public KeyValuePair<TKey, TValueOut> RandomKeyValuePair(System.Random generator) {
			TKey key = this.RandomKey(generator);
			return new KeyValuePair<TKey, TValueOut>(key, this[key]);
		}
		KeyValuePair<TKey, TValueOut> IRandomSelect<KeyValuePair<TKey, TValueOut>>.RandomElement(System.Random generator) {
			return this.RandomKeyValuePair(generator);
		}

		public KeyValuePair<TKey, TValueOut> RandomKeyValuePair(RandomNumberGenerator generator) {
			TKey key = this.RandomKey(generator);
			return new KeyValuePair<TKey, TValueOut>(key, this[key]);
		}
		KeyValuePair<TKey, TValueOut> IRandomSelect<KeyValuePair<TKey, TValueOut>>.RandomElement(RandomNumberGenerator generator) {
			return this.RandomKeyValuePair(generator);
		}

		public TKey RandomKey(RandomGen generator) {
			if(generator == null) throw new System.ArgumentNullException("generator");
			// A null generator and an empty dictionary are both rejected before any random number
			// is drawn.
			if(this.Count == 0) throw ExceptionHelper.CollectEmpty();

			// This matches only when the wrapped dictionary selects pairs typed with TValueOut.
			// The key of its pick is returned and the value is discarded.
			IRandomSelect<KeyValuePair<TKey, TValueOut>> rdic = (Dictionary as IRandomSelect<KeyValuePair<TKey, TValueOut>>);// Check if the Dictionary supports Random Selection
			if(rdic != null) return rdic.RandomElement(generator).Key;// Faster

			IRandomSelect<TKey> rkeys = (this.Dictionary.Keys as IRandomSelect<TKey>);// Check if the Dictionary.Keys supports Random Selection
			if(rkeys != null) return rkeys.RandomElement(generator);

			// No Random-Selection, going to do foreach
			return ExceptionHelper.ElementAtCheckAll(this.Keys, generator.GetInt(0, this.Count - 1), this.Count);// Slower but works
		}

		public TKey RandomKey(System.Random generator) {
			if(generator == null) throw new ArgumentNullException("generator");
			if(this.Count == 0) throw ExceptionHelper.CollectEmpty();

			IRandomSelect<KeyValuePair<TKey, TValueOut>> rdic = (Dictionary as IRandomSelect<KeyValuePair<TKey, TValueOut>>);// Check if the Dictionary supports Random Selection
			if(rdic != null) return rdic.RandomElement(generator).Key;// Faster

			IRandomSelect<TKey> rkeys = (this.Dictionary.Keys as IRandomSelect<TKey>);// Check if the Dictionary.Keys supports Random Selection
			if(rkeys != null) return rkeys.RandomElement(generator);

			// No Random-Selection, going to do foreach
			return ExceptionHelper.ElementAtCheckAll(this.Keys, generator.Next(this.Count), this.Count);// Slower but works
		}

		public TKey RandomKey(System.Security.Cryptography.RandomNumberGenerator generator) {
			if(generator == null) throw new ArgumentNullException("generator");
			if(this.Count == 0) throw ExceptionHelper.CollectEmpty();

			IRandomSelect<KeyValuePair<TKey, TValueOut>> rdic = (Dictionary as IRandomSelect<KeyValuePair<TKey, TValueOut>>);// Check if the Dictionary supports Random Selection
			if(rdic != null) return rdic.RandomElement(generator).Key;// Faster

			IRandomSelect<TKey> rkeys = (this.Dictionary.Keys as IRandomSelect<TKey>);// Check if the Dictionary.Keys supports Random Selection
			if(rkeys != null) return rkeys.RandomElement(generator);

			// No Random-Selection, going to do foreach
			return ExceptionHelper.ElementAtCheckAll(this.Keys, RandomCrypt.GetInt(generator, 0, this.Count - 1), this.Count);// Slower but works
		}

		public TValueOut RandomValue(RandomGen generator) {
			// The value comes from a whole random pair, so the converter runs once for the chosen
			// entry.
			return this.RandomKeyValuePair(generator).Value;
		}
		public TValueOut RandomValue(System.Random generator) {
			return this.RandomKeyValuePair(generator).Value;
		}
		public TValueOut RandomValue(System.Security.Cryptography.RandomNumberGenerator generator) {
			return this.RandomKeyValuePair(generator).Value;
		}
		#endregion
		#region ICollection Interface members
		#region ICollection<KeyValuePair<TKey,TValueOut>> implementation
		#region Throws
		/// <summary>
		/// Every mutator throws. The interface indexer setter below throws in the same way, while
		/// its getter forwards to the public read-only indexer.
		/// </summary>
		void IDictionary<TKey, TValueOut>.Add(TKey key, TValueOut value) { throw ExceptionHelper.CollectReadOnly(); }
		bool IDictionary<TKey, TValueOut>.Remove(TKey key) { throw ExceptionHelper.CollectReadOnly(); }
		void ICollection<KeyValuePair<TKey, TValueOut>>.Add(KeyValuePair<TKey, TValueOut> item) { throw ExceptionHelper.CollectReadOnly(); }
		void ICollection<KeyValuePair<TKey, TValueOut>>.Clear() { throw ExceptionHelper.CollectReadOnly(); }
		bool ICollection<KeyValuePair<TKey, TValueOut>>.Remove(KeyValuePair<TKey, TValueOut> item) { throw ExceptionHelper.CollectReadOnly(); }
		#endregion
		TValueOut IDictionary<TKey, TValueOut>.this[TKey key] {
			get { return this[key]; }
			set { throw ExceptionHelper.CollectReadOnly(); }
		}
		bool ICollection<KeyValuePair<TKey, TValueOut>>.Contains(KeyValuePair<TKey, TValueOut> item) {
			// A pair counts as present only when its key exists and the converted value equals
			// item.Value under the default comparer; a null item.Key throws from ContainsKey.
			return this.ContainsKey(item.Key) && EqualityComparer<TValueOut>.Default.Equals(this[item.Key], item.Value);
		}
		void ICollection<KeyValuePair<TKey, TValueOut>>.CopyTo(KeyValuePair<TKey, TValueOut>[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}
		bool ICollection<KeyValuePair<TKey, TValueOut>>.IsReadOnly { get { return true; } }
		#endregion
		#region ICollection members (index)
		void ICollection.CopyTo(System.Array array, int index) {
			// The untyped copy goes through the generic CopyCast with this view's key type and
			// output value type.
			ExceptionHelper.CopyCast<TKey, TValueOut>(array, this, index);
		}
		#region Properties
		bool ICollection.IsSynchronized { get { return false; } }
		/// <summary>
		/// SyncRoot is the wrapped dictionary, so locking on it coordinates with code that locks
		/// that dictionary.
		/// </summary>
		object ICollection.SyncRoot { get { return this.Dictionary; } }
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// Because this is a struct, copies share the wrapped dictionary's enumerator but each
		/// keeps its own dispose flag.
		/// </summary>
		public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValueOut>>, IDisposableCheck {
			internal Enumerator(ConversionDictionary<TKey, TValueIn, TValueOut> col) {
				// The wrapped enumerator is opened here, as soon as GetEnumerator is called.
				this._enum = col.Dictionary.GetEnumerator();
				this._col = col;
				this._isDisposed = false;
			}

			#region Variables
			private IEnumerator<KeyValuePair<TKey, TValueIn>> _enum;
			private ConversionDictionary<TKey, TValueIn, TValueOut> _col;
			private bool _isDisposed;
			#endregion

			#region Interface implementations
			#region IDisposableCheck Interface
			public bool IsDisposed {
				get { return this._isDisposed; }
			}
			#endregion
			#region IEnumerator<T> Interface
			public void Dispose() {
				// The guard makes Dispose idempotent, so the wrapped enumerator is disposed at
				// most once per copy.
				if(this.IsDisposed) return;
				this._isDisposed = true;
				this._enum.Dispose();
			}
			public KeyValuePair<TKey, TValueOut> Current {
				get {
					ConversionDictionary<TKey, TValueIn, TValueOut> col = this._col;
					KeyValuePair<TKey, TValueIn> current = this._enum.Current;
					// A new pair is built on every read of Current, keeping the key and converting
					// the value again, so repeated reads repeat the conversion.
					return new KeyValuePair<TKey, TValueOut>(current.Key, col.Converter(current.Value));
				}
			}
			object IEnumerator.Current {
				get { return this.Current; }
			}
			public bool MoveNext() {
				return this._enum.MoveNext();
			}
			void IEnumerator.Reset() {
				// Reset is handed to ExceptionHelper.EnumReset, and the wrapped enumerator is not
				// reset.
				ExceptionHelper.EnumReset();
			}
			#endregion
			#endregion
		}
	}
}
