using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UseFullness;
using System.ComponentModel;
using DalmeDex.Foundation;

namespace DalmeDex.Configuration
{
    /// <summary>
    /// Stores a resolution, a (view) width and a ratio of width:height.
    /// </summary>
    [Serializable, TypeConverter(typeof(ScreenResolutionConverter))]
    public struct ScreenResolution : IEquatable<ScreenResolution>, IComparable<ScreenResolution>
    {
        #region Fields

        /// <summary>
        /// The native resolution width when the ratio is that of the <see cref="DefaultRatio"/>.
        /// </summary>
        public const int InternalWidth = 1280;
        /// <summary>
        /// The native resolution height when the ratio is that of the <see cref="DefaultRatio"/>.
        /// </summary>
        public const int InternalHeight = 720;

        /// <summary>
        /// The default screen ratio when initialized with the parameterless constructor.
        /// </summary>
        public static readonly Fraction DefaultRatio = new Fraction(16, 9);

        /// <summary>
        /// The minimum ratio allowed for a resolution.
        /// </summary>
        public static readonly Fraction MinimumRatio = new Fraction(5, 4);

        /// <summary>
        /// The default width when initialized with the default constructor.
        /// </summary>
        public static readonly ScreenResolution Default = new ScreenResolution(InternalWidth, InternalHeight);


        private static ReadOnlyList<ScreenResolution> _defRes = new ReadOnlyList<ScreenResolution>
            (new[]{
                new ScreenResolution(640, 480), 
                new ScreenResolution(800, 600),
                new ScreenResolution(1024, 768),
                new ScreenResolution(1152, 864),
                new ScreenResolution(1280, 720),
                new ScreenResolution(1280, 800),
                new ScreenResolution(1280, 960),
                new ScreenResolution(1280, 1024),
                new ScreenResolution(1360, 768),
                new ScreenResolution(1366, 768),
                new ScreenResolution(1400, 1050),
                new ScreenResolution(1440, 900),
                new ScreenResolution(1600, 900),
                new ScreenResolution(1600, 1200),
                new ScreenResolution(1680, 1050),
                new ScreenResolution(1920, 1080),
                new ScreenResolution(1920, 1200),
                new ScreenResolution(2048, 1152),
                new ScreenResolution(2560, 1440),
                new ScreenResolution(2560, 1600)});

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Fraction _ratio;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes <c><see cref="ScreenResolution" /></c> with the specified width and height.
        /// </summary>
        /// <param name="Width">The width to set.</param>
        /// <param name="Height">The height to set.</param>
        /// <remarks><c>height</c> will be adjusted to the lowest terms.</remarks>
        public ScreenResolution(int Width, int Height)
            : this(Width, new Fraction(Width, Height))
        {
        }

        /// <summary>
        /// Initializes <c><see cref="ScreenResolution" /></c> with the specified width and aspect ratio.
        /// </summary>
        /// <param name="Width">The width to set.</param>
        /// <param name="Ratio">The <see cref="Ratio"/> to set.</param>
        /// <remarks><c>height</c> will be adjusted to the lowest terms.</remarks>
        public ScreenResolution(int Width, Fraction Ratio)
        {
            if (Width < 640d) throw new ArgumentOutOfRangeException("Width");
            this._width = Width;

            this._ratio = Fraction.Clamp(Ratio, MinimumRatio, DefaultRatio).GetLowestTerms();
            if (_ratio.Numerator == 8 && _ratio.Denominator == 5)
                _ratio = new Fraction(16, 10);  // Keep 16:10 rather than 8:5
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the width.
        /// </summary>
        public int Width
        {
            get
            {
                if (this._width == 0)
                {
                    _width = ScreenResolution.InternalWidth;
                }
                return this._width;
            }
        }

        /// <summary>
        /// Gets the <see cref="Fraction"/> representing the aspect ratio of the
        /// resolution.
        /// </summary>
        public Fraction Ratio
        {
            get
            {
                if (this._ratio == 0)
                {
                    _ratio = ScreenResolution.DefaultRatio;
                }
                return this._ratio;
            }
        }

        /// <summary>
        /// Gets the height, determined by the <see cref="Width"/> and <see cref="Ratio"/> properties.
        /// </summary>
        public int Height
        {
            get
            {
                return (int)((double)Width * (Ratio.Denominator / (double)Ratio.Numerator));
            }
        }

        /// <summary>
        /// Gets a <see cref="Viewport"/> of the current resolution.
        /// </summary>
        public Viewport Viewport
        {
            get { return new Viewport(0, 0, Width, Height); }
        }

        #endregion Public Properties

        #region IEquatable implementation

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(ScreenResolution other)
        {
            return this.Width == other.Width && this.Ratio == other.Ratio;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is ScreenResolution)
                return this.Equals((ScreenResolution)obj);
            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            int h = this.Height.GetHashCode();
            return this.Width.GetHashCode() ^ ((h << 16) | (h >> 16));
        }

        #endregion IEquatable implementation

        #region Operators

        /// <summary>
        /// Determines equality between two <see cref="ScreenResolution" /> objects.
        /// </summary>
        /// <param name="s1">A first object to compare.</param>
        /// <param name="s2">A second object to comapre.</param>
        /// <returns>Whether each of the two objects are equal, defined
        /// in general by <see cref="Equals(ScreenResolution)"/>.</returns>
        public static bool operator ==(ScreenResolution s1, ScreenResolution s2)
        {
            return s1.Equals(s2);
        }

        /// <summary>
        /// Determines inequality between two <see cref="ScreenResolution" /> objects.
        /// </summary>
        /// <param name="s1">A first object to compare.</param>
        /// <param name="s2">A second object to comapre.</param>
        /// <returns>Whether two objects are not equal, defined
        /// in general by <see cref="Equals(ScreenResolution)"/>.</returns>
        public static bool operator !=(ScreenResolution s1, ScreenResolution s2)
        {
            return !s1.Equals(s2);
        }

        #endregion Operators

        #region IComparable

        /// <summary>
        /// Returns a 32-bit integer signifying the order relationship 
        /// between this object and another.
        /// </summary>
        /// <param name="other">The object to compare to the current instance.</param>
        /// <returns>
        /// Whether less than zero, zero, or greater than zero, if this object
        /// precedes, is equal to, or follows <paramref name="other"/> in the 
        /// sort order.
        /// </returns>
        /// <remarks><para>This object is compared a first time to <paramref name="other"/>
        /// based on its <see cref="Width"/> in the sense of <c>Int32.CompareTo(Int32)</c> 
        /// (like <c>x.Width.CompareTo(y.Width)</c> where <c>x</c> is this object and
        /// <c>y</c> is <paramref name="other"/>). If that result is nonzero, no further
        /// comparison occurs and the result is returned (such that a width of 640 compared
        /// to another width of 1024 returns a value less than zero.</para>
        /// <para>If the widths are equal, the comparison continues to the <see cref="Ratio"/> 
        /// property in a similar fashion. This property's <see cref="Fraction.CompareTo(Fraction)"/>
        /// method is used.</para>
        /// <para>If all relevant comparisons return zero, that zero is returned and
        /// the objects are considered equal. If this method returns a value, it 
        /// should be equal to a value of <c>true</c> if used on
        /// <see cref="Equals(ScreenResolution)"/>.
        /// Otherwise, there is a logical error.</para></remarks>
        public int CompareTo(ScreenResolution other)
        {
            int comp = this.Width.CompareTo(other.Width);
            if (comp != 0) return comp;

            return this.Ratio.CompareTo(other.Ratio);
        }

        /// <summary>
        /// Determines whether the first <see cref="ScreenResolution"/> object is less than
        /// the second.
        /// </summary>
        /// <param name="s1">Left-hand side of the operator.</param>
        /// <param name="s2">Right-hand side of the operator.</param>
        /// <returns>Whether <paramref name="s1"/> is less than <paramref name="s2"/>.</returns>
        public static bool operator <(ScreenResolution s1, ScreenResolution s2)
        {
            return s1.CompareTo(s2) < 0;
        }

        /// <summary>
        /// Determines whether the first <see cref="ScreenResolution"/> object is greater than
        /// the second.
        /// </summary>
        /// <param name="s1">Left-hand side of the operator.</param>
        /// <param name="s2">Right-hand side of the operator.</param>
        /// <returns>Whether <paramref name="s1"/> is greater than <paramref name="s2"/>.</returns>
        public static bool operator >(ScreenResolution s1, ScreenResolution s2)
        {
            return s2 < s1;
        }

        /// <summary>
        /// Determines whether the first <see cref="ScreenResolution"/> object is less than or equal to
        /// the second.
        /// </summary>
        /// <param name="s1">Left-hand side of the operator.</param>
        /// <param name="s2">Right-hand side of the operator.</param>
        /// <returns>Whether <paramref name="s1"/> is less than or equal to <paramref name="s2"/>,
        /// equivalent to <c>!(<paramref name="s1"/> &gt; <paramref name="s2"/>)</c>.</returns>
        public static bool operator <=(ScreenResolution s1, ScreenResolution s2)
        {
            return !(s1 > s2);
        }

        /// <summary>
        /// Determines whether the first <see cref="ScreenResolution"/> object is greater than or equal to
        /// the second.
        /// </summary>
        /// <param name="s1">Left-hand side of the operator.</param>
        /// <param name="s2">Right-hand side of the operator.</param>
        /// <returns>Whether <paramref name="s1"/> is greater than or equal to <paramref name="s2"/>,
        /// equivalent to <c>!(<paramref name="s1"/> &lt; <paramref name="s2"/>)</c>.</returns>
        public static bool operator >=(ScreenResolution s1, ScreenResolution s2)
        {
            return !(s1 < s2);
        }


        #endregion IComparable

        #region ToString, Parse, TryParse methods

        /// <summary>
        /// Returns a string representing this object.
        /// </summary>
        /// <returns>The string representation of this resolution.</returns>
        /// <remarks>The format is a width, number of pixels paired with a height,
        /// in brackets, like <c>[640x480]</c>.</remarks>
        public override string ToString()
        {
            return String.Format("[{0}x{1}]", this.Width, this.Height);
        }

        private static bool _parse(string s, bool doException, out ScreenResolution value)
        {
            value = ScreenResolution.Default;
            if (s == null)
            {
                if (doException) throw new ArgumentNullException("s");
                return false;
            }
            s = s.Trim().ToLower();
            if (!s.StartsWith("[") || !s.EndsWith("]") || !s.Contains("x"))
            {
                if (doException) throw new FormatException("The specified string is not in the correct format.");
                return false;
            }
            s = s.Substring(1, s.Length - 2);   // Trim brackets
            int spl = s.IndexOf('x');
            if (spl == 0 || spl == s.Length - 1)
            {
                if (doException) throw new FormatException("The specified string is not in the correct format.");
                return false;
            }
            var width = s.Substring(0, spl);
            spl++;
            var height = s.Substring(spl, s.Length - spl);
            int w, h;
            bool h1 = false, h2 = false;
            try
            {
                w = int.Parse(width);
                h1 = true;
                h = int.Parse(height);
                h2 = true;
            }
            catch
            {
                w = h = 0;
            }
            if (!h1 || !h2 ||
                w < 640d || h < 360d)
            {
                if (doException)
                {
                    throw new FormatException("The width or height in the specified string are not valid.");
                }
                return false;
            }

            value = new ScreenResolution(w, h);
            return true;
        }

        /// <summary>
        /// Converts the specified string to an instance of this type.
        /// </summary>
        /// <param name="s">The string to lookup.</param>
        /// <returns>An instance of this type.</returns>
        /// <remarks>The string should be a width, number of pixels paired with a height,
        /// in brackets, like <c>[640x480]</c>.</remarks>
        /// <seealso cref="ToString"/>
        /// <seealso cref="TryParse"/>
        public static ScreenResolution Parse(string s)
        {
            ScreenResolution val;
            _parse(s, true, out val);
            return val;
        }

        /// <summary>
        /// Tries to convert the specified string to an instance of this type.
        /// </summary>
        /// <param name="s">The string to lookup.</param>
        /// <param name="value">Where to store the result.</param>
        /// <returns>Whether the conversion attempt was successful.</returns>
        /// <remarks>The string should be a width, number of pixels paired with a height,
        /// in brackets, like <c>[640x480]</c>.</remarks>
        /// <seealso cref="ToString"/>
        /// <seealso cref="Parse"/>
        public static bool TryParse(string s, out ScreenResolution value)
        {
            return _parse(s, false, out value);
        }

        #endregion ToString, Parse, TryParse methods

        #region Standard definitions

        /// <summary>
        /// Gets a read-only list of standard resolutions.
        /// </summary>
        public static ReadOnlyList<ScreenResolution> StandardResolutions
        {
            get { return _defRes; }
        }

        private static ReadOnlyList<Fraction> _defRatios = new ReadOnlyList<Fraction>(new[] {
            MinimumRatio, new Fraction(4, 3, true), new Fraction(16, 10, true), new Fraction(17, 10, true),
            DefaultRatio
        });


        /// <summary>
        /// Gets a read-only list of standard aspect ratios.
        /// </summary>
        public static ReadOnlyList<Fraction> StandardRatios
        {
            get { return _defRatios; }
        }

        #endregion
    }
}
