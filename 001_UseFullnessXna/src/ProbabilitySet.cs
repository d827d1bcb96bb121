using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UseFullness
{
    /// <summary>
    /// Represents a randomly selectable set of nodes by their weighted priorities.
    /// </summary>
    /// <typeparam name="T">Specifies the type of elements in the set.</typeparam>
    [Serializable]
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof(UseFullness_PriorityDebugView<>))]
    public class ProbabilitySet<T> : IProbabilityCollection<T>, ICollection<T>, IArrayConvertible<PriorityNode<T>>, ICollection, ISerializable, IDeserializationCallback
    {
        #region Constructors

        /// <summary>
        /// Strict is set only by the public constructors that take a collection, so those reject
        /// null, while the others start empty. Nodes are keyed by value, so input nodes that share
        /// a value collapse to the first one seen.
        /// </summary>
        private ProbabilitySet(IEnumerable<PriorityNode<T>> collection, IEqualityComparer<T> comparer, Boolean strict)
        {
            // A null comparer falls back to the default, so neither Comparer nor the node comparer
            // ever wraps null.
            Comparer = comparer ?? EqualityComparer<T>.Default;
            _nodeComp = new NodeComparer(Comparer);

            if (collection == null)
            {
                if (strict)
                    throw new ArgumentNullException("collection");
                _set = new HashSet<PriorityNode<T>>(_nodeComp);
            }
            else
            {
                _set = new HashSet<PriorityNode<T>>(collection, _nodeComp);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProbabilitySet()
            : this(null, null, false)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="comparer">Specifies the comparer of elements to use.</param>
        public ProbabilitySet(IEqualityComparer<T> comparer)
            : this(null, comparer, false)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="collection">Specifies the collection of elements to fill the collection with.</param>
        /// <param name="comparer">Specifies the comparer to use between elements.</param>
        public ProbabilitySet(IEnumerable<PriorityNode<T>> collection, IEqualityComparer<T> comparer)
            : this(collection, comparer, true)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="collection">Specifies the collection of elements to fill the collection with.</param>
        public ProbabilitySet(IEnumerable<PriorityNode<T>> collection)
            : this(collection, null, true)
        { }
        #endregion

        #region Variables
        /// <summary>
        /// Backend implementation details.
        /// </summary>
        private HashSet<PriorityNode<T>> _set;
        /// <summary>
        /// Internal node-comparer.
        /// </summary>
        private NodeComparer _nodeComp;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the amount of elements in the set.
        /// </summary>
        public Int32 Count
        { get { return _set.Count; } }

        /// <summary>
        /// Gets the amount of changes made to the collection. THIS CAN OVERFLOW ERROR.
        /// </summary>
        public Int32 Changes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the comparer for the elements.
        /// </summary>
        public IEqualityComparer<T> Comparer
        {
            get;
            private set;
        }
        #endregion

        #region Methods

        #region Contains
        /// <summary>
        /// Determines whether a node exists in the collection.
        /// </summary>
        /// <param name="node">Specifies the node to check for.</param>
        /// <returns>Returns true if the element was found, otherwise false.</returns>
        public Boolean Contains(PriorityNode<T> node)
        {
            return _set.Contains(node);
        }

        /// <summary>
        /// Determines whether a value exists in the collection.
        /// </summary>
        /// <param name="value">Specifies the value to check for.</param>
        /// <returns>Returns true if the value was found, otherwise false.</returns>
        public Boolean Contains(T value)
        {
            // This is a linear scan over every node, comparing values only. Priority plays no
            // part.
            foreach (PriorityNode<T> nd in _set)
            {
                if (Comparer.Equals(nd.Value, value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Searches for a node in the collection that matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to be checked on each node.</param>
        /// <returns>Returns the first node to match the predicate.</returns>
        public PriorityNode<T> Find(Predicate<PriorityNode<T>> match)
        {
            return ExceptionHelper.Find<PriorityNode<T>>(_set, match);
        }
        /// <summary>
        /// Searches for a value in the collection that matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to be checked on each value.</param>
        /// <returns>Returns the first value to match the predicate.</returns>
        public T Find(Predicate<T> match)
        {
            return Find(PriorityNode<T>.Match(match)).Value;
        }

        /// <summary>
        /// Determines whether a node in the collection matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to evaluate against each node in the collection.</param>
        /// <returns>Returns true if any node in the collection matches the predicate, otherwise false.</returns>
        public Boolean Exists(Predicate<PriorityNode<T>> match)
        {
            return ExceptionHelper.Exists<PriorityNode<T>>(_set, match);
        }
        /// <summary>
        /// Determines whether a value in the collection matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to evaluate against each value in the collection.</param>
        /// <returns>Returns true if any value in the collection matches the predicate, otherwise false.</returns>
        public Boolean Exists(Predicate<T> match)
        {
            return Exists(PriorityNode<T>.Match(match));
        }

        /// <summary>
        /// Determines whether every node in the collection matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to evaluate against each node in the collection.</param>
        /// <returns>Returns true if every node in the collection matches the predicate, otherwise false.</returns>
        public Boolean TrueForAll(Predicate<PriorityNode<T>> match)
        {
            return ExceptionHelper.TrueForAll<PriorityNode<T>>(_set, match);
        }
        /// <summary>
        /// Determines whether every value in the collection matches a predicate.
        /// </summary>
        /// <param name="match">Specifies the predicate to evaluate against each value in the collection.</param>
        /// <returns>Returns true if every value in the collection matches the predicate, otherwise false.</returns>
        public Boolean TrueForAll(Predicate<T> match)
        {
            return TrueForAll(PriorityNode<T>.Match(match));
        }
        #endregion

        #region Add
        /// <summary>
        /// Adds a new node to the collection.
        /// </summary>
        /// <param name="node">Specifies the node to add to the collection.</param>
        /// <returns>Returns true if the node was added to the collection, otherwise false if the value already exists in the collection.</returns>
        public Boolean Add(PriorityNode<T> node)
        {
            // Duplicates are judged by value alone. A second node with the same value but another
            // priority is refused, and the first priority stays. The scan costs O(n) per add.
            if (Contains(node.Value))
                return false;
            else if (_set.Add(node))
            {
                CallChange();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a new node to the collection.
        /// </summary>
        /// <param name="value">Specifies the value to construct a node with, then add it to the collection.</param>
        /// <param name="priority">Specifies the priority of the node.</param>
        /// <returns>Returns true if the node was added to the collection, otherwise false if the value already exists in the collection.</returns>
        public Boolean Add(T value, Double priority)
        {
            return Add(new PriorityNode<T>(priority, value));
        }
        /// <summary>
        /// Adds a new node to the collection.
        /// </summary>
        /// <param name="value">Specifies the value to construct a node with, then add it to the collection.</param>
        /// <returns>Returns true if the node was added to the collection, otherwise false if the value already exists in the collection.</returns>
        public Boolean Add(T value)
        {
            // With priority 0 the node is skipped by weighted selection. It can only be picked
            // when every priority in the set is equal.
            return Add(value, 0);
        }
        #endregion

        /// <summary>
        /// The interface forms drop the result, so their callers cannot tell that a duplicate was
        /// refused.
        /// </summary>
        void IProbabilityCollection<T>.Add(T value, Double priority)
        {
            Add(value, priority);
        }

        void ICollection<PriorityNode<T>>.Add(PriorityNode<T> item)
        {
            Add(item);
        }

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        #region Remove
        /// <summary>
        /// Removes a node from the collection.
        /// </summary>
        /// <param name="node">Specifies the node to remove from the collection.</param>
        /// <returns>Returns true if the node was removed from the collection, otherwise false if it was not found.</returns>
        public Boolean Remove(PriorityNode<T> node)
        {
            // The node comparer matches on value, so this removes the stored node holding that
            // value, whatever priority the argument carries.
            if (_set.Remove(node))
            {
                CallChange();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the node holding a value from the collection.
        /// </summary>
        /// <param name="value">Specifies the value whose node is removed from the collection.</param>
        /// <returns>Returns true if the node was removed from the collection, otherwise false if it was not found.</returns>
        public Boolean Remove(T value)
        {
            // The set holds each value at most once, so at most one node is removed.
            Int32 removed = _set.RemoveWhere(n => Comparer.Equals(value, n.Value));
            if (removed == 0)
                return false;
            CallChange();
            return true;
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear()
        {
            // This counts as a change even when the set was already empty.
            _set.Clear();
            CallChange();
        }
        #endregion

        #region Set methods

        /// <summary>
        /// Modifies the current set so that it contains all elements that are present in the current set, except those in the specified collection.
        /// </summary>
        /// <param name="other">Specifies the collection of elements to remove from the current collection.</param>
        public void ExceptWith(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // Store whether any nodes were removed.
            Boolean removed = false;
            foreach (PriorityNode<T> item in other)
            {
                // Matching is by value, and nodes in other whose value is absent are ignored.
                removed |= _set.Remove(item);
            }
            if (removed)
            {
                _set = new HashSet<PriorityNode<T>>(_set, _nodeComp);
                CallChange();
            }
        }

        /// <summary>
        /// Modifies the current set so that it contains only elements that are also in a specified collection.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current collection.</param>
        public void IntersectWith(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // Kept nodes are taken from other, so each kept value ends up with the priority from
            // other.
            HashSet<PriorityNode<T>> prev = new HashSet<PriorityNode<T>>(_nodeComp);
            foreach (PriorityNode<T> item in other)
            {
                if (_set.Contains(item))
                    prev.Add(item);
            }
            // Both sets are keyed by value, so equal counts mean nothing was dropped. The set is
            // then left as it was, keeping its own priorities, and Changes does not move.
            if (Count > prev.Count)
            {
                _set = new HashSet<PriorityNode<T>>(prev, _nodeComp);
                CallChange();
            }
        }

        /// <summary>
        /// Modifies the current set so that it contains only elements that are present either in the current set or in the specified collection, but not both.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        public void SymmetricExceptWith(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            Boolean changed = false;
            // Other is first deduplicated by value, so a value listed twice toggles once instead
            // of cancelling itself.
            foreach (PriorityNode<T> item in new HashSet<PriorityNode<T>>(other, _nodeComp))
            {
                // A value already present is removed. Only when Remove fails is the node added,
                // carrying the priority from other.
                changed |= _set.Remove(item) || _set.Add(item);
            }
            if (changed)
            {
                _set = new HashSet<PriorityNode<T>>(_set, _nodeComp);
                CallChange();
            }
        }

        /// <summary>
        /// Modifies the current set so that it contains all elements that are present in the current set, in the specified collection, or in both.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        public void UnionWith(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            Boolean changed = false;
            foreach (PriorityNode<T> item in other)
            {
                // A value already present keeps its current node, and a node from other with that
                // value is discarded.
                changed |= _set.Add(item);
            }
            if (changed)
            {
                CallChange();
            }
        }

        /// <summary>
        /// Determines whether the current set is a proper (strict) subset of a specified collection.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        /// <returns>True if the current set is a proper subset of the other parameter; otherwise, false.</returns>
        public Boolean IsProperSubsetOf(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // This and the following queries compare by value through the node comparer.
            // Priorities play no part.
            return _set.IsProperSubsetOf(other);
        }

        /// <summary>
        /// Determines whether a set is a proper (strict) superset of a specified collection.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        /// <returns>True if the current set is a proper superset of the other parameter; otherwise, false.</returns>
        public Boolean IsProperSupersetOf(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            return _set.IsProperSupersetOf(other);
        }

        /// <summary>
        /// Determines whether a collection is a subset of a specified collection.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        /// <returns>True if the current set is a subset of the other parameter; otherwise, false.</returns>
        public Boolean IsSubsetOf(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            return _set.IsSubsetOf(other);
        }

        /// <summary>
        /// Determines whether the current set is a superset of a specified collection.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        /// <returns>True if the current set is a superset of the other parameter; otherwise, false.</returns>
        public Boolean IsSupersetOf(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            return _set.IsSupersetOf(other);
        }

        /// <summary>
        /// Determines whether the current set and a specified collection share common elements.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        /// <returns>True if the current set and the other parameter share one or more common elements; otherwise, false.</returns>
        public Boolean Overlaps(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            return _set.Overlaps(other);
        }

        /// <summary>
        /// Determines whether the current set and the specified collection contain the same elements.
        /// </summary>
        /// <param name="other">Specifies the collection to compare to the current set.</param>
        /// <returns>True if the current set is equal to the other parameter; otherwise, false.</returns>
        public Boolean SetEquals(IEnumerable<PriorityNode<T>> other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            return _set.SetEquals(other);
        }
        #endregion

        #region CopyTo
        /// <summary>
        /// Copies the elements in the collection to an array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection. The System.Array must have zero-based indexing.</param>
        public void CopyTo(PriorityNode<T>[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// Copies the elements in the collection starting at a particular index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection. The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(PriorityNode<T>[] array, Int32 arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<PriorityNode<T>>(this, array, arrayIndex);
        }

        /// <summary>
        /// Copies the elements in the collection starting at a particular index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection. The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <param name="count">The amount of elements to copy.</param>
        public void CopyTo(PriorityNode<T>[] array, Int32 arrayIndex, Int32 count)
        {
            ExceptionHelper.DoCopyToArray<PriorityNode<T>>(this, array, arrayIndex, count);
        }

        /// <summary>
        /// Copies the elements in the collection to an array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection. The System.Array must have zero-based indexing.</param>
        public void CopyTo(T[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// Copies the elements in the collection starting at a particular index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection. The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(T[] array, Int32 arrayIndex)
        {
            ExceptionHelper.DoCopyToArray<T>(this, array, arrayIndex);
        }

        /// <summary>
        /// Copies the elements in the collection starting at a particular index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the collection. The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <param name="count">The amount of elements to copy.</param>
        public void CopyTo(T[] array, Int32 arrayIndex, Int32 count)
        {
            ExceptionHelper.DoCopyToArray<T>(this, array, arrayIndex, count);
        }
        #endregion

        #region PrioritySum & PriorityAllEqual
        /// <summary>
        /// Gets the total amount of priority in all elements.
        /// </summary>
        /// <returns>Returns the sum of priority in the entire collection.</returns>
        public Double PrioritySum()
        {
            Double sum = 0;
            foreach (PriorityNode<T> node in _set)
            {
                sum += node.Priority;
            }
            return sum;
        }

        /// <summary>
        /// Gets the total amount of priority in all elements, determining whether priorities are all equal or not.
        /// </summary>
        /// <returns>Returns the sum of priority in the entire collection.</returns>
        public Double PrioritySum(out Boolean AllEqual)
        {
            // An empty set returns 0 with AllEqual true, and so does a single node. Priorities are
            // compared exactly, so values that differ only by rounding count as unequal.
            AllEqual = true;
            Double sum = 0, prev = 0;
            Boolean first = true;
            foreach (PriorityNode<T> node in _set)
            {
                if (!first && AllEqual && node.Priority != prev)
                {
                    AllEqual = false;
                }
                sum += node.Priority;
                prev = node.Priority;
                first = false;
            }
            return sum;
        }

        /// <summary>
        /// Determines whether all the elements in the set have the same priority.
        /// </summary>
        /// <returns>Returns true if all the elements have the same priority, otherwise false.</returns>
        public Boolean PriorityAllEqual()
        {
            // Uses the same exact comparison as PrioritySum, and an empty set counts as all equal.
            Boolean first = true;
            Double prev = 0;
            foreach (PriorityNode<T> node in _set)
            {
                if (!first && node.Priority != prev)
                    return false;
                prev = node.Priority;
                first = false;
            }
            return true;
        }
        #endregion

        #region RandomElement
        /// <summary>
        /// Maps a fraction in [0, 1] to a node. When all priorities are equal the pick is uniform
        /// by position; otherwise it follows the running priority total in the set's enumeration
        /// order. HashSet order is unspecified, so the node chosen for a given fraction can change
        /// once the set is rebuilt, though the odds per node do not.
        /// </summary>
        private PriorityNode<T> selectWeight(Double percentage)
        {
            // Is it all 1/x?
            Boolean AllEqual;
            Double priority = PrioritySum(out AllEqual);

            // Debug.WriteLine calls are compiled only into DEBUG builds.
            Debug.WriteLine("Total Elements: {0}", Count);
            Debug.WriteLine("Priority Sum: {0}", priority);
            Debug.WriteLine("Percentage Given: {0}", percentage);

            // If all are equal, we can do some quick work by skipping to a number. Must be uniform.
            if (AllEqual)
            {
                // Scaling by MaxValue / (MaxValue + 1) keeps a fraction of exactly 1 below 1, so
                // skip stays under Count. Example with 4 nodes: 1.0 becomes about 0.99999999977,
                // which times 4 is 3.9999999991, giving skip 3 instead of an out-of-range 4. This
                // branch also covers a set whose priorities are all 0, which the weighted loop
                // below could never pick from.
                percentage *= UInt32.MaxValue;
                percentage /= ((UInt64)UInt32.MaxValue + 1UL);
                // Multiply the number of elements by the percentage to get the amount to skip
                Int32 skip = (Int32)(percentage * Count);
                return ExceptionHelper.ElementAt<PriorityNode<T>>(_set, skip);
            }

            // Now adjust the percentage
            percentage *= priority;

            Debug.WriteLine("Modified Percentage: {0}", percentage);

            // By now the fraction is scaled to the priority sum, and the first node whose running
            // total reaches it wins. Example: priorities 1 then 3 with fraction 0.5 give a target
            // of 2. The total is 1 after the first node and 4 after the second, so the second node
            // is chosen, matching its 3-in-4 chance.
            Double weight = 0;
            // If the running total never reaches the target, default(PriorityNode<T>) is returned.
            PriorityNode<T> current = default(PriorityNode<T>);
            // Go through the set, find the element, using the weight.
            foreach (PriorityNode<T> item in _set)
            {
                // If we're calculating a chance on a zero-priority item, skip it, goodness sake.
                // This rule exists to avoid dumb bugs.
                if (item.Priority == 0)
                    continue;

                // Add the weight.
                weight += item.Priority;

                // If this is the winner, stop.
                if (percentage <= weight)
                {
                    // A fraction of 0 selects the first node with nonzero priority.
                    current = item;
                    break;
                }
            }

            Debug.WriteLine("Final weight: {0}", weight);
            Debug.WriteLine("Current item: {0}", current);
            // Break when we find the matching node.
            return current;
        }

        /// <summary>
        /// Selects a random element based off of its priority-weight.
        /// </summary>
        /// <param name="generator">Specifies the generator that generates the chances.</param>
        /// <param name="variability">Specifies a variablility in generating the number.</param>
        /// <returns>Returns the selected element.</returns>
        public PriorityNode<T> RandomElement(RandomGen generator, RandomDoubleVar variability)
        {
            // Null checks.
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();
            // The empty check runs first, so an empty set reports emptiness even when the
            // generator is null.
            if (generator == null)
                throw new ArgumentNullException("generator");

            // Get the chance first.
            Double percent = generator.GetDouble(false, variability);
            return selectWeight(percent);
        }

        /// <summary>
        /// Selects a random element based off of its priority-weight.
        /// </summary>
        /// <param name="generator">Specifies the generator that generates the chances.</param>
        /// <returns>Returns the selected element.</returns>
        public PriorityNode<T> RandomElement(RandomGen generator)
        {
            return RandomElement(generator, RandomDoubleVar.Default);
        }

        /// <summary>
        /// Selects a random element based off of its priority-weight.
        /// </summary>
        /// <param name="generator">Specifies the generator that generates the chances.</param>
        /// <returns>Returns the selected element.</returns>
        public PriorityNode<T> RandomElement(Random generator)
        {
            // Null checks.
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();
            if (generator == null)
                throw new ArgumentNullException("generator");

            // Get the chance first.
            Double percent = generator.NextDouble();
            // Random.NextDouble gives a value in [0, 1).
            return selectWeight(percent);
        }

        /// <summary>
        /// Selects a random element based off of its priority-weight.
        /// </summary>
        /// <param name="generator">Specifies the generator that generates the chances.</param>
        /// <param name="variability">Specifies a variablility in generating the number.</param>
        /// <returns>Returns the selected element.</returns>
        public PriorityNode<T> RandomElement(RandomNumberGenerator generator, RandomDoubleVar variability)
        {
            // Null checks.
            if (Count == 0)
                throw ExceptionHelper.CollectEmpty();

            // Get the chance first.
            Double percent = RandomCrypt.GetDouble(generator, false, variability);
            return selectWeight(percent);
        }

        /// <summary>
        /// Selects a random element based off of its priority-weight.
        /// </summary>
        /// <param name="generator">Specifies the generator that generates the chances.</param>
        /// <returns>Returns the selected element.</returns>
        public PriorityNode<T> RandomElement(RandomNumberGenerator generator)
        {
            return RandomElement(generator, RandomDoubleVar.Default);
        }
        #endregion

        #region ToArray
        /// <summary>
        /// Exports all of the elements in the collection to a new array.
        /// </summary>
        /// <returns>Returns the new array/copy of the collection.</returns>
        public T[] ToArray()
        {
            return ExceptionHelper.ToArray<T>(this);
        }

        /// <summary>
        /// Exports all of the elements in the collection to a new array.
        /// </summary>
        /// <returns>Returns the new array/copy of the collection.</returns>
        public PriorityNode<T>[] ToNodeArray()
        {
            return ExceptionHelper.ToArray<PriorityNode<T>>(this);
        }
        /// <summary>
        /// The interface form returns nodes, while the public ToArray returns bare values.
        /// </summary>
        PriorityNode<T>[] IArrayConvertible<PriorityNode<T>>.ToArray()
        {
            return ToNodeArray();
        }
        #endregion

        #region ConvertAll
        /// <summary>
        /// Creates a new set of a different type by executing a function on all elements of this set.
        /// </summary>
        /// <typeparam name="TOutput">Specifies the type of elements the new set will contain.</typeparam>
        /// <param name="converter">Specifies the function that converts the elements of this set to the new set.</param>
        /// <returns>Returns the new converted set.</returns>
        public ProbabilitySet<TOutput> ConvertAll<TOutput>(Converter<PriorityNode<T>, PriorityNode<TOutput>> converter)
        {
            return ExceptionHelper.ConvertAll<ProbabilitySet<T>, ProbabilitySet<TOutput>, PriorityNode<T>, PriorityNode<TOutput>>(this, converter);
        }

        /// <summary>
        /// Creates a new set of a different type by executing a function on all elements of this set.
        /// </summary>
        /// <typeparam name="TOutput">Specifies the type of elements the new set will contain.</typeparam>
        /// <param name="converter">Specifies the function that converts the elements of this set to the new set.</param>
        /// <returns>Returns the new converted set.</returns>
        public ProbabilitySet<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        {
            return ConvertAll(PriorityNode<T>.Converter(converter));
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// Gets an enumerator for the collection.
        /// </summary>
        /// <returns>Returns the enumerator representing the collection.</returns>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
        IEnumerator<PriorityNode<T>> IEnumerable<PriorityNode<T>>.GetEnumerator()
        {
            return GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Represents a hash-set enumerator.
        /// </summary>
        public struct Enumerator : IEnumerator<PriorityNode<T>>, IEnumerator<T>, IDisposableCheck
        {
            /// <summary>
            /// Determines whether the enumerator was disposed.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private Boolean _disposed;
            /// <summary>
            /// Specify the backend enumerator.
            /// </summary>
            private HashSet<PriorityNode<T>>.Enumerator _enum;
            /// <summary>
            /// Keeps track of how much time the collection changed.
            /// </summary>
            private Int32 _changes;
            private ProbabilitySet<T> _set;


            /// <summary>
            /// The change count is captured here. Any later CallChange, from an add, remove, clear
            /// or set operation, makes Current and MoveNext throw.
            /// </summary>
            internal Enumerator(ProbabilitySet<T> set)
            {
                this._set = set;
                _changes = set.Changes;
                _enum = set._set.GetEnumerator();
                _disposed = false;
            }


            private void checkChange()
            {
                // This runs on every Current read as well as on MoveNext, so even a read after a
                // change fails.
                ExceptionHelper.CheckDisposed(this);
                if (_changes != _set.Changes)
                    throw ExceptionHelper.EnumColModified();
            }


            /// <summary>
            /// Gets the current element of the enumerator.
            /// </summary>
            public PriorityNode<T> Current
            {
                get
                {
                    checkChange();
                    return _enum.Current;
                }
            }

            T IEnumerator<T>.Current
            {
                // Yields the node's bare value for callers enumerating as IEnumerable<T>.
                get { return Current.Value; }
            }

            Object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Determines whether the enumerator was disposed.
            /// </summary>
            public Boolean IsDisposed
            {
                get { return _disposed; }
            }

            /// <summary>
            /// Releases the enumerator.
            /// </summary>
            public void Dispose()
            {
                // Check to see if it was already disposed.
                if (IsDisposed)
                    return;
                _disposed = true;
                _enum.Dispose();
            }

            /// <summary>
            /// Advances to the next element in the enumerator.
            /// </summary>
            /// <returns>Returns true if there are further elements, otherwise false.</returns>
            public Boolean MoveNext()
            {
                checkChange();
                return _enum.MoveNext();
            }

            void IEnumerator.Reset()
            {
                ExceptionHelper.EnumReset();
            }
        }
        #endregion

        #region Interface Implementations

        Boolean ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        Boolean ICollection<PriorityNode<T>>.IsReadOnly
        {
            get { return false; }
        }


        void ICollection.CopyTo(Array array, Int32 index)
        {
            // Yes usually we wouldn't want to copy the nodes, but in general when you convert a probability set into an array,
            // you don't want priority information, just the members.
            ExceptionHelper.CopyCast<T, ProbabilitySet<T>>(array, this, index);
        }

        Boolean ICollection.IsSynchronized
        {
            get { return false; }
        }

        Object ICollection.SyncRoot
        {
            get { return this; }
        }
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Calls a change by 1 unit.
        /// </summary>
        protected void CallChange()
        {
            // The counter is raised before the event, so handlers and enumerators see the new
            // value.
            Changes++;
            OnCollectionChanged(new ChangeEventArgs(Changes));
        }

        /// <summary>
        /// Occurs when a change to the collection occurs.
        /// </summary>
        /// <param name="e">A ChangeEventArgs data structure that hold the change count ofthe collection.</param>
        protected void OnCollectionChanged(ChangeEventArgs e)
        {
            // If anyone is subscribes to the event, notify them.
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
        /// <summary>
        /// Adds or removes a delegate listeners from an event 'handler'.
        /// </summary>
        public event ChangeNotifyEventHandler CollectionChanged;
        #endregion

        #region Serialization
        private const String serSet = "set";
        private const String serChanges = "changes";
        private const String serComparer = "comparer";
        private const String serCount = "count";

		/// <summary>
		/// Used upon object serialization to decode the internal elements of this object.
		/// </summary>
		/// <param name="info">Specifies the serialization information to get all of the elements from.</param>
		/// <param name="context">Not used.</param>
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            // Check data.
			if (info == null)
				throw new ArgumentNullException("info");
			
            // Store members.
            info.AddValue(serChanges, Changes);
            info.AddValue(serComparer, Comparer, typeof(IEqualityComparer<T>));
            // Count is stored beside the array so that a truncated or altered array is caught on
            // load.
            info.AddValue(serCount, Count);

			// Store elements we don't need to covert, in that way.
		    PriorityNode<T>[] arr = new PriorityNode<T>[Count];
		    // This resolves to the node overload, so priorities are kept in the stream.
		    CopyTo(arr, 0);
            info.AddValue(serSet, arr, typeof(PriorityNode<T>[]));
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		
		SerializationInfo sInfo;

		/// <summary>
		/// Used upon object deserialization to encode the elements of this object.
		/// </summary>
		/// <param name="info">Specifies the serialization information to use when encoding elements of this object.</param>
		/// <param name="context">Not used.</param>
		protected ProbabilitySet(SerializationInfo info, StreamingContext context)
		{
			// Only the info is kept here. The set, node comparer and Comparer stay unset until
			// OnDeserialization runs after the whole graph is restored.
			if (info == null)
				throw new ArgumentNullException("info");
			sInfo = info;
		}

		/// <summary>
		/// Called when en-mass deserialization finished, in order to ensure that the object shall be in a valid state.
		/// </summary>
		/// <param name="sender">Not used.</param>
		protected void OnDeserialization(Object sender)
		{
			// If this is null, we cannot do anything.
			if (sInfo == null)
				ExceptionHelper.SerialNull();

			// Get the values we need.
            Changes = sInfo.GetInt32(serChanges);
			// A stored null comparer falls back to the default, as in the normal constructors.
			Comparer = (IEqualityComparer<T>)sInfo.GetValue(serComparer, typeof(IEqualityComparer<T>));
            if (Comparer == null)
                Comparer = EqualityComparer<T>.Default;

            // The node comparer has to be rebuilt before the HashSet, which takes it at
            // construction.
            _nodeComp = new NodeComparer(Comparer);
			Int32 count = sInfo.GetInt32(serCount);
            PriorityNode<T>[] arr = (PriorityNode<T>[])sInfo.GetValue(serSet, typeof(PriorityNode<T>[]));

            // Check the arrays are valid.
            if (arr == null)
                ExceptionHelper.SerialMissingVals();
            if (arr.Length != count)
                ExceptionHelper.SerialCountMismatch();

            // Nodes that share a value under the restored comparer collapse to one, so Count can
            // end up below the stored count.
            _set = new HashSet<PriorityNode<T>>(arr, _nodeComp);
			// Clearing the info means a repeated callback reaches SerialNull.
			sInfo = null;
		}

		void IDeserializationCallback.OnDeserialization(Object sender)
		{
			OnDeserialization(sender);
		}
		#endregion

        #region Other Structures

        /// <summary>
        /// Represents a comparer of nodes that actually do the comparison off of the value.
        /// </summary>
        private struct NodeComparer : IEqualityComparer<PriorityNode<T>>
        {
            /// <summary>
            /// Specifies the comparer to test the values.
            /// </summary>
            private readonly IEqualityComparer<T> baseComparer;

            public NodeComparer(IEqualityComparer<T> comparer)
            {
                baseComparer = comparer;
            }

            /// <summary>
            /// Only values are compared and priority is ignored. This is what makes the set hold
            /// each value at most once.
            /// </summary>
            public Boolean Equals(PriorityNode<T> x, PriorityNode<T> y)
            {
                return baseComparer.Equals(x.Value, y.Value);
            }

            public Int32 GetHashCode(PriorityNode<T> obj)
            {
                // Hashes by value only, to stay consistent with Equals.
                return baseComparer.GetHashCode(obj.Value);
            }
        }
        #endregion
    }
}
