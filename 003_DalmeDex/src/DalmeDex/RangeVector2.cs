using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using UseFullness;

namespace DalmeDex {
    /// <summary>
    /// Represents and holds a range of values that are all type of a shared base type - two Vectors
    /// </summary>
    public struct RangeVector2 : IRange< Vector2>, IEquatable< RangeVector2> {
        /// <summary>
        /// Invariant: _min is component-wise no larger than _max. Only the two-value constructor
        /// sorts its input; the single-value ones set both to the same vector, and
        /// default(RangeVector2) holds zero for both.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never)]
        private Vector2
            _min,
            _max;

        /// <summary>
        /// Returns the largest of the two numbers this range bounds
        /// </summary>
        public Vector2 Max { get { return _max; } }

        /// <summary>
        /// Returns the smaller of the two numbers this range bounds
        /// </summary>
        public Vector2 Min { get { return _min; } }

        /// <summary>
        /// Determines wether or not this range's <see cref="Min"/> is equal to 
        /// its <see cref="Max"/>
        /// </summary>
        public bool Singular { get { return _max == _min; } }

        /// <summary>
        /// Returns the average between <see cref="Min"/> and <see cref="Max"/>
        /// </summary>
        public Vector2 Average { get { return Vector2.Lerp( _min, _max, 0.5f ); } }

        /// <summary>
        /// Returns the difference between <see cref="Min"/> and <see cref="Max"/>
        /// </summary>
        public Vector2 Length {
            // Each component is non-negative while the Min/Max invariant holds, e.g. Min (1,2) and
            // Max (3,5) give (2,3).
            get { return _max - _min; }
        }

        /// <summary>
        /// Initializes a new RangeVector2 with the given Min and Max
        /// </summary>
        /// <param name="value1">one bound; the component-wise smaller values become <see cref="Min"/></param>
        /// <param name="value2">the other bound; the component-wise larger values become <see cref="Max"/></param>
        public RangeVector2( Vector2 value1, Vector2 value2 ) {
            // Sorting is per component, so a bound can mix both inputs: (1,5) and (3,2) give Min
            // (1,2) and Max (3,5), neither of which was passed in.
            _min = Vector2.Min( value1, value2 );
            _max = Vector2.Max( value1, value2 );
        }

        /// <summary>
        /// Creates a RangeVector2 containing a singular value
        /// </summary>
        /// <param name="value">the value this RangeVector2 will hold</param>
        public RangeVector2( Vector2 value ) { _min = _max = value; }

        /// <summary>
        /// Creates a RangeVector2 containing a singular value
        /// </summary>
        /// <param name="num">the value both components of this RangeVector2 will hold</param>
        public RangeVector2( float num ) : this( new Vector2( num ) ) { }

        /// <summary>
        /// Checks if <paramref name="value"/> lies within this range on both axes
        /// </summary>
        /// <param name="value">the vector to check</param>
        /// <returns>whether both components are between <see cref="Min"/> and <see cref="Max"/></returns>
        public bool IsInRange( Vector2 value ) {
            return MathFuncs.IsBetween( _min.X, _max.X, value.X ) && MathFuncs.IsBetween( _min.Y, _max.Y, value.Y );
        }

        /// <summary>
        /// Gets an value between <see cref="Min"/> and <see cref="Max"/> based on 
        /// <paramref name="amount"/>
        /// </summary>
        /// <param name="amount">the percentage between both ranges to get a
        /// value from</param>
        /// <returns>the <paramref name="amount"/>th value between
        /// <see cref="Min"/> to <see cref="Max"/></returns>
        public Vector2 Lerp( float amount ) {
            // MathHelper.Lerp does not clamp, so an amount outside 0..1 extrapolates past the
            // bounds. Min (0,0), Max (10,20) at 0.25 gives (2.5,5).
            return new Vector2(
                MathHelper.Lerp( _min.X, _max.X, amount ),
                MathHelper.Lerp( _min.Y, _max.Y, amount )
                );
        }

        /// <summary>
        /// Shifts this range by adding <paramref name="value"/> to both <see cref="Min"/>
        /// and <see cref="Max"/>
        /// </summary>
        /// <param name="value">the amount to shift this range by</param>
        /// <returns>a <see cref="RangeVector2"/> that has been shifted by
        /// <paramref name="value"/></returns>
        public RangeVector2 Shift( Vector2 value ) {
            // Adding the same vector to both bounds keeps their order, so the re-sort in the
            // constructor leaves them as they are.
            return new RangeVector2( _min + value, _max + value );
        }

        #region Object

        /// <summary>
        /// Gets a propper string representation of this Range of numbers:
        /// [2,5]
        /// </summary>
        /// <returns>the string representation of this range of numbers</returns>
        public override string ToString() {
            // Each bound is written with Vector2's own formatting, so both components of each
            // bound appear inside the brackets.
            return string.Format( "[{0},{1}]", _min, _max );
        }

        /// <summary>
        /// Checks if <paramref name="other"/> is under the same range as us
        /// </summary>
        /// <param name="other">the range to compare to</param>
        /// <returns>have the same exact <see cref="Min"/> and <see cref="Max"/></returns>
        public bool Equals( RangeVector2 other ) {
            // Exact float comparison with no tolerance; bounds that differ by rounding are
            // unequal.
            return _min == other._min && _max == other._max;
        }

        /// <summary>
        /// Checks if <paramref name="obj"/> is a RangeVector2 and calls <see cref="Equals(RangeVector2)"/>
        /// </summary>
        /// <param name="obj">the object to compare to for equality</param>
        /// <returns>if they are equal</returns>
        public override bool Equals( object obj ) {
            if ( obj is RangeVector2 ) return Equals( (RangeVector2)obj );
            return false;
        }

        /// <summary>
        /// A singular range returns Min's hash alone because Min ^ Max would be zero for every
        /// singular range. Equal ranges still hash alike, as Equals needs.
        /// </summary>
        public override int GetHashCode() {
            if ( Singular ) return _min.GetHashCode();
            return _min.GetHashCode() ^ _max.GetHashCode();
        }

        /// <summary>
        /// Both operators delegate to Equals so all three comparisons always agree.
        /// </summary>
        public static bool operator ==( RangeVector2 s1, RangeVector2 s2 ) { return s1.Equals( s2 ); }
        public static bool operator !=( RangeVector2 s1, RangeVector2 s2 ) { return !s1.Equals( s2 ); }

        /// <summary>
        /// Creates a <see cref="RangeVector2"/> with only one value
        /// </summary>
        /// <param name="value">the value to convert to a RangeVector2</param>
        /// <returns>a RangeVector2 with a single value</returns>
        public static implicit operator RangeVector2( float value ) { return new RangeVector2( value ); }
        /// <summary>
        /// Gives a singular range; no sorting is involved.
        /// </summary>
        public static implicit operator RangeVector2( Vector2 value ) { return new RangeVector2( value ); }

        /// <summary>
        /// Converts <paramref name="value"/> to a <see cref="RangeVector2"/> of x and y points
        /// </summary>
        /// <param name="value">the <see cref="BoundingRectangle"/> to get the x and y
        /// points to be put into the RangeVector2</param>
        /// <returns>the converted <paramref name="value"/></returns>
        public static explicit operator RangeVector2( BoundingRectangle value ) {
            // Goes through the sorting constructor, so the result keeps the Min/Max invariant
            // whatever order the rectangle's corners are in.
            return new RangeVector2( value.Min, value.Max );
        }

        /// <summary>
        /// Converts <paramref name="value"/> to a <see cref="BoundingRectangle"/> spanning its x and y points
        /// </summary>
        /// <param name="value">the <see cref="RangeVector2"/> whose bounds become the
        /// corners of the rectangle</param>
        /// <returns>the converted <paramref name="value"/></returns>
        public static explicit operator BoundingRectangle( RangeVector2 value ) {
            // Min and Max map to the rectangle's Min and Max corners in that order.
            return new BoundingRectangle( value._min, value._max );
        }
        #endregion
    }
}
