using UseFullness;
using System;
using System.ComponentModel;
using System.Globalization;

namespace UseFullness.Utils {

    /// <summary>
    /// A basic converter that allows conversions between <seealso cref="SimpleString"/> and <see cref="string"/> values.
    /// </summary>
    public class SimpleStringConverter : TypeConverter {

        /// <summary>
        /// This constructor is provided explicitly for the Visual Studio designer.
        /// </summary>
        public SimpleStringConverter() { }

        /// <summary>
        /// Whether this converter can convert an object of the given type to the type of
        /// the converter, using the specified context.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            // Only string sources are claimed here. Every other source type is left to the base
            // TypeConverter rule.
            if (sourceType.Equals(typeof(String)))
                return true;
            else
                return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value to the type of this converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {

            if (value is String) {
                // Any string, including an empty one, is wrapped as it is. Nothing is trimmed or
                // checked.
                return new SimpleString((string)value);
            }
            else
                return base.ConvertFrom(context, culture, value);
            
        }

        /// <summary>
        /// Whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType.Equals(typeof(String)))
                return true;
            else
                return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType.Equals(typeof(String)) && value is SimpleString) {
                // The text comes from SimpleString's own ToString. A null value or any other type
                // falls through to the base converter.
                return value.ToString();
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns whether the given value object is valid for this type and for the specified context.
        /// </summary>
        public override bool IsValid(ITypeDescriptorContext context, object value) {
            // Null is rejected first. After that, every string counts as valid, because
            // ConvertFrom accepts any string.
            if (value == null)
                return false;
            else if (value is String)
                return true;
            else
                return base.IsValid(context, value);
        }
    }
}
