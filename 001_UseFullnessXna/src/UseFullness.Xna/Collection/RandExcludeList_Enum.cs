/*
 * Enumerates the list's values in order by wrapping the enumerator of its internal node list and
 * returning each node's Value. The list's Changes counter is copied at creation, and every
 * MoveNext and Current call compares against it, throwing once Add, Insert, Remove, Sort or any
 * other CallChange step has run. Reset always throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;

namespace UseFullness
{
	partial class RandExcludeList<T>
	{
		/// <summary>
		/// Supports a simple iteration over the contents of a <see cref="RandExcludeList{T}"/> list.
		/// </summary>
		public struct Enumerator : IEnumerator<T>, IDisposableCheck
		{
			int _changes;
			bool _disposed;
			List<RXNode<T>>.Enumerator _enum;
			RandExcludeList<T> _list;

			internal Enumerator(RandExcludeList<T> list)
			{
				_list = list;
				_disposed = false;
				_changes = list.Changes;
				_enum = list._items.GetEnumerator();
			}

			/// <inheritdoc/>
			public bool IsDisposed { get { return _disposed; } }

			/// <inheritdoc/>
			public void Dispose()
			{
				if (_disposed) return;
				_disposed = true;
				_enum.Dispose();
				_list = null;
			}

			/// <inheritdoc cref="RandExcludeList{T}.Changes"/>
			[ReliabilityContract(Consistency.MayCorruptInstance, Cer.Success)]
			private void checkChanged()
			{
				ExceptionHelper.CheckDisposed(this);
				// Random selection only updates the used queue and never calls CallChange, so
				// picking elements mid-enumeration does not invalidate this enumerator.
				if (_changes != _list.Changes) throw ExceptionHelper.EnumColModified();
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
			[ReliabilityContract(Consistency.MayCorruptInstance, Cer.None)]
			public bool MoveNext()
			{
				checkChanged();
				return _enum.MoveNext();
			}

			/// <inheritdoc/>
			[ReliabilityContract(Consistency.MayCorruptInstance, Cer.None)]
			void IEnumerator.Reset()
			{
				ExceptionHelper.EnumReset();
			}
		}
	}
}
