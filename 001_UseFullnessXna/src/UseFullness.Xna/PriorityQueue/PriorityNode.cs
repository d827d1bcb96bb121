/*
 * Pairs a value with a non-negative double priority in an immutable struct. CompareTo looks only
 * at Priority, while equality and hashing use both Priority and Value, so two nodes can compare as
 * 0 yet be unequal. Static helpers turn value-level predicates and converters into node-level ones
 * for the collection classes.
 */
using System;
using System.Collections.Generic;

namespace UseFullness
{
    [Serializable]
    public struct PriorityNode<T> : IComparable<PriorityNode<T>>, IEquatable<PriorityNode<T>>
    {
        private const double defaultPrioirty = 0;
        private readonly double _prior;
        private readonly T _value;
        public double Priority { get { return _prior; } }
        public T Value { get { return _value; } }
        /// <summary>
        /// A negative priority throws ArgumentOutOfRangeException; 0 and above are kept as given.
        /// </summary>
        public PriorityNode(
                double priority,
                T value
            )
        {if (priority < 0)
                throw new ArgumentOutOfRangeException("priority");
            _prior = priority;
            _value = value;
        }

        public PriorityNode(T value)
            : this(defaultPrioirty, value)
        { }

        /// <summary>
        /// The implicit conversion to T drops the priority, and the explicit one from T gives
        /// priority 0, so node [3: x] converted to T and back becomes [0: x].
        /// </summary>
        public static implicit operator T(PriorityNode<T> value)
        {
            return value.Value;
        }

        public static explicit operator PriorityNode<T>(T value)
        {
            return new PriorityNode<T>(defaultPrioirty, value);
        }

        public override string ToString()
        {
            return string.Format("[{0}: {1}]", Priority, Value);
        }

        /// <summary>
        /// Compares by Priority only: [1: a] against [1: b] returns 0, and [1: a] against [2: a]
        /// returns a negative number.
        /// </summary>
        public int CompareTo(PriorityNode<T> other)
        {
            return Priority.CompareTo(other.Priority);
        }

        /// <summary>
        /// Orders nodes by Value alone, ignoring Priority, using the given comparer after it passes
        /// through DefaultComparer&lt;T&gt;.GetDefaultIfNull.
        /// </summary>
        internal class ValueComparer : IComparer<PriorityNode<T>>
        {
            private IComparer<T> comparer;

            public ValueComparer(IComparer<T> comparer)
            {
                this.comparer = DefaultComparer<T>.GetDefaultIfNull(comparer);
            }

            public int Compare(PriorityNode<T> x, PriorityNode<T> y)
            {
                return comparer.Compare(x.Value, y.Value);
            }
        }

        /// <summary>
        /// Returns null for a null converter, so callers' own null checks still fire. Otherwise the
        /// new node keeps the old Priority, and only Value is converted.
        /// </summary>
        internal static Converter<PriorityNode<T>, PriorityNode<TOther>>
            Converter<TOther>(Converter<T, TOther> converter)
        {
            if (converter == null)
                return null;
            return pNode => new PriorityNode<TOther>(pNode.Priority, converter(pNode.Value));
        }
        internal static Predicate<PriorityNode<T>> Match(Predicate<T> match)
        {
            if (match == null)
                return null;
            return pNode => match(pNode.Value);
        }
        /// <summary>
        /// The node is a struct, so the predicate captures a copy and matches only nodes equal to
        /// it in both Priority and Value.
        /// </summary>
        internal static Predicate<PriorityNode<T>> Match(PriorityNode<T> node)
        {
            return other => node.Equals(other);
        }
        internal static Predicate<PriorityNode<T>> Match(T item)
        {
            return other => EqualityComparer<T>.Default.Equals(other.Value, item);
        }

        #region IEquatable<PriorityNode<T>> Members

        public bool Equals(PriorityNode<T> other)
        {
            return Priority == other.Priority &&
                    EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj is PriorityNode<T>)
            {
                return Equals((PriorityNode<T>)obj);
            }
            return false;
        }

        /// <summary>
        /// XOR of the two hashes keeps equal nodes hashing equal, because both parts come from the
        /// fields Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return Priority.GetHashCode() ^ EqualityComparer<T>.Default.GetHashCode(Value);
        }

        public static bool operator ==(PriorityNode<T> n1, PriorityNode<T> n2)
        {
            return n1.Equals(n2);
        }

        public static bool operator !=(PriorityNode<T> n1, PriorityNode<T> n2)
        {
            return !(n1 == n2);
        }

        #endregion
    }
}
