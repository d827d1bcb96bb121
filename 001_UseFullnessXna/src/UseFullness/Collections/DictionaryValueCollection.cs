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
	/// A read-only collection based on the values of an <see cref="IDictionary{TKey,TValue}"/>.
	/// </summary>
	/// <typeparam name="TKey"> The key type for the collection. </typeparam>
	/// <typeparam name="TValue"> The value type for the collection. </typeparam>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_ValueCollectionDebugView<,>))]
	public class DictionaryValueCollection<TKey, TValue> : IArrayConvertible<TValue>,
		ICollection, ISearchable<TValue>, ICollection<TValue>
	{
		#region Fields - private
		/// <summary>
		/// Holds the caller's dictionary by reference, so later changes to it show through Count,
		/// Contains and enumeration.
		/// </summary>
		private IDictionary<TKey, TValue> _dict;
		#endregion

		#region Constructors - public
		/// <summary>
		/// Creates a new instance of the <see cref="DictionaryValueCollection{TKey,TValue}"/> class.
		/// </summary>
		/// <param name="dictionary"> The Base <see cref="IDictionary{TKey,TValue}"/>. </param>
		/// <exception cref="ArgumentNullException">
		/// Raised if <paramref name="dictionary"/> is <see langword="null"/>.
		/// </exception>
		public DictionaryValueCollection(IDictionary<TKey, TValue> dictionary) {
			// Null is rejected here, so no other member needs its own null check on _dict.
			if (dictionary == null)
				throw new ArgumentNullException("dictionary");

			_dict = dictionary;
		}
		#endregion

		#region Properties - public
		/// <summary>
		/// Returns the number of <see cref="DictionaryValueCollection{TKey,TValue}"/>.
		/// </summary>
		/// <returns> The number of <see cref="DictionaryValueCollection{TKey,TValue}"/>. </returns>
		public virtual int Count {
			get { return _dict.Count; }
		}

		/// <summary>
		/// Returns a value indicating whether the collection contains <paramref name="value"/>.
		/// </summary>
		/// <param name="value"> The value to check for. </param>
		/// <returns>
		/// <see langword="true"/> if <paramref name="value"/> exists in the collection, otherwise false.
		/// </returns>
		public virtual bool Contains(TValue value) {
			// Linear scan over all values with the default comparer for TValue; the cost grows
			// with Count.
			return Exists(curVal => EqualityComparer<TValue>.Default.Equals(value, curVal));
		}

		#endregion

		#region Methods - public
		public TValue Find(Predicate<TValue> match) {
			return ExceptionHelper.Find(this, match);
		}

		public bool Exists(Predicate<TValue> match) {
			return ExceptionHelper.Exists(this, match);
		}

		public bool TrueForAll(Predicate<TValue> match) {
			return ExceptionHelper.TrueForAll(this, match);
		}

		public void CopyTo(TValue[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int index) {
			ExceptionHelper.CopyCast(array, this, index);
		}

		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}

		IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator() {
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

		public TValue[] ToArray() {
			return ExceptionHelper.ToArray(this);
		}

		void ICollection<TValue>.Add(TValue item) {
			// The ICollection<TValue> mutators always throw, since this is only a view of the
			// dictionary's values.
			throw ExceptionHelper.CollectReadOnly();
		}

		void ICollection<TValue>.Clear() {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool ICollection<TValue>.Remove(TValue item) {
			throw ExceptionHelper.CollectReadOnly();
		}

		bool ICollection<TValue>.IsReadOnly {
			get { return true; }
		}

		bool ICollection.IsSynchronized {
			get { return false; }
		}

		object ICollection.SyncRoot {
			// Returns the wrapped dictionary, so locking SyncRoot locks the same object other
			// users of that dictionary may lock.
			get { return _dict; }
		}
		#endregion

		#region Operators
		#endregion

		#region Structs
		/// <summary>
		/// Walks the dictionary's own pair enumerator and yields each Value; ordering and change
		/// detection are whatever that enumerator gives.
		/// </summary>
		public struct Enumerator : IEnumerator<TValue>, IDisposableCheck {
			#region Fields - private
			private IEnumerator<KeyValuePair<TKey, TValue>> _enum;
			private bool _disposed;
			#endregion

			#region Constructors - internal
			internal Enumerator(DictionaryValueCollection<TKey, TValue> collection) {
				_enum = collection._dict.GetEnumerator();
				_disposed = false;
			}
			#endregion

			#region Properties - public
			public TValue Current {
				get { return _enum.Current.Value; }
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
				// The flag is set first, so a repeated Dispose returns early and never disposes
				// the inner enumerator twice.
				_disposed = true;
				_enum.Dispose();
			}

			public bool MoveNext() {
				return _enum.MoveNext();
			}
			#endregion

			#region Methods - private

			#endregion

			#region Methods - interface
			void IEnumerator.Reset() {
				// Reset goes to ExceptionHelper.EnumReset instead of rewinding the inner
				// enumerator.
				ExceptionHelper.EnumReset();
			}
			#endregion
		}
		#endregion
	}
}
