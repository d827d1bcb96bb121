using Microsoft.Xna.Framework;

namespace DalmeDex
{
    /// <summary>
    /// Describes a specific size with single floating point units.
    /// </summary>
    public struct SizeF : System.IEquatable<SizeF>
    {
        /// <summary>
        /// Built from Size through the implicit conversion below; the cast only selects it. These
        /// values are fixed at type initialization and returned by Zero and One.
        /// </summary>
        private static readonly SizeF _zero = (SizeF)Size.Zero;
        private static readonly SizeF _one = (SizeF)Size.One;

        #region Fields

        /// <summary>
        /// The width component of this value.
        /// </summary>
        public float Width;

        /// <summary>
        /// The height component of this value.
        /// </summary>
        public float Height;

        #endregion

        /// <summary>
        /// Initialize new instance of this structure.
        /// </summary>
        /// <param name="width">The width component of this value.</param>
        /// <param name="height">The height component of this value.</param>
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Initialize new instance of this structure.
        /// </summary>
        /// <param name="vector"><see cref="Vector2"/> to convert to this structure.</param>
        public SizeF(Vector2 vector)
            : this(vector.X, vector.Y)
        {

        }

        #region Properties

        /// <summary>
        /// Gets the product of <see cref="Width"/> and <see cref="Height"/>.
        /// </summary>
        public float Product { get { return Width * Height; } }

        /// <summary>
        /// Gets the <see cref="Vector2"/> situated in center of current size.
        /// </summary>
        public Vector2 Center { get { return new Vector2(Width * 0.5f, Height * 0.5f); } }

        /// <summary>
        /// Gets the size with both components set to zero.
        /// </summary>
        public static SizeF Zero { get { return _zero; } }

        /// <summary>
        /// Gets the size with both components set to one.
        /// </summary>
        public static SizeF One { get { return _one; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new <see cref="SizeF"/>, storing most sizes of two structures.
        /// </summary>
        /// <param name="s1">The value to check with <paramref name="s2"/>.</param>
        /// <param name="s2">The value to check with <paramref name="s1"/>.</param>
        /// <returns>The new <see cref="SizeF"/> storing most sizes of two structures.</returns>
        public static SizeF Max(SizeF s1, SizeF s2)
        {
            // Component-wise, so the result may mix both inputs: Max((1,5),(3,2)) is (3,5), and
            // Min of the same pair is (1,2).
            return new SizeF(System.Math.Max(s1.Width, s2.Width), System.Math.Max(s1.Height, s2.Height));
        }

        /// <summary>
        /// Creates a new <see cref="SizeF"/>, storing smallest sizes of two structures.
        /// </summary>
        /// <param name="s1">The value to check with <paramref name="s2"/>.</param>
        /// <param name="s2">The value to check with <paramref name="s1"/>.</param>
        /// <returns>The new <see cref="SizeF"/> storing smallest sizes of two structures.</returns>
        public static SizeF Min(SizeF s1, SizeF s2)
        {
            return new SizeF(System.Math.Min(s1.Width, s2.Width), System.Math.Min(s1.Height, s2.Height));
        }

        #endregion

        #region Определения, Перегрузки

        #region Equals, GetHashCode

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Equal sizes hash alike. Swapped components such as (1,2) and (2,1) share a hash.
            return Width.GetHashCode() + Height.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified structure is equal to the current instance.
        /// </summary>
        /// <param name="other">The <see cref="SizeF"/> to compare with current structure.</param>
        /// <returns><c>true</c> if the two structures are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(SizeF other)
        {
            // Exact float comparison with no tolerance.
            return (Width == other.Width && Height == other.Height);
        }

        /// <summary>
        /// Determines whether this instance and a specified object, which must also be a <see cref="SizeF"/> object, have the same value.
        /// </summary>
        /// <param name="obj">The <see cref = "Object"/> to compare to this instance</param>
        /// <returns><c>true</c> if <paramref name="obj"/> is a <see cref="SizeF"/> and has the same value as this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return (obj is SizeF) && Equals((SizeF)obj);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Determines whether the specified structure is equal to the current instance.
        /// </summary>
        /// <param name="b1">The <see cref="SizeF"/> to compare with b2.</param>
        /// <param name="b2">The <see cref="SizeF"/> to compare with b1.</param>
        /// <returns><c>true</c> if the two <see cref="SizeF"/> structures are equal; otherwise, <c>false</c>.</returns>
        public static bool operator ==(SizeF b1, SizeF b2)
        {
            return b1.Equals(b2);
        }

        /// <summary>
        /// Determines whether the specified structure is not equal to the current instance.
        /// </summary>
        /// <param name="b1">The <see cref="SizeF"/> to compare with b2.</param>
        /// <param name="b2">The <see cref="SizeF"/> to compare with b1.</param>
        /// <returns><c>true</c> if a <see cref="SizeF"/> structures are not equal; otherwise, <c>false</c>.</returns>
        public static bool operator !=(SizeF b1, SizeF b2)
        {
            return !b1.Equals(b2);
        }

        /// <summary>
        /// Converts <see cref="Size"/> to this structure.
        /// </summary>
        /// <param name="size"><see cref="Size"/> to convert.</param>
        /// <returns><see cref="SizeF"/> converted from <see cref="Size"/>.</returns>
        public static implicit operator SizeF(Size size)
        {
            // Int components convert to float, so magnitudes above 16777216 may be rounded.
            return new SizeF(size.Width, size.Height);
        }

        /// <summary>
        /// Converts this structure to <see cref="Size"/>.
        /// </summary>
        /// <param name="size">Structure to convert.</param>
        /// <returns><see cref="Size"/> converted from <see cref="SizeF"/>.</returns>
        public static explicit operator Size(SizeF size)
        {
            // The cast truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2. Values outside
            // the int range are not checked.
            return new Size((int)size.Width, (int)size.Height);
        }


        /// <summary>
        /// Converts this structure to <see cref="System.Drawing.SizeF"/>.
        /// </summary>
        /// <param name="size">Structure to convert.</param>
        /// <returns><see cref="System.Drawing.SizeF"/> converted from <see cref="SizeF"/>.</returns>
        public static explicit operator System.Drawing.SizeF(SizeF size)
        {
            // A plain component copy, so converting there and back keeps the values.
            return new System.Drawing.SizeF(size.Width, size.Height);
        }

        /// <summary>
        /// Converts <see cref="System.Drawing.SizeF"/> to this structure.
        /// </summary>
        /// <param name="size"><see cref="System.Drawing.SizeF"/> to convert.</param>
        /// <returns><see cref="SizeF"/> converted from <see cref="System.Drawing.SizeF"/>.</returns>
        public static implicit operator SizeF(System.Drawing.SizeF size)
        {
            return new SizeF(size.Width, size.Height);
        }

        /// <summary>
        /// Converts this structure to <see cref="System.Drawing.Size"/>.
        /// </summary>
        /// <param name="size">Structure to convert.</param>
        /// <returns><see cref="System.Drawing.Size"/> converted from <see cref="SizeF"/>.</returns>
        public static explicit operator System.Drawing.Size(SizeF size)
        {
            // Truncates the same way as the conversion to Size.
            return new System.Drawing.Size((int)size.Width, (int)size.Height);
        }

        /// <summary>
        /// Converts <see cref="System.Drawing.Size"/> to this structure.
        /// </summary>
        /// <param name="size"><see cref="System.Drawing.Size"/> to convert.</param>
        /// <returns><see cref="SizeF"/> converted from <see cref="System.Drawing.Size"/>.</returns>
        public static implicit operator SizeF(System.Drawing.Size size)
        {
            return new SizeF(size.Width, size.Height);
        }

        /// <summary>
        /// Negates the specified value.
        /// </summary>
        /// <param name="size">Source <see cref="SizeF"/>.</param>
        /// <returns>Result of the operation.</returns>
        public static SizeF operator -(SizeF size)
        {
            // Nothing here keeps components non-negative. For example, -(3,4) is (-3,-4).
            return new SizeF(-size.Width, -size.Height);
        }

        /// <summary>
        /// Adds two vectors.
        /// </summary>
        /// <param name="s1">Source <see cref="SizeF"/> on the left of the add sign.</param>
        /// <param name="s2">Source <see cref="SizeF"/> on the right of the add sign.</param>
        /// <returns>Sum of the vectors.</returns>
        public static SizeF operator +(SizeF s1, SizeF s2)
        {
            return new SizeF(s1.Width + s2.Width, s1.Height + s2.Height);
        }

        /// <summary>
        /// Subtracts a <see cref="SizeF"/> from a <see cref="SizeF"/>.
        /// </summary>
        /// <param name="min">Source <see cref="SizeF"/> on the left of the sub sign.</param>
        /// <param name="sub">Source <see cref="SizeF"/> on the right of the sub sign.</param>
        /// <returns>Result of the vector subtraction.</returns>
        public static SizeF operator -(SizeF min, SizeF sub)
        {
            // Subtraction is addition of the negated size, so both share one code path.
            return min + -sub;
        }

        /// <summary>
        /// Multiplies the components of two vectors by the components of a vector.
        /// </summary>
        /// <param name="s1">Source <see cref="SizeF"/> on the left of the mul sign.</param>
        /// <param name="s2">Source <see cref="SizeF"/> on the right of the mul sign.</param>
        /// <returns>Result of the x,y*x,y.</returns>
        public static SizeF operator *(SizeF s1, SizeF s2)
        {
            // Component-wise: (2,3) * (4,5) is (8,15).
            return new SizeF(s1.Width * s2.Width, s1.Height * s2.Height);
        }

        /// <summary>
        /// Multiplies <see cref="SizeF"/> by a scalar.
        /// </summary>
        /// <param name="size">Source <see cref = "SizeF"/> on the left of the mul sign.</param>
        /// <param name="mul">Source scalar on the right of the mul sign.</param>
        /// <returns>Result of the x*mul, y*mul.</returns>
        public static SizeF operator *(SizeF size, float mul)
        {
            return new SizeF(size.Width * mul, size.Height * mul);
        }

        /// <summary>
        /// Multiplies <see cref="SizeF"/> by a scalar.
        /// </summary>
        /// <param name="mul">Source scalar on the left of the mul sign.</param>
        /// <param name="size">Source <see cref="SizeF"/> on the right of the mul sign.</param>
        /// <returns>Result of the x*mul, y*mul.</returns>
        public static SizeF operator *(float mul, SizeF size)
        {
            return new SizeF(size.Width * mul, size.Height * mul);
        }

        /// <summary>
        /// Divides the components of two vectors by the components of a vector.
        /// </summary>
        /// <param name="num">Source <see cref="SizeF"/> on the left of the div sign.</param>
        /// <param name="div">Divisor <see cref="SizeF"/> on the right of the div sign.</param>
        /// <returns>Result of the vector division.</returns>
        public static SizeF operator /(SizeF num, SizeF div)
        {
            // Float division does not throw. A zero divisor component yields infinity or NaN in
            // that component.
            return new SizeF(num.Width / div.Width, num.Height / div.Height);
        }
        /// <summary>
        /// Divides size by a scalar.
        /// </summary>
        /// <param name="num">Source <see cref="SizeF"/> on the left of the div sign.</param>
        /// <param name="div">Divisor scalar on the right of the div sign.</param>
        /// <returns>Result of the x/div, y/div.</returns>
        public static SizeF operator /(SizeF num, float div)
        {
            // A zero divisor gives infinity or NaN in both components rather than an exception.
            return new SizeF(num.Width / div, num.Height / div);
        }

        #endregion

        #region ToString

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns>string representation of this instance.</returns>
        public override string ToString()
        {
            // The components are formatted with the current culture's number format.
            return string.Format("{{Width:{0}, Height:{1}}}", Width, Height);
        }

        #endregion

        #endregion
    }
}
