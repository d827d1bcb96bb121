using System;
using System.Diagnostics;
using UseFullness;

namespace DalmeDex
{
	/// <summary>
	/// Contains the maximum and minimum boundries of a range.
	/// </summary>
	public struct RangeSize : IRange<Size>, IEquatable<RangeSize>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Size _max;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Size _min;

		/// <summary>
		/// The maximum allowed Size value for this Range.
		/// </summary>
		public Size Max
		{
			get { return _max; }
		}

		/// <summary>
		/// The minimum allowed Size value for this Range.
		/// </summary>
		public Size Min
		{
			get { return _min; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new range from the given Size objects.
		/// </summary>
		/// <param name="value1">First Size.</param>
		/// <param name="value2">Second Size.</param>
		public RangeSize(Size value1, Size value2)
		{
			// Argument order does not matter. The smaller of the two goes to Min.
			_min = Size.Min(value1, value2);
			_max = Size.Max(value1, value2);
		}

		/// <summary>
		/// Constructs a singular range from the given Size, setting both the
		/// Min and Max to the given value.
		/// </summary>
		public RangeSize(Size size)
		{
			_min = _max = size;
		}

		#endregion

		#region Grunt methods

		/// <summary>
		/// Returns true if Min == Max.
		/// </summary>
		public bool Singular
		{
			get { return _min == _max; }
		}

		/// <summary>
		/// Gets the average Size.
		/// </summary>
		public Size Average
		{
			// Amount 0.5 is the midpoint. For example, widths 10 and 20 give 15.
			get { return Lerp(0.5f); }
		}

		public Size Length
		{
			get { return _max - _min; }
		}

		/// <summary>
		/// Checks if the given Size balue falls between Min and Max.
		/// </summary>
		public bool IsInRange(Size value)
		{
			// Width and Height are tested independently, and both must fall within their bounds.
			return MathFuncs.IsBetween(Min.Width, Max.Width, value.Width) && MathFuncs.IsBetween(Min.Height, Max.Height, value.Height);
		}

		/// <summary>
		/// Returns a Size value between Min and Max linearly dependent on the given amount.
		/// </summary>
		public Size Lerp(float amount)
		{
			return new Size(
				MathFuncs.Lerp(_min.Width, _max.Width, amount),
				MathFuncs.Lerp(_min.Height, _max.Height, amount)
				);
		}

		#endregion

		#region Equals, GetHashCode, operator overloads

		public bool Equals(RangeSize other)
		{
			return Min == other.Min && Max == other.Max;
		}

		public override bool Equals(object obj)
		{
			if (obj is RangeSize)
				return Equals((RangeSize) obj);
			return false;
		}

		public override int GetHashCode()
		{
			// For a singular range Min equals Max, and Min ^ Max would be 0. That would make every
			// singular range hash the same.
			if (Singular)
				return Min.GetHashCode();
			return Min.GetHashCode() ^ Max.GetHashCode();
		}

		public static bool operator ==(RangeSize s1, RangeSize s2)
		{
			return s1.Equals(s2);
		}

		public static bool operator !=(RangeSize s1, RangeSize s2)
		{
			return !s1.Equals(s2);
		}

		#endregion

		#region Implicit/Explicit casting operators

		public static implicit operator RangeSize(Size value)
		{
			// A lone Size becomes a singular range with Min == Max.
			return new RangeSize(value);
		}

		public static implicit operator RangeSize(System.Drawing.Size value)
		{
			return new RangeSize((Size) value);
		}

		#endregion
	}
}
