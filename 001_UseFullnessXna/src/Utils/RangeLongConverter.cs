using System;
using System.ComponentModel;
using System.Globalization;
using UseFullness;

namespace UseFullness.Utils
{
	/// <summary>
	/// Converts RangeLong to and from strings in the '{min,max}' or '{value}' form used by
	/// RangeLong.ToString and Parse. A long becomes a singular range.
	/// </summary>
	public class RangeLongConverter:TypeConverter
	{
		public RangeLongConverter():base()
		{
		}
		/// <summary>
		/// Returns if the given type can be converted.
		/// </summary>
		/// <param name="context">The context to use.</param>
		/// <param name="sourceType">The type to convert.</param>
		/// <returns>True if the passed in Type is a string or a long, or if the base class agrees that it can be converted.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType)
		{
			// Only string and long are handled here. Other types, including int, fall back to the
			// base converter.
			if(sourceType.Equals(typeof(string))||sourceType.Equals(typeof(long)))
				return true;
			return base.CanConvertFrom(context,sourceType);
		}

		/// <summary>
		/// Returns if the given type can be converted to another type.
		/// </summary>
		/// <param name="context">The context to use.</param>
		/// <param name="destinationType">The type to convert this one to.</param>
		/// <returns>True if teh type can be converted.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context,Type destinationType)
		{
			if(destinationType.Equals(typeof(string)))
				return true;
			return base.CanConvertTo(context,destinationType);
		}

		/// <summary>
		/// Converts the given value to a RangeLong value.
		/// </summary>
		/// <param name="context">The context to use.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use.</param>
		/// <param name="value">The value to convert.</param>
		/// <returns>A RangeLong value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context,CultureInfo culture,object value)
		{
			if(value is string)
			{
				// Any failure from Parse, including a bad format, is reported as
				// NotSupportedException, the exception TypeConverter callers expect for a failed
				// conversion.
				try
				{
					return RangeLong.Parse((string)value);
				}
				catch
				{
					throw new NotSupportedException("The conversion could not be performed.");
				}
			}
			else if(value is long)
			{
				return new RangeLong((long)value);
			}
			return base.ConvertFrom(context,culture,value);
		}

		/// <summary>
		/// Converts the passed in RangeLong to another type.
		/// </summary>
		/// <param name="context">The context to use.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destinationType">The type to convert to.</param>
		/// <returns>An object representing the destination type.</returns>
		public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
		{
			if(value is RangeLong)
			{
				// Returns RangeLong.ToString, which Parse accepts, so string conversion
				// round-trips.
				if(destinationType.Equals(typeof(string)))
				{
					return value.ToString();
				}
			}
			return base.ConvertTo(context,culture,value,destinationType);
		}

		/// <summary>
		/// Returns if the given value can be converted.
		/// </summary>
		/// <param name="context">The context to use.</param>
		/// <param name="value">The value to test.</param>
		/// <returns>True if the passed in value is valid.</returns>
		public override bool IsValid(ITypeDescriptorContext context,object value)
		{
			// Mirrors ConvertFrom, but strings are checked with TryParse so validation never
			// throws for a bad string.
			if(value==null)
				return false;
			if(value is string)
			{
				RangeLong range;
				return RangeLong.TryParse((string)value,out range);
			}
			else if(value is long)
			{
				return true;
			}
			return base.IsValid(context,value);
		}
	}
}
