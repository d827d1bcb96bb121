/*
 * Converts an AudioSection to and from its "{position,length}" text form so the TypeConverter
 * framework can read and write it, such as in property grids or serialized settings. Text goes in
 * through AudioSection.Parse, and any failure there comes out as a NotSupportedException. Text
 * comes out through the struct's ToString. IsValid checks the same rules through TryParse, so it
 * reports bad text without throwing. Any other source or target type falls back to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using DalmeDex.Audio;

namespace DalmeDex.Foundation {
    /// <summary>
    /// Converter framework for <see cref="AudioSection"/>.
    /// </summary>
    public class AudioSectionConverter : TypeConverter {
        public AudioSectionConverter() {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if(sourceType.Equals(typeof(string)))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if(value is string) {
                try {
                    // Parse trims whitespace and braces, then needs exactly two comma-separated
                    // non-negative integers with a nonzero length; for example "{10,20}" gives
                    // Position 10 and Length 20, while "{10,0}" fails.
                    return AudioSection.Parse((string)value);
                } catch(Exception) {
                    // Both ArgumentNullException and FormatException from Parse become this one
                    // exception type for callers.
                    throw new NotSupportedException("The conversion could not be performed.");
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if(destinationType.Equals(typeof(string)))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if(destinationType.Equals(typeof(string)) && value is AudioSection) {
                // The result uses the same "{position,length}" form that ConvertFrom reads back.
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value) {
            if(value == null)
                return false;
            else if(value is string) {
                AudioSection section;
                // Uses the same rules as ConvertFrom, but a bad string returns false instead of
                // throwing.
                return AudioSection.TryParse((string)value, out section);
            }
            return base.IsValid(context, value);
        }
    }
}
