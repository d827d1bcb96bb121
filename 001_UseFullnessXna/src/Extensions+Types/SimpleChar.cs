using System;
using System.Collections.Generic;

namespace UseFullness
{
	/// <summary>
	/// A single character limited to the values of <see cref="UseFullness.SimpleCharEnum"/>.
	/// </summary>
	[Serializable]
	public struct SimpleChar : IEquatable<SimpleChar>
	{
		/// <summary>
		/// Every character a UseFullness.SimpleChar may hold.
		/// </summary>
		public static readonly ReadOnlySet<SimpleCharEnum> ValidValues =
			new ReadOnlySet<SimpleCharEnum>(new HashSet<SimpleCharEnum>((SimpleCharEnum[])Enum.GetValues(typeof(SimpleCharEnum))));

		/// <summary>
		/// The smallest valid UseFullness.SimpleChar.
		/// </summary>
		public static readonly SimpleChar MinValue = new SimpleChar('\0');

		/// <summary>
		/// The largest valid UseFullness.SimpleChar.
		/// </summary>
		public static readonly SimpleChar MaxValue = new SimpleChar('~');

		private readonly char _value;

		private SimpleChar(char value)
		{
			_value = value;
		}

		/// <summary>
		/// Returns this character converted to uppercase.
		/// </summary>
		public SimpleChar ToUpper()
		{
			return new SimpleChar(char.ToUpperInvariant(_value));
		}

		public bool Equals(SimpleChar other)
		{
			return _value == other._value;
		}

		public override bool Equals(object obj)
		{
			return obj is SimpleChar && Equals((SimpleChar)obj);
		}

		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			return _value.ToString();
		}

		/// <summary>
		/// Implicitly convert a UseFullness.SimpleChar to a System.Char.
		/// </summary>
		public static implicit operator char(SimpleChar value)
		{
			return value._value;
		}

		/// <summary>
		/// Explicitly convert a System.Char to a UseFullness.SimpleChar.
		/// </summary>
		/// <exception cref="System.InvalidCastException">The character is not a valid UseFullness.SimpleChar.</exception>
		public static explicit operator SimpleChar(char value)
		{
			if (!SimpleString.IsValidChar(value))
				throw new InvalidCastException("The character is not a valid UseFullness.SimpleChar.");
			return new SimpleChar(value);
		}

		/// <summary>
		/// Explicitly convert a UseFullness.SimpleChar to a UseFullness.SimpleCharEnum.
		/// </summary>
		public static explicit operator SimpleCharEnum(SimpleChar value)
		{
			return (SimpleCharEnum)value._value;
		}
	}
}
