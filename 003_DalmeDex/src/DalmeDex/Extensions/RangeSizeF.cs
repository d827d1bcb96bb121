using System;
using System.Diagnostics;
using UseFullness;

namespace DalmeDex
{
	/// <summary>
	/// Contains the maximum and minimum boundries of a range.
	/// </summary>
	public struct RangeSizeF : IRange<SizeF>, IEquatable<RangeSizeF>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SizeF _max;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SizeF _min;

		/// <summary>
		/// The maximum allowed SizeF value for this Range.
		/// </summary>
		public SizeF Max
		{
			get { return _max; }
		}

		/// <summary>
		/// The minimum allowed SizeF value for this Range.
		/// </summary>
		public SizeF Min
		{
			get { return _min; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new range from the given SizeF objects.
		/// </summary>
		/// <param name="value1">First SizeF.</param>
		/// <param name="value2">Second SizeF.</param>
		public RangeSizeF(SizeF value1, SizeF value2)
		{
			// Argument order does not matter. The smaller of the two goes to Min.
			_min = SizeF.Min(value1, value2);
			_max = SizeF.Max(value1, value2);
		}

		/// <summary>
		/// Constructs a singular range from the given SizeF, setting both the
		/// Min and Max to the given value.
		/// </summary>
		public RangeSizeF(SizeF size)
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
		/// Gets the average SizeF.
		/// </summary>
		public SizeF Average
		{
			// Amount 0.5 is the midpoint. For example, widths 1.5 and 2.5 give 2.
			get { return Lerp(0.5f); }
		}

		public SizeF Length
		{
			get { return _max - _min; }
		}

		/// <summary>
		/// Checks if the given SizeF balue falls between Min and Max.
		/// </summary>
		public bool IsInRange(SizeF value)
		{
			// Width and Height are tested independently, and both must fall within their bounds.
			return MathFuncs.IsBetween(Min.Width, Max.Width, value.Width) && MathFuncs.IsBetween(Min.Height, Max.Height, value.Height);
		}

		/// <summary>
		/// Returns a SizeF value between Min and Max linearly dependent on the given amount.
		/// </summary>
		public SizeF Lerp(float amount)
		{
			return new SizeF(
				MathFuncs.Lerp(_min.Width, _max.Width, amount),
				MathFuncs.Lerp(_min.Height, _max.Height, amount)
				);
		}

		#endregion

		#region Equals, GetHashCode, operator overloads

		public bool Equals(RangeSizeF other)
		{
			return Min == other.Min && Max == other.Max;
		}

		public override bool Equals(object obj)
		{
			if (obj is RangeSizeF)
				return Equals((RangeSizeF) obj);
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

		public static bool operator ==(RangeSizeF s1, RangeSizeF s2)
		{
			return s1.Equals(s2);
		}

		public static bool operator !=(RangeSizeF s1, RangeSizeF s2)
		{
			return !s1.Equals(s2);
		}

		#endregion

		#region Implicit/Explicit casting operators

		public static implicit operator RangeSizeF(SizeF value)
		{
			return new RangeSizeF(value);
		}

		public static implicit operator RangeSizeF(Size value)
		{
			return new RangeSizeF((SizeF) value);
		}

		/// <summary>
		/// Each bound is converted separately, so the integer range keeps its Min and Max order.
		/// </summary>
		public static implicit operator RangeSizeF(RangeSize value)
		{
			return new RangeSizeF((SizeF) value.Min, (SizeF) value.Max);
		}

		/// <summary>
		/// This is explicit because each bound goes through the (Size) cast from SizeF, which is
		/// not guaranteed to keep the fractional part.
		/// </summary>
		public static explicit operator RangeSize(RangeSizeF range)
		{
			return new RangeSize((Size) range.Min, (Size) range.Max);
		}

		public static implicit operator RangeSizeF(System.Drawing.SizeF value)
		{
			return new RangeSizeF((SizeF) value);
		}

		public static implicit operator RangeSizeF(System.Drawing.Size value)
		{
			return new RangeSizeF((SizeF) value);
		}

		#endregion
	}
}
