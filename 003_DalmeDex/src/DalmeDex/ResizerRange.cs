using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Drawing;

namespace DalmeDex {
    /// <summary>
    /// default(ResizerRange) has both fields null; the getters below fill them with the default
    /// resizer on first read. The fill is a write inside the getter, so reading through a copy
    /// leaves the original's fields null.
    /// </summary>
    public struct ResizerRange : IEquatable< ResizerRange > {
        /// <summary>
        /// Becomes a Resizer through the implicit conversion from float each time it is assigned to
        /// a field.
        /// </summary>
        private const float defValue = 1f;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private Resizer
            _resizer1,
            _resizer2;

        public Resizer Resizer1 {
            get {
                // When both are null, one conversion result goes into both fields, so SameInstance
                // is true. When only one is null, it gets its own default, separate from the
                // other.
                if ( _resizer1 == null && _resizer2 == null )
                    _resizer1 = _resizer2 = defValue;
                else if ( _resizer1 == null ) _resizer1 = defValue;

                return _resizer1;
            }
        }

        public Resizer Resizer2 {
            get {
                if ( _resizer1 == null && _resizer2 == null )
                    _resizer1 = _resizer2 = defValue;
                else if ( _resizer2 == null ) _resizer2 = defValue;

                return _resizer2;
            }
        }

        /// <summary>
        /// Determines wether or not this <see cref="ResizerRange"/>'s
        /// <see cref="Resizer1"/> and <see cref="Resizer2"/> point to the same object
        /// </summary>
        public bool SameInstance { get { return object.ReferenceEquals( Resizer1, Resizer2 ); } }

        /// <summary>
        /// Both null gives one default shared by both fields. If only one is null, that one alone
        /// gets a default and the other keeps what was passed.
        /// </summary>
        public ResizerRange( Resizer resizer1, Resizer resizer2 ) {
            if ( resizer1 == null && resizer2 == null )
                _resizer1 = _resizer2 = defValue;
            else {
                //at most one of them is null
                if ( resizer1 == null ) resizer1 = defValue;
                if ( resizer2 == null ) resizer2 = defValue;

                _resizer1 = resizer1;
                _resizer2 = resizer2;
            }
        }

        /// <summary>
        /// Creates a ResizerRange with both <see cref="Resizer1"/>
        /// and <see cref="Resizer2"/> pointing to <paramref name="resizer"/>
        /// </summary>
        /// <param name="resizer">the resizer object to point
        /// both <see cref="Resizer1"/> and <see cref="Resizer2"/> to</param>
        public ResizerRange( Resizer resizer ) {
            // Both fields point to the same object, so SameInstance is true for this constructor.
            if ( resizer == null ) resizer = defValue;
            _resizer1 = _resizer2 = resizer;
        }

        public ResizerRange( UseFullness.RangeFloat range ) {
            if ( range.Singular ) {
                Resizer val = range.Min;
                _resizer1 = _resizer2 = val;
            }

            _resizer1 = range.Min;
            _resizer2 = range.Max;
        }

        public ResizerRange( RangeVector2 range ) {
            if ( range.Singular ) {
                Resizer val = range.Min;
                _resizer1 = _resizer2 = val;
            }

            _resizer1 = range.Min;
            _resizer2 = range.Max;
        }

        public ResizerRange( RangeSize range ) {
            if ( range.Singular ) {
                Resizer val = range.Min;
                _resizer1 = _resizer2 = val;
            }

            _resizer1 = range.Min;
            _resizer2 = range.Max;
        }

        /// <summary>
        /// The cast runs once and its result is stored in both fields, so they share one instance.
        /// </summary>
        public ResizerRange( float scale ) {
            _resizer1 = _resizer2 = (Resizer)scale;
        }

        public ResizerRange( Vector2 scale ) {
            _resizer1 = _resizer2 = (Resizer)scale;
        }

        public ResizerRange( SizeF size ) {
            _resizer1 = _resizer2 = (Resizer)size;
        }

        /// <summary>
        /// The RangeVector2 constructor re-sorts per component, so Min need not be Resizer1's
        /// scale. Scales (2,0.5) and (1,1) give Min (1,0.5) and Max (2,1). The getters supply
        /// defaults when the fields are null.
        /// </summary>
        public RangeVector2 GetScales( Size size ) {
            return new RangeVector2(
                Resizer1.GetScale( size ),
                Resizer2.GetScale( size )
                );
        }

        /// <summary>
        /// Casts a <see cref="Resizer"/> to a <see cref="ResizerRange"/> by giving it 
        /// the same value for <see cref="Resizer1"/>
        /// and <see cref="Resizer2"/>
        /// </summary>
        /// <param name="val">the <see cref="Resizer"/> to convert to a <see cref="ResizerRange"/></param>
        public static implicit operator ResizerRange( Resizer val ) {
            return new ResizerRange( val );
        }

        /// <summary>
        /// Casts a <see cref="Vector2"/> to a <see cref="ResizerScale"/> and then a <see cref="ResizerRange"/> by giving it
        /// the same value for both <see cref="Resizer1"/> and <see cref="Resizer2"/>
        /// </summary>
        /// <param name="val">the <see cref="Vector2"/> to convert to a <see cref="ResizerRange"/></param>
        public static implicit operator ResizerRange( Vector2 val ) {
            // Wrapping first and then using the single-resizer constructor makes both fields share
            // the one ResizerScale.
            return new ResizerRange( new ResizerScale( val ) );
        }

        /// <summary>
        /// Casts a <see cref="float" /> to a <see cref="ResizerScale"/> and then a <see cref="ResizerRange"/> by giving it
        /// the same value for both <see cref="Resizer1"/> and <see cref="Resizer2"/>
        /// </summary>
        /// <param name="val">the <see cref="float"/> to convert to a <see cref="ResizerScale"/> and then a 
        /// <see cref="ResizerRange"/></param>
        public static implicit operator ResizerRange( float val ) {
            return new ResizerRange( new ResizerScale( val ) );
        }

        /// <summary>
        /// Casts a <see cref="Size"/> to a <see cref="ResizerSize"/> and then a <see cref="ResizerRange"/> by giving it
        /// the same value for both <see cref="Resizer1"/> and <see cref="Resizer2"/>
        /// </summary>
        /// <param name="val">the <see cref="Size"/> to convert to a <see cref="ResizerSize"/> and then a 
        /// <see cref="ResizerRange"/></param>
        public static implicit operator ResizerRange( Size val ) {
            return new ResizerRange( new ResizerSize( val ) );
        }

        /// <summary>
        /// Casts a <see cref="SizeF"/> to a <see cref="ResizerRange"/> by giving it
        /// the same value for both <see cref="Resizer1"/> and <see cref="Resizer2"/>
        /// </summary>
        /// <param name="val">the <see cref="SizeF"/> to convert to a <see cref="ResizerRange"/></param>
        public static implicit operator ResizerRange( SizeF val ) {
            return new ResizerRange( val );
        }

        /// <summary>
        /// Converts a <see cref="RangeVector2"/>to a <see cref="ResizerRange"/> by setting
        /// <see cref="Resizer1"/> to <see cref="RangeVector2.Min"/> and 
        /// <see cref="Resizer2"/> to <see cref="RangeVector2.Max"/>
        /// </summary>
        /// <param name="range">the <see cref="RangeVector2"/> to convert</param>
        /// <returns>a new ResizerRange with the <see cref="RangeVector2"/>
        /// values</returns>
        public static implicit operator ResizerRange( RangeVector2 range ) {
            // Uses the two-resizer constructor, not the RangeVector2 one; each bound is converted
            // to a Resizer on its own.
            return new ResizerRange( range.Min, range.Max );
        }

        /// <summary>
        /// Converts a <see cref="RangeSize"/>to a <see cref="ResizerRange"/> by setting
        /// <see cref="Resizer1"/> to <see cref="RangeSize.Min"/> and 
        /// <see cref="Resizer2"/> to <see cref="RangeSize.Max"/>
        /// </summary>
        /// <param name="range">the <see cref="RangeSize"/> to convert</param>
        /// <returns>a new ResizerRange with the <see cref="RangeSize"/>
        /// values</returns>
        public static implicit operator ResizerRange( RangeSize range ) {
            return new ResizerRange( range.Min, range.Max );
        }

        #region IEquatable

        /// <summary>
        /// Order does not matter: (a,b) equals (b,a). The getters run here, so null fields are
        /// filled before comparing.
        /// </summary>
        public bool Equals( ResizerRange other ) {
            return
                //its the same resizer given with the same order
                ( Resizer1 == other.Resizer1 &&
                  Resizer2 == other.Resizer2 ) ||
                //its the same resizer given backwards
                ( Resizer1 == other.Resizer2 &&
                  Resizer2 == other.Resizer1 );
        }

        public override bool Equals( object obj ) {
            if ( obj is ResizerRange ) return Equals( (ResizerRange)obj );
            return false;
        }

        /// <summary>
        /// Addition is commutative, so swapped pairs hash alike, as the order-insensitive Equals
        /// requires. In the default unchecked context the sum wraps on overflow rather than
        /// throwing.
        /// </summary>
        public override int GetHashCode() {
            return Resizer1.GetHashCode() + Resizer2.GetHashCode();
        }

        public static bool operator ==( ResizerRange s1, ResizerRange s2 ) { return s1.Equals( s2 ); }
        public static bool operator !=( ResizerRange s1, ResizerRange s2 ) { return !s1.Equals( s2 ); }

        #endregion
    }
}
