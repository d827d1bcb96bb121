using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;

namespace UseFullness
{
	partial class RandExcludeList<T>
	{
		/// <summary>
		/// Exposes a collection of the unused elements within a <see cref="RandExcludeList{T}"/> collection.
		/// </summary>
		[DebuggerDisplay("Count = {Count}")]
		[DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
		public class UnusedCollection : ICollection<T>, IChangeCounter, ICollection, IArrayConvertible<T>
		{
			/// <summary>
			/// This is a live view over the owning list's unused set, not a copy.
			/// </summary>
			RandExcludeList<T> _list;

			internal UnusedCollection(RandExcludeList<T> list)
			{
				_list = list;
			}

			#region Interface Stuff
			/// <value>Determines the amount of unused elements within the associated collection.</value>
			public int Count { get { return _list._unused.Count; } }

			/// <summary>
			/// Determines the amount of changes performed on the associated collection's used elements
			/// collection during its existence.
			/// </summary>
			public int Changes { get { return _list._used.Changes; } }

			/// <summary>
			/// Determines if the given <typeparamref name="T"/> value exists within the collection
			/// and is unused.
			/// </summary>
			/// <param name="item">A <typeparamref name="T"/> value to search for.</param>
			/// <returns>A <see cref="bool"/> value.</returns>
			public bool Contains(T item)
			{
				// Only the first element equal to item is checked. If that one is used, a later
				// unused duplicate still makes this return false.
				var ind = _list.IndexOf(item);
				return ind >= 0 && !_list._items[ind].Used;
			}

			/// <summary>
			/// Copies the unused collection to the given array.
			/// </summary>
			/// <param name="array">The array to copy to.</param>
			/// <param name="arrayIndex">The index in the destination array at which copying begins.</param>
			/// <exception cref="ArgumentNullException">The given array is null.</exception>
			/// <exception cref="ArgumentOutOfRangeException">The given start index is negative.</exception>
			/// <exception cref="ArgumentException">The size of the given array is inadequate.</exception>
			public void CopyTo(T[] array, int arrayIndex)
			{
				ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
			}

			/// <summary>
			/// Gets an enumerator for the collection.
			/// </summary>
			/// <returns>An <see cref="Enumerator"/> instance.</returns>
			public Enumerator GetEnumerator()
			{
				return new Enumerator(this);
			}

			IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }
			IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

			/// <summary>
			/// Returns an array containing all the unused elements in the collection.
			/// </summary>
			/// <returns></returns>
			public T[] ToArray()
			{
				return ExceptionHelper.ToArray(this);
			}

			/// <summary>
			/// The view is read-only; elements become used or unused only through the owning list.
			/// </summary>
			void ICollection<T>.Add(T item) { throw ExceptionHelper.CollectReadOnly(); }
			void ICollection<T>.Clear() { throw ExceptionHelper.CollectReadOnly(); }
			bool ICollection<T>.Remove(T item) { throw ExceptionHelper.CollectReadOnly(); }
			bool ICollection<T>.IsReadOnly { get { return true; } }
			void ICollection.CopyTo(Array array, int index)
			{
				ExceptionHelper.CopyCast(array, this, index);
			}
			bool ICollection.IsSynchronized { get { return false; } }
			object ICollection.SyncRoot { get { return this; } }
			#endregion

			/// <summary>
			/// Supports a simple iteration over the unused elements of a <see cref="RandExcludeList{T}"/> list.
			/// </summary>
			public struct Enumerator : IEnumerator<T>, IDisposableCheck
			{
				int _changes;
				bool _disposed;
				RXCol<T>.Enumerator _enum;
				UnusedCollection _col;

				internal Enumerator(UnusedCollection col)
				{
					_col = col;
					_disposed = false;
					// A selection that adds to the used queue changes this counter and invalidates
					// the enumerator.
					_changes = col.Changes;
					_enum = col._list._unused.GetEnumerator();
				}

				/// <inheritdoc/>
				public bool IsDisposed { get { return _disposed; } }

				/// <inheritdoc/>
				public void Dispose()
				{
					if (_disposed) return;
					_disposed = true;
					_enum.Dispose();
					_col = null;
				}

				private void checkChanged()
				{
					ExceptionHelper.CheckDisposed(this);
					if (_changes != _col.Changes) throw ExceptionHelper.EnumColModified();
				}

				/// <inheritdoc/>
				public T Current
				{
					get
					{
						checkChanged();
						return _enum.Current.Value;
					}
				}
				object IEnumerator.Current
				{
					get { return Current; }
				}

				/// <inheritdoc/>
				public bool MoveNext()
				{
					checkChanged();
					return _enum.MoveNext();
				}

				void IEnumerator.Reset()
				{
					ExceptionHelper.EnumReset();
				}
			}
		}
	}
}
