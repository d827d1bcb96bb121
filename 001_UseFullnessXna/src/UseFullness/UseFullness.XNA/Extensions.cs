using System;
using System.Reflection;
using UseFullness;

namespace UseFullness.Linq {
    /// <summary>
    /// The class containing all extension methods for UseFullness types and for existing types, namely <see cref="Enum"/>.
    /// </summary>
    public static class EnumExtensions {

        /// <summary>
        /// Gets the custom string value of an enum value.
        /// </summary>
        /// <param name="value">An enum value.</param>
        /// <returns>
        /// The string equivalent of <paramref name="value"/>.
        /// </returns>
        public static string GetStringValue(this Enum value) {
            // Flag combinations and values with no named member have no field of this name.
            // GetField then returns null and the plain ToString text is used.
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return value.ToString();
            // Inherited attributes are ignored, and if several are present only the first is used.
            StringEnumAttribute[] attribs = (StringEnumAttribute[])field.GetCustomAttributes(typeof(StringEnumAttribute), false);
            if (attribs.Length == 0)
                return value.ToString();
            else
                return attribs[0].Description;
        }
    }
}
