using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UseFullness
{
	public partial class SimpleString : ICloneable<SimpleString>, ICloneable, IConvertible, IEquatable<string>, ISerializable
	{
		/// <summary>
		/// A string of all the UseFullness.SimpleChars available for use within any
		/// UseFullness.SimpleString.
		/// </summary>
		public static readonly SimpleString ValidChars = new SimpleString((IEnumerable<SimpleCharEnum>)SimpleChar.ValidValues);

		/// <summary>
		/// Clones a simple string; does not create a new string.
		/// </summary>
		/// <returns>A clone of this SimpleString.</returns>
		public SimpleString Clone()
		{
			// Returns a different SimpleString object that shares the same interned text, so the
			// clone is == to the original but is not the same reference.
			return newString( _chars );
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Retrieve the TypeCode associated with this UseFullness.SimpleString.
		/// </summary>
		/// <returns>The TypeCode associated with this UseFullness.SimpleString.</returns>
		public TypeCode GetTypeCode()
		{
			// Reporting TypeCode.String makes the Convert methods treat this value as a string.
			return TypeCode.String;
		}

		private IConvertible iconv()
		{
			// Every IConvertible member except ToString forwards to the stored string, so
			// conversions parse the text. For example, "42" through ToInt32 gives 42, and
			// unparsable text raises the FormatException that String raises.
			return _chars;
		}
		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			return iconv().ToBoolean(provider);
		}
		byte IConvertible.ToByte(IFormatProvider provider)
		{
			return iconv().ToByte(provider);
		}
		char IConvertible.ToChar(IFormatProvider provider)
		{
			return iconv().ToChar(provider);
		}
		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			return iconv().ToDateTime(provider);
		}
		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			return iconv().ToDecimal(provider);
		}
		double IConvertible.ToDouble(IFormatProvider provider)
		{
			return iconv().ToDouble(provider);
		}
		short IConvertible.ToInt16(IFormatProvider provider)
		{
			return iconv().ToInt16(provider);
		}
		int IConvertible.ToInt32(IFormatProvider provider)
		{
			return iconv().ToInt32(provider);
		}
		long IConvertible.ToInt64(IFormatProvider provider)
		{
			return iconv().ToInt64(provider);
		}
		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			return iconv().ToSByte(provider);
		}
		float IConvertible.ToSingle(IFormatProvider provider)
		{
			return iconv().ToSingle(provider);
		}
		string IConvertible.ToString(IFormatProvider provider)
		{
			return ToString();
		}
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			return iconv().ToType(conversionType, provider);
		}
		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			return iconv().ToUInt16(provider);
		}
		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			return iconv().ToUInt32(provider);
		}
		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			return iconv().ToUInt64(provider);
		}

		/// <summary>
		/// Implicitly convert a UseFullness.SimpleString to a System.String.
		/// </summary>
		/// <param name="ss">The UseFullness.SimpleString to convert.</param>
		public static implicit operator string(SimpleString ss)
		{
			return ss.ToString();
		}

		/// <summary>
		/// Explicitly convert a System.String to a UseFullness.SimpleString.
		/// </summary>
		/// <param name="str">The System.String to convert.</param>
		public static explicit operator SimpleString(string str)
		{
			// The conversion is explicit because it can lose characters: the filtering constructor
			// drops invalid ones.
			return new SimpleString(str);
		}

		/// <summary>
		/// Explicitly convert a System.Char to a UseFullness.SimpleString.
		/// </summary>
		/// <param name="value">The System.Char to convert.</param>
		public static explicit operator SimpleString(char value)
		{
			return new SimpleString(value, 1);
		}

		/// <summary>
		/// Explicitly convert a UseFullness.SimpleChar to a UseFullness.SimpleString.
		/// </summary>
		/// <param name="value">The UseFullness.SimpleChar to convert.</param>
		public static explicit operator SimpleString(SimpleChar value)
		{
			return new SimpleString(value, 1);
		}

		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
			throw new ArgumentNullException("info");

			// The characters are stored as SimpleChar[] and the count separately, so the reading
			// side can detect a change in length.
			info.AddValue(serChars, ToSimpleCharArray(), typeof(SimpleChar[]));
			info.AddValue(serLength, Length);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
		    // The explicit implementation forwards to the protected virtual method so derived
		    // classes can add values.
		    GetObjectData(info, context);
		}

		protected SimpleString(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// The stored length is read first. The characters are then joined and normalized
			// before the two are compared.
			int length = info.GetInt32(serLength);
			_chars = prep(FilterChars((SimpleChar[])info.GetValue(serChars, typeof(SimpleChar[]))));

			// A mismatch between the stored count and the rebuilt text is passed to
			// ExceptionHelper.SerialCountMismatch.
			if (length != _chars.Length)
				ExceptionHelper.SerialCountMismatch();
		}
	}
}
