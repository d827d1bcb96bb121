using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.ComponentModel;
using UseFullness.Utils;

namespace UseFullness
{
    /// <summary>
    /// A long-type range struct with Min and Max properties. Useful for generating ranges of random numbers.
    /// </summary>
    [TypeConverter(typeof(RangeLongConverter))]
    [Serializable()]
    public struct RangeLong : IRange<long>,IEquatable<RangeLong>
    {
        /// <summary>
        /// A RangeLong with a Min of 0 and a Max of 0.
        /// </summary>
        public static readonly RangeLong Zero=(RangeLong)0;
        /// <summary>
        /// A RangeLong with a Min of 0 and a Max of 1.
        /// </summary>
        public static readonly RangeLong One=new RangeLong(0,1);
        /// <summary>
        /// A RangeLong with a Min of 0 and a Max of 360.
        /// </summary>
        public static readonly RangeLong ThreeSixty=new RangeLong(0,360);
        public static readonly RangeLong MinMaxValues=new RangeLong(long.MinValue,long.MaxValue);
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private long _min;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private long _max;

        /// <summary>
        /// Gets the minimum value in the range.
        /// </summary>
        public long Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Gets the maximum value in the range.
        /// </summary>
        public long Max
        {
            get { return _max; }
        }

        /// <summary>
        /// Gets whether <see cref="Min"/> and <see cref="Max"/> are the same value.
        /// </summary>
        public bool Singular
        {
            get { return _min==_max; }
        }
        /// <summary>
        /// Gets the average value between <see cref="Min"/> and <see cref="Max"/>.
        /// </summary>
        /// <remarks>
        /// If both Min and Max are the same value, that value is returned.
        /// </remarks>
        public long Average
        {
            // Integer division truncates toward zero: {1,4} gives 2 and {-4,-1} gives -2.
            get { return Singular?_min:((_min+_max)/2); }
        }

        /// <summary>
        /// The length between the <see cref="Min"/> and <see cref="Max"/> of the range.
        /// </summary>
        public long Length
        {
            get { return _max-_min; }
        }
        
        /// <summary>
        /// Creates a new <see cref="RangeLong"/> with the given parameters.
        /// </summary>
        /// <param name="num1">The first value to use in the range. This value will be used as <see cref="Min"/> if it is smaller than <paramref name="num2"/>.</param>
        /// <param name="num2">The second value to use in the range. This value will be used as <see cref="Min"/> if it is smaller than <paramref name="num1"/>.</param>
        public RangeLong(long num1,long num2)
        {
			// Arguments may come in either order, and Min always gets the smaller one. Example:
			// (5, 2) gives {2,5}.
			if(num1>num2)
			{
				_min=num2;
				_max=num1;
			}
			else
			{
				_min=num1;
				_max=num2;
			}
        }
        /// <summary>
        /// Creates a new <see cref="RangeLong"/> with the given parameter.
        /// </summary>
        /// <param name="number">The value for both the <see cref="Min"/> and <see cref="Max"/> of the new range.</param>
        public RangeLong(long number)
        {
            _min=_max=number;
        }

        /// <summary>
        /// Checks if a given value is within the range.
        /// </summary>
        /// <param name="value">The value to test. Inclusive of Min, exclusive of Max.</param>
        /// <returns>True if <paramref name="value"/> is greater than or equal to <see cref="Min"/> and less than <see cref="Max"/>, otherwise false.</returns>
        public bool IsInRange(long value)
        {
            // Max is excluded, so a singular range contains no value: {3} returns false for 3.
            return value>=Min&&value<Max;
        }

        /// <summary>
        /// Adds value to both ends. Example: {1,4} shifted by 3 is {4,7}.
        /// </summary>
        public RangeLong Shift(long value)
        {
            return new RangeLong(_min+value,_max+value);
        }
        
        /// <summary>
        /// Returns a string representation of this <see cref="RangeLong"/> instance. Such as '{0,1}' for (0 to 1) or '{1}' for (1 to 1).
        /// </summary>
        /// <returns>A string representation of this <see cref="RangeLong"/> instance.</returns>
        public override string ToString()
        {
            // The output has the form Parse accepts, so ToString and Parse round-trip.
            return Singular?String.Format("{{{0}}}",Min):String.Format("{{{0},{1}}}",Min,Max);
        }

        /// <summary>
        /// Tries to parse a string and returns a <see cref="RangeLong"/> instance.
        /// </summary>
        /// <param name="value">A value to parse. Such as '{0}' or '{0,1}' or '0' or '0,1'.</param>
        /// <param name="exception">if true an exception is thrown if the parameter value equals null or parsing fails.</param>
        /// <param name="result">An out parameter for a valid <see cref="RangeLong"/> instance value.</param>
        /// <returns>True if parameter <paramref name="value"/> was parsed successfull, otherwise false.</returns>
        private static bool _parse(string value,bool exception,out RangeLong result)
        {
            result=new RangeLong();
			if(value==null)
			{
				if(exception)
					throw new ArgumentNullException("value");
				else
					return false;
			}
			// Removes every leading '{' and every trailing '}', so braces are optional. The comma
			// split allows at most two parts, so '1,2,3' fails.
			value=value.TrimStart('{').TrimEnd('}');
			string[] split=value.Split(',');
			if(ExceptionHelper.ParseStringFormat((split.Length<1||split.Length>2),exception))
				return false;
			long[] numbers=new long[split.Length];
			for(int i=0;i<numbers.Length;i++)
			{
				long num;
				// long.TryParse accepts surrounding whitespace, so '{0, 1}' parses. An empty part,
				// as in '1,', fails.
				if(ExceptionHelper.ParseStringFormat(!long.TryParse(split[i],out num),exception))
					return false;
				numbers[i]=num;
			}
			
			// Two numbers go through the reordering constructor, so '5,2' parses as {2,5}.
			if(numbers.Length==1)
				result=new RangeLong(numbers[0]);
			else
				result=new RangeLong(numbers[0],numbers[1]);
            return true;
        }
        /// <summary>
        /// Converts a string representation of a number such as '0,1' or '0' to it's <see cref="RangeLong"/> equivalent.
        /// </summary>
        /// <param name="s">A string containing a <see cref="RangeLong"/> value to convert.</param>
        /// <returns>A new <see cref="RangeLong"/> instance equivalent to the value of <paramref name="s"/>.</returns>
        public static RangeLong Parse(string s)
        {
            // Errors throw here instead of returning false, so result is only returned after a
            // successful parse.
            RangeLong result;
            _parse(s,true,out result);
            return result;
        }
        /// <summary>
        /// Tries to convert a string representation of a number such as '0,1' or '0' to it's <see cref="RangeLong"/> equivalent.
        /// </summary>
        /// <param name="s">A string containing a <see cref="RangeLong"/> value to convert.</param>
        /// <param name="result">An out parameter that will contain an equivalent <see cref="RangeLong"/> object upon a successful attempt.</param>
        /// <returns>True if the paremeter <paramref name="s"/> was converted successfull, otherwise false.</returns>
        public static bool TryParse(string s,out RangeLong result)
        {
            return _parse(s,false,out result);
        }



        /// <summary>
        /// Equal means the same Min and Max. Because the constructor orders its arguments, (2,5)
        /// equals (5,2).
        /// </summary>
        public bool Equals(RangeLong other)
        {
            return _min==other._min&&_max==other._max;
        }

        public override bool Equals(object obj)
        {
            return obj is RangeLong ? Equals((RangeLong)obj) : false;
        }
        public override int GetHashCode()
        {
            // Singular ranges hash by their single value, because Min ^ Max would be 0 for every
            // one of them.
            return Singular?_min.GetHashCode():(_min.GetHashCode()^_max.GetHashCode());
        }

        public static bool operator ==(RangeLong s1, RangeLong s2)
        {
            if(s1==null&&s2==null)
                return true;
			if((s1==null)^(s2==null))
				return false;
            return s1.Equals(s2);
        }

        public static bool operator !=(RangeLong s1, RangeLong s2)
        {
            return !(s1 == s2);
        }

        public static implicit operator RangeLong(int value)
        {
            return new RangeLong(value);
        }
        public static implicit operator RangeLong(long value)
        {
            return new RangeLong(value);
        }
        /// <summary>
        /// The cast truncates toward zero: 2.9 gives {2} and -2.9 gives {-2}.
        /// </summary>
        public static explicit operator RangeLong(float value)
        {
            return new RangeLong((long)value);
        }
        public static explicit operator RangeLong(double value)
        {
            return new RangeLong((long)value);
        }

        public static explicit operator RangeFloat(RangeLong val)
        {
            return new RangeFloat(val.Min,val.Max);
        }
        /// <summary>
        /// Each end is truncated toward zero before the constructor orders them. Example: {1.5,3.9}
        /// gives {1,3}.
        /// </summary>
        public static explicit operator RangeLong(RangeFloat val)
        {
            return new RangeLong((long)val.Min,(long)val.Max);
        }
        public static implicit operator RangeDouble(RangeLong val)
        {
            return new RangeDouble(val.Min,val.Max);
        }
        public static explicit operator RangeLong(RangeDouble val)
        {
            return new RangeLong((long)val.Min,(long)val.Max);
        }

        /// <summary>
        /// Every int fits in a long, so the range is unchanged.
        /// </summary>
        public static implicit operator RangeLong(RangeInt value)
        {
            return new RangeLong(value.Min,value.Max);
        }
        public static explicit operator RangeInt(RangeLong value)
        {
            return new RangeInt((int)value.Min,(int)value.Max);
        }



        
    }
}
