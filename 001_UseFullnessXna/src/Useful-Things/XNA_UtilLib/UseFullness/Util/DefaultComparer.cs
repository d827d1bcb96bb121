using System;
using System.Collections.Generic;

namespace UseFullness
{
    /// <summary>
    /// An implementation of the <see cref="System.Collections.Generic.Comparer<T>"/> class that uses the IComparable or IComparable<T> interface or throws an exception.
    /// One is returned by <see cref="System.Collections.Generic.Comparer<T>.Default"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class DefaultComparer<T> : System.Collections.Generic.Comparer<T>
    {
        readonly private static bool _implementsGen, _implementsNon, _implementsI;

        readonly private static DefaultComparer<T> _defaultComp;
        /// <summary>
        /// Can be cast. Private, so there are no derivative types.
        /// </summary>
        private DefaultComparer() { }
        /// <summary>
        /// Returns true when the order is already settled. Same reference, including both null,
        /// gives 0, and null sorts before any non-null value. Value types are boxed separately and
        /// are never null, so they always fall through with false.
        /// </summary>
        internal static bool NullComparison(T x, T y, out int result)
        {
            if (object.ReferenceEquals(x, y)) { result = 0; return true; }
            if (object.ReferenceEquals(x, null)) { result = -1; return true; }
            if (object.ReferenceEquals(y, null)) { result = 1; return true; }
            result = 0;
            return false;
        }
        /// <summary>
        /// Gets a <see cref="bool"/> that indicates if <typeparamref name="T"/> implements IComparable<<typeparamref name="T"/>>, IComparable, or none of the above.
        /// </summary>
        public static bool ImplementsIComparable { get { return _implementsI; } }
        /// <summary>
        /// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other. Returns an exception if neither implement IComparable.
        /// </summary>
        /// <remarks>IComparable<<typeparamref name="T"/>> is checked first, then IComparable</remarks>
        public override int Compare(T x, T y)
        {
            int result;
            if (NullComparison(x, y, out result)) return result;
            // x's own comparison is tried first, generic before non-generic. Only when x has
            // neither is y asked, and its result is negated because it compares y against x.
            IComparable<T> ix = x as IComparable<T>; if (ix != null) return ix.CompareTo(y);
            IComparable ic = x as IComparable; if (ic != null) return ic.CompareTo(y);
            IComparable<T> iy = y as IComparable<T>; if (iy != null) return -iy.CompareTo(x);
            IComparable iic = y as IComparable; if (iic != null) return -iic.CompareTo(x);
            // Reached only when both values are non-null and neither implements either interface.
            throw new InvalidOperationException("Could not get default comparer for the specified type.");
        }
        /// <summary>
        /// Gets a default comparer for the type specified by the generic argument <typeparamref name="T"/>. A cached instance is always returned.
        /// The comparer used is : if T implements IComparable<<typeparamref name="T"/>> a <see cref="GenericComparer"/> is returned, else if it implements IComparable a <see cref="NongenericComparer"/>, else a <see cref="DefaultComparer<T>"/>
        /// Thus instead of (x as IComparable<< typeparamref name="T"/>>) != null each time there is a compare or (x as IComparable != null) a single inlined compare is performed
        /// as the result of <see cref="ImplementsIComparable"/> is known for <typeparamref name="T"/> at runtime.
        /// </summary>
        public static DefaultComparer<T> Default { get { return _defaultComp; } }
        /// <summary>
        /// Returns <paramref name="comparer"/> if notnull, else <see cref="DefaultComparer<T>.Default"/>
        /// </summary>
        /// <param name="comparer">The original comparer.</param>
        /// <returns>The result.</returns>
        public static IComparer<T> GetDefaultIfNull(IComparer<T> comparer)
        {
            return comparer != null ? comparer : Default;
        }
        /// <summary>
        /// Runs once per closed type T, so the interface check and the choice of comparer are paid
        /// once, not on every Compare.
        /// </summary>
        static DefaultComparer()
        {
            _implementsGen = typeof(IComparable<T>).IsAssignableFrom(typeof(T));
            _implementsNon = typeof(IComparable).IsAssignableFrom(typeof(T));
            _implementsI = _implementsGen || _implementsNon;

            // IComparable<T> wins over IComparable when T has both. A T with neither gets the base
            // class, whose Compare may throw.
            _defaultComp = !_implementsGen ?
                (_implementsNon ? (DefaultComparer<T>)new NongenericComparer() : new DefaultComparer<T>()) : new GenericComparer();
        }

        [Serializable]
        private sealed class GenericComparer : DefaultComparer<T>
        {
            public GenericComparer() { }
            public override int Compare(T x, T y)
            {
                int result;
                if (NullComparison(x, y, out result)) return result;
                // x is non-null here, and this subclass is only built when T implements
                // IComparable<T>, so the cast cannot fail.
                return ((IComparable<T>)x).CompareTo(y);
            }
        }
        [Serializable]
        private sealed class NongenericComparer : DefaultComparer<T>
        {
            public NongenericComparer() { }
            public override int Compare(T x, T y)
            {
                int result;
                if (NullComparison(x, y, out result)) return result;
                // Only built when T implements IComparable but not IComparable<T>.
                return ((IComparable)x).CompareTo(y);
            }
        }
    }
}
