using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace UseFullness {
#region Class Pile
	/// <summary>A deck which always keeps objects sorted.</summary>
	/// <typeparam name="T">The deck's value type.</typeparam>
	[Serializable]
	[System.Diagnostics.DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	public class Pile<T> : IDeque<T>, IQueue<T>, ICollection, IChangeNotify, IChangeCounter,
		IArrayConvertible<T>, ISerializable, IDeserializationCallback, ISearchable<T>, ICollection<T> {
		#region Constants
		/// <summary>The default initial capacity.</summary>
		private const int DefaultCapacity = 10;
		/// <summary>Name for the list in serialized data.</summary>
		private const string serList = "list";
		/// <summary>Name for the changes in serialized data.</summary>
		private const string serChanges = "changes";
		/// <summary>Name for the count in serialized data.</summary>
		private const string serCount = "count";
		/// <summary>Name for the comparer in serialized data.</summary>
		private const string serComparer = "comparer";
		#endregion
		#region Events
		/// <summary>Holds the events.</summary>
		private ChangeNotifyEventHandler _collectionChanged;
		#endregion
		#region Variables
		/// <summary>Stores the pile's values.</summary>
		private Deque<T> _items;
		/// <summary>Allows the access of deserialized data.</summary>
		private SerializationInfo sInfo;
		#endregion
		#region Properties
		#region Count
		/// <summary>Gets the count.</summary>
		public int Count {
			get { return _items.Count; }
		}
		#endregion
		#region Changes
		/// <summary>Backing variable for Changes.</summary>
		private int _changes;
		/// <summary>Gets whether or not the deck has changes, and how many.</summary>
		public int Changes {
			get { return _changes; }
			private set { _changes = value; }
		}
		#endregion
		#region Comparer
		/// <summary>Backing variable for Comparer.</summary>
		private IComparer<T> _comparer;
		/// <summary>Gets the comparer to compare items.</summary>
		public IComparer<T> Comparer {
			get { return _comparer; }
			private set { _comparer = value; }
		}
		#endregion
		#endregion
		#region Create
		#region Constructors
		/// <summary>Creates the deck.</summary>
		public Pile()
			: this(null) { }
		/// <summary>Creates the deck.</summary>
		/// <param name="comparer">The comparer to use, if any.</param>
		public Pile(IComparer<T> comparer) {
			// A null comparer falls back to the default one, so Comparer is never null and Enqueue
			// can call it without a check.
			Comparer = DefaultComparer<T>.GetDefaultIfNull(comparer);
			_items = new Deque<T>();
		}
		#endregion
		#endregion
		#region Help
		#region checkPeek
		/// <summary>Checks that the data can be peeked, or calls an exception.</summary>
		private void checkPeek() {
			if (Count == 0) throw ExceptionHelper.CollectEmpty();
		}
		#endregion
		#endregion
		#region ICollection<T>
		#region Methods
		#region Clear
		/// <summary>Removes all items from the pile.</summary>
		public void Clear() {
			_items.Clear();
			// The counter moves and the event fires even when the pile was already empty.
			Changes++;
			OnCollectionChanged(new ChangeEventArgs(Changes));
		}
		#endregion
		#region Contains
		/// <summary>Determines whether or not the pile contains the specified element.</summary>
		/// <param name="item">The element to look for.</param>
		/// <returns>If the item was found.</returns>
		public bool Contains(T item) {
			return _items.Contains(item);
		}
		#endregion
		#endregion
		#endregion
		#region List<T>
		#region Find
		/// <summary>Searches the deck for a specific item.</summary>
		/// <param name="match">The check to perform for each element.</param>
		/// <returns>The first matching element if found, otherwise the default value.</returns>
		public T Find(Predicate<T> match) {
			return _items.Find(match);
		}
		#endregion
		#region Exists
		/// <summary>Determines if any element exists which matches the check.</summary>
		/// <param name="match">The check to perform for each element.</param>
		/// <returns>If any were found.</returns>
		public bool Exists(Predicate<T> match) {
			return _items.Exists(match);
		}
		#endregion
		#region TrueForAll
		/// <summary>Determines if every element matches the check.</summary>
		/// <param name="match">The check to perform for each element.</param>
		/// <returns>If every was matched.</returns>
		public bool TrueForAll(Predicate<T> match) {
			return _items.TrueForAll(match);
		}
		#endregion
		#region ConvertAll
		/// <summary>Transfer all elements of one pile to another.</summary>
		/// <typeparam name="TOutput">The new pile's value type.</typeparam>
		/// <param name="converter">The converter function to use.</param>
		/// <param name="comparer">The comparer for the new pile.</param>
		/// <returns>A new pile with the contents of the old one.</returns>
		/// <exception cref="System.ArgumentNullException">When the converter is null.</exception>
		public Pile<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter, IComparer<TOutput> comparer) {
			// The new pile gets the given comparer, and a null one gives it the default comparer
			// for TOutput.
			if(converter == null) throw new ArgumentNullException("converter");
			return ExceptionHelper.ConvertAll<Pile<T>, Pile<TOutput>, T, TOutput>(this, new Pile<TOutput>(comparer), converter);
		}
		#endregion
		#endregion
		#region IQueue<T> + IDeque<T>
		#region Methods
		#region Enqueue
		/// <summary>Adds an item.</summary>
		/// <param name="item">The item to add.</param>
		public bool Enqueue(T item) {
			// Returns false, leaving the pile and Changes untouched, when the item falls strictly
			// between the two ends. Example with ints on [2, 5]: 7 goes last, 1 and 2 go first,
			// and 3 is refused.
			bool success = false;
			// An empty pile takes anything. An item equal to the last goes to the back, so equal
			// items keep their insertion order at that end.
			if(Count == 0 || Comparer.Compare(item, _items.PeekLast()) >= 0) {
				_items.EnqueueLast(item);
				success = true;
			} else if(!(Comparer.Compare(item, _items.PeekFirst()) > 0)) {
				_items.EnqueueFirst(item);
				success = true;
			}
			if(success) {
				Changes++;
				OnCollectionChanged(new ChangeEventArgs(Changes));
				return true;
			} else
				return false;
		}
		/// <summary>
		/// The explicit interface forms ignore which end was asked for and drop the result, so the
		/// caller is not told when an item is refused.
		/// </summary>
		void IDeque<T>.EnqueueLast(T item) {
			Enqueue(item);
		}
		void IDeque<T>.EnqueueFirst(T item) {
			Enqueue(item);
		}
		void IQueue<T>.Enqueue(T item) {
			Enqueue(item);
		}
		#endregion
		#region PeekFirst
		/// <summary>Gets the first item without removing it.</summary>
		/// <returns>The first item.</returns>
		public T PeekFirst() {
			return _items.PeekFirst();
		}
		T IQueue<T>.Peek() {
			return PeekFirst();
		}
		#endregion
		#region PeekLast
		/// <summary>Gets the last item without removing it.</summary>
		/// <returns>The last item.</returns>
		public T PeekLast() {
			return _items.PeekLast();
		}
		#endregion
		#region DequeueFirst
		/// <summary>Removes and returns the first item.</summary>
		/// <returns>The first item.</returns>
		public T DequeueFirst() {
			// Changes moves only after the removal returns, so a removal that throws leaves the
			// counter and listeners untouched.
			T val = _items.DequeueFirst();
			CallChange();
			return val;
		}
		T IQueue<T>.Dequeue() {
			return DequeueFirst();
		}
		#endregion
		#region DequeueLast
		/// <summary>Removes and returns the last item.</summary>
		/// <returns>The last item.</returns>
		public T DequeueLast() {
			T val = _items.DequeueLast();
			CallChange();
			return val;
		}
		#endregion
		#endregion
		#endregion
		#region ICollection<T> + IQueue<T> + IDeque<T>
		#region Methods
		#region Remove
		/// <summary>Removes an item.</summary>
		/// <param name="item">The item to remove.</param>
		/// <returns>If an item was removed.</returns>
		public bool Remove(T item) {
			// Only the two ends are examined, so a matching item in the middle stays and false is
			// returned. Equality uses the default equality comparer, not Comparer, so an item that
			// sorts as equal can still fail to match.
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			// Keeps PeekFirst and PeekLast from running on an empty pile.
			if(Count == 0) return false;
			// When the first and last items are equal, the front one is removed.
			if(comparer.Equals(item, PeekFirst())) {
				DequeueFirst();
				return true;
			} else if(comparer.Equals(item, PeekLast())) {
				DequeueLast();
				return true;
			} else
				return false;
		}
		#endregion
		#region CopyTo
		/// <summary>Copies the items to an array.</summary>
		/// <param name="array">The array to copy to.</param>
		/// <param name="arrayIndex">The index in the array to start at.</param>
		public void CopyTo(T[] array, int arrayIndex) {
			_items.CopyTo(array, arrayIndex);
		}
		#endregion
		#region ToArray
		/// <summary>Copies the items into a new array.</summary>
		/// <returns>An array with the pile's items.</returns>
		public T[] ToArray() {
			return ExceptionHelper.ToArray<T>(this);
		}
		#endregion
		#endregion
		#endregion
		#region IEnumerable<T>
		#region Methods
		#region GetEnumerator
		/// <summary>Gets an enumerator.</summary>
		/// <returns>An enumerator.</returns>
		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion
		#endregion
		#endregion
		#region RandomCollect
		#region Methods
		#region RandomElement
		/// <summary>Gets a random element from the collection.</summary>
		/// <param name="generator">The number generator to use.</param>
		/// <returns>A random element from the set.</returns>
		public T RandomElement(RandomGen generator) {
			return _items.RandomElement(generator);
		}
		/// <summary>Gets a random element from the collection.</summary>
		/// <param name="generator">The number generator to use.</param>
		/// <returns>A random element from the set.</returns>
		public T RandomElement(Random generator) {
			return _items.RandomElement(generator);
		}
		/// <summary>Gets a random element from the collection.</summary>
		/// <param name="generator">The number generator to use.</param>
		/// <returns>A random element from the set.</returns>
		public T RandomElement(System.Security.Cryptography.RandomNumberGenerator generator) {
			return _items.RandomElement(generator);
		}
		#endregion
		#endregion
		#endregion
		#region ICollection
		#region Properties
		#region IsReadOnly
		bool ICollection<T>.IsReadOnly {
			get { return false; }
		}
		#endregion
		#endregion
		#region Methods
		#region Add
		void ICollection<T>.Add(T item) {
			Enqueue(item);
		}
		#endregion
		#region CopyTo
		/// <summary>
		/// Copies in the deque's order, which is the sorted order.
		/// </summary>
		void ICollection.CopyTo(Array array, int index) {
			((ICollection)_items).CopyTo(array, index);
		}
		#endregion
		#endregion
		#region Properties
		#region IsSynchronized
		bool ICollection.IsSynchronized {
			get { return false; }
		}
		#endregion
		#region SyncRoot
		object ICollection.SyncRoot {
			get { return this; }
		}
		#endregion
		#endregion
		#endregion
		#region IChangedCollection<T>
		/// <summary>
		/// The counter is raised before the event, so handlers see the new count.
		/// </summary>
		protected void CallChange() {
			Changes++;
			OnCollectionChanged(new ChangeEventArgs(Changes));
		}
		#region Events
		#region CollectionChanged
		/// <summary>Triggers when the collection is changed.</summary>
		public event ChangeNotifyEventHandler CollectionChanged {
			add { _collectionChanged += value; }
			remove { _collectionChanged -= value; }
		}
		#endregion
		#endregion
		#region Methods
		#region OnCollectionChanged
		/// <summary>Called when the collection has changed.</summary>
		/// <param name="e">The parameters.</param>
		protected void OnCollectionChanged(ChangeEventArgs e) {
			if(_collectionChanged != null) _collectionChanged(this, e);
		}
		#endregion
		#endregion
		#endregion
		#region Struct Enumerator
		/// <summary>
		/// Walks the deque directly. Unlike the enumerator of ProbabilitySet it never compares
		/// Changes.
		/// </summary>
		public struct Enumerator : IEnumerator<T>, IDisposableCheck {
			/// <summary>Ties to the pile.</summary>
			private Pile<T> pile;
			/// <summary>Ties to the deque enumerator.</summary>
			private Deque<T>.Enumerator _enum;
			/// <summary>If the object has been disposed.</summary>
			private bool _disposed;
			/// <summary>Creates the enumerator.</summary>
			/// <param name="pile">The pile to use.</param>
			internal Enumerator(Pile<T> pile) {
				this.pile = pile;
				_enum = pile._items.GetEnumerator();
				_disposed = false;
			}
			#region Current
			/// <summary>Gets the current element.</summary>
			public T Current {
				get { return _enum.Current; }
			}
			object IEnumerator.Current {
				get { return Current; }
			}
			#endregion
			#region IsDisposed
			/// <summary>Gets if the object has been disposed.</summary>
			public bool IsDisposed {
				get { return _disposed; }
			}
			#endregion
			#region Dispose
			/// <summary>Disposes the object.</summary>
			public void Dispose() {
				if(IsDisposed) return;
				_disposed = true;
				// Dropping the reference stops a disposed enumerator from keeping the pile
				// reachable.
				pile = null;
				_enum.Dispose();
			}
			#endregion
			#region MoveNext
			/// <summary>Moves to the next element in the collection.</summary>
			/// <returns>If it moved to a new element.</returns>
			public bool MoveNext() {
				return _enum.MoveNext();
			}
			#endregion
			#region Reset
			void IEnumerator.Reset() {
				ExceptionHelper.EnumReset();
			}
			#endregion
		}
		#endregion
		#region Serializable
		#region GetObjectData
		/// <summary>Sets the info for being serialized.</summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">Where we are getting it.</param>
		protected virtual void GetObjectData(SerializationInfo info,
			StreamingContext context) {
			if(info == null) throw new ArgumentNullException("info");
			info.AddValue(serChanges, Changes);
			// Count is stored beside the array so that OnDeserialization can detect a list whose
			// length disagrees.
			info.AddValue(serCount, Count);
			T[] l = _items.ToArray();
			info.AddValue(serList, l, typeof(T[]));
			info.AddValue(serComparer, Comparer, typeof(IComparer<T>));
		}
		void ISerializable.GetObjectData(SerializationInfo info,
			StreamingContext context) {
			GetObjectData(info, context);
		}
		#endregion
		#region Deserialize
		/// <summary>Creates the deck.</summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The source.</param>
		protected Pile(SerializationInfo info,
			StreamingContext context)
			: this(null) {
			// Only the info is kept here. The list and comparer are read in OnDeserialization,
			// after the whole graph is restored. Until then the chained constructor leaves a
			// default comparer and an empty deque.
			if(info == null) throw new ArgumentNullException("info");
			sInfo = info;
		}
		#endregion
		#region OnDeserialization
		/// <summary>Called when all objects in the graph have been deserialized.</summary>
		/// <param name="sender">The source.</param>
		protected void OnDeserialization(object sender) {
			if(sInfo == null) ExceptionHelper.SerialNull();
			Changes = sInfo.GetInt32(serChanges);
			int count = sInfo.GetInt32(serCount);
			T[] l = (T[])sInfo.GetValue(serList, typeof(T[]));
			if(l == null) ExceptionHelper.SerialMissingVals();
			if(l.Length != count) ExceptionHelper.SerialCountMismatch();
			// The stored array was written in sorted order, so it is loaded as-is without going
			// through Enqueue.
			_items = new Deque<T>(l);
			try {
				// GetValue throws SerializationException when the stream has no comparer entry.
				// That exception is swallowed so the default comparer from the constructor stays,
				// and a stored null also ends in the default.
				Comparer = DefaultComparer<T>.GetDefaultIfNull((IComparer<T>)sInfo.GetValue(serComparer, typeof(IComparer<T>)));
			} catch(SerializationException) { }
			// Clearing the info means a repeated callback finds it null and goes to SerialNull.
			sInfo = null;
		}
		void IDeserializationCallback.OnDeserialization(object sender) {
			OnDeserialization(sender);
		}
		#endregion
		#endregion
	}
	#endregion
	/// <summary>Designates a string to be used in place of a name when displayed.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class StringEnumAttribute : Attribute {
		/// <summary>Gets the value for the string to be used.</summary>
		public string Description {
			get { return _description; }
			protected set { _description = value; }
		}
		/// <summary>The value for the string to be used.</summary>
		private string _description;
		/// <summary>Initializes the attribute.</summary>
		/// <param name="value">The value for the string to be used.</param>
		public StringEnumAttribute(string value) {
			Description = value;
		}
	}
	#region Class RandomMWC
	/// <summary>Uses a Multiply With Carry number generator which is deterministic by seed.</summary>
	public class RandomMWC : RandomCollect {
		#region Constants
		/// <summary>The default number of seeds.</summary>
		protected const int DefaultCycleSize = 32;
		/// <summary>The default first seed setting.</summary>
		private const uint DefSeedA = 362436069,
			/// <summary>The default second seed setting.</summary>
			DefSeedB = 521288629,
			/// <summary>When to use instead of the default first seeded value.</summary>
			DefSeedC = 123456789,
			/// <summary>When to use instead of the default second seeded value.</summary>
			DefSeedD = 380116160,
			/// <summary>The default multiplier for A.</summary>
			DefMulZ = 36969,
			/// <summary>The default multiplier for B.</summary>
			DefMulW = 18000;
		#endregion
		#region Create
		#region Constructors
		/// <summary>Initializes the random number generator to be seeded by a configured default method.</summary>
		/// <param name="baseSeed">The base seed to use.</param>
		/// <param name="cycleSize">The size of the cycle to create.</param>
		/// <exception cref="ArgumentOutOfRangeException">When the cycle size is less than the lower limit (2).</exception>
		public RandomMWC(uint baseSeed, int cycleSize = DefaultCycleSize)
			: this(CreateSeeds(baseSeed, cycleSize)) { }
		/// <summary>Initializes the random number generator to be seeded by a configured default method.</summary>
		/// <param name="baseSeed">The base seed to use.</param>
		/// <param name="cycleSize">The size of the cycle to create.</param>
		/// <exception cref="ArgumentOutOfRangeException">When the cycle size is less than the lower limit (2).</exception>
		public RandomMWC(int baseSeed, int cycleSize = DefaultCycleSize)
			: this((uint)baseSeed, cycleSize) { }
		/// <summary>Initializes the random number generator to use default generation.</summary>
		public RandomMWC()
			: this(RandomGen.GetDefaultSeed(), DefaultCycleSize) { }
		/// <summary>Initializes the random number generator to be seeded a specific way.</summary>
		/// <param name="seeds">The seeds to use.</param>
		public RandomMWC(IEnumerable<uint> seeds)
			: base(seeds) { }
		#endregion
		#endregion
		#region Properties
		#region IsSeedDeterministic
		/// <summary>Gets if the same seed produces the same results.</summary>
		public override bool IsSeedDeterministic {
			// Output depends only on the seed list, so equal seeds always give equal sequences.
			get { return true; }
		}
		#endregion
		#endregion
		#region Utilities
		/// <summary>Performs the final crunch on the numbers.</summary>
		/// <param name="Multiplier">The multiplier to crunch.</param>
		/// <param name="Value">The value to crunch.</param>
		/// <returns>The crunched value.</returns>
		private static uint crunch(uint Multiplier, uint Value) {
			// One multiply-with-carry step: the low 16 bits are the state and the high 16 bits the
			// carry. Example: multiplier 36969 with value 0x00010002 gives 36969 * 2 + 1 = 73939.
			// A value of zero stays zero on every step.
			return Multiplier * (Value & 0xffff) + (Value >> 16);
		}
		/// <summary>Performs generation.</summary>
		/// <param name="SeedA">The first seed.</param>
		/// <param name="SeedB">The second seed.</param>
		/// <returns>A new random number.</returns>
		protected static uint Generate(ref uint SeedA, ref uint SeedB) {
			// A zero seed would lock its stream at zero, so it is swapped for a fixed nonzero seed
			// before the step.
			SeedA = crunch(DefMulZ, SeedA == 0 ? DefSeedA : SeedA);
			SeedB = crunch(DefMulW, SeedB == 0 ? DefSeedB : SeedB);
			// The high half of the result is the low 16 bits of SeedA and the low half is the low
			// 16 bits of SeedB. The shift discards SeedA's upper bits.
			return (SeedA << 16) + (SeedB & 0xffff);
		}
		/// <summary>Creates a random number.</summary>
		/// <returns>A number between 0 and uint.MaxValue.</returns>
		protected override uint Sample() {
			// Two seeds are taken from the back and put back at the front in the same relative
			// order, so the list works as a ring. With 32 seeds, a pair comes round again every 16
			// calls.
			uint SeedA = Seeds.DequeueLast(), SeedB = Seeds.DequeueLast();
			uint ret = Generate(ref SeedA, ref SeedB);
			Seeds.EnqueueFirst(SeedA);
			Seeds.EnqueueFirst(SeedB);
			return ret;
		}
		#endregion
		#region CreateSeeds
		/// <summary>Create a list of seeds using a base seed.</summary>
		/// <param name="BaseSeed">The base seed to use.</param>
		/// <param name="CycleSize">The number of seeds to create. Best if a power of 2.</param>
		/// <returns>A list of seeds to get the specified base seed and cycle size.</returns>
		/// <exception cref="ArgumentOutOfRangeException">When the cycle size is less than the lower limit (2).</exception>
		public static uint[] CreateSeeds(uint BaseSeed, int CycleSize = DefaultCycleSize) {
			// Fewer than two seeds could not supply the pair that Sample takes on every call.
			if(CycleSize < 2) throw new ArgumentOutOfRangeException("CycleSize");
			uint[] Arr = new uint[CycleSize];
			// Arr[0] is the base seed as given, even when it is zero. Generate swaps a zero for a
			// default when the seed is used.
			Arr[0] = BaseSeed; uint tmp, tmp2 = 0, tmp3 = 0;
			for(uint i = 1; i < CycleSize; i++) {
				// Entry 1 is always a fixed constant. Entry 2 is that constant XORed with the
				// base, or a second constant when the base is zero. With cycle size 2 the result
				// is just the base followed by the first constant.
				if(i == 1) tmp = DefSeedC;
				else if(i == 2) tmp = Arr[0] == 0 ? DefSeedD : Arr[0] ^ Arr[1];
				else switch(i - 3) {
						// The switch is on i - 3. For i = 3 and for every i from 7 on, the default
						// branch runs. For i = 4 and 5 the two seeds advanced at i = 3 are reused,
						// and for i = 6 the three previous entries are XORed.
						case 1: tmp = tmp2; break;
						case 2: tmp = tmp3; break;
						case 3:
							tmp = Arr[i - 1] ^ Arr[i - 2] ^ Arr[i - 3];
							break;
						default:
							// These copies are advanced in place by Generate, so the next two
							// iterations read the advanced seeds rather than the array entries.
							tmp2 = Arr[i - 1];
							tmp3 = Arr[i - 2];
							tmp = Generate(ref tmp2, ref tmp3);
							break;
					}
				// Zero becomes 1, so every entry after the base starts nonzero.
				Arr[i] = tmp == 0 ? 1 : tmp;
			}
			return Arr;
		}
		/// <summary>Create a list of seeds using a base seed.</summary>
		/// <param name="BaseSeed">The base seed to use.</param>
		/// <param name="CycleSize">The number of seeds to create. Best if a power of 2.</param>
		/// <returns>A list of seeds to get the specified base seed and cycle size.</returns>
		public static uint[] CreateSeeds(int BaseSeed, int CycleSize) {
			// Negative seeds are reinterpreted bit for bit in an unchecked context, so -1 becomes
			// 4294967295.
			return CreateSeeds((uint)BaseSeed, CycleSize);
		}
		/// <summary>Create a list of seeds using a base seed.</summary>
		/// <param name="CycleSize">The number of seeds to create. Best if a power of 2.</param>
		/// <returns>A list of seeds near to the default seed and cycle size.</returns>
		/// <exception cref="ArgumentOutOfRangeException">When the cycle size is less than the lower limit (2).</exception>
		public static uint[] CreateSeeds(int CycleSize = DefaultCycleSize) {
			return CreateSeeds(RandomGen.GetDefaultSeed(), CycleSize);
		}
		#endregion
	}
	#endregion
}
