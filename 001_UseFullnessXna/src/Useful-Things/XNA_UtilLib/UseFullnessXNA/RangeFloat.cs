using System;
using System.ComponentModel;
using System.Globalization;
using UseFullness.Utils;

namespace UseFullness
{
    /// <summary>
    /// Represents a floating point range of values. Defines the minimum and maximum.
    /// </summary>
    [Serializable, TypeConverter(typeof(RangeFloatConverter))]
    public struct RangeFloat : IRange<float>, IEquatable<RangeFloat>
    {
        /// <summary>
        /// Hidden in the debugger so only the Min and Max properties show.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _min, _max;
        /// <summary>
        /// The lowest possible value in the range.
        /// </summary>
        public float Min { get { return _min; } }
        /// <summary>
        /// The highest possible value in the range.
        /// </summary>
        public float Max { get { return _max; } }
        /// <summary>
        /// Indicates if the minimum and the maximum are equal.
        /// </summary>
        public bool Singular { get { return _min == _max; } }
        /// <summary>
        /// The (average) middle of the range. If the range is singular, the minimum value is returned.
        /// </summary>
        public float Average { get { if (Singular) return _min; return (_min + _max) * .5f; } }
        /// <summary>
        /// Returns the length of the range. The difference between the minimum and the maximum.
        /// </summary>
        public float Length { get { return _max - _min; } }
        /// <summary>
        /// Creates a new instance of <see cref="RangeFloat"/>, with the specified minimum and the maximum.
        /// </summary>
        public RangeFloat(float num1, float num2)
        {
            // Keeps Min <= Max whatever the argument order, so (5, 2) gives Min 2 and Max 5. Other
            // members rely on this, e.g. Length is never negative.
            if (num1 > num2) { _min = num2; _max = num1; }
            else { _min = num1; _max = num2; }
        }
        /// <summary>
        /// Creates a new singular instance of <see cref="RangeFloat"/>.
        /// </summary>
        public RangeFloat(float number)
        {
            _min = _max = number;
        }
        #region Functions
        /// <summary>
        /// Check if the specified value is within the range. From <see cref="Min"/> to <see cref="Max"/>.
        /// </summary>
        public bool IsInRange(float value)
        {
            // Inclusive at both ends, so Min and Max themselves are in range.
            return value >= Min && value <= Max;
        }
        /// <summary>
        /// Returns an array containing equal(almost) spaced number for the entirety of the range.
        /// For example new RangeFloat(0, 5).Even(6) returns { 0, 1, 2, 3, 4, 5}, RangeFloat.TwoPi.Even(4) returns { 0, 2.0944, 4.18879, 6.28319 }.
        /// The difference between all the values is always Length / (count - 1), 
        /// so when dealing with the entire 360 degree circle RangeFloat.ThreeSixty.Even(4) does <b>NOT</b> return {0, 90, 180, 270}, 
        /// because it cannot fit 4 numbers equally within the full range in this case. Use <see cref="Even(int, bool)"/> instead.
        /// </summary>
        public float[] Even(int count)
        {
            return Even(count, false);
        }
        /// <summary>
        /// Returns an array containing equal(almost) spaced number for the entirety or part of the range.
        /// When 'modular' is 'true', it divides the range into 'count' number of parts, and returns the absolute amounts.
        /// For example new RangeFloat(0, 15).Even(4, true) returns {0, 3.75, 7.5, 11.25 }, RangeFloat.ThreeSixty.Even(4, true) returns { 0, 90, 180, 270 }.
        /// This might not be as useful in linear contexts, but it can be very helpful in circular contexts.
        /// </summary>
        public float[] Even(int count, bool modular)
        {
            // A count of 0 gives an empty array, and a negative count makes the array allocation
            // throw.
            float[] values = new float[count];
            // special case for singular
            if (Singular)
            {
                // we can do this because totalLength == 0
                for (int i = 0; i < count; i++) values[i] = Min;
                return values;
            }

            // if modular then we don't want to count the end
            float smooth = Length / (modular ? count : Math.Max(count - 1, 1)), current = Min;
            // Each value is Min + step * i rather than a running sum, so rounding error does not
            // build up. For (0, 360) with count 4, modular gives step 90 and {0, 90, 180, 270},
            // while non-modular gives step 120 and {0, 120, 240, 360}. Max(count - 1, 1) keeps
            // count 1 from dividing by zero, giving {Min}.
            for (int i = 0; i < count; i++) values[i] = current + (smooth * i);
            return values;
        }
        /// <summary>
        /// Returns a float(s) that is the specified percent(amount) through the range. Can be more than the maximum or less than the minimum. 
        /// For example RangeFloat.ThreeSixty.Lerp(.5) returns 180, new RangeFloat(1, 2).Lerp(-1) returns 0.
        /// </summary>
        /// <param name="amount">An amount between 0 and 1.</param>
        public float Lerp(float amount)
        {
            // Not clamped. For (1, 2), Lerp(-1) is 1 * -1 + 1 = 0 and Lerp(2) is 3.
            return (Length * amount) + _min;
        }
        /// <summary>
        /// Moves both the minimum and the maximum of the range by the specified amount.
        /// For example new RangeFloat(0, 1).Shift(1) returns { 1, 2}.
        /// </summary>
        public RangeFloat Shift(float value)
        {
            // Built through the ordering constructor, so the shifted range keeps Min <= Max.
            return new RangeFloat(_min + value, _max + value);
        }
        #endregion
        #region Formatting
        public override string ToString()
        {
            // Writes "{min}" or "{min,max}" in invariant culture, the same shape _parse reads
            // back. A singular range writes one number.
            if (Singular) return string.Format(CultureInfo.InvariantCulture, "{{{0}}}", Min);
            return string.Format(CultureInfo.InvariantCulture, "{{{0},{1}}}", Min, Max);
        }
        private static bool _parse(string value, bool exception, out RangeFloat result)
        {
            result = default(RangeFloat);
            if (value == null)
            {
                if (exception) throw new ArgumentNullException("value");
                return false;
            }
            // All leading '{' and trailing '}' are stripped, so the braces are optional and "1,2"
            // parses the same as "{1,2}".
            value = value.TrimStart(new[] { '{' }).TrimEnd(new[] { '}' });
            string[] nums = value.Split(new[] { ',' });
            // More than two comma-separated parts is rejected.
            if (ExceptionHelper.ParseStringFormat(nums.Length < 1 || nums.Length > 2, exception)) return false;
            float[] set = new float[nums.Length];
            for (int i = 0; i < set.Length; i++)
            {
                float number;
                if (ExceptionHelper.ParseStringFormat(!float.TryParse(nums[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number), exception)) return false;
                set[i] = number;
            }
            // One number gives a singular range. Two go through the ordering constructor, so
            // "{5,2}" becomes Min 2, Max 5.
            if (set.Length == 1) result = new RangeFloat(set[0]);
            else result = new RangeFloat(set[0], set[1]);
            return true;
        }
        /// <summary>
        /// Converts the specified string representation to a <see cref="RangeFloat"/> equivalent.
        /// </summary>
        public static RangeFloat Parse(string s)
        {
            RangeFloat val;
            _parse(s, true, out val);
            return val;
        }
        /// <summary>
        /// Tries to convert the specified string representation to a <see cref="RangeFloat"/> equivalent. Returns a value indicating if the attempt succeeds.
        /// </summary>
        public static bool TryParse(string s, out RangeFloat result)
        {
            return _parse(s, false, out result);
        }
        #endregion
        #region Equality
        public bool Equals(RangeFloat other)
        {
            // Exact float comparison. A range containing NaN is never equal to itself.
            return _min == other._min && _max == other._max;
        }

        public override bool Equals(object obj)
        {
            if (obj is RangeFloat) return Equals((RangeFloat)obj);
            return false;
        }

        public override int GetHashCode()
        {
            // For a singular range min ^ max would be 0 for every value, so min alone is hashed to
            // keep those apart.
            if (Singular) return _min.GetHashCode();
            return _min.GetHashCode() ^ _max.GetHashCode();
        }

        public static bool operator ==(RangeFloat s1, RangeFloat s2)
        {
            return s1.Equals(s2);
        }

        public static bool operator !=(RangeFloat s1, RangeFloat s2)
        {
            return !(s1 == s2);
        }
        #endregion
        #region Operators
        /// <summary>
        /// An immutable version of a singular RangeFloat with only 0 value in it.
        /// </summary>
        public static readonly RangeFloat Zero = (RangeFloat)0;
        /// <summary>
        /// An immutable version of a RangeFloat instance that has a minimum of 0 and maximum of 1.
        /// </summary>
        public static readonly RangeFloat One = new RangeFloat(0, 1);
        /// <summary>
        /// An immutable version of a RangeFloat instance that has a minimum of 0 and maximum of 360.
        /// </summary>
        public static readonly RangeFloat ThreeSixty = new RangeFloat(0, 360);
        /// <summary>
        /// An immutable version of a RangeFloat instance that has a minimum of 0 and maximum of 2*<see cref="Math.PI"/>.
        /// </summary>
        public static readonly RangeFloat TwoPi = new RangeFloat(0, (float)Math.PI * 2);
        /// <summary>
        /// An immutable version of a RangeFloat instance that has a minimum of <see cref="float.MinValue"/> and maximum of <see cref="float.MaxValue"/>.
        /// </summary>
        public static readonly RangeFloat MinMaxValues = new RangeFloat(float.MinValue, float.MaxValue);
        /// <summary>
        /// Returns a singular instance with the specified value.
        /// </summary>
        public static implicit operator RangeFloat(float value)
        {
            return new RangeFloat(value);
        }

        /// <summary>
        /// The int is widened to float, which cannot hold every int exactly beyond 2^24.
        /// </summary>
        public static implicit operator RangeFloat(int value)
        {
            return new RangeFloat(value);
        }

        public static explicit operator RangeFloat(double value)
        {
            // Explicit because narrowing double to float loses precision and can overflow to
            // infinity.
            return new RangeFloat((float)value);
        }

        public static explicit operator RangeFloat(long value)
        {
            // Explicit because large long values lose precision as float.
            return new RangeFloat(value);
        }

        public static implicit operator RangeFloat(RangeInt val)
        {
            // Goes through the two-value constructor, so Min and Max are ordered again.
            return new RangeFloat(val.Min, val.Max);
        }
        #endregion
    }
}
