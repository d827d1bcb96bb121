/*
 * Converts RangeFloat values to and from strings and floats for the TypeConverter system, which
 * RangeFloat names in its TypeConverter attribute. Strings are read with RangeFloat.Parse or
 * TryParse and written with RangeFloat.ToString, so both directions share one brace format in
 * invariant culture, whatever culture is passed.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace UseFullness.Utils
{
    public class RangeFloatConverter : TypeConverter
    {
        public RangeFloatConverter() { }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType.Equals(typeof(string)) || sourceType.Equals(typeof(float))) return true;
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType.Equals(typeof(string))) return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parse accepts "{1,3}" or a bare "5", and "{3,1}" still gives Min 1 and Max 3
                // because the constructor swaps them; any failure is rethrown as
                // NotSupportedException.
                try { return RangeFloat.Parse((string)value); }
                catch { throw new NotSupportedException("The conversion could not be performed."); }
            }
            // A float becomes a singular range, with Min equal to Max.
            if (value is float) { return new RangeFloat((float)value); }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is RangeFloat) { if (destinationType.Equals(typeof(string))) { return value.ToString(); } }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            if (value == null) return false;
            // The non-throwing parse accepts the same strings as ConvertFrom, so no exception has
            // to be caught here.
            if (value is string) { RangeFloat result; return RangeFloat.TryParse((string)value, out result); }
            if (value is float) { return true; }
            return base.IsValid(context, value);
        }
    }
}
