namespace UseFullness
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;

    using UseFullness.Utils;

    /// <summary>
    /// Represents an inclusive range of numbers between 
    /// <see cref="Min"/> and <see cref="Max"/>.
    /// </summary>
    [TypeConverter(typeof(RangeIntConverter))]
    [Serializable()]
    public struct RangeInt : IRange<int>, IEquatable<RangeInt>
    {
        #region Constant Stuff
        /// <summary>
        /// Built through the implicit int conversion, giving the singular range {0}.
        /// </summary>
        public static readonly RangeInt Zero = 0;

        public static readonly RangeInt One =
            new RangeInt(0, 1);

        public static readonly RangeInt ThreeSixty =
            new RangeInt(0, 360);

        public static readonly RangeInt MinMaxValues =
                            new RangeInt(Int32.MinValue, Int32.MaxValue);
        #endregion

        #region Private fields
        /// <summary>
        /// The constructors put the smaller number in _min, so Min &lt;= Max holds for every
        /// instance, including default(RangeInt), which is {0}.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _min;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _max;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the smallest number in this <see cref="RangeInt"/>.
        /// </summary>
        public int Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Gets the biggest number in this <see cref="RangeInt"/>.
        /// </summary>
        public int Max
        {
            get { return _max; }
        }

        /// <summary>
        /// Gets a value indicating if this <see cref="RangeInt"/>
        /// instance is <i>singular</i>, meaning that it only 
        /// represents a single value.  When this is <c>true</c>, 
        /// <see cref="Min"/> and <see cref="Max"/> will be the same.
        /// </summary>
        /// <value><c>true</c> if singular; otherwise, <c>false</c>.</value>
        public bool Singular
        {
            get { return _min == _max; }
        }

        /// <summary>
        /// Gets the average value between <see cref="Min"/> and 
        /// <see cref="Max"/>.
        /// </summary>
        public int Average
        {
            get
            {
                // Otherwise the integer sum is halved, truncating toward zero: {1,2} gives 1 and
                // {-2,-1} gives -1.
                if (Singular) return _min;
                return (_min + _max) / 2;
            }
        }

        /// <summary>
        /// Gets the length between <see cref="Min"/> and <see cref="Max"/>
        /// </summary>
        public int Length
        {
            get
            {
                // This is the distance, not the count of values: {2,5} has length 3 though it
                // holds four integers, and a singular range has length 0.
                return _max - _min;
            }
        }
        #endregion

        #region RangeInt internal
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeInt"/> struct.
        /// </summary>
        /// <param name="num1">The first number.</param>
        /// <param name="num2">The second number.</param>
        public RangeInt(int num1, int num2)
        {
            if (num1 > num2)
            {
                _min = num2;
                _max = num1;
            }
            else
            {
                _min = num1;
                _max = num2;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeInt"/> struct.
        /// </summary>
        /// <param name="number">The number.</param>
        public RangeInt(int number)
        {
            _min = _max = number;
        }

        /// <summary>
        /// Determines whether a number is in the range created between
        /// <see cref="Min"/> and <see cref="Max"/>.
        /// </summary>
        /// <param name="value">The number to check.</param>
        /// <returns><c>true</c> if the specified value is within the range
        /// of this <see cref="RangeInt"/>; otherwise, <c>false</c>.</returns>
        public bool IsInRange(int value)
        {
            return value >= Min && value <= Max;
        }

        /// <summary>
        /// Linearly interpolates between the specified <see cref="RangeInt"/>
        /// by <paramref name="amount"/>.
        /// </summary>
        /// <param name="amount">The unit of interpolation, where <c>0.0f
        /// </c> represents <see cref="Min"/> and <c>1.0f</c> representing
        /// <see cref="Max"/></param>.
        /// <returns>A value linearly unterpolated using <paramref name=
        /// "amount"/>.</returns>
        /// <remarks>Results are rounded before being returned.</remarks>
        public int Lerp(float amount)
        {
            // amount is not clamped, so values outside 0..1 extrapolate. Math.Round sends halves
            // to the even neighbour: on {0,2}, 0.25 gives 0.5, which becomes 0, while 0.75 gives
            // 1.5, which becomes 2.
            return (int)Math.Round(Length * amount + _min);
        }
        
        /// <summary>
        /// Shifts the current instance by the specified value.
        /// </summary>
        /// <param name="value">The value to use.</param>
        /// <returns>A new <see cref="RangeInt"/> instance
        /// shifted by <paramref name="value"/>.</returns>
        /// <example>
        /// <code>
        /// RangeInt Value = 34;
        /// Console.WriteLine(Value); // {34}
        /// Console.WriteLine(Value.Shift(-34)); // {0}
        /// Console.WriteLine(Value.Shift(34)); // {68}
        /// </code>
        /// </example>
        public RangeInt Shift(int value)
        {
            // Both ends move by the same amount and pass through the constructor again, so
            // ordering is kept: {1,3} shifted by 2 is {3,5}.
            return new RangeInt(_min + value, _max + value);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Singular ranges print as {5} and others as {1,3}. _parse reads both forms back.
            if (Singular)
                return string.Format("{{{0}}}", Min);
            return string.Format("{{{0},{1}}}", Min, Max);
        }
        #endregion

        #region Parsing and Equaling
        /// <summary>
        /// Shared by Parse and TryParse, with exception choosing between throwing and returning
        /// false. Accepts braces stripped from either end, then one or two comma-separated
        /// integers.
        /// </summary>
        private static bool _parse(string value, bool exception, out
            RangeInt result)
        {
            // result is set first so that every failure path returns {0}.
            result = new RangeInt();

            if (value == null)
            {
                if (exception) throw new ArgumentNullException("value");
                return false;
            }

            value = value.TrimStart('{').TrimEnd('}');
            string[] strs = value.Split(',');

            // Split always yields at least one part, so an empty string reaches int.TryParse and
            // fails there. Three or more parts are rejected. ParseStringFormat gets the failure
            // test and the exception flag; a true result ends parsing with false.
            if (ExceptionHelper.ParseStringFormat(
                strs.Length < 1 || strs.Length > 2, exception))
                return false;

            int[] nums = new int[strs.Length];

            for (int i = 0; i < nums.Length; i++)
            {
                int e;
                // int.TryParse uses the current culture and default integer style, which allows
                // surrounding whitespace, so "{1, 3}" parses.
                if (ExceptionHelper.ParseStringFormat(
                    !int.TryParse(strs[i], out e), exception))
                    return false;

                nums[i] = e;
            }

            // Two numbers are reordered by the constructor, so "5,1" gives {1,5}.
            if (nums.Length == 1)
                result = new RangeInt(nums[0]);
            else
                result = new RangeInt(nums[0], nums[1]);

            return true;
        }
        /// <summary>
        /// Converts a string to a <see cref="RangeInt"/>.
        /// </summary>
        /// <param name="s">The string to convert.</param>
        /// <returns>A converted <see cref="RangeInt"/></returns>
        public static RangeInt Parse(string s)
        {
            RangeInt ret;
            // A null string throws ArgumentNullException here.
            _parse(s, true, out ret);
            return ret;
        }

        /// <summary>
        /// Parses the a string to a <see cref="RangeInt"/>.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="result">The result of the parsing operation.
        /// </param>
        /// <returns><c>true</c> if the string could be parsed;
        /// <c>false</c> otherwise</returns>
        public static bool TryParse(string s, out RangeInt result)
        {
            return _parse(s, false, out result);
        }

        public bool Equals(RangeInt other)
        {
            // Ends are ordered on construction, so a pairwise field compare is enough: new
            // RangeInt(5,1) equals new RangeInt(1,5).
            return _min == other._min && _max == other._max;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to 
        /// the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the 
        /// current <see cref="object"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> 
        /// is equal to the current <see cref="object"/>; otherwise, 
        /// <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only a boxed RangeInt can match. A boxed int is not equal, even though int converts
            // implicitly.
            if (obj is RangeInt) return Equals((RangeInt)obj);
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type, 
        /// suitable for use in hashing algorithms and data structures 
        /// like a hash table.
        /// </summary>
        /// <returns>
        /// A <see cref="Int32"/> that represents the 
        /// hash code for the current <see cref="RangeInt"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Singular ranges hash _min alone, because _min ^ _max would be 0 for every one of
            // them. For example, {7} hashes to 7.
            if (Singular) return _min.GetHashCode();
            return _min.GetHashCode() ^ _max.GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="s1">The s1.</param>
        /// <param name="s2">The s2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(RangeInt s1, RangeInt s2)
        {
            return s1.Equals(s2);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="s1">The s1.</param>
        /// <param name="s2">The s2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(RangeInt s1, RangeInt s2)
        {
            return !(s1 == s2);
        }
        #endregion

        #region Conversions
        /// <summary>
        /// Performs an implicit conversion from <see cref="System.Int32"/> to 
        /// <see cref="RangeInt"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator RangeInt(int value)
        {
            return new RangeInt(value);
        }

        public static implicit operator RangeInt(long value)
        { return new RangeInt((int)value); }

        /// <summary>
        /// Performs an explicit conversion from <see cref="System.Single"/> 
        /// to <see cref="RangeInt"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static explicit operator RangeInt(float value)
        { return new RangeInt((int)value); }

        /// <summary>
        /// Float and double casts truncate toward zero: 2.9 gives {2} and -2.9 gives {-2}.
        /// </summary>
        public static explicit operator RangeInt(double value)
        { return new RangeInt((int)value); }

        /// <summary>
        /// Each end is truncated separately, and the pair is reordered by the constructor.
        /// </summary>
        public static explicit operator RangeInt(RangeFloat val)
        { return new RangeInt((int)val.Min, (int)val.Max); }
        #endregion
    }
}
