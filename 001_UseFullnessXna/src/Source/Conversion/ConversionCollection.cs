/*
 * Read-only view over a sequence that converts each element with a delegate only when it is read;
 * besides the source and the converter, nothing is stored. Enumeration goes through the nested
 * struct enumerator, which walks the source enumerator and applies the converter to each Current.
 * The search, copy, count and containment members run over that enumeration or over
 * ExceptionHelper routines given this instance. Random selection hands off to the source when it
 * can pick an element itself, so only that pick is converted. All mutating interface members
 * throw, and later changes to the source show up on the next read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;

namespace UseFullness {
	[DebuggerDisplay("Count = {Count}")]
	public class ConversionCollection<TInput, TOutput> : ICollection, IArrayConvertible<TOutput>, IRandomSelect<TOutput>, ISearchable<TOutput>, ICollection<TOutput> {
		/// <summary>
		/// Both arguments are required. The source is held by reference rather than copied, so the
		/// view follows later changes to it.
		/// </summary>
		public ConversionCollection(IEnumerable<TInput> collection, System.Converter<TInput, TOutput> converter) {
			if(collection == null) throw new System.ArgumentNullException("collection");
			if(converter == null) throw new System.ArgumentNullException("converter");

			this.Collection = collection;
			this.Converter = converter;
		}

		public System.Converter<TInput, TOutput> Converter { get; private set; }
		public IEnumerable<TInput> Collection { get; private set; }

		#region Interface implementation
		#region ICollection<T> Interface
		/// <summary>
		/// Count is worked out from the source through ExceptionHelper on every call rather than
		/// cached, so it reflects the source at the moment of the call.
		/// </summary>
		public int Count { get { return ExceptionHelper.GetLengthCheckNull(this.Collection, ""); } }

		/// <summary>
		/// This is a linear scan: each source element is converted and compared with the default
		/// equality comparer for TOutput, stopping at the first match. The converter therefore runs
		/// up to Count times per call.
		/// </summary>
		public bool Contains(TOutput item) {
			EqualityComparer<TOutput> eqaulityComp = EqualityComparer<TOutput>.Default;
			foreach(var value in this) {
				if(eqaulityComp.Equals(value, item)) return true;
			}
			return false;
		}
		#endregion
		#region ISearchable implementation
		/// <summary>
		/// The firsts entry that matches
		/// </summary>
		public TOutput Find(System.Predicate<TOutput> match) {
			return ExceptionHelper.Find(this, match);
		}
		/// <summary>
		/// Checks if an matching entry.
		/// </summary>
		public bool Exists(System.Predicate<TOutput> match) {
			return ExceptionHelper.Exists(this, match);
		}
		/// <summary>
		/// Checks if all entries matches the conditions.
		/// </summary>
		public bool TrueForAll(System.Predicate<TOutput> match) {
			return ExceptionHelper.TrueForAll(this, match);
		}
		#endregion
		#region IArrayConvertible Interface implementation
		/// <summary>
		/// Copies all entries to an array
		/// </summary>
		/// <param name="array">The array to copy to</param>
		/// <param name="arrayIndex">the starting index at the array</param>
		public void CopyTo(TOutput[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
		}
		/// <summary>
		/// Converts the elements of the list into an array
		/// </summary>
		public TOutput[] ToArray() {
			return ExceptionHelper.ToArray(this);
		}
		#endregion
		#region IRandomSelect<T> implementation
		/// <summary>
		/// Selects an element randomized using an generator
		/// </summary>
		/// <param name="generator">The generator</param>
		public TOutput RandomElement(RandomGen generator) {
			if(generator == null) throw new System.ArgumentNullException("generator");
			ConversionCollection<TInput, TOutput> col = this;
			// When the source can choose a random element itself, only that one element is
			// converted, and the sequence is not walked.
			IRandomSelect<TInput> rcol = (col.Collection as IRandomSelect<TInput>);
			if(rcol != null) return this.Converter(rcol.RandomElement(generator));
			// Otherwise the count is read once and passed along with the drawn index, so the
			// helper can step to that position.
			int count = col.Count;
			return ExceptionHelper.ElementAtCheckAll(col, generator.GetInt(count - 1), count);
		}
		/// <summary>
		/// Selects an element randomized using an generator
		/// </summary>
		/// <param name="generator">The generator</param>
		public TOutput RandomElement(System.Random generator) {
			if(generator == null) throw new System.ArgumentNullException("generator");
			ConversionCollection<TInput, TOutput> col = this;
			IRandomSelect<TInput> rcol = (col.Collection as IRandomSelect<TInput>);
			if(rcol != null) return this.Converter(rcol.RandomElement(generator));
			int count = col.Count;
			// Random.Next(count) draws from 0 to count - 1; for count 4 the index is 0, 1, 2 or 3.
			return ExceptionHelper.ElementAtCheckAll(col, generator.Next(count), count);
		}
		/// <summary>
		/// Selects an element randomized using an generator
		/// </summary>
		/// <param name="generator">The generator</param>
		public TOutput RandomElement(RandomNumberGenerator generator) {
			if(generator == null) throw new System.ArgumentNullException("generator");
			ConversionCollection<TInput, TOutput> col = this;
			IRandomSelect<TInput> rcol = (col.Collection as IRandomSelect<TInput>);
			if(rcol != null) return this.Converter(rcol.RandomElement(generator));
			int count = col.Count;
			return ExceptionHelper.ElementAtCheckAll(col, RandomCrypt.GetInt(generator, count - 1), count);
		}
		#endregion
		#region IEnumerable<T> and ICollection<T> Interfaces
		/// <summary>
		/// The public method returns the struct enumerator, so foreach over this type needs no
		/// boxing; the interface versions below return it boxed.
		/// </summary>
		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}
		IEnumerator<TOutput> IEnumerable<TOutput>.GetEnumerator() {
			return this.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		/// <summary>
		/// Add, Clear and Remove are reachable only through the interface and all throw, which
		/// matches IsReadOnly returning true.
		/// </summary>
		void ICollection<TOutput>.Add(TOutput item) {
			throw ExceptionHelper.CollectReadOnly();
		}
		void ICollection<TOutput>.Clear() {
			throw ExceptionHelper.CollectReadOnly();
		}
		bool ICollection<TOutput>.Remove(TOutput item) {
			throw ExceptionHelper.CollectReadOnly();
		}
		#region Properties
		bool ICollection<TOutput>.IsReadOnly { get { return true; } }
		#endregion
		#endregion
		#region ICollection members (index)
		void ICollection.CopyTo(System.Array array, int index) {
			ExceptionHelper.CopyCast(array, this, index);
		}
		#region Properties
		bool ICollection.IsSynchronized { get { return false; } }
		/// <summary>
		/// SyncRoot is the source object itself, so code that locks on it coordinates with code
		/// locking on the source.
		/// </summary>
		object ICollection.SyncRoot { get { return this.Collection; } }
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// Because this is a struct, copying it copies the dispose flag but shares the same
		/// underlying source enumerator.
		/// </summary>
		public struct Enumerator : IEnumerator<TOutput>, IDisposableCheck {
			internal Enumerator(ConversionCollection<TInput, TOutput> col) {
				// The source enumerator is obtained here, so the sequence is opened as soon as
				// GetEnumerator is called.
				this._enum = col.Collection.GetEnumerator();
				this._col = col;
				this._isDisposed = false;
			}

			#region Variables
			private IEnumerator<TInput> _enum;
			private ConversionCollection<TInput, TOutput> _col;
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
				// The guard makes Dispose idempotent, so the source enumerator is disposed at most
				// once per copy.
				if(this.IsDisposed) return;
				this._isDisposed = true;
				this._enum.Dispose();
			}
			public TOutput Current {
				get {
					ConversionCollection<TInput, TOutput> col = this._col;
					// The converter runs on each read of Current; reading it twice converts twice,
					// and a converter with side effects repeats them.
					return col.Converter(this._enum.Current);
				}
			}
			object IEnumerator.Current {
				get { return this.Current; }
			}
			public bool MoveNext() {
				return this._enum.MoveNext();
			}
			void IEnumerator.Reset() {
				// Reset goes to ExceptionHelper.EnumReset instead of resetting the source
				// enumerator.
				ExceptionHelper.EnumReset();
			}
			#endregion
			#endregion
		}
	}
}
