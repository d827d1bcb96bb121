using System; //IEquatable/Object
using System.Collections.Generic; //IComparer<T>

namespace UseFullness {
    /// <summary>Reverses the compare value.</summary>
    /// <remarks>Use this to allow sorting to decrement instead of increment.<br />
    /// Used to emulate code like:<br /> <br />
    /// list.Sort( ( x, y ) => { return -valueTemp.CompareTo( y ); } );<br />
    /// <br />You would use:<br />
    /// list.Sort( new ComparerReverser&lt;T&gt;(new DefaultComparer&lt;T&gt;()) );<br />
    /// Where valueTemp is updated to x<br />
    /// and T is the type within the list you are sorting.</remarks>
    /// <typeparam name="T">The type within the list you are trying to sort</typeparam>
    public class ComparerReverser<T> : IComparer<T>, IEquatable<ComparerReverser<T>>, IEquatable<IComparer<T>> {
        /// <summary>The comparer that the reverser will base its calls off</summary>
        private readonly IComparer<T> _comparer;

        /// <summary>Constructs the reverser with the comparer that will be decorated</summary>
        /// <param name="comparer">The comparer to base the new comparer implementation off of</param>
        public ComparerReverser( IComparer<T> comparer ) {
            // The comparer is resolved once here; every member below reads _comparer as it is and
            // does no null check of its own.
            _comparer = DefaultComparer<T>.GetDefaultIfNull( comparer );
        }

        /// <summary>Gets the base comparer that this comparer is reversing its calls for</summary>
        public IComparer<T> BaseComparer { get { return _comparer; } }

        /// <summary>Compares the bases comparer's x and y arguments reversed (y then x).</summary>
        /// <param name="x">The value that will be used on in the "second" slot in the method call</param>
        /// <param name="y">The value that this will be called first for the base comparer compare</param>
        /// <returns>Zero of its equal; else if Greater 1; else -1</returns>
        public int Compare( T x, T y ) {
            // The order is reversed by swapping the arguments rather than negating the result,
            // since negating int.MinValue yields int.MinValue. If base(3, 5) is -1, this returns
            // base(5, 3), so 5 sorts before 3.
            return _comparer.Compare( y, x );
        }

        /// <summary>Equality comparison for the reverser instance and another reverser instance</summary>
        /// <param name="other">The other reverser instance</param>
        /// <returns>True if the base comparer is the same instance on both</returns>
        public bool Equals( ComparerReverser<T> other ) {
            // The comparers are compared through interface types, so == here is reference equality
            // and no comparer-defined Equals is consulted.
            if( other == null ) return false;
            else return _comparer == other._comparer;
        }

        /// <summary>Equality comparison for the reverser instance and another comparer instance</summary>
        /// <param name="other">The other comparer instance</param>
        /// <returns>True if the base comparer is the same instance on both</returns>
        public bool Equals( IComparer<T> other ) {
            // This is a reference comparison, so a reverser counts as equal to the very comparer
            // instance it wraps.
            return _comparer == other; // Don't bother, other must be a comparer anyway...
        }

        /// <summary>Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.</summary>
        /// <param name="obj">The object to compare with the current <see cref="object"/>.</param>
        /// <returns>true if the specified <see cref="Object"/> is equal to the current <see cref="Object"/>; otherwise, false.</returns>
        public override bool Equals( object obj ) {
            if( obj == null ) return false;
            else {
                // Test for derived type
                ComparerReverser<T> r = obj as ComparerReverser<T>;
                // Two reversers are equal only when they wrap the same base comparer instance.
                if( r != null ) return Equals( r );
                else {
                    // Hmmm, there are a few comparers... (whatever, probably same)
                    IComparer<T> c = obj as IComparer<T>;
                    if( c != null ) Equals( c );

                    // uses refenerece equality
                    return base.Equals( obj );
                }
            }
        }

        /// <summary>Serves as a hash function for a particular type.</summary>
        /// <returns>The bitwise complement (NOT) of the base comparer instance's hash code;
        /// ~_comparer.GetHashCode()</returns>
        /// <remarks>Note that this is a bitwise operation, different than '!' in a boolean sense!</remarks>
        public override int GetHashCode() {
            // Two reversers over one base share a hash, as Equals requires. The complement keeps
            // that hash apart from the base's own: a base hash of 5 gives -6.
            return ~_comparer.GetHashCode();
        }

        #region Operators
        /// <summary>Determines whether the two <see cref="ComparerReverser{T}"/> values are same.</summary>
        /// <param name="s1"><see cref="ComparerReverser{T}"/> instance.</param>
        /// <param name="s2"><see cref="ComparerReverser{T}"/> instance.</param>
        /// <returns>
        /// 	<c>true</c> if the values are same; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==( ComparerReverser<T> s1, ComparerReverser<T> s2 ) {
            // The object casts force reference comparison; without them this operator would call
            // itself. The XOR is true when exactly one side is null, so s1.Equals is reached only
            // with both sides non-null.
            if( ( object )s1 == ( object )s2 ) return true;
            else if( ( object )s1 == null ^ ( object )s2 == null ) return false;
            else return s1.Equals( s2 );
        }

        /// <summary>Determines whether the two <see cref="ComparerReverser{T}"/> values are different.</summary>
        /// <param name="s1"><see cref="ComparerReverser{T}"/> instance.</param>
        /// <param name="s2"><see cref="ComparerReverser{T}"/> instance.</param>
        /// <returns>
        /// 	<c>true</c> if the values are different; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=( ComparerReverser<T> s1, ComparerReverser<T> s2 ) {
            return !( s1 == s2 );
        }
        #endregion
    }
} //namespace
