#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
#endregion

namespace UseFullness {
	/// <summary>
	/// A read-only collection based on the keys of an <see cref="IDictionary{TKey,TValue}"/>.
	/// </summary>
	/// <typeparam name="TKey"> The key type for the collection. </typeparam>
	/// <typeparam name="TValue"> The value type for the collection. </typeparam>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_KeyCollectionDebugView<,>))]
	public class DictionaryKeyCollection<TKey, TValue> : IArrayConvertible<TKey>,
		ICollection, ISearchable<TKey>, ICollection<TKey>
	{
		#region Fields - private
		private IDictionary<TKey, TValue> _dict;
		#endregion

		#region Constructors - public
		/// <summary>
		/// Creates a new instance of the <see cref="DictionaryKeyCollection{TKey,TValue}"/> class.
		/// </summary>
		/// <param name="dictionary"> The Base <see cref="IDictionary{TKey,TValue}"/>. </param>
		/// <exception cref="ArgumentNullException">
		/// Raised if <paramref name="dictionary"/> is <see langword="null"/>.
		/// </exception>
		public DictionaryKeyCollection(IDictionary<TKey, TValue> dictionary) {
			if (dictionary == null)
				throw new ArgumentNullException("dictionary");

			_dict = dictionary;
		}
		#endregion

		#region Properties - public
		/// <summary>
		/// Returns the number of <see cref="DictionaryKeyCollection{TKey,TValue}"/>.
		/// </summary>
		/// <returns> The number of <see cref="DictionaryKeyCollection{TKey,TValue}"/>. </returns>
		public virtual int Count {
			get { return _dict.Count; }
		}

		/// <summary>
		/// Returns a value indicating whether the collection contains <paramref name="key"/>.
		/// </summary>
		/// <param name="key"> The key to check for. </param>
		/// <returns>
		/// <see langword="true"/> if <paramref name="key"/> exists in the collection, otherwise false.
		/// </returns>
		public virtual bool Contains(TKey key) {
			return _dict.ContainsKey(key);
		}

		#endregion

		#region Methods - public
		public TKey Find(Predicate<TKey> match) {
			return ExceptionHelper.Find(this, match);
		}

		public bool Exists(Predicate<TKey> match) {
			return ExceptionHelper.Exists(this, match);
		}

		public bool TrueForAll(Predicate<TKey> match) {
			return ExceptionHelper.TrueForAll(this, match);
		}

		public void CopyTo(TKey[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int index) {
			ExceptionHelper.CopyCast(array, this, index);
		}

		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}

		IEnumerator<TKey> IEnumerable<TKey>.GetEnumerator() {
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion

		#region Methods - interface

		public TKey[] ToArray() {
			return ExceptionHelper.ToArray(this);
		}

		void ICollection<TKey>.Add(TKey item) {
			throw ExceptionHelper.CollectReadOnly();
		}

		void ICollection<TKey>.Clear() {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool ICollection<TKey>.Remove(TKey item) {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool ICollection<TKey>.IsReadOnly {
			get { return true; }
		}

		bool ICollection.IsSynchronized {
			get { return false; }
		}

		object ICollection.SyncRoot {
			get { return _dict; }
		}
		#endregion

		#region Structs
		public struct Enumerator : IEnumerator<TKey>, IDisposableCheck {
			#region Fields - private
			private IEnumerator<KeyValuePair<TKey, TValue>> _enum;
			private bool _disposed;
			#endregion

			#region Constructors - internal
			internal Enumerator(DictionaryKeyCollection<TKey, TValue> collection) {
				_enum = collection._dict.GetEnumerator();
				_disposed = false;
			}
			#endregion

			#region Properties - public
			public TKey Current {
				get { return _enum.Current.Key; }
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
	}
}
