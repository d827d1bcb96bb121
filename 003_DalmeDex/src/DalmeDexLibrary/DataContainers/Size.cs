using Microsoft.Xna.Framework;

namespace DalmeDex
{
    /// <summary>
    /// Describes a specific size with integer units.
    /// </summary>
    public struct Size : System.IEquatable<Size>
    {
        private static readonly Size _zero = new Size(0, 0);
        private static readonly Size _one = new Size(1, 1);

        #region Fields

        /// <summary>
        /// The width component of this value.
        /// </summary>
        public int Width;

        /// <summary>
        /// The height component of this value.
        /// </summary>
        public int Height;

        #endregion

        /// <summary>
        /// Initialize new instance of this structure.
        /// </summary>
        /// <param name="width">The width component of this value.</param>
        /// <param name="height">The height component of this value.</param>
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        #region Properties

        /// <summary>
        /// Gets the <see cref="Vector2"/> situated in center of current size.
        /// </summary>
        public Vector2 Center { get { return new Vector2(Width * 0.5f, Height * 0.5f); } }

        /// <summary>
        /// Gets the size with both components set to zero.
        /// </summary>
        public static Size Zero { get { return _zero; } }

        /// <summary>
        /// Gets the size with both components set to one.
        /// </summary>
        public static Size One { get { return _one; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new <see cref="Size"/>, storing most sizes of two structures.
        /// </summary>
        public static Size Max(Size s1, Size s2)
        {
            return new Size(System.Math.Max(s1.Width, s2.Width), System.Math.Max(s1.Height, s2.Height));
        }

        /// <summary>
        /// Creates a new <see cref="Size"/>, storing smallest sizes of two structures.
        /// </summary>
        public static Size Min(Size s1, Size s2)
        {
            return new Size(System.Math.Min(s1.Width, s2.Width), System.Math.Min(s1.Height, s2.Height));
        }

        #endregion

        #region Equals, GetHashCode, Operators

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return Width.GetHashCode() + Height.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified structure is equal to the current instance.
        /// </summary>
        public bool Equals(Size other)
        {
            return (Width == other.Width && Height == other.Height);
        }

        /// <summary>
        /// Determines whether this instance and a specified object, which must also be a <see cref="Size"/> object, have the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is Size) && Equals((Size)obj);
        }

        public static bool operator ==(Size s1, Size s2)
        {
            return s1.Equals(s2);
        }

        public static bool operator !=(Size s1, Size s2)
        {
            return !s1.Equals(s2);
        }

        /// <summary>
        /// Subtracts a <see cref="Size"/> from a <see cref="Size"/>.
        /// </summary>
        public static Size operator -(Size min, Size sub)
        {
            return new Size(min.Width - sub.Width, min.Height - sub.Height);
        }

        /// <summary>
        /// Converts <see cref="System.Drawing.Size"/> to this structure.
        /// </summary>
        public static implicit operator Size(System.Drawing.Size size)
        {
            return new Size(size.Width, size.Height);
        }

        #endregion
    }
}
