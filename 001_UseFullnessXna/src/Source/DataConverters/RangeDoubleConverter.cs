/*
 * Lets TypeDescriptor-based code convert RangeDouble values to and from strings, and build them
 * from a double, by delegating to RangeDouble.Parse, TryParse and ToString.
 */
using System;
using System.ComponentModel;
using UseFullness;

namespace UseFullness.Utils
{
  public class RangeDoubleConverter : TypeConverter
  {
    public RangeDoubleConverter()
    {
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType.Equals(typeof(string)) || sourceType.Equals(typeof(double))) return true;

      return base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType.Equals(typeof(string))) return true;

      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      if (value is string)
      {
        try
        {
          // Any parse failure, including a format error, is rethrown as NotSupportedException. The
          // culture argument is not consulted, since RangeDouble text always uses invariant
          // culture.
          return RangeDouble.Parse((string)value);
        }
        catch
        {
          throw new NotSupportedException("The conversion could not be performed.");
        }
      }
      else if (value is double)
      {
        // A plain double becomes the singular range {value}.
        return new RangeDouble((double)value);
      }

      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (value is RangeDouble)
      {
        if (destinationType.Equals(typeof(string)))
        {
          // Uses RangeDouble.ToString, so the string is in invariant {min,max} or {value} form.
          return value.ToString();
        }
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
      // Null is rejected up front, and strings are checked with TryParse, so bad text returns
      // false instead of throwing.
      if (value == null) return false;

      if (value is string)
      {
        RangeDouble r;
        return RangeDouble.TryParse((string)value, out r);
      }
      else if (value is double)
      {
        return true;
      }

      return base.IsValid(context, value);
    }
  }
}
