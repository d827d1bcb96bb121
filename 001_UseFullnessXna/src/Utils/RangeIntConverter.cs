/*
 * Lets the property grid and other TypeConverter users turn text or an int into a RangeInt, and
 * turn a RangeInt back into text. Strings go through RangeInt.Parse and TryParse, so the accepted
 * form matches what RangeInt.ToString writes, such as "{3}" or "{0,360}"; braces may be left off,
 * as in "3,7". Any other source or target type falls through to the base TypeConverter.
 */
namespace UseFullness.Utils
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Converts a <see cref="RangeInt"/> into a string 
    /// for the property grid.
    /// </summary>
    public class RangeIntConverter : TypeConverter
    {
        public RangeIntConverter()
        {
        }

        public override bool CanConvertFrom(
            ITypeDescriptorContext context,
            Type sourceType)
        {
            if (sourceType.Equals(typeof(string)) || sourceType.Equals(typeof(int)))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            if (destinationType.Equals(typeof(string)))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    return RangeInt.Parse((string)value);
                }
                catch
                {
                    // Whatever exception the parser throws is replaced by NotSupportedException,
                    // so callers see one failure type.
                    throw new NotSupportedException("The conversion " +
                        "could not be performed.");
                }
            }

            else if (value is int)
            {
                // An int n becomes the singular range {n}, with Min and Max both n.
                return new RangeInt((int)value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            if (value is RangeInt)
            {
                if (destinationType.Equals(typeof(string)))
                {
                    // Produces the brace form, such as "{5}" for a singular range or "{0,360}"
                    // otherwise, which ConvertFrom can read back.
                    return value.ToString();
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context,
                      object value)
        {
            if (value == null)
                return false;
            if (value is string)
            {
                RangeInt retVal;
                // Validates text without throwing; "{1,2,3}" fails because it splits into three
                // parts, and "{a}" fails because int.TryParse rejects it.
                return RangeInt.TryParse((string)value, out retVal);
            }
            else if (value is int)
            {
                return true;
            }

            return base.IsValid(context, value);
        }
    }
}
