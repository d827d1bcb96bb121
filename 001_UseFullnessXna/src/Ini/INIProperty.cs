using System;
using System.Diagnostics;

namespace UseFullness.Ini
{
	/// <summary>
	/// A property-like structure contained within an INI section
	/// </summary>
	[Serializable]
	public struct INIProperty : IEquatable<INIProperty>
	{
		/// <summary>
		/// Default value
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string _default;

		/// <summary>
		/// Value, may be null
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _value;

		/// <summary>
		/// True, if the property is not to be saved next save
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool _noSave;

		/// <summary>
		/// Gets the default property value
		/// </summary>
		public string Default
		{
			get
			{
				// A default-constructed struct skips the constructor, so _default can be null
				// here; it then reads as an empty string.
				return _default == null ? "" : _default;
			}
		}

		/// <summary>
		/// Gets or sets the property's value
		/// </summary>
		/// <exception cref="NotSupportedException">The property does not allow its value to be modified</exception>
		public string Value
		{
			get
			{
				// An unset value reads through to Default, so this getter never returns null.
				return _value == null ? Default : _value;
			}
			set
			{
				// This check comes first, so even clearing the value to null throws on a no-save
				// property.
				if (_noSave)
				{
					throw new NotSupportedException("The value of the property is not modifiable.");
				}
				if (value == null)
				{
					_value = null;
					return;
				}
				var trimmed = value.Trim();
				// A value that matches the default after trimming is stored as null so IsDefault
				// stays true. For example, with Default "10", setting " 10 " leaves _value null.
				if (trimmed.Equals(Default, StringComparison.InvariantCulture))
					_value = null;
				else
					_value = trimmed;
			}
		}

		/// <summary>
		/// Gets whether or not the property should be inexplicitly saved during the next save
		/// </summary>
		public bool NoSaving
		{
			get
			{
				return _noSave;
			}
		}

		/// <summary>
		/// Gets whether or not the property is the default or not
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return _value == null;
			}
		}

		/// <summary>
		/// Initializes a new instance of the INIProperty structure.
		/// </summary>
		/// <param name="defaultValue">Value to use when value has not been set</param>
		/// <param name="noSaving">True, if the property does not need to be explicitly saved when written.</param>
		public INIProperty(string defaultValue, bool noSaving)
		{
			_value = null;
			// Null or whitespace-only defaults become "", so a constructed property never holds a
			// null default.
			if (string.IsNullOrWhiteSpace(defaultValue))
				_default = "";
			else
				_default = defaultValue.Trim();
			_noSave = noSaving;
		}

		/// <summary>
		/// Checks to see if the other property is equal to this one or not
		/// </summary>
		/// <remarks>Two properties are equal in Value and in Default value</remarks>
		public bool Equals(INIProperty other)
		{
			return (Value.Trim().Equals(other.Value.Trim(), StringComparison.InvariantCulture)
				&& Default.Trim().Equals(other.Default.Trim(), StringComparison.InvariantCulture));
		}

		/// <summary>
		/// Checks to see if the other object is equal to this one or not
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is INIProperty)
				return Equals((INIProperty)obj);
			else
				return base.Equals(obj);
		}

		/// <summary>
		/// Gets the hash code for this property
		/// </summary>
		public override int GetHashCode()
		{
			int accum = Default.GetHashCode();
			// A null _value adds nothing, so a property left at its default hashes the same as its
			// Default string.
			if (_value != null)
				accum ^= _value.GetHashCode();
			return accum;
		}
		/// <summary>
		/// Checks to see if two INIProperties are equal
		/// </summary>
		public static bool operator ==(INIProperty p1, INIProperty p2)
		{
			return p1.Equals(p2);
		}

		/// <summary>
		/// Checks to see if two INIProperties are not equal
		/// </summary>
		public static bool operator !=(INIProperty p1, INIProperty p2)
		{
			return !(p1 == p2);
		}

		/// <summary>
		/// Provides a string containing the string value and the default value of the property
		/// </summary>
		public override string ToString()
		{
			return "{Value: {" + Value + "}, Default: {" + Default + "}}";
		}
	}
}
