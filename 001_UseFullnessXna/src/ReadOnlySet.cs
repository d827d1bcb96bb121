using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
namespace UseFullness
{
	/// <summary>
	/// Wrapper type that exposes a <see cref="ISet{T}"/> as a Read-Only Set.
	/// Constructor takes <see cref="ISet{T}"/>, thus all operations must be done through internal reference; because of this, generally
	///  do not want to keep a reference of underlying, because it will not be ReadOnly.
	/// This type implements all of <see cref="ISet{T}"/>'s non-modifying methods, including convenience methods (which don't inherit from
	///  <see cref="ISet{T}"/>, and are specific to this type)
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(UseFullness_CollectionDebugView<>))]
	public class ReadOnlySet<T> : ISet<T>, System.Collections.ICollection, IArrayConvertible<T>, ISearchable<T> {
		/// <summary>
		/// The only state the wrapper holds. Every member reads through it, so changes made through
		/// the original reference show up here immediately.
		/// </summary>
		private ISet<T> _set = null;

		/// <summary>
		/// Initializes a new instance of this class that is a Read-Only wrapper of the passed set.
		/// </summary>
		/// <param name="set">The set to wrap with a Read-Only implementation.</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="set"/> parameter cannot be null.</exception>
		public ReadOnlySet(ISet<T> set){
			// Rejected here so that no later member needs to guard against a null _set.
			if(set == null) throw new ArgumentNullException("set");
			_set = set;
		}

		#region IEnumerable<T> Methods

		/// <summary>
		/// <inheritdoc cref="Stack{T}.Count" path="summary"/>
		/// </summary>
		public int Count {
			// This is the live count of the wrapped set, not a snapshot taken at construction.
			get { return _set.Count; }
		}

		/// <summary>
		/// <inheritdoc cref="Stack{T}.GetEnumerator" path="summary"/>
		/// </summary>
		public IEnumerator<T> GetEnumerator(){
			// The enumerator comes straight from the wrapped set, so changing that set during
			// enumeration behaves as the wrapped set defines.
			return _set.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
		#endregion
		#region ReadOnly Set Methods
		/// <summary>
		/// <inheritdoc cref="ISet{T}.IsProperSubsetOf" path="summary"/>
		/// </summary>
		/// <param name="other">The object to compare to the current object.</param>
		/// <returns><inheritdoc cref="ISet{T}.IsProperSubsetOf" path="returns"/></returns>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISet{T}.IsProperSubsetOf" path="exception[@cref='System.ArgumentNullException']"/></exception>
		public bool IsProperSubsetOf(IEnumerable<T> other){
			// Checked here so the exception names this method's parameter whatever the wrapped set
			// does. The other comparisons below repeat the same check.
			if(other == null) throw new ArgumentNullException("other");
			return _set.IsProperSubsetOf(other);
		}

		/// <summary>
		/// <inheritdoc cref="ISet{T}.IsProperSupersetOf" path="summary"/>
		/// </summary>
		/// <param name="other">The object to compare to the current object.</param>
		/// <returns><inheritdoc cref="ISet{T}.IsProperSupersetOf" path="returns"/></returns>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISet{T}.IsProperSupersetOf" path="exception[@cref='System.ArgumentNullException']"/></exception>
		public bool IsProperSupersetOf(IEnumerable<T> other){
			if(other == null) throw new ArgumentNullException("other");
			return _set.IsProperSupersetOf(other);
		}

		/// <summary>
		/// <inheritdoc cref="ISet{T}.IsSubsetOf" path="summary"/>
		/// </summary>
		/// <param name="other">The object to compare to the current object.</param>
		/// <returns><inheritdoc cref="ISet{T}.IsSubsetOf" path="returns"/></returns>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISet{T}.IsSubsetOf" path="exception[@cref='System.ArgumentNullException']"/></exception>
		public bool IsSubsetOf(IEnumerable<T> other){
			if(other == null) throw new ArgumentNullException("other");
			return _set.IsSubsetOf(other);
		}

		/// <summary>
		/// <inheritdoc cref="ISet{T}.IsSupersetOf" path="summary"/>
		/// </summary>
		/// <param name="other">The object to compare to the current object.</param>
		/// <returns><inheritdoc cref="ISet{T}.IsSupersetOf" path="returns"/></returns>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISet{T}.IsSupersetOf" path="exception[@cref='System.ArgumentNullException']"/></exception>
		public bool IsSupersetOf(IEnumerable<T> other){
			if(other == null) throw new ArgumentNullException("other");
			return _set.IsSupersetOf(other);
		}

		/// <summary>
		/// <inheritdoc cref="ISet{T}.Overlaps" path="summary"/>
		/// </summary>
		/// <param name="other">The object to compare to the current object.</param>
		/// <returns><inheritdoc cref="ISet{T}.Overlaps" path="returns"/></returns>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISet{T}.Overlaps" path="exception[@cref='System.ArgumentNullException']"/></exception>
		public bool Overlaps(IEnumerable<T> other){
			if(other == null) throw new ArgumentNullException("other");
			return _set.Overlaps(other);
		}

		/// <summary>
		/// <inheritdoc cref="ISet{T}.SetEquals" path="summary"/>
		/// </summary>
		/// <param name="other">The object to compare to the current object.</param>
		/// <returns><inheritdoc cref="ISet{T}.SetEquals" path="returns"/></returns>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISet{T}.SetEquals" path="exception[@cref='System.ArgumentNullException']"/></exception>
		public bool SetEquals(IEnumerable<T> other){
			if(other == null) throw new ArgumentNullException("other");
			return _set.SetEquals(other);
		}
		#endregion
		#region ICollection<T> Methods
		/// <summary>
		/// Determines whether the underlying set contains a specific value.
		/// </summary>
		/// <param name="item">The value to locate in the set.</param>
		/// <returns>true if item is found in the underlying set; otherwise, false.</returns>
		public bool Contains(T item){
			return _set.Contains(item);
		}

		/// <summary>
		/// <inheritdoc cref="ISearchable{T}.Find" path="summary"/>
		/// </summary>
		/// <param name="match"><inheritdoc cref="ISearchable{T}.Find" path="param[@name='match']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISearchable{T}.Find" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <returns><inheritdoc cref="ISearchable{T}.Find" path="returns"/></returns>
		public T Find(Predicate<T> match) {
			// Find, Exists and TrueForAll hand the wrapped set to ExceptionHelper rather than
			// calling members of the set.
			return ExceptionHelper.Find(_set, match);
		}

		/// <summary>
		/// <inheritdoc cref="ISearchable{T}.Exists" path="summary"/>
		/// </summary>
		/// <param name="match"><inheritdoc cref="ISearchable{T}.Exists" path="param[@name='match']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISearchable{T}.Exists" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <returns><inheritdoc cref="ISearchable{T}.Exists" path="returns"/></returns>
		public bool Exists(Predicate<T> match) {
			return ExceptionHelper.Exists(_set, match);
		}

		/// <summary>
		/// <inheritdoc cref="ISearchable{T}.TrueForAll" path="summary"/>
		/// </summary>
		/// <param name="match"><inheritdoc cref="ISearchable{T}.TrueForAll" path="param[@name='match']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ISearchable{T}.TrueForAll" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <returns><inheritdoc cref="ISearchable{T}.TrueForAll" path="returns"/></returns>
		public bool TrueForAll(Predicate<T> match) {
			return ExceptionHelper.TrueForAll(_set, match);
		}

		/// <summary>
		/// <inheritdoc cref="ICollection{T}.CopyTo" path="summary"/>
		/// </summary>
		/// <param name="array"><inheritdoc cref="ICollection{T}.CopyTo" path="param[@name='array']"/></param>
		/// <param name="arrayIndex"><inheritdoc cref="ICollection{T}.CopyTo" path="param[@name='arrayIndex']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="ICollection{T}.CopyTo" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><inheritdoc cref="ICollection{T}.CopyTo" path="exception[@cref='System.ArgumentOutOfRangeException']"/></exception>
		/// <exception cref="System.ArgumentException"><inheritdoc cref="ICollection{T}.CopyTo" path="exception[@cref='System.ArgumentException']"/></exception>
		public void CopyTo(T[] array, int arrayIndex) {
			ExceptionHelper.DoCopyToArray(_set, array, arrayIndex);
		}

		/// <summary>
		/// <inheritdoc cref="IArrayConvertible{T}.ToArray" path="summary"/>
		/// </summary>
		/// <returns><inheritdoc cref="IArrayConvertible{T}.ToArray" path="returns"/></returns>
		public T[] ToArray(){
			return ExceptionHelper.ToArray(_set);
		}

		/// <summary>
		/// <inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(RandomGen)" path="summary"/>
		/// </summary>
		/// <param name="generator"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(RandomGen)" path="param[@name='random']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(RandomGen)" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <exception cref="System.IndexOutOfRangeException"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(RandomGen)" path="exception[@cref='System.IndexOutOfRangeException']"/></exception>
		/// <returns><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(RandomGen)" path="returns"/></returns>
		public T RandomElement(RandomGen generator){
			// The null check comes before the cast, so a wrapped IRandomSelect never receives a
			// null generator from this path.
			if(generator == null) throw new ArgumentNullException("generator");
			// A wrapped set that implements IRandomSelect picks its own element. Otherwise an
			// index is drawn and looked up with ElementAtCheckAll, passing Count alongside the
			// index.
			var cast = _set as IRandomSelect<T>;
			if(cast != null) return cast.RandomElement(generator);
			else return ExceptionHelper.ElementAtCheckAll(_set, generator.GetInt(Count - 1), Count);
		}

		/// <summary>
		/// <inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="summary"/>
		/// </summary>
		/// <param name="generator"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="param[@name='random']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <exception cref="System.IndexOutOfRangeException"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="exception[@cref='System.IndexOutOfRangeException']"/></exception>
		/// <returns><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="returns"/></returns>
		public T RandomElement(Random generator){
			if(generator == null) throw new ArgumentNullException("generator");
			var cast = _set as IRandomSelect<T>;
			// Random.Next(Count) yields 0 through Count - 1. With an empty set, Next(0) returns 0,
			// so ElementAtCheckAll receives index 0 with count 0.
			if(cast != null) return cast.RandomElement(generator);
			else return ExceptionHelper.ElementAtCheckAll(_set, generator.Next(Count), Count);
		}

		/// <summary>
		/// <inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="summary"/>
		/// </summary>
		/// <param name="generator"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="param[@name='random']"/></param>
		/// <exception cref="System.ArgumentNullException"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="exception[@cref='System.ArgumentNullException']"/></exception>
		/// <exception cref="System.IndexOutOfRangeException"><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="exception[@cref='System.IndexOutOfRangeException']"/></exception>
		/// <returns><inheritdoc cref="UseFullness.IRandomElement{T}.RandomElement(System.Random)" path="returns"/></returns>
		public T RandomElement(RandomNumberGenerator generator){
			// Same delegation as the other overloads. Without IRandomSelect, the index comes from
			// RandomCrypt.GetInt with Count - 1.
			var cast = _set as IRandomSelect<T>;
			if(cast != null) return cast.RandomElement(generator);
			else return ExceptionHelper.ElementAtCheckAll(_set, RandomCrypt.GetInt(generator, Count - 1), Count);
		}
		#region Interfaces
		/// <summary>
		/// The mutators are explicit interface implementations, so they are absent from the public
		/// surface of ReadOnlySet. They are reachable only through an ISet&lt;T&gt; or
		/// ICollection&lt;T&gt; reference, and there they throw the exception CollectReadOnly
		/// returns.
		/// </summary>
		bool ISet<T>.Add(T item){
			throw ExceptionHelper.CollectReadOnly();
		}

		void ISet<T>.ExceptWith(IEnumerable<T> other){
			throw ExceptionHelper.CollectReadOnly();
		}

		void ISet<T>.IntersectWith(IEnumerable<T> other){
			throw ExceptionHelper.CollectReadOnly();
		}

		void ISet<T>.SymmetricExceptWith(IEnumerable<T> other){
			throw ExceptionHelper.CollectReadOnly();
		}

		void ISet<T>.UnionWith(IEnumerable<T> other){
			throw ExceptionHelper.CollectReadOnly();
		}

		/// <summary>
		/// ICollection&lt;T&gt;.Add returns void while ISet&lt;T&gt;.Add returns bool, so both must
		/// be blocked separately.
		/// </summary>
		void ICollection<T>.Add(T item){
			throw ExceptionHelper.CollectReadOnly();
		}
		void ICollection<T>.Clear(){
			throw ExceptionHelper.CollectReadOnly();
		}
		bool ICollection<T>.Remove(T item){
			throw ExceptionHelper.CollectReadOnly();
		}
		/// <summary>
		/// This matches the throwing mutators, so callers can test for read-only before trying to
		/// modify.
		/// </summary>
		bool ICollection<T>.IsReadOnly {
			get { return true; }
		}
		void System.Collections.ICollection.CopyTo(System.Array array, int index) {
			// The argument order is array, source, index, unlike DoCopyToArray, which takes the
			// source first.
			ExceptionHelper.CopyCast(array, _set, index);
		}

		/// <summary>
		/// The wrapper adds no locking of its own.
		/// </summary>
		bool System.Collections.ICollection.IsSynchronized {
			get { return false; }
		}

		/// <summary>
		/// SyncRoot is this wrapper object, not the wrapped set.
		/// </summary>
		object System.Collections.ICollection.SyncRoot {
			get { return this; }
		}
		#endregion Interfaces
		#endregion
	}
}
