using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading;

namespace UseFullness
{
	/// <summary>
	/// A <see cref="SortedSet{T}"/> with a capacity, where adding causes the lowest element to be removed.
	/// </summary>
	/// <remarks>
	/// This class is useful for storing a set numerical highscores, as an example.
	/// </remarks>
	/// <typeparam name="T">The type of the elements in the set.</typeparam>
	[Serializable, DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>)), DebuggerDisplay("Count = {Count}")]
	public class HiscoreSet<T> : ISet<T>, IChangeNotify, IChangeCounter, ICollection, ISearchable<T>,
		IArrayConvertible<T>, ISerializable, IDeserializationCallback, IRandomSelect<T>
	{
		private const string
			serSet = "set",
			serChanges = "changes",
			serComparer = "comparer",
			serCount = "count",
			serCapacity = "capacity";

		/// <summary>
		/// The inner set is ordered by the reversed comparer, so it runs from highest to lowest:
		/// its first element and _set.Min are the highest score, and _set.Max is the lowest. Every
		/// property and loop that reads the ends of _set depends on this inversion.
		/// </summary>
		private SortedSet<T> _set;
		private ComparerReverser<T> _reverser;
		private int _capacity;

		private ChangeNotifyEventHandler _collectionChanged;
		private SerializationInfo sInfo;

		private HiscoreSet(IComparer<T> comparer, int capacity, IEnumerable<T> collection, bool strict)
		{
			// The constructor requires a capacity of at least 1. The Capacity setter does not
			// enforce this.
			if (capacity < 1) throw new ArgumentOutOfRangeException("capacity");
			_capacity = capacity;
			Comparer = DefaultComparer<T>.GetDefaultIfNull(comparer);
			_reverser = new ComparerReverser<T>(comparer);
			if (collection == null)
			{
				// Only the public constructors that take a collection pass strict, so those reject
				// null. The others start empty.
				if (strict) throw new ArgumentNullException("collection");
				_set = new SortedSet<T>(_reverser);
			}
			else _set = new SortedSet<T>(collection, _reverser);
			// The initial collection may hold more than capacity elements. This trims it to the
			// highest ones without raising a change.
			setCheck();
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="HiscoreSet{T}"/> class with the specified capacity and comparer.
		/// </summary>
		/// <param name="capacity">The maximum number of elements the set can contain.</param>
		/// <param name="comparer">The <see cref="IComparer{T}"/> implementation to use for ordering the elements, or null to use the default comparer.</param>
		public HiscoreSet(int capacity, IComparer<T> comparer)
			: this(comparer, capacity, null, false) { }

		/// <summary>
		/// Initialises a new instance of the <see cref="HiscoreSet{T}"/> class with the specified capacity.
		/// </summary>
		/// <param name="capacity">The maximum number of elements the set can contain.</param>
		public HiscoreSet(int capacity)
			: this(null, capacity, null, false) { }

		/// <summary>
		/// Initialises a new instance of the <see cref="HiscoreSet{T}"/> class with the specified capacity, a collection of elements to fill with, and a comparer.
		/// </summary>
		/// <param name="capacity">The maximum number of elements the set can contain.</param>
		/// <param name="collection">The collection of elements to initially fill the set with.</param>
		/// <param name="comparer">The <see cref="IComparer{T}"/> implementation to use for ordering the elements, or null to use the default comparer.</param>
		public HiscoreSet(int capacity, IEnumerable<T> collection, IComparer<T> comparer)
			: this(comparer, capacity, collection, true) { }

		/// <summary>
		/// Initialises a new instance of the <see cref="HiscoreSet{T}"/> class with the specified capacity and a collection of elements to fill with.
		/// </summary>
		/// <param name="capacity">The maximum number of elements the set can contain.</param>
		/// <param name="collection">The collection of elements to initially fill the set with.</param>
		public HiscoreSet(int capacity, IEnumerable<T> collection)
			: this(null, capacity, collection, true) { }

		/// <summary>
		/// Gets or sets the maximum number of elements the set can contain.
		/// </summary>
		public int Capacity
		{
			get { return _capacity; }
			set 
			{
				// Any int is accepted here, unlike the constructor, which requires at least 1. A
				// value of zero or less disables trimming. Lowering the capacity drops the lowest
				// elements immediately and raises one change event.
				_capacity = value;
				if (setCheck()) CallChange();
			}
		}

		/// <summary>
		/// Gets a value indicating the <see cref="IComparer{T}"/> implementation used to order the set.
		/// </summary>
		public IComparer<T> Comparer { get; private set; }

		/// <summary>
		/// Gets a value representing the number of changes made to the collection, where a change is any addition or removal.
		/// </summary>
		public int Changes { get; private set; }

		/// <summary>
		/// Gets a value indicating the number of elements contained within the set.
		/// </summary>
		public int Count
		{
			get { return _set.Count; }
		}

		/// <summary>
		/// The set is always writable through ICollection&lt;T&gt;.
		/// </summary>
		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the smallest value of the current set.
		/// </summary>
		public T Min
		{
			// The smallest element under Comparer is _set.Max, because _set is ordered by the
			// reverser.
			get { return _set.Max; }
		}

		/// <summary>
		/// Gets the largest value of the current set.
		/// </summary>
		public T Max
		{
			// The largest element under Comparer is _set.Min, for the same reason.
			get { return _set.Min; }
		}

		private bool setCheck()
		{
			// Removes nothing when Capacity is zero or less, which is treated as unlimited, or
			// when the set already fits. Returns true only if at least one element was dropped, so
			// callers raise a change only then.
			if (_capacity <= 0 || Count <= Capacity) return false;
			else
			{
				bool ret = false;
				// Always removes the lowest element, so what remains are the top Capacity
				// elements. Example: capacity 2 with {9,7,5,2} removes 2, then 5.
				while (Count > _capacity)
				{
					_set.Remove(Min);
					ret = true;
				}
				return ret;
			}
		}

		private bool addItem(T item)
		{
			// Rejects an item lower than the current lowest only when the set holds exactly
			// Capacity elements. A capacity of zero or less counts as no limit. Once the count is
			// above Capacity this test no longer rejects anything, so the caller must run setCheck
			// afterwards. Example: capacity 3 holding {9,7,5}; adding 4 is refused, while adding 6
			// gives {9,7,6,5}.
			if (Capacity > 0 && _set.Count == Capacity && Comparer.Compare(item, Min) < 0)
				return false;
			else
				return _set.Add(item);
		}

		/// <summary>
		/// Adds the specified element to the set if it is greater than the lowest element currently in the set. If
		/// the addition reaches the capacity, the lowest element in the set is removed.
		/// </summary>
		/// <param name="item">The element to add.</param>
		/// <returns>True if the element could be added to the set, otherwise false.</returns>
		public bool Add(T item)
		{
			if (addItem(item))
			{
				// addItem can leave one element over capacity. For example, {9,7,6,5} with
				// capacity 3 drops 5 here. Only one change is recorded for the whole Add.
				setCheck();
				CallChange();
				return true;
			}
			else
				return false;
		}

		void ICollection<T>.Add(T item)
		{
			// The interface Add returns nothing, so a refusal because the item is too low for a
			// full set is silently dropped.
			Add(item);
		}

		/// <summary>
		/// Removes all elements from the set.
		/// </summary>
		public virtual void Clear()
		{
			// Clearing an empty set returns early, so Changes is not bumped and no event fires.
			if (Count == 0) return;
			_set.Clear();
			CallChange();
		}

		/// <summary>
		/// Removes the specified element from the set, if it exists.
		/// </summary>
		/// <param name="item">The element to remove.</param>
		/// <returns>True if the item was removed, otherwise false.</returns>
		public bool Remove(T item)
		{
			if (_set.Remove(item))
			{
				CallChange();
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Removes elements from the set that passes the specified criteria.
		/// </summary>
		/// <param name="match">The delegate that defines the conditions of the elements to remove.</param>
		/// <returns>The number of elements removed.</returns>
		public int RemoveWhere(Predicate<T> match)
		{
			int c = _set.RemoveWhere(match);
			if (c > 0) CallChange();
			return c;
		}

		/// <summary>
		/// Removes all elements in the specified collection from the set, if any exist in the set.
		/// </summary>
		/// <param name="other">The enumerable collection to remove the elements from.</param>
		public void ExceptWith(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			bool
				rem = false;
			foreach (T i in other)
			{
				rem |= _set.Remove(i);
			}
			if (rem)
			{
				// Replaces _set with a fresh copy in the same order. Any enumerator obtained from
				// the old inner set keeps referring to the old instance.
				_set = new SortedSet<T>(_set, _reverser);
				CallChange();
			}
		}

		/// <summary>
		/// Modifies the set to only contain elements which are present in the specified collection.
		/// </summary>
		/// <param name="other">The collection to check present elements against.</param>
		public void IntersectWith(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			SortedSet<T> history = new SortedSet<T>(_reverser);
			foreach (T i in other)
			{
				if (_set.Contains(i))
					history.Add(i);
			}
			// history only holds elements already in the set, so it can never exceed capacity.
			// Equal counts mean nothing would be removed, so no change is recorded.
			if (Count > history.Count)
			{
				_set = new SortedSet<T>(history, _reverser);
				CallChange();
			}
		}

		/// <summary>
		/// Modifies the set to only contain elements that are present in either the set, or the specified collection, 
		/// but not both.
		/// </summary>
		/// <param name="other">The collection to calculate the symmetric difference with.</param>
		public void SymmetricExceptWith(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			bool
				uni = false;
			foreach (T i in other)
			{
				// With the short-circuit, an element that is present is removed and never
				// re-added. An absent one is added through addItem, so a full set can still refuse
				// it when it is lower than the lowest.
				uni |= _set.Remove(i) || addItem(i);
			}
			if (uni)
			{
				_set = new SortedSet<T>(_set, _reverser);
				// Additions in the loop can push the count past Capacity, because addItem only
				// rejects at exactly Capacity. This trims back to the top elements.
				setCheck();
				CallChange();
			}
		}

		/// <summary>
		/// Modifies the set to contain all elements that are present in itself, the specified collection, or both.
		/// </summary>
		/// <param name="other">The collection to add the elements of to the set.</param>
		public void UnionWith(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			bool
				uni = false;
			foreach (T i in other)
			{
				// As in SymmetricExceptWith, the count may exceed Capacity during the loop. The
				// result is the highest Capacity elements of the union once setCheck runs.
				uni |= addItem(i);
			}
			if (uni)
			{
				setCheck();
				CallChange();
			}
		}

		/// <summary>
		/// Determines whether the set is a proper (strict) subset of the specified collection.
		/// </summary>
		/// <remarks>A proper subset is a subset which does not contain all the elements of its superset.</remarks>
		/// <param name="other">The collection to compare to.</param>
		/// <returns>True if the set is a proper subset of <paramref name="other"/>, otherwise false.</returns>
		public bool IsProperSubsetOf(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			return _set.IsProperSubsetOf(other);
		}

		/// <summary>
		/// Determines whether the set is a proper (strict) superset of the specified collection.
		/// </summary>
		/// <remarks>A proper superset is a superset which contains all the elements of the subset, but not exclusively.</remarks>
		/// <param name="other">The collection to compare to.</param>
		/// <returns>True if the set is a proper superset of <paramref name="other"/>, otherwise false.</returns>
		public bool IsProperSupersetOf(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			return _set.IsProperSupersetOf(other);
		}

		/// <summary>
		/// Determines whether the set is a subset of the specified collection.
		/// </summary>
		/// <remarks>A subset is a collection of items, where each item in the collection is present in the superset.</remarks>
		/// <param name="other">The collection to compare to.</param>
		/// <returns>True if the set is a subset of <paramref name="other"/>, otherwise false.</returns>
		public bool IsSubsetOf(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			return _set.IsSubsetOf(other);
		}

		/// <summary>
		/// Determines whether the set is a superset of the specified collection.
		/// </summary>
		/// <remarks>A superset is a collection of items, where each item in the subset is present in the collection.</remarks>
		/// <param name="other">The collection to compare to.</param>
		/// <returns>True if the set is a superset of <paramref name="other"/>, otherwise false.</returns>
		public bool IsSupersetOf(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			return _set.IsSupersetOf(other);
		}

		/// <summary>
		/// Determines whether the set and the specified collection have elements in common.
		/// </summary>
		/// <param name="other">The collection to compare to.</param>
		/// <returns>True if the set overlaps <paramref name="other"/>, otherwise false.</returns>
		public bool Overlaps(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			return _set.Overlaps(other);
		}

		/// <summary>
		/// Determines whether the set is equal to the specified collection. Order is not important, but duplicates are.
		/// </summary>
		/// <param name="other">The collection to compare to.</param>
		/// <returns>True if the collections are equal, otherwise false.</returns>
		public bool SetEquals(IEnumerable<T> other)
		{
			if (other == null) throw new ArgumentNullException("other");
			return _set.SetEquals(other);
		}

		/// <summary>
		/// Determines whether the specified element is contained within the set.
		/// </summary>
		/// <param name="item">The element to look for.</param>
		/// <returns>True if the set contains the element, otherwise false.</returns>
		public bool Contains(T item)
		{
			return _set.Contains(item);
		}

		/// <summary>
		/// Searches for an element that matches the conditions defined by the specified predicate, and returns the first element found.
		/// </summary>
		/// <param name="match">The delegate that defines the conditions of the element to search for.</param>
		/// <returns>The first element that matches the conditions defined by the specified predicate, if found; otherwise, the default value for type T.</returns>
		public T Find(Predicate<T> match)
		{
			return ExceptionHelper.Find<T>(_set, match);
		}

		/// <summary>
		/// Determines whether the set contains an element that matches the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="match">The delegate that defines the conditions of the element to search for.</param>
		/// <returns>True if the set contains one or more elements that match the conditions defined by the specified predicate, otherwise false.</returns>
		public bool Exists(Predicate<T> match)
		{
			return ExceptionHelper.Exists<T>(_set, match);
		}

		/// <summary>
		/// Determines whether every element in the set matches the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="match">The delegate that defines the conditions to check against the elements.</param>
		/// <returns>True if every element matches the conditions, otherwise false.</returns>
		public bool TrueForAll(Predicate<T> match)
		{
			return ExceptionHelper.TrueForAll<T>(_set, match);
		}

		/// <summary>
		/// Returns a view of a subset in a <see cref="HiscoreSet{T}"/>.
		/// </summary>
		/// <param name="lowerValue">The lowest element that will be included in the view.</param>
		/// <param name="upperValue">The highest element that will be included in the view.</param>
		/// <returns>An <see cref="HiscoreSet{T}"/> that represents a subset of all elements between <paramref name="lowerValue"/> and <paramref name="upperValue"/>.</returns>
		public HiscoreSet<T> GetViewBetween(T lowerValue, T upperValue)
		{
			// Reversed bounds are swapped, so callers may pass them in either order.
			if (Comparer.Compare(lowerValue, upperValue) > 0) return GetViewBetween(upperValue, lowerValue);
			// The result is a separate set with the same capacity and comparer, not a live view.
			// Later changes to either set do not affect the other.
			HiscoreSet<T> ret = new HiscoreSet<T>(Capacity, Comparer);
			// Iteration runs from highest to lowest. Elements above upperValue are skipped, and
			// the first one below lowerValue ends the loop because all later ones are lower still.
			// Example: {9,7,5,2} between 3 and 8 yields {7,5}.
			foreach (T i in _set)
			{
				if (Comparer.Compare(i, upperValue) > 0) continue;
				if (Comparer.Compare(i, lowerValue) < 0)
					break;
				else
					ret.Add(i);
			}
			return ret;
		}

		/// <summary>
		/// Converts the elements in the set to another type.
		/// </summary>
		/// <typeparam name="TOutput">The type of the elements of the target set.</typeparam>
		/// <param name="converter">The delegate that converts each element from one type to another type.</param>
		/// <param name="comparer">The <see cref="IComparer{T}"/> implementation to order the new set with, or null to use the default comparer.</param>
		/// <returns>A <see cref="HiscoreSet{T}"/> of the target type containing the converted elements from the current set.</returns>
		public HiscoreSet<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter, IComparer<TOutput> comparer)
		{
			if (Object.ReferenceEquals(converter, null)) throw new ArgumentNullException("converter");
			return ExceptionHelper.ConvertAll<HiscoreSet<T>, HiscoreSet<TOutput>, T, TOutput>(this, new HiscoreSet<TOutput>(Capacity, comparer), converter);
		}

		/// <summary>
		/// Copies all the elements in the set to an array.
		/// </summary>
		/// <param name="array">The one-dimensional array to copy the elements to.</param>
		public void CopyTo(T[] array)
		{
			// Copies every element, highest first, starting at index 0 of the array.
			CopyTo(array, 0, Count);
		}

		/// <summary>
		/// Copies all the elements in the set to an array, starting at <paramref name="arrayIndex"/>.
		/// </summary>
		/// <param name="array">The one-dimensional array to copy the elements to.</param>
		/// <param name="arrayIndex">The index to start copying the elements at.</param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			CopyTo(array, arrayIndex, Count);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			ExceptionHelper.CopyCast(array, this, index);
		}

		/// <summary>
		/// Copies the elements in the set to an array, starting at <paramref name="arrayIndex"/>.
		/// </summary>
		/// <param name="array">The one-dimensional array to copy the elements to.</param>
		/// <param name="arrayIndex">The index to start copying the elements at.</param>
		/// <param name="count">The number of elements to copy.</param>
		public void CopyTo(T[] array, int arrayIndex, int count)
		{
			ExceptionHelper.DoCopyToArray(_set, array, arrayIndex, count);
		}

		/// <summary>
		/// Returns an enumerator which iterates through this set.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public HiscoreSet<T>.Enumerator GetEnumerator()
		{
			return new HiscoreSet<T>.Enumerator(this);
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Returns the current set as a read only collection.
		/// </summary>
		/// <returns>A read only wrapper of the current set.</returns>
		public ReadOnlySet<T> AsReadOnly()
		{
			return new ReadOnlySet<T>(this);
		}

		/// <summary>
		/// Returns an array of all the elements present in the set.
		/// </summary>
		/// <returns>An array containing copies of the values in the set.</returns>
		public T[] ToArray()
		{
			return ExceptionHelper.ToArray(this);
		}

		/// <summary>
		/// Selects and removes a random element from the set.
		/// </summary>
		/// <param name="generator">The random generator to get the selection with.</param>
		/// <returns>A random element from the elements of the current set if the set contains any elements, otherwise the default value for this type.</returns>
		public T RandomElement(RandomGen generator)
		{
			return RandomGen.RandomGrab(_set, generator);
		}

		/// <summary>
		/// Selects and removes a random element from the set.
		/// </summary>
		/// <param name="generator">The random number generator to get the selection with.</param>
		/// <returns>A random element from the elements of the current set if the set contains any elements, otherwise the default value for this type.</returns>
		public T RandomElement(Random generator)
		{
			return RandomGen.RandomGrab(_set, generator);
		}

		/// <summary>
		/// Selects and removes a random element from the set.
		/// </summary>
		/// <param name="generator">The random number generator to get the selection with.</param>
		/// <returns>A random element from the elements of the current set if the set contains any elements, otherwise the default value for this type.</returns>
		public T RandomElement(RandomNumberGenerator generator)
		{
			return RandomGen.RandomGrab(_set, generator);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			// The set itself serves as the lock object for ICollection callers. No locking is done
			// internally.
			get { return this; }
		}

		/// <summary>
		/// Invokes the CollectionChanged event if any delegates are subscribed.
		/// </summary>
		protected void CallChange()
		{
			// Changes is bumped once per operation, however many elements it added or removed.
			// Enumerators compare against this counter to detect modification.
			Changes++;
			OnCollectionChanged(new ChangeEventArgs(Changes));
		}

		/// <summary>
		/// Provides a delegate for handling change events that occur within the collection.
		/// </summary>
		/// <param name="e">A deconstructable, with the following variables: changes - The number of changes that have been made to the collection.</param>
		protected void OnCollectionChanged(ChangeEventArgs e)
		{
			if (!Object.ReferenceEquals(_collectionChanged, null)) _collectionChanged(this, e);
		}

		/// <summary>
		/// Event fired when the collections contents are changed.
		/// </summary>
		public event ChangeNotifyEventHandler CollectionChanged
		{
			add
			{
				// Lock-free subscribe: the combined delegate is stored only if the field still
				// holds the value that was read. Otherwise the loop retries with the newer value,
				// so concurrent subscriptions are not lost.
				ChangeNotifyEventHandler prev = _collectionChanged, newp;
				do
				{
					newp = prev;
					ChangeNotifyEventHandler next = (ChangeNotifyEventHandler)Delegate.Combine(newp, value);
					prev = Interlocked.CompareExchange(ref _collectionChanged, next, newp);
				}
				while ((object)prev != (object)newp);
			}
			remove
			{
				// Same compare-and-swap loop as add, retrying until the removal is applied to the
				// current delegate list.
				ChangeNotifyEventHandler prev = _collectionChanged, newp;
				do
				{
					newp = prev;
					ChangeNotifyEventHandler next = (ChangeNotifyEventHandler)Delegate.Remove(newp, value);
					prev = Interlocked.CompareExchange(ref _collectionChanged, next, newp);
				}
				while ((object)prev != (object)newp);
			}
		}

		/// <summary>
		/// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
		/// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue(serChanges, Changes);
			info.AddValue(serComparer, Comparer, typeof(IComparer<T>));
			info.AddValue(serCount, Count);
			info.AddValue(serCapacity, _capacity);
			// Elements are written in the set's own order, highest first. Count is stored
			// separately so deserialization can check the array length.
			T[] arr = new T[Count];
			// CopyTo with Count elements fills the array exactly, since it was sized to Count.
			CopyTo(arr, 0);
			info.AddValue(serSet, arr, typeof(T[]));
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HiscoreSet{T}"/> class that is serializable with the specified System.Runtime.Serialization.SerializationInfo
		/// and System.Runtime.Serialization.StreamingContext.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
		/// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
		protected HiscoreSet(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// Only the info is kept here. The set is rebuilt in OnDeserialization, after the rest
			// of the object graph, including the comparer and elements, has been deserialized.
			sInfo = info;
		}

		/// <summary>
		/// Restores the set from the serialized data once deserialization is complete.
		/// </summary>
		/// <param name="sender">The object that initiated the callback. The functionality for this parameter is not currently implemented.</param>
		protected void OnDeserialization(object sender)
		{
			if (sInfo == null) ExceptionHelper.SerialNull();
			Changes = sInfo.GetInt32(serChanges);
			Comparer = (IComparer<T>)sInfo.GetValue(serComparer, typeof(IComparer<T>));
			_reverser = new ComparerReverser<T>(Comparer);
			int count = sInfo.GetInt32(serCount);
			// Data without a capacity entry leaves _capacity at 0, which setCheck and addItem
			// treat as unlimited.
			try { _capacity = sInfo.GetInt32(serCapacity); }
			catch (SerializationException) { }
			T[] arr = (T[])sInfo.GetValue(serSet, typeof(T[]));
			if (arr == null) ExceptionHelper.SerialMissingVals();
			// A stored count that differs from the array length is reported as a serialization
			// error instead of being silently accepted.
			if (arr.Length != count) ExceptionHelper.SerialCountMismatch();
			// Built without setCheck, so a stored set larger than its capacity is kept as is until
			// the next change trims it.
			_set = new SortedSet<T>(arr, _reverser);
			// Releases the info so it is not held for the life of the set. A second callback would
			// then hit the null check above.
			sInfo = null;
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization(sender);
		}

		/// <summary>
		/// Enumerates the elements of a HiscoreSet.
		/// </summary>
		public struct Enumerator : IEnumerator<T>, IDisposableCheck
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private bool _disposed;

			private SortedSet<T>.Enumerator _enum;
			private HiscoreSet<T> _set;
			private readonly int changes;
			internal Enumerator(HiscoreSet<T> set)
			{
				_enum = set._set.GetEnumerator();
				_set = set;
				_disposed = false;
				// The snapshot of Changes is compared on every MoveNext. Any add, remove or trim
				// through this set after creation makes the enumerator throw.
				changes = set.Changes;
			}

			/// <summary>
			/// Gets a value indicating the current element in the collection.
			/// </summary>
			public T Current
			{
				get { return _enum.Current; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			private void checkChange()
			{
				// The disposed check comes before the modification check, so a disposed enumerator
				// reports disposal even if the set has since changed.
				ExceptionHelper.CheckDisposed(this);
				if (changes != _set.Changes)
					throw ExceptionHelper.EnumColModified();
			}

			/// <summary>
			/// Gets a value indicating whether the current object has been disposed.
			/// </summary>
			public bool IsDisposed
			{
				get { return _disposed; }
			}

			/// <summary>
			/// Releases all the resources used by the target object. The target will be left in an unusable state by calling this method.
			/// </summary>
			public void Dispose()
			{
				// Repeated Dispose calls are ignored after the first.
				if (_disposed) return;
				_disposed = true;
				_enum.Dispose();
			}

			/// <summary>
			/// Advances the enumerator to the next element of the HiscoreSet.
			/// </summary>
			/// <returns>True if the enumerator was successfully advanced to the next element, otherwise false.</returns>
			/// <exception cref="InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			public bool MoveNext()
			{
				checkChange();
				// The inner enumerator yields elements from highest to lowest.
				return _enum.MoveNext();
			}

			void IEnumerator.Reset()
			{
				// Reset is not supported. A new enumerator must be obtained instead.
				ExceptionHelper.EnumReset();
			}
		}
	}
}
