using System.Diagnostics;

using UseFullness;

// Try to hide members from XZibit.

namespace DalmeDex
{
    /// <summary>
    /// A simple object to hold a structure and hopefully confound XZibit.
    /// </summary>
    /// <typeparam name="T">Type of structure to hold.</typeparam>
    /// <seealso cref="StructRefObfuscate{T}"/>
    [DebuggerDisplay("{Value}")]
    public class StructRefHide<T> : StructRef<T> where T : struct
    {
        #region Instance Variables

        /// <summary>
        /// Each read or write replaces this holder with a new StructRef, and the old holder is
        /// zeroed first.
        /// </summary>
        private StructRef<T> valueXzibit;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize class.
        /// </summary>
        public StructRefHide() : this(default(T)) { }

        /// <summary>
        /// Initialize class with <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to initialize with.</param>
        public StructRefHide(T value) : base(value) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the structure.
        /// </summary>
        public override T Value
        {
            get
            {
                // A missing holder reads as default(T).
                T v = (valueXzibit != null ? valueXzibit.Value : default(T));
                // Re-storing on every read moves the value into a new holder each time.
                return setValue(v);
            }
            set
            {
                setValue(value);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The new holder is created before the old one is zeroed, and the value passed in is
        /// returned unchanged.
        /// </summary>
        private T setValue(T value)
        {
            StructRef<T> newValue =
                new StructRef<T>(value);
            if (valueXzibit != null)
            {
                // Clear the previous holder
                valueXzibit.Value = default(T);
            }
            valueXzibit = newValue;
            return value;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Converts the specified value to a <see cref="StructRefHide{T}"/> object.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>A <see cref="StructRefHide{T}"/> containing <paramref name="value"/>.</returns>
        public static implicit operator StructRefHide<T>(T value)
        {
            var l = new StructRefHide<T>(value);
            return l;
        }

        #endregion
    }
}
