/*
 * Represents a closed interval of doubles. The constructors order the bounds so that Min is not
 * greater than Max. Ranges come from the two constructors or the implicit numeric conversions.
 * They are queried through Length, Average and Singular, sampled with Even and Lerp, and turned to
 * and from text with ToString and Parse/TryParse, which share one brace-and-comma format. Equality
 * and hashing compare both bounds exactly.
 */
using System;
using System.ComponentModel;
using UseFullness.Utils;
using System.Diagnostics;
using System.Globalization;

namespace UseFullness
{
  /// <summary>
  /// The TypeConverter attribute routes TypeDescriptor-based string and double conversions through
  /// RangeDoubleConverter.
  /// </summary>
  [Serializable, TypeConverter(typeof(RangeDoubleConverter))]
  public struct RangeDouble : IRange<double>, IEquatable<RangeDouble>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _min, _max;
    #region Members

    /// <summary>
    /// Built through the implicit int conversion, so it is the singular range {0}.
    /// </summary>
    public static readonly RangeDouble Zero = (RangeDouble)0;
    public static readonly RangeDouble One = new RangeDouble(0, 1);
    public static readonly RangeDouble ThreeSixty = new RangeDouble(0, 360);
    public static readonly RangeDouble TwoPi = new RangeDouble(0, Math.PI * 2);
    public static readonly RangeDouble MinMaxValues = new RangeDouble(double.MinValue, double.MaxValue);

    public double Min { get { return _min; } }
    public double Max { get { return _max; } }

    public bool Singular { get { return _min == _max; } }
    /// <summary>
    /// A singular range returns Min directly instead of averaging it with itself, which also keeps
    /// a bound near double.MaxValue from summing to infinity.
    /// </summary>
    public double Average { get { if (Singular) return _min; else return (_min + _max) * 0.5; } }
    public double Length { get { return _max - _min; } }
    #endregion

    #region Construction
    /// <summary>
    /// Accepts the bounds in either order and swaps them if needed, so new RangeDouble(5, 2) yields
    /// Min 2 and Max 5.
    /// </summary>
    public RangeDouble(double num1, double num2)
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

    public RangeDouble(double number)
    {
      _min = _max = number;
    }
    #endregion

    #region Even
    public bool IsInRange(double value)
    {
      return value >= this.Min && value <= this.Max;
    }

    public Double[] Even(int Count)
    {
      return Even(Count, false);
    }

    /// <summary>
    /// Returns count evenly spaced values starting at Min. Without modular the last value lands on
    /// Max. With modular the step is Length / count, so Max itself is left out, which suits
    /// wrapping ranges such as ThreeSixty. A singular range fills every slot with Min, and a count
    /// of 0 gives an empty array.
    /// </summary>
    public Double[] Even(int count, bool modular)
    {
      Double[] array = new Double[count];

      if (this.Singular)
      {
        for (int i = 0; i < count; i++)
        {
          array[i] = this.Min;
        }
        return array;
      }
      else
      {
        // For {0,10} and count 3, non-modular gives step 10/2 = 5 and values 0, 5, 10, while
        // modular gives step 10/3 and values 0, 3.33, 6.67. Math.Max keeps a count of 1 from
        // dividing by zero and returns just Min.
        Double between = this.Length / (modular ? count : Math.Max(count - 1, 1));
        Double min = this.Min;

        for (int i = 0; i < count; i++)
        {
          array[i] = min + between * i;
        }
        return array;
      }
    }

    /// <summary>
    /// Maps amount linearly onto the range without clamping: on {2,6}, 0.5 gives 4*0.5 + 2 = 4, and
    /// 1.5 gives 8, past Max.
    /// </summary>
    public double Lerp(double amount)
    {
      return Length * amount + _min;
    }

    public RangeDouble Shift(double value)
    {
      return new RangeDouble(_min + value, _max + value);
    }
    #endregion

    #region Strings

    /// <summary>
    /// Writes {min} for singular ranges and {min,max} otherwise, in invariant culture, which is the
    /// same form _parse reads back.
    /// </summary>
    public override string ToString()
    {
      if (Singular) return String.Format(CultureInfo.InvariantCulture, "{{{0}}}", Min);
      else return String.Format(CultureInfo.InvariantCulture, "{{{0},{1}}}", Min, Max);
    }

    /// <summary>
    /// Shared by Parse and TryParse. The exception flag decides whether bad input throws
    /// (ArgumentNullException, or FormatException through ExceptionHelper.ParseStringFormat) or
    /// just returns false. On failure, result stays the default {0} range.
    /// </summary>
    private static bool _parse(string value, bool exception, out RangeDouble result)
    {
      result = new RangeDouble();

      if (value == null)
      {
        if (exception) throw new ArgumentNullException("value");
        return false;
      }

      // Removes all leading and trailing braces, so "{1,2}", "1,2" and "{{1,2}}" all reach the
      // split as "1,2".
      value = value.TrimStart('{').TrimEnd('}');

      string[] strArr = value.Split(',');

      // More than two comma-separated parts is a format error.
      if (ExceptionHelper.ParseStringFormat(strArr.Length < 1 || strArr.Length > 2, exception)) return false;

      double[] dArr = new double[strArr.Length];

      for (int i = 0; i < dArr.Length; i++)
      {
        double d;
        // Each part must be a complete invariant-culture number, so an empty part, as produced by
        // "" or "{1,}", fails here.
        if (ExceptionHelper.ParseStringFormat(!double.TryParse(strArr[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d), exception)) return false;

        dArr[i] = d;
      }

      // One number gives a singular range. Two go through the constructor, so "{5,2}" is reordered
      // to {2,5}.
      if (dArr.Length == 1) result = new RangeDouble(dArr[0], dArr[0]);
      else result = new RangeDouble(dArr[0], dArr[1]);

      return true;
    }

    /// <summary>
    /// Parses a string into a RangeDouble value type. The returning
    /// structure will always be in the form {min,max} or {number}.
    /// </summary>
    /// <param name="s">The string to parse.</param>
    public static RangeDouble Parse(string s)
    {
      RangeDouble r;
      _parse(s, true, out r);
      return r;
    }

    /// <summary>
    /// Tries to convert a strong into a RangeDouble value type.
    /// If the operation is successful, it returns true, otherwise false.
    /// </summary>
    /// <param name="s">The string to parse.</param>
    /// <param name="result">When this method returns, the structure, if successful, that is equivalent to the parsed string. If the
    /// parsing failed, this parameter's returning value will be a default constructed RangeDouble. </param>
    /// <returns>True on success, false on failure.</returns>
    public static bool TryParse(string s, out RangeDouble result)
    {
      return _parse(s, false, out result);
    }

    #endregion

    #region Equality

    public bool Equals(RangeDouble other)
    {
      return _min == other._min && _max == other._max;
    }

    public override bool Equals(object obj)
    {
      if (obj is RangeDouble) return Equals((RangeDouble)obj);
      else return false;
    }

    /// <summary>
    /// A singular range hashes its single bound, since XOR of a value with itself would give 0 for
    /// every singular range.
    /// </summary>
    public override int GetHashCode()
    {
      if (Singular) return _min.GetHashCode();
      else return _min.GetHashCode() ^ _max.GetHashCode();
    }

    #endregion

    #region Operators
    public static bool operator ==(RangeDouble s1, RangeDouble s2)
    {
      return s1.Equals(s2);
    }

    public static bool operator !=(RangeDouble s1, RangeDouble s2)
    {
      return !(s1 == s2);
    }

    public static implicit operator RangeDouble(double value)
    {
      return new RangeDouble(value);
    }

    public static implicit operator RangeDouble(int value)
    {
      return new RangeDouble(value);
    }

    public static implicit operator RangeDouble(float value)
    {
      return new RangeDouble(value);
    }

    public static implicit operator RangeDouble(long value)
    {
      return new RangeDouble(value);
    }

    /// <summary>
    /// Widening from RangeFloat; every float bound is exactly representable as a double.
    /// </summary>
    public static implicit operator RangeDouble(RangeFloat val)
    {
      return new RangeDouble(val.Min, val.Max);
    }

    /// <summary>
    /// Narrowing: each bound is cast to float and may lose precision or become infinity.
    /// </summary>
    public static explicit operator RangeFloat(RangeDouble val)
    {
      return new RangeFloat((Single)val.Min, (Single)val.Max);
    }

    public static implicit operator RangeDouble(RangeInt val)
    {
      return new RangeDouble(val.Min, val.Max);
    }

    /// <summary>
    /// Narrowing: the (int) casts truncate each bound toward zero, so {-1.5,2.9} becomes -1 and 2.
    /// </summary>
    public static explicit operator RangeInt(RangeDouble val)
    {
      return new RangeInt((int)val.Min, (int)val.Max);
    }
    #endregion
  }
}
