using System;
using System.ComponentModel;
using System.Globalization;

namespace UseFullness.Utils {

    /// <summary>
    /// A type converter to convert <see cref="Fraction"/> objects in and out of
    /// string representation such that they can be manipulated in a design environment.
    /// </summary>
    public class FractionConverter : TypeConverter {

        /// <remarks>
        /// This constructor is provided explicitly for the Visual Studio designer.
        /// </remarks>
        public FractionConverter() { }

        /// <summary>
        /// Whether this converter can convert an object of the given type to the type of
        /// the converter, using the specified context.
        /// </summary>
        /// <remarks>
        /// Before attempting conversion, also consider <see cref="TypeConverter.IsValid(ITypeDescriptorContext, object)"/>.
        /// </remarks>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            // Both string and double sources are accepted. Doubles go through
            // Fraction.ParseDouble.
            if (sourceType.Equals(typeof(String)) || sourceType.Equals(typeof(Double)))
                return true;
            else
                return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <remarks>
        /// Before attempting conversion, also consider <see cref="TypeConverter.IsValid(ITypeDescriptorContext, object)"/>.
        /// </remarks>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType.Equals(typeof(String)) || destinationType.Equals(typeof(Double)))
                return true;
            else
                return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the specified value object to a <see cref="Fraction"/> object.
        /// </summary>
        /// <remarks>
        /// This conversion will only operate upon string and Double types.
        /// Before attempting conversion, also consider <see cref="TypeConverter.IsValid(ITypeDescriptorContext, object)"/>.
        /// </remarks>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if (value is string) {
                try {
                    // Any parse failure, such as a bad format, an overflow or a zero denominator,
                    // is reported as NotSupportedException, the exception TypeConverter callers
                    // expect.
                    return Fraction.Parse((string)value);
                }
                catch {
                    throw new NotSupportedException("The conversion could not be performed.");
                }
            }
            else if (value is double) {
                try {
                    // A double that no step of ParseDouble can express comes back as 0/0 rather
                    // than failing here.
                    return Fraction.ParseDouble((double)value);
                }
                catch {
                    throw new NotSupportedException("The conversion could not be performed.");
                }
            }
            else
                return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// Converts the specified value object to the specified type.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="destinationType"/> is null.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// The conversion cannot be performed.
        /// </exception>
        /// <remarks>
        /// This conversion will only operate upon the conversion of a fraction to string or Double.
        /// Before attempting conversion, also consider <see cref="TypeConverter.IsValid(ITypeDescriptorContext, object)"/>.
        /// </remarks>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (value is Fraction) {
                if (destinationType.Equals(typeof(String))) {
                    // Fraction.ToString() gives the plain n/d form, which Fraction.Parse reads
                    // back.
                    return value.ToString();
                }
                else if (destinationType.Equals(typeof(Double))) {
                    return ((Fraction)value).Value;
                }
            }
            // Values that are not fractions, and other target types, go to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// Returns whether the given value object is valid for this type and for the specified context.
        /// </summary>
        public override bool IsValid(ITypeDescriptorContext context, object value) {
            if (value == null)
                return false;
            else {
                // Filled in as an out argument by the Try calls. Only their success result is
                // used.
                Fraction Noop; //Intentially not initialized
                if (value is string) {
                    return Fraction.TryParse((string)value, out Noop);
                }
                else if (value is double) {
                    return Fraction.TryParseDouble((double)value, out Noop);
                }
                else
                    return base.IsValid(context, value);
            }
        }
    }
}
