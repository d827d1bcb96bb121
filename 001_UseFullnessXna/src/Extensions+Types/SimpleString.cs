using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UseFullness.Utils;
using System.Collections;

using TypeConv = System.ComponentModel.TypeConverterAttribute;

namespace UseFullness
{
	/// <summary>
	/// A string of <see cref="UseFullness.SimpleChar"/>s. This class eliminates the problems with having 
	/// non-ASCII characters in your strings.
	/// </summary>
	[SerializableAttribute()]
	[TypeConv(typeof(SimpleStringConverter))]
	[DebuggerDisplay("{_chars}")]
	public partial class SimpleString : IArrayConvertible<char>, IEnumerable<char>, IArrayConvertible<SimpleChar>, IEnumerable<SimpleChar>,
		IArrayConvertible<SimpleCharEnum>, IEnumerable<SimpleCharEnum>, IEnumerable, IComparable<SimpleString>, IEquatable<SimpleString>,
		IComparable, IComparable<string>
	{

		/// <summary>
		/// Serves both as the serialization key for the characters and as the parameter name in
		/// ArgumentNullException messages. Renaming it changes the key that stored serialized data
		/// is read with.
		/// </summary>
		private const string serChars = "chars";

		/// <summary>
		/// Key for the stored character count, and the length parameter name in range errors. The
		/// deserializing constructor compares the rebuilt text against the value stored under this
		/// key.
		/// </summary>
		private const string serLength = "length";

		// Simple constructors using explicit arrays of characters and strings

		private readonly string _chars;

		/// <summary>
		/// Every stored text passes through here. Normalize() brings it to Unicode form C, and
		/// string.Intern makes equal texts share one instance. Equals relies on that sharing for
		/// its reference shortcut. Normalization can merge a base character with a following
		/// combining mark, so Length is counted after this step, not from the caller's input.
		/// </summary>
		private string prep(string str)
		{
			return string.Intern(str.Normalize());
		}
		
		/// <summary>
		/// Null input to the constructors lands here and yields the interned empty string, so
		/// _chars is not null after these constructors and Length does not throw.
		/// </summary>
		private string prep()
		{
			return prep( string.Empty );
		}

		/// <summary>
		/// When trusted is true, the text skips filterChars and is only normalized and interned.
		/// Only newString passes true, so every caller of newString must already hold text made
		/// solely of valid characters. Otherwise invalid ones are stored unchecked.
		/// </summary>
		private SimpleString(string str, bool trusted)
		{
			// Null becomes an empty instance rather than an ArgumentNullException, the same rule
			// the array and sequence constructors below follow.
			if (str == null)
				_chars = prep();
			else if (trusted)
				_chars = prep( str );
			else
				_chars = prep( filterChars(str, str.Length) );
		}

		/// <summary>
		/// Invalid characters are dropped, not replaced, so the result can be shorter than str. A
		/// string with no valid characters gives an empty instance.
		/// </summary>
		public SimpleString(string str)
			: this(str, false)
		{

		}

		public SimpleString(char[] chars)
		{
			if (chars == null)
				_chars = prep();
			else
				_chars = prep( filterChars(chars, chars.Length) );
		}

		/// <summary>
		/// GetLengthCheckNull only feeds the StringBuilder capacity. filterChars enumerates the
		/// sequence itself.
		/// </summary>
		public SimpleString(IEnumerable<char> chars)
		{
			if (chars == null)
				_chars = prep();
			else
				_chars = prep( filterChars(chars, chars.GetLengthCheckNull(serChars)) );
		}

		/// <summary>
		/// SimpleChar values are appended as they come, without the IsValidChar test the char and
		/// SimpleCharEnum constructors apply.
		/// </summary>
		public SimpleString(SimpleChar[] chars)
		{
			if (chars == null)
				_chars = prep();
			else
				_chars = prep( joinChars(chars, chars.Length) );
		}

		public SimpleString(IEnumerable<SimpleChar> chars)
		{
			if (chars == null)
				_chars = prep();
			else
				_chars = prep( joinChars(chars, chars.GetLengthCheckNull(serChars)) );
		}

		public SimpleString(SimpleCharEnum[] chars)
		{
			if (chars == null)
				_chars = prep();
			else
				_chars = prep( filterChars(chars, chars.Length) );
		}

		public SimpleString(IEnumerable<SimpleCharEnum> chars)
		{
			if (chars == null)
				_chars = prep();
			else
				_chars = prep( filterChars(chars, chars.GetLengthCheckNull(serChars)) );
		}

		/// <summary>
		/// A count of zero or less, or a character that fails IsValidChar, gives an empty instance
		/// instead of an exception. This path builds the text with new string(c, count) and skips
		/// prep, so Equals decides by content rather than by the interned reference.
		/// </summary>
		public SimpleString(char c, int count = 1)
		{
			if (count <= 0 || !IsValidChar(c))
				_chars = prep();
			else
				_chars = new string( c, count );
		}

		/// <summary>
		/// The cast to char means the IsValidChar test of the char constructor applies to
		/// SimpleChar input.
		/// </summary>
		public SimpleString(SimpleChar c, int count = 1) : this( (char)c, count ) { }

		public SimpleString(SimpleCharEnum c, int count = 1) : this( (char)c, count ) { }

		/// <summary>
		/// The range is checked before any character is read, and startIndex and length must lie
		/// within chars. Invalid characters inside the range are skipped, so Length may be less
		/// than length, which only sizes the builder.
		/// </summary>
		public SimpleString(char[] chars, int startIndex, int length)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			ExceptionHelper.IndexRange(startIndex, length, chars.Length, "startIndex", serLength, null);
			StringBuilder str = new StringBuilder(length);
			for (int i = startIndex; i < startIndex + length; i++)
				if (IsValidChar(chars[ i ]))
					str.Append(chars[ i ]);

			_chars = prep( str.ToString() );

		}

		/// <summary>
		/// Same as the char range constructor, except each SimpleChar is cast to char before the
		/// IsValidChar test.
		/// </summary>
		public SimpleString(SimpleChar[] chars, int startIndex, int length)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			ExceptionHelper.IndexRange(startIndex, length, chars.Length, "startIndex", serLength, null);
			StringBuilder str = new StringBuilder(length);
			for (int i = startIndex; i < startIndex + length; i++)
				if( IsValidChar((char)chars[ i ]) )
					str.Append((char)chars[ i ]);
			
			_chars = prep( str.ToString() );
		}

		/// <summary>
		/// Builds an instance without filtering. Callers pass text derived from existing
		/// SimpleStrings, such as substrings, concatenations, splits and case changes, or text
		/// already checked with AllValidChars.
		/// </summary>
		private static SimpleString newString(string str)
		{
			return new SimpleString(str, true);
		}

		/// <summary>
		/// Get a character at a specific index within the string.
		/// </summary>
		/// <param name="index">The index of the string to access.</param>
		/// <returns>
		/// The character at the specified index.
		/// </returns>
		public SimpleChar this[int index]
		{
			get
			{
				// Out-of-range indexes raise IndexOutOfRangeException, the type the System.String
				// indexer raises, not ArgumentOutOfRangeException.
				if (index < 0 || index >= Length)
				{
					throw new IndexOutOfRangeException("Attempted to access a simple string with an index which was out of range.");
				}

				return (SimpleChar)_chars[ index ];
			}
		}

		/// <summary>
		/// Gets the number of characters within the current string.
		/// </summary>
		public int Length
		{
			get
			{
				return _chars.Length;
			}
		}

		// Filtering through invalid values ////////////////////////////////

		/// <summary>
		/// Static method to filter all invalid characters from a string out of a string.
		/// </summary>
		/// <param name="chars">The chars of a string to filter invalid values out of.</param>
		/// <returns>
		/// A string of valid characters which came from the
		/// original string.
		/// </returns>
		public static string FilterChars(string chars)
		{
			// Unlike the constructors, the static FilterChars overloads reject null with
			// ArgumentNullException.
			if (chars == null) throw new ArgumentNullException(serChars);
			return filterChars(chars, chars.Length);
		}
		/// <summary>
		/// Static method to filter all invalid chars from a string out of a string.
		/// </summary>
		/// <param name="chars">The chars of a string to filter invalid values out of.</param>
		/// <returns>
		/// A string of valid characters which came from the
		/// original string.
		/// </returns>
		public static string FilterChars(char[] chars)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			return filterChars(chars, chars.Length);
		}

		/// <summary>
		/// Static method to filter all invalid chars from a string out of an 
		/// <see cref="System.Collections.Generic.IEnumerable{T}"/>.
		/// </summary>
		/// <param name="chars">A collection of characters.</param>
		/// <returns>
		/// A string of valid characters which came from the
		/// original string.
		/// </returns>
		public static string FilterChars(IEnumerable<char> chars)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			// The length of an arbitrary sequence is not known without enumerating it, so the
			// builder starts at capacity 1 and grows.
			return filterChars(chars, 1);
		}
		/// <summary>
		/// Static method to filter all invalid characters from a string out of an 
		/// <see cref="System.Collections.Generic.IEnumerable{T}"/>.
		/// </summary>
		/// <param name="chars">A collection of characters.</param>
		/// <returns>
		/// A string of valid characters which came from the
		/// original string.
		/// </returns>
		public static string FilterChars(IEnumerable<SimpleChar> chars)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			// Despite the method name, SimpleChar values are joined as they are, because joinChars
			// makes no IsValidChar test.
			return joinChars(chars, 1);
		}

		/// <summary>
		/// Static method to filter all invalid characters from a string out of a string.
		/// </summary>
		/// <param name="chars">The chars of a string to filter invalid values out of.</param>
		/// <returns>
		/// A string of valid characters which came from the
		/// original string.
		/// </returns>
		public static string FilterChars(SimpleCharEnum[] chars)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			return filterChars(chars, chars.Length);
		}
		/// <summary>
		/// Static method to filter all invalid characters from a string out of an 
		/// <see cref="System.Collections.Generic.IEnumerable{T}"/>.
		/// </summary>
		/// <param name="chars">A collection of characters.</param>
		/// <returns>
		/// A string of valid characters which came from the
		/// original string.
		/// </returns>
		public static string FilterChars(IEnumerable<SimpleCharEnum> chars)
		{
			if (chars == null) throw new ArgumentNullException(serChars);
			return filterChars(chars, 1);
		}

		private static string filterChars(IEnumerable<char> chars, int count)
		{
			StringBuilder str = new StringBuilder(count);
			foreach( char chr in chars )
				if (IsValidChar(chr))
					str.Append(chr);

			// When nothing survives filtering, the empty literal is returned instead of the string
			// from the builder.
			if (str.Length == 0) return "";
			return str.ToString();
		}
		private static string joinChars(IEnumerable<SimpleChar> chars, int count)
		{
			StringBuilder str = new StringBuilder(count);
			foreach( SimpleChar sChar in chars )
				str.Append((char)sChar);

			if (str.Length == 0) return "";
			return str.ToString();
		}
		private static string filterChars(IEnumerable<SimpleCharEnum> chars, int count)
		{
			StringBuilder str = new StringBuilder(count);
			foreach (SimpleCharEnum chr in chars)
				if (IsValidChar(chr))
					str.Append( (char)chr );

			if( str.Length == 0 ) return "";
			return str.ToString();
		}

		/// <summary>
		/// Null passes through as null, so the String method that receives it raises its own
		/// ArgumentNullException for anyOf.
		/// </summary>
		private static char[] _convert(SimpleCharEnum[] chars)
		{
			if (chars == null)
				return null;
			else return
			Array.ConvertAll(chars, (sChar) => (char)sChar);
		}
		
		private static char[] _convert(SimpleChar[] chars)
		{
			if (chars == null)
				return null;
			else return
				Array.ConvertAll(chars, (sChar) => (char)sChar);
		}

		// Processing a string ///////////////////////////////////////////

		/// <summary>
		/// Return true if a character can legally be an element of a UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if a character is valid for a UseFullness.SimpleString, false otherwise.</returns>
		/// <param name="value">The character to check.</param>
		public static bool IsValidChar(char value)
		{
			// The bounds test runs first, so characters outside MinValue..MaxValue are rejected
			// before the cast to SimpleCharEnum and the ValidValues lookup.
			return value >= SimpleChar.MinValue && value <= SimpleChar.MaxValue && SimpleChar.ValidValues.Contains((SimpleCharEnum)value);
		}

		/// <summary>
		/// Return true if a character can legally be an element of a UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if a character is valid for a UseFullness.SimpleString, false otherwise.</returns>
		/// <param name="value">The character to check.</param>
		public static bool IsValidChar(SimpleCharEnum value)
		{
			// The enum overload has no bounds test; membership in ValidValues alone decides.
			return SimpleChar.ValidValues.Contains(value);
		}

		/// <summary>
		/// Return true if all of the characters in a string can legally be elements of a 
		/// UseFullness.SimpleString.
		/// </summary>
		/// <returns>
		/// True if all of the characters are valid for a UseFullness.SimpleString, false otherwise.
		/// </returns>
		/// <param name="value">The string to check.</param>
		public static bool AllValidChars(string value)
		{
			if (value == null) throw new ArgumentNullException("value");
			// An empty string counts as not valid. The string overloads of IndexOf, LastIndexOf
			// and Contains therefore report "" as not found, while an empty SimpleString passed to
			// the same methods matches. Null throws ArgumentNullException here, so those string
			// overloads throw on null too.
			if (value.Length == 0) return false;
			foreach(char charV in value)
				if (!IsValidChar(charV))
					return false;

			return true;
		}

		/// <summary>
		/// Indicates whether or not the given UseFullness.SimpleString is null or empty.
		/// </summary>
		/// <returns>
		/// True if value is null or the empty string (""), false otherwise.
		/// </returns>
		/// <param name="value">The UseFullness.SimpleString to check.</param>
		public static bool IsNullOrEmpty(SimpleString value)
		{
			// ReferenceEquals keeps the overloaded == out of the null test.
			return ReferenceEquals(value, null) || value.Length == 0;
		}

		/// <summary>
		/// Copies a UseFullness.SimpleString.
		/// </summary>
		/// <returns>A copy of str.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// Occurs when the given value is null.
		/// </exception>
		/// <param name="str">The UseFullness.SimpleString to copy.</param>
		public static SimpleString Copy(SimpleString str)
		{
			// str == null goes through the overloaded operator, which returns true here only for a
			// null reference.
			if (str == null) throw new ArgumentNullException("str");
			// Clone returns a new SimpleString object that shares the same interned text.
			return str.Clone();
		}

		/// <summary>
		/// Format token: {0}
		/// </summary>
		public static SimpleString Format(string format, params object[] args)
		{
			// The formatted result passes through the filtering constructor, so invalid characters
			// from format or from the text of any argument are dropped.
			return new SimpleString( string.Format(format, args) );
		}

		/// <summary>
		/// Format token: {0}
		/// </summary>
		public static SimpleString Format(string format, params SimpleString[] args)
		{
			// A SimpleString[] converts to object[] by array covariance. string.Format therefore
			// receives it as the argument array, and each element fills one placeholder through
			// its ToString.
			return new SimpleString( string.Format(format, args) );
		}

		/// <summary>
		/// Format token: {0}
		/// </summary>
		public static SimpleString Format(string format, object arg0)
		{
			return new SimpleString( string.Format(format, arg0) );
		}

		/// <summary>
		/// Format token: {0}
		/// </summary>
		public static SimpleString Format(string format, SimpleString arg0)
		{
			return new SimpleString( string.Format(format, arg0) );
		}

		/// <summary>
		/// Format token: {0} and {1}.
		/// </summary>
		public static SimpleString Format(string format, object arg0, object arg1)
		{
			return new SimpleString( string.Format(format, arg0, arg1) );
		}

		/// <summary>
		/// Format token: {0} and {1}.
		/// </summary>
		public static SimpleString Format(string format, SimpleString arg0, SimpleString arg1)
		{
			return new SimpleString( string.Format(format, arg0, arg1) );
		}

		/// <summary>
		/// Format token: {0}, {1}, and {2}
		/// </summary>
		public static SimpleString Format(string format, object arg0, object arg1, object arg2)
		{
			return new SimpleString( string.Format(format, arg0, arg1, arg2) );
		}

		/// <summary>
		/// Format token: {0}, {1}, and {2}
		/// </summary>
		public static SimpleString Format(string format, SimpleString arg0, SimpleString arg1, SimpleString arg2)
		{
			return new SimpleString( string.Format(format, arg0, arg1, arg2) );
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>True if s1 is equal to s2, false otherwise.</returns>
		/// <param name="s1">A UseFullness.SimpleString to compare.</param> 
		/// <param name="s2">A UseFullness.SimpleString to compare.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public static bool Equals(SimpleString s1, SimpleString s2, bool IgnoreCase = false)
		{
			// Order matters here. The reference test handles two nulls and the same instance, and
			// the null tests then guard the field reads below.
			if (ReferenceEquals(s1, s2)) return true;
			else if (ReferenceEquals(s1, null) || ReferenceEquals(s2, null)) return false;

			else
			{
				// Succeeds when both texts are the same interned instance, which lets equal
				// content skip the character comparison. Differing lengths can never compare equal
				// under Ordinal or OrdinalIgnoreCase, so the length test settles most unequal
				// pairs cheaply.
				if (ReferenceEquals(s1._chars, s2._chars)) return true;
				else if (s1.Length != s2.Length) return false;
				else
					return string.Equals(s1._chars, s2._chars,
							IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
			}
		}
		
		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>True if s1 is equal to s2, false otherwise.</returns>
		/// <param name="s1">A UseFullness.SimpleString to compare.</param> 
		/// <param name="s2">A System.String to compare.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public static bool Equals(SimpleString ss, string str, bool IgnoreCase = false)
		{
			// A SimpleString and a string are never the same object, so this only succeeds when
			// both are null.
			if (ReferenceEquals(ss, str)) return true;
			else if (ReferenceEquals(ss, null) || ReferenceEquals(str, null)) return false;

			else
			{
				// Succeeds when str is the very instance stored here, as with a string earlier
				// returned by ToString.
				if (ReferenceEquals(ss._chars, str)) return true;
				else if (ss.Length != str.Length) return false;
				else
					return string.Equals(ss._chars, str,
							IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
			}
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>True if s1 is equal to s2, false otherwise.</returns>
		/// <param name="other">A UseFullness.SimpleString to compare.</param> 
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public bool Equals(SimpleString other, bool IgnoreCase)
		{
			return Equals(this, other, IgnoreCase);
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>True if this is equal to s2, false otherwise.</returns>
		/// <param name="other">A UseFullness.SimpleString to compare.</param> 
		public bool Equals(SimpleString other)
		{
			return Equals(other, false);
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>True if s1 is equal to s2, false otherwise.</returns>
		/// <param name="str">A System.String to compare.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public bool Equals(string str, bool IgnoreCase)
		{
			return Equals(this, str, IgnoreCase);
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>True if s1 is equal to s2, false otherwise.</returns>
		/// <param name="str">A System.String to compare.</param>
		public bool Equals(string str)
		{
			return Equals(str, false);
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>
		/// True if se is a UseFullness.SimpleString or a System.String and the 
		/// two objects are equivalent, false otherwise.
		/// </returns>
		/// <param name="obj">A UseFullness.SimpleString or a System.String to compare to.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public bool Equals(object obj, bool IgnoreCase)
		{
			// A string argument is compared by content, so ss.Equals((object)"text") can be true
			// while "text".Equals(ss) is false, because String.Equals only accepts another string.
			if( ReferenceEquals(this, obj) ) return true;
			else if( ReferenceEquals(obj, null) ) return false;
			
			else
			{
				SimpleString s1 = obj as SimpleString;
				if( s1 != null )
					return Equals(s1, IgnoreCase);

				string s2 = obj as string;
				if( s2 != null )
					return Equals(s2, IgnoreCase);

				// Any other type reaches object.Equals, which tests reference identity. Identity
				// was already ruled out above, so this returns false.
				return base.Equals(obj);
			}
		}

		/// <summary>
		/// Program environment agnostic equality checking.
		/// </summary>
		/// <returns>
		/// True if se is a UseFullness.SimpleString or a System.String and the 
		/// two objects are equivalent, false otherwise.
		/// </returns>
		/// <param name="obj">A UseFullness.SimpleString or a System.String to compare to.</param>
		public override bool Equals(object obj)
		{
			return Equals(obj, false);
		}

		/// <summary>
		/// Get the related hash code for this object.
		/// </summary>
		/// <returns>The hash code for this object.</returns>
		public override int GetHashCode()
		{
			// Hashes the stored text, so a SimpleString and an equal string produce the same hash.
			// Case-insensitive equality does not imply equal hashes.
			return _chars.GetHashCode();
		}

		/// <summary>
		/// Check if two UseFullness.SimpleString objects are equal using ==.
		/// </summary>
		/// <returns>True if s1 is equal to s2.</returns>
		/// <param name="s1">A UseFullness.SimpleString to check.</param>
		/// <param name="s2">A UseFullness.SimpleString to check.</param>
		public static bool operator ==(SimpleString s1, SimpleString s2)
		{
			// Both operators route through the static Equals, so comparing with null never
			// dereferences an operand.
			return Equals(s1, s2, false);
		}

		/// <summary>
		/// Check if two UseFullness.SimpleString objects are not equal using !=.
		/// </summary>
		/// <returns>True if s1 is not equal to s2.</returns>
		/// <param name="s1">A UseFullness.SimpleString to check.</param>
		/// <param name="s2">A UseFullness.SimpleString to check.</param>
		public static bool operator !=(SimpleString s1, SimpleString s2)
		{
			return !Equals(s1, s2, false);
		}

		// Comparison ////////////////////////////////////////////

		private static bool compareNull(SimpleString s1, object s2, out int comparison)
		{
			// Returns true when nulls or identity settle the order, with the answer in comparison.
			// Both null or the same instance gives 0, a null first operand sorts before anything,
			// and a null second operand sorts after. Returning false means both are non-null and
			// the characters must be compared. s2 is typed object so the string overloads can
			// share this.
			if (ReferenceEquals(s1, s2))
			{
				comparison = 0;
				return true;
			}

			else if (ReferenceEquals(s1, null))
			{
				comparison = -1;
				return true;
			}

			else if (ReferenceEquals(s2, null))
			{
				comparison = 1;
				return true;
			}

			else
			{
				comparison = 0;
				return false;
			}
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="s1">The first UseFullness.SimpleString to compare.</param>
		/// <param name="s2">The second UseFullness.SimpleString to compare to.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public static int Compare(SimpleString s1, SimpleString s2, bool IgnoreCase = false)
		{
			int comparison;
			if (compareNull(s1, s2, out comparison))
				return comparison;

			comparison = _compare(s1, 0, s2, 0, -1, IgnoreCase);
			if (comparison != 0)
				return comparison;

			// An equal common prefix leaves length to decide, so the shorter string sorts first.
			// For example, comparing "ab" with "abc" finds no difference in two characters and
			// returns -1.
			if (s1.Length > s2.Length)
				return 1;

			else if (s1.Length < s2.Length)
				return -1;

			return 0;

		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <param name="s1">The first UseFullness.SimpleString to compare.</param>
		/// <param name="indexA">The index within s1 to begin comparison.</param>
		/// <param name="s2">The second UseFullness.SimpleString to compare to.</param>
		/// <param name="indexB">The index within s2 to begin comparison.</param>
		/// <param name="length">The length of characters to compare.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Thrown when indexA + length exceeds the length of s1 or when 
		/// indexB + length exceeds the length of s2.
		/// </exception>
		public static int Compare(SimpleString s1, int indexA, SimpleString s2, int indexB, int length,
			bool IgnoreCase = false)
		{
			int comparison;
			if (compareNull(s1, s2, out comparison))
				return comparison;

			// Null operands are settled before these range checks, so a null argument returns -1
			// or 1 even with invalid indexes. The ranged form has no length tie-break: equal
			// ranges give 0 whatever the full lengths are.
			ExceptionHelper.IndexRange(indexA, length, s1.Length, "indexA", serLength, "string \"s1\"" );
			ExceptionHelper.IndexRange(indexB, length, s2.Length, "indexB", serLength, "string \"s2\"" );

			return _compare(s1, indexA, s2, indexB, length, IgnoreCase);

		}

		private static int _compare(SimpleString s1, int indexA, SimpleString s2, int indexB, int length, bool IgnoreCase)
		{
			// A negative length marks "compare the common prefix". It is only passed together with
			// start indexes of 0.
			if (length < 0)
				length = System.Math.Min(s1.Length, s2.Length);

			for (int i = 0; i < length; i++)
			{
				// Each character is compared as a one-character string under ordinal rules, so
				// IgnoreCase folds case one character at a time. string.Compare may return any
				// negative or positive number, so only the sign of the result is meaningful.
				int val = string.Compare(s1[ i + indexA ].ToString(), s2[ i + indexB ].ToString(),
					IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);

				if (val != 0) return val;
			}

			return 0;
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="other">The second UseFullness.SimpleString to compare to.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public int CompareTo(SimpleString other, bool IgnoreCase)
		{
			return Compare(this, other, IgnoreCase);
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="other">The second UseFullness.SimpleString to compare to.</param>
		public int CompareTo(SimpleString other)
		{
			return CompareTo(other, false);
		}
		
		/// <summary>
		/// Compare a UseFullness.SimpleString and a System.String to indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="ss">The UseFullness.SimpleString to compare.</param>
		/// <param name="str">The System.String to compare to.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public static int Compare(SimpleString ss, string str, bool IgnoreCase = false)
		{
			int comparison;
			if (compareNull(ss, str, out comparison))
				return comparison;

			// Follows the same order as the SimpleString overload: nulls first, then the common
			// prefix, then length.
			comparison = _compare(ss, 0, str, 0, -1, IgnoreCase);
			if (comparison != 0)
				return comparison;

			if (ss.Length > str.Length)
				return 1;

			else if (ss.Length < str.Length)
				return -1;

			return 0;

		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <param name="ss">The UseFullness.SimpleString to compare.</param>
		/// <param name="indexA">The index within ss to begin comparison.</param>
		/// <param name="str">The System.String to compare to.</param>
		/// <param name="indexB">The index within str to begin comparison.</param>
		/// <param name="count">The length of characters to compare.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Thrown when indexA + length exceeds the length of ss or when 
		/// indexB + length exceeds the length of str.
		/// </exception>
		public static int Compare(SimpleString ss, int indexA, string str, int indexB, int count,
			bool IgnoreCase = false)
		{
			int comparison;
			if (compareNull(ss, str, out comparison))
				return comparison;

			ExceptionHelper.IndexRange(indexA, count, ss.Length, "indexA", serLength, "string \"ss\"");
			ExceptionHelper.IndexRange(indexB, count, str.Length, "indexB", serLength, "string \"str\"");

			return _compare(ss, indexA, str, indexB, count, IgnoreCase);
		}

		private static int _compare(SimpleString ss, int indexA, string str, int indexB, int length, bool IgnoreCase)
		{
			if (length < 0)
				length = System.Math.Min(ss.Length, str.Length);

			for (int i = 0; i < length; i++)
			{
				int val = string.Compare(ss[ i + indexA ].ToString(), str[ i + indexB ].ToString(), 
					IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);

				if (val != 0) return val;
			}

			return 0;
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="str">The second System.String to compare to.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public int CompareTo(string str, bool IgnoreCase)
		{
			return Compare(this, str, IgnoreCase);
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="str">The second System.String to compare to.</param>
		public int CompareTo(string str)
		{
			return CompareTo(str, false);
		}
		
		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="other">The second UseFullness.SimpleString to compare to.</param>
		/// <param name="IgnoreCase">True if upper and lowercase should be treated as equals.</param>
		public int CompareTo(object obj, bool IgnoreCase)
		{
			// A null object sorts before this instance. Any other object, a SimpleString included,
			// is compared through its ToString text.
			if (obj == null) return 1;
			
			return CompareTo(obj.ToString(), IgnoreCase);
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings and indiciate how they stand compared to one another.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="other">The second UseFullness.SimpleString to compare to.</param>
		public int CompareTo(object obj)
		{
			return CompareTo(obj, false);
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings ordinally.
		/// </summary>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <param name="s1">The first UseFullness.SimpleString to compare.</param>
		/// <param name="s2">The second UseFullness.SimpleString to compare to.</param>
		public int CompareOrdinal(SimpleString s1, SimpleString s2)
		{
			int comparison;
			if (compareNull(s1, s2, out comparison))
				return comparison;

			comparison = _compareOrd(s1, 0, s2, 0, -1);
			if (comparison != 0)
				return comparison;

			if (s1.Length > s2.Length)
				return 1;

			else if (s1.Length < s2.Length)
				return -1;

			return 0;

		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings ordinally
		/// </summary>
		/// <param name="s1">The first UseFullness.SimpleString to compare.</param>
		/// <param name="indexA">The index within s1 to begin comparison.</param>
		/// <param name="s2">The second UseFullness.SimpleString to compare to.</param>
		/// <param name="indexB">The index within s2 to begin comparison.</param>
		/// <param name="length">The length of characters to compare.</param>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Thrown when indexA + length exceeds the length of s1 or when 
		/// indexB + length exceeds the length of s2.
		/// </exception>
		public int CompareOrdinal(SimpleString s1, int indexA, SimpleString s2, int indexB, int count)
		{
			int comparison;
			if (compareNull(s1, s2, out comparison))
				return comparison;

			ExceptionHelper.IndexRange(indexA, count, s1.Length, "indexA", serLength, "string \"s1\"");
			ExceptionHelper.IndexRange(indexB, count, s2.Length, "indexB", serLength, "string \"s2\"");

			return _compareOrd(s1, indexA, s2, indexB, count);
		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings ordinally
		/// </summary>
		/// <param name="ss">The UseFullness.SimpleString to compare.</param>
		/// <param name="str">The System.String to compare to.</param>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		public int CompareOrdinal(SimpleString ss, string str)
		{
			int comparison;
			if (compareNull(ss, str, out comparison))
				return comparison;

			comparison = _compareOrd(ss, 0, str, 0, -1);
			if (comparison != 0)
				return comparison;

			if (ss.Length > str.Length)
				return 1;

			else if (ss.Length < str.Length)
				return -1;

			return 0;

		}

		/// <summary>
		/// Compare two UseFullness.SimpleStrings ordinally.
		/// </summary>
		/// <param name="ss">The UseFullness.SimpleString to compare.</param>
		/// <param name="indexA">The index within ss to begin comparison.</param>
		/// <param name="str">The System.String to compare to.</param>
		/// <param name="indexB">The index within str to begin comparison.</param>
		/// <param name="length">The length of characters to compare.</param>
		/// <returns>
		/// -1 if s1 is null and s2 is not, 1 if s1 is not null and s2 is, 0 if both are identical, otherwise
		/// the result of the sequential comparison of the elements of the two strings.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Thrown when indexA + length exceeds the length of ss or when 
		/// indexB + length exceeds the length of str.
		/// </exception>
		public int CompareOrdinal(SimpleString ss, int indexA, string str, int indexB, int length)
		{
			int comparison;
			if (compareNull(ss, str, out comparison))
				return comparison;

			ExceptionHelper.IndexRange(indexA, length, ss.Length, "indexA", serLength, "string \"s1\"");
			ExceptionHelper.IndexRange(indexB, length, str.Length, "indexB", serLength, "string \"s2\"");

			return _compareOrd(ss, indexA, str, indexB, length);
		}

		
		private int _compareOrd(SimpleString s1, int indexA, SimpleString s2, int indexB, int length)
		{
			if (length < 0)
				length = System.Math.Min(s1.Length, s2.Length);

			for (int i = 0; i < length; i++)
			{
				// Compares the numeric values of the two characters with no case folding, so
				// uppercase and lowercase letters order by code value alone.
				int val = ((int)s1[ i + indexA ]).CompareTo((int)s2[ i + indexB ]);

				if (val != 0) return val;
			}

			return 0;
		}
		private int _compareOrd(SimpleString ss, int indexA, string str, int indexB, int length)
		{
			if (length < 0)
				length = System.Math.Min(ss.Length, str.Length);

			for (int i = 0; i < length; i++)
			{
				int val = ((int)ss[ i + indexA ]).CompareTo((int)str[ i + indexB ]);

				if (val != 0) return val;
			}
			return 0;
		}

		// Method forms of indexers /////////////////////////////////

		/// <summary>
		/// Copy all the characters within a UseFullness.SimpleString into a new 
		/// collection of System.Char objects.
		/// </summary> 
		/// <returns>
		/// A char[] containing all the characters present within this string.
		/// </returns>
		public char[] ToCharArray()
		{
			// String.ToCharArray returns a fresh array, so writes to it do not reach this
			// instance.
			return _chars.ToCharArray();
		}

		char[] IArrayConvertible<char>.ToArray()
		{
			return ToCharArray();
		}

		/// <summary>
		/// Copy a specified range within a UseFullnesss.SimpleString into a new collection
		/// of System.Char objects.
		/// </summary>
		/// <returns>A char[] containing all or part of this string.</returns>
		/// <param name="startIndex">The index to begin character selection at.</param>
		/// <param name="count">The number of characters to retrieve.</param>
		public char[] ToCharArray(int startIndex, int count)
		{
			ExceptionHelper.IndexRange(startIndex, count, Length, "start", "count", "string");
			return _chars.ToCharArray(startIndex, count);
		}

		/// <summary>
		/// Copy all the characters within a UseFullness.SimpleString into a new 
		/// collection of UseFullness.SimpleChar objects.
		/// </summary> 
		/// <returns>
		/// A UseFullness.SimpleChar[] containing all the characters present within this string.
		/// </returns>
		public SimpleChar[] ToSimpleCharArray()
		{
			return _toSCharArray(0, Length);
		}

		SimpleChar[] IArrayConvertible<SimpleChar>.ToArray()
		{
			return ToSimpleCharArray();
		}

		/// <summary>
		/// Copy a specified range within a UseFullnesss.SimpleString into a new collection
		/// of UseFullness.SimpleChar objects.
		/// </summary>
		/// <returns>A SimpleChar[] containing all or part of this string.</returns>
		/// <param name="startIndex">The index to begin character selection at.</param>
		/// <param name="count">The number of characters to retrieve.</param>
		public SimpleChar[] ToSimpleCharArray(int startIndex, int count)
		{
			ExceptionHelper.IndexRange(startIndex, count, Length, "start", "count", "string");
			return _toSCharArray(startIndex, count);
		}

		/// <summary>
		/// Copy all the characters within a UseFullness.SimpleString into a new 
		/// collection of UseFullness.SimpleCharEnum objects.
		/// </summary> 
		/// <returns>
		/// A UseFullness.SimpleCharEnum[] containing all the characters present within this string.
		/// </returns>
		public SimpleCharEnum[] ToSimpleCharEnumArray()
		{
			return _toSCEArray(0, Length);
		}

		SimpleCharEnum[] IArrayConvertible<SimpleCharEnum>.ToArray()
		{
			return ToSimpleCharEnumArray();
		}

		/// <summary>
		/// Copy a specified range within a UseFullnesss.SimpleString into a new collection
		/// of UseFullness.SimpleCharEnum objects.
		/// </summary>
		/// <returns>A UseFullness.SimpleCharEnum[] containing all or part of this string.</returns>
		/// <param name="startIndex">The index to begin character selection at.</param>
		/// <param name="count">The number of characters to retrieve.</param>
		public SimpleCharEnum[] ToSimpleCharEnumArray(int startIndex, int count)
		{
			ExceptionHelper.IndexRange(startIndex, count, Length, "start", "count", "string");
			return _toSCEArray(startIndex, count);
		}

		private SimpleChar[] _toSCharArray(int start, int count)
		{
			SimpleChar[] ret = new SimpleChar[ count ];
			// Indexes run over the source range and are shifted into the result. For example,
			// start 2 and count 3 copy positions 2, 3 and 4 into ret[0], ret[1] and ret[2].
			for (int i = start; i < start + count; i++)
				ret[ i - start ] = (SimpleChar)_chars[ i ];

			return ret;
		}

		private SimpleCharEnum[] _toSCEArray(int start, int count)
		{
			SimpleCharEnum[] ret = new SimpleCharEnum[ count ];
			for (int i = start; i < start + count; i++)
				ret[ i - start ] = (SimpleCharEnum)_chars[ i ];

			return ret;
		}
		
		// Substring searching ////////////////////////////////////
		
		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		public int IndexOf(char value)
		{
			// A character that fails IsValidChar is reported as not found without searching. The
			// empty-instance test comes before any range check, so on an empty string the char
			// overloads return -1 instead of throwing.
			if (!IsValidChar(value) || Length == 0) return -1;
			return _chars.IndexOf(value);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOf(char value, int startIndex)
		{
			if (!IsValidChar(value) || Length == 0) return -1;
			// startIndex equal to Length is rejected here, although String.IndexOf accepts it and
			// returns -1.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return _chars.IndexOf(value, startIndex);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOf(char value, int startIndex, int count)
		{
			if (!IsValidChar(value) || Length == 0) return -1;
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", "string");
			return _chars.IndexOf(value, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		public int IndexOf(SimpleChar value)
		{
			return IndexOf((char)value);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOf(SimpleChar value, int startIndex)
		{
			return IndexOf((char)value, startIndex);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOf(SimpleChar value, int startIndex, int count)
		{
			return IndexOf((char)value, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		public int IndexOf(SimpleCharEnum value)
		{
			return IndexOf((char)value);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOf(SimpleCharEnum value, int startIndex)
		{
			return IndexOf((char)value, startIndex);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleChar within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOf(SimpleCharEnum value, int startIndex, int count)
		{
			return IndexOf((char)value, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleString within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public int IndexOf(SimpleString value, bool IgnoreCase = false)
		{
			// A null value throws ArgumentNullException from _getIndex, and an empty value matches
			// at index 0.
			return _getIndex(value, 0, Length, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleString within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOf(SimpleString value, int startIndex, bool IgnoreCase = false)
		{
			// There is no empty-instance guard here, so on an empty string every startIndex,
			// including 0, throws.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			// Length - startIndex searches from startIndex to the end. For example, Length 10 and
			// startIndex 4 search positions 4 through 9.
			return _getIndex(value, startIndex, Length - startIndex, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given UseFullness.SimpleString within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOf(SimpleString value, int startIndex, int count, bool IgnoreCase = false)
		{
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", "string");
			return _getIndex(value, startIndex, count, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given string within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public int IndexOf(string value, bool IgnoreCase = false)
		{
			// AllValidChars throws on null and returns false for "", so "" yields -1 here while
			// SimpleString.Empty would yield 0.
			if (!AllValidChars(value)) return -1;
			return _getIndex(value, 0, Length, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given string within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOf(string value, int startIndex, bool IgnoreCase = false)
		{
			if (!AllValidChars(value)) return -1;
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return _getIndex(value, startIndex, Length - startIndex, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the first occurrence of a given string within this string.
		/// </summary>
		/// <returns>
		/// The index of the first appearance of value, or -1 if value
		/// cannot be found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to begin searching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOf(string value, int startIndex, int count, bool IgnoreCase = false)
		{
			if (!AllValidChars(value)) return -1;
			// value has passed AllValidChars, so the filtering constructor drops nothing from it.
			return IndexOf(new SimpleString(value), startIndex, count, IgnoreCase);
		}

		private int _getIndex(SimpleString value, int start, int count, bool IgnoreCase)
		{
			if (value == null) throw new ArgumentNullException("value");
			return _getIndex(value._chars, start, count, IgnoreCase);
		}

		/// <summary>
		/// value is already non-null here, because both callers check it. An empty value matches at
		/// startIndex, as String.IndexOf does. A zero count returns -1 before the String call is
		/// made.
		/// </summary>
		private int _getIndex(string value, int startIndex, int count, bool IgnoreCase)
		{
			if (value.Length == 0) return startIndex;
			if (count == 0) return -1;
			return _chars.IndexOf(value, startIndex, count, 
				IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		public int IndexOfAny(char[] anyOf)
		{
			// anyOf goes to String.IndexOfAny unchanged, and that method raises
			// ArgumentNullException for null.
			return _chars.IndexOfAny(anyOf);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOfAny(char[] anyOf, int startIndex)
		{
			// startIndex is checked by String.IndexOfAny itself, not by the startIndex >= Length
			// rule the IndexOf overloads use.
			return _chars.IndexOfAny(anyOf, startIndex);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOfAny(char[] anyOf, int startIndex, int count)
		{
			// Unlike the two overloads above, the range is validated with IndexRange before the
			// search.
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", "string");
			return _chars.IndexOfAny(anyOf, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		public int IndexOfAny(SimpleChar[] anyOf)
		{
			// _convert keeps null as null, so a null array still produces the
			// ArgumentNullException from String.IndexOfAny.
			return IndexOfAny(_convert(anyOf));
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOfAny(SimpleChar[] anyOf, int startIndex)
		{
			return IndexOfAny(_convert(anyOf), startIndex);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOfAny(SimpleChar[] anyOf, int startIndex, int count)
		{
			return IndexOfAny(_convert(anyOf), startIndex, count);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		public int IndexOfAny(SimpleCharEnum[] anyOf)
		{
			return IndexOfAny(_convert(anyOf));
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int IndexOfAny(SimpleCharEnum[] anyOf, int startIndex)
		{
			return IndexOfAny(_convert(anyOf), startIndex);
		}

		/// <summary>
		/// Reports the index of the first occurrence of any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// The index of the first occurrence of any of the characters in anyOf, or -1 if
		/// no characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int IndexOfAny(SimpleCharEnum[] anyOf, int startIndex, int count)
		{
			return IndexOfAny(_convert(anyOf), startIndex, count);
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		public bool ContainsAny(char[] anyOf)
		{
			// Takes the same argument rules as IndexOfAny; a non-negative index means a match.
			return IndexOfAny(anyOf) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public bool ContainsAny(char[] anyOf, int startIndex)
		{
			return IndexOfAny(anyOf, startIndex) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public bool ContainsAny(char[] anyOf, int startIndex, int count)
		{
			return IndexOfAny(anyOf, startIndex, count) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		public bool ContainsAny(SimpleChar[] anyOf)
		{
			return IndexOfAny(anyOf) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public bool ContainsAny(SimpleChar[] anyOf, int startIndex)
		{
			return IndexOfAny(anyOf, startIndex) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public bool ContainsAny(SimpleChar[] anyOf, int startIndex, int count)
		{
			return IndexOfAny(anyOf, startIndex, count) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		public bool ContainsAny(SimpleCharEnum[] anyOf)
		{
			return IndexOfAny(anyOf) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public bool ContainsAny(SimpleCharEnum[] anyOf, int startIndex)
		{
			return IndexOfAny(anyOf, startIndex) >= 0;
		}

		/// <summary>
		/// Determine whether or not any of the specified characters in this string.
		/// </summary>
		/// <returns>
		/// True if any of the characters in <c>anyOf</c> are matched, false if no
		/// characters match.
		/// </returns>
		/// <param name="anyOf">The characters to match.</param>
		/// <param name="startIndex">The index in which to start matching.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public bool ContainsAny(SimpleCharEnum[] anyOf, int startIndex, int count)
		{
			return IndexOfAny(anyOf, startIndex, count) >= 0;
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		public int LastIndexOf(char value)
		{
			// Same guards as IndexOf(char): invalid characters and an empty instance give -1
			// before any range check.
			if (!IsValidChar(value) || Length == 0) return -1;
			return _chars.LastIndexOf(value);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOf(char value, int startIndex)
		{
			if (!IsValidChar(value) || Length == 0) return -1;
			// startIndex is where the backward search begins, and the search moves toward index 0.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return _chars.LastIndexOf(value, startIndex);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOf(char value, int startIndex, int count)
		{
			if (!IsValidChar(value) || Length == 0) return -1;
			// count is measured backward from startIndex, as String.LastIndexOf defines it. For
			// example, startIndex 9 and count 4 search positions 6 through 9.
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", true, "string");
			return _chars.LastIndexOf(value, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		public int LastIndexOf(SimpleChar value)
		{
			return LastIndexOf((char)value);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOf(SimpleChar value, int startIndex)
		{
			return LastIndexOf((char)value, startIndex);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOf(SimpleChar value, int startIndex, int count)
		{
			return LastIndexOf((char)value, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		public int LastIndexOf(SimpleCharEnum value)
		{
			return LastIndexOf((char)value);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOf(SimpleCharEnum value, int startIndex)
		{
			return LastIndexOf((char)value, startIndex);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified character within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The character to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOf(SimpleCharEnum value, int startIndex, int count)
		{
			return LastIndexOf((char)value, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified string within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public int LastIndexOf(SimpleString value, bool IgnoreCase = false)
		{
			// Searches the whole string backward from the last index. On an empty instance this
			// passes startIndex -1 and count 0, and _getLastIndex returns -1 either way.
			return _getLastIndex(value, Length - 1, Length, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified string within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOf(SimpleString value, int startIndex, bool IgnoreCase = false)
		{
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");
			
			// startIndex + 1 covers every position from startIndex down to 0. For example,
			// startIndex 4 gives count 5, covering positions 0 through 4.
			return _getLastIndex(value, startIndex, startIndex + 1, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified string within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOf(SimpleString value, int startIndex, int count, bool IgnoreCase = false)
		{
			// Backward range, as in LastIndexOf(char, int, int).
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", true, "string");
			return _getLastIndex(value, startIndex, count, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified string within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public int LastIndexOf(string value, bool IgnoreCase = false)
		{
			if (!AllValidChars(value)) return -1;
			return _getLastIndex(value, Length - 1, Length, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified string within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOf(string value, int startIndex, bool IgnoreCase = false)
		{
			if (!AllValidChars(value)) return -1;
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return _getLastIndex(value, startIndex, startIndex + 1, IgnoreCase);
		}

		/// <summary>
		/// Reports the index of the last occurrence of a specified string within this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of value in this string, or -1 if value 
		/// is not found.
		/// </returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOf(string value, int startIndex, int count, bool IgnoreCase = false)
		{
			if (!AllValidChars(value)) return -1;
			return LastIndexOf(new SimpleString(value), startIndex, count, IgnoreCase);
		}

		private int _getLastIndex(SimpleString value, int start, int count, bool IgnoreCase)
		{
			if (value == null) throw new ArgumentNullException("value");
			return _getLastIndex(value._chars, start, count, IgnoreCase);
		}
		
		private int _getLastIndex(string value, int startIndex, int count, bool IgnoreCase)
		{
			// An empty value returns startIndex, which is Length - 1 for the whole-string
			// overloads. A zero count returns -1 before String.LastIndexOf, which keeps the -1
			// startIndex of an empty instance away from it.
			if (value.Length == 0) return startIndex;
			if (count == 0) return -1;
			return _chars.LastIndexOf(value, startIndex, count,
				IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		public int LastIndexOfAny(char[] anyOf)
		{
			if( anyOf == null )
				throw new ArgumentNullException("anyOf");

			return _chars.LastIndexOfAny(anyOf);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOfAny(char[] anyOf, int startIndex)
		{
			// The startIndex test precedes the null test, so a bad startIndex together with a null
			// anyOf reports ArgumentOutOfRangeException.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			if (anyOf == null)
				throw new ArgumentNullException("anyOf");

			return _chars.LastIndexOfAny(anyOf, startIndex);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOfAny(char[] anyOf, int startIndex, int count)
		{
			// This path has no null test. String.LastIndexOfAny raises ArgumentNullException for a
			// null anyOf once the range check has passed.
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", true, "string");
			return _chars.LastIndexOfAny(anyOf, startIndex, count);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		public int LastIndexOfAny(SimpleChar[] anyOf)
		{
			return LastIndexOfAny(_convert(anyOf));
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOfAny(SimpleChar[] anyOf, int startIndex)
		{
			return LastIndexOfAny(_convert(anyOf), startIndex);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOfAny(SimpleChar[] anyOf, int startIndex, int count)
		{
			return LastIndexOfAny(_convert(anyOf), startIndex, count);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		public int LastIndexOfAny(SimpleCharEnum[] anyOf)
		{
			return LastIndexOfAny(_convert(anyOf));
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public int LastIndexOfAny(SimpleCharEnum[] anyOf, int startIndex)
		{
			return LastIndexOfAny(_convert(anyOf), startIndex);
		}

		/// <summary>
		/// Reports the index of the last occurrence of any character in this string.
		/// </summary>
		/// <returns>
		/// The index of the last occurrence of any character in anyOf, or -1
		/// if no character is found.
		/// </returns>
		/// <param name="anyOf">The set of characters to search for.</param>
		/// <param name="startIndex">The index in which to start searching from.</param>
		/// <param name="count">The number of characters to search.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public int LastIndexOfAny(SimpleCharEnum[] anyOf, int startIndex, int count)
		{
			return LastIndexOfAny(_convert(anyOf), startIndex, count);
		}
		
		/// <summary>
		/// Reports whether or not this contains a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found within this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool Contains(char value)
		{
			// The character is searched as a one-character string with String.Contains, which is
			// ordinal. No IsValidChar test is made.
			return _chars.Contains(value.ToString());
		}

		/// <summary>
		/// Reports whether or not this contains a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found within this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool Contains(SimpleChar value)
		{
			return Contains((char)value);
		}

		/// <summary>
		/// Reports whether or not this contains a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found within this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool Contains(SimpleCharEnum value)
		{
			return Contains((char)value);
		}

		/// <summary>
		/// Reports whether or not this contains a specific UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if value is found within this string, false otherwise.</returns>
		/// <param name="value">The string to search for.</param>
		public bool Contains(SimpleString value)
		{
			if (value == null) throw new ArgumentNullException("value");
			// An empty value is contained in every string, so this returns true for
			// SimpleString.Empty. The string overload below returns false for "".
			return _chars.Contains(value._chars);
		}

		/// <summary>
		/// Reports whether or not this contains a specific UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if value is found within this string, false otherwise.</returns>
		/// <param name="value">The string to search for.</param>
		public bool Contains(string value)
		{
			// AllValidChars inside IndexOf makes "" not found and turns null into an
			// ArgumentNullException.
			return IndexOf(value, false) >= 0;
		}

		/// <summary>
		/// Reports whether or not this ends with a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found at the end of this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool EndsWith(char value)
		{
			// EndsWith(char) makes no IsValidChar test, while StartsWith(char) makes one.
			if (Length == 0) return false;
			return _chars[ Length - 1 ] == value;
		}

		/// <summary>
		/// Reports whether or not this ends with a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found at the end of this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool EndsWith(SimpleChar value)
		{
			return EndsWith((char)value);
		}

		/// <summary>
		/// Reports whether or not this ends with a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found at the end of this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool EndsWith(SimpleCharEnum value)
		{
			return EndsWith((char)value);
		}

		/// <summary>
		/// Reports whether or not this ends with a specific UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if value is found at the end of this string, false otherwise.</returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public bool EndsWith(SimpleString value, bool IgnoreCase = false)
		{
			if (value == null) throw new ArgumentNullException("value");
			// An empty value returns false here, unlike String.EndsWith, which returns true for
			// "". A value longer than this string cannot match.
			if (value.Length > Length || value.Length == 0) return false;

			// Aligns the first character of value with the tail of this string. For example,
			// Length 6 and a value of length 2 compare positions 4 and 5.
			int startIndex = Length - value.Length;
			for (int i = 0; i < value.Length; i++)
			{
				if (IgnoreCase)
				{
					// char.ToUpper uses the current culture, while Equals, Compare and IndexOf
					// ignore case with OrdinalIgnoreCase. Case-insensitive results here can
					// therefore differ from those methods under some cultures.
					if (char.ToUpper(value._chars[i]) != char.ToUpper(_chars[i + startIndex]))
						return false;
				}
				else if(value._chars[i] != _chars[i + startIndex])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Reports whether or not this ends with a specific string.
		/// </summary>
		/// <returns>True if value is found at the end of this string, false otherwise.</returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public bool EndsWith(string value, bool IgnoreCase = false)
		{
			// Checking AllValidChars first lets newString skip the filter. Invalid or empty text
			// returns false, and null throws ArgumentNullException.
			if (!AllValidChars(value)) return false;

			SimpleString ss = newString(value);
			return EndsWith(ss, IgnoreCase);
		}

		/// <summary>
		/// Reports whether or not this begins with a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found at the start of this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool StartsWith(char value)
		{
			// An empty instance or an invalid character gives false before index 0 is read.
			if (Length == 0 || !IsValidChar(value)) return false;
			return _chars[0] == value;
		}

		/// <summary>
		/// Reports whether or not this begins with a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found at the start of this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool StartsWith(SimpleChar value)
		{
			return StartsWith((char)value);
		}

		/// <summary>
		/// Reports whether or not this begins with a specific UseFullness.SimpleChar.
		/// </summary>
		/// <returns>True if value is found at the start of this string, false otherwise.</returns>
		/// <param name="value">The character to search for.</param>
		public bool StartsWith(SimpleCharEnum value)
		{
			return StartsWith((char)value);
		}

		/// <summary>
		/// Reports whether or not this begins with a specific UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if value is found at the start of this string, false otherwise.</returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public bool StartsWith(SimpleString value, bool IgnoreCase = false)
		{
			if (value == null) throw new ArgumentNullException("value");
			// Same limits as EndsWith: an empty value, or one longer than this string, returns
			// false.
			if (value.Length > Length || value.Length == 0) return false;

			for (int i = 0; i < value.Length; i++)
			{
				if (IgnoreCase)
				{
					// Culture-sensitive case folding, as in EndsWith.
					if (char.ToUpper(value._chars[i]) != char.ToUpper(_chars[i]))
						return false;
				}
				else if(value._chars[i] != _chars[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Reports whether or not this begins with a specific UseFullness.SimpleString.
		/// </summary>
		/// <returns>True if value is found at the start of this string, false otherwise.</returns>
		/// <param name="value">The string to search for.</param>
		/// <param name="IgnoreCase">True to treat upper and lowercase characters as equals.</param>
		public bool StartsWith(string value, bool IgnoreCase = false)
		{
			if (!AllValidChars(value)) return false;

			SimpleString ss = newString(value);
			return StartsWith(ss, IgnoreCase);

		}

		// Methodized string manipulation //////////////////////////////

		private SimpleString _reverse(int startIndex, int count)
		{
			// Reverses a copy in place and leaves the characters outside the range untouched. For
			// example, "abcdef" with startIndex 1 and count 3 becomes "adcbef". The result goes
			// through the filtering char[] constructor.
			char[] chars = _chars.ToCharArray();
			Array.Reverse(chars, startIndex, count);
			return new SimpleString(chars);
		}

		/// <summary>
		/// Reverse this entire string.
		/// </summary>
		/// <returns>A new, reversed string.</returns>
		public SimpleString Reverse()
		{
			return _reverse(0, Length);
		}

		/// <summary>
		/// Reverse the string starting at an index.
		/// </summary>
		/// <returns>A new, reversed string.</returns>
		/// <param name="startIndex">The index to begin reversing the string from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public SimpleString Reverse(int startIndex)
		{
			// startIndex equal to Length is rejected, so an empty instance throws for every
			// startIndex. Reverse() with no arguments is the form that accepts an empty string.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return _reverse(startIndex, Length - startIndex);
		}

		/// <summary>
		/// Reverse the string starting at an index and running for a specified number
		/// of characters.
		/// </summary>
		/// <returns>A new, reversed string.</returns>
		/// <param name="startIndex">The index to begin reversing the string from.</param>
		/// <param name="count">The number of characters to reverse.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public SimpleString Reverse(int startIndex, int count)
		{
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", "string");

			return _reverse(startIndex, count);
		}

		/// <summary>
		/// Copies a range of characters from this string to an input array.
		/// </summary>
		/// <param name="sourceIndex">The index to begin copying a range from.</param>
		/// <param name="array">The output data structure to copy characters into.</param>
		/// <param name="arrayIndex">The index in which to begin copying characters into.</param>
		/// <param name="count">The number of characters to copy.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when sourceIndex + count is greater than the length of the source string.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// Throw when the given array is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Throw when arrayIndex + count is greater than the length of the destinations array.
		/// </exception>
		public void CopyTo(int sourceIndex, char[] array, int arrayIndex, int count)
		{
			// The source range is validated before the destination, so a bad source range is
			// reported first even when array is null.
			ExceptionHelper.IndexRange(sourceIndex, count, Length, "sourceIndex", "count", "string");
			ExceptionHelper.CopyToArray(count, array, arrayIndex);

			_chars.CopyTo(sourceIndex, array, arrayIndex, count);
		}

		/// <summary>
		/// Copies a range of characters from this string to an input array.
		/// </summary>
		/// <param name="sourceIndex">The index to begin copying a range from.</param>
		/// <param name="array">The output data structure to copy characters into.</param>
		/// <param name="arrayIndex">The index in which to begin copying characters into.</param>
		/// <param name="count">The number of characters to copy.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when sourceIndex + count is greater than the length of the source string.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// Throw when the given array is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Throw when arrayIndex + count is greater than the length of the destinations array.
		/// </exception>
		public void CopyTo(int sourceIndex, SimpleChar[] array, int arrayIndex, int count)
		{
			ExceptionHelper.IndexRange(sourceIndex, count, Length, "sourceIndex", "count", "string");
			ExceptionHelper.CopyToArray(count, array, arrayIndex);

			for (int i = 0; i < count; i++)
			{
				// Each character is cast to SimpleChar as it is copied. Nothing is written until
				// both checks pass.
				array[ arrayIndex + i ] = (SimpleChar)_chars[ sourceIndex + i ];
			}
		}

		/// <summary>
		/// Copies a range of characters from this string to an input array.
		/// </summary>
		/// <param name="sourceIndex">The index to begin copying a range from.</param>
		/// <param name="array">The output data structure to copy characters into.</param>
		/// <param name="arrayIndex">The index in which to begin copying characters into.</param>
		/// <param name="count">The number of characters to copy.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when sourceIndex + count is greater than the length of the source string.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// Throw when the given array is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Throw when arrayIndex + count is greater than the length of the destinations array.
		/// </exception>
		public void CopyTo(int sourceIndex, SimpleCharEnum[] array, int arrayIndex, int count)
		{
			ExceptionHelper.IndexRange(sourceIndex, count, Length, "sourceIndex", "count", "string");
			ExceptionHelper.CopyToArray(count, array, arrayIndex);

			for (int i = 0; i < count; i++)
			{
				array[ arrayIndex + i ] = (SimpleCharEnum)_chars[ sourceIndex + i ];
			}
		}

		/// <summary>
		/// Inserts a UseFullness.SimpleString at a given index in this UseFullness.SimpleString.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString with the inserted string.</returns>
		/// <param name="startIndex">The index at which to place the new UseFullness.SimpleString.</param>
		/// <param name="value">The string to place into the new string.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown when value is null.
		/// </exception>
		public SimpleString Insert(int startIndex, SimpleString value)
		{
			if (value == null) throw new ArgumentNullException("value");
			// Unlike Remove and Substring, startIndex may equal Length, which appends value at the
			// end. value reaches String.Insert through the implicit conversion to string.
			if (startIndex < 0 || startIndex > Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return newString(_chars.Insert(startIndex, value));
		}

		/// <summary>
		/// Concatenates multiple UseFullness.SimpleStrings using the provided separator.
		/// </summary>
		/// <returns>The concatenated strings.</returns>
		/// <param name="aggregateString">A separator which will be inserted in between appended strings.</param>
		/// <param name="values">An enumeration of strings to combine.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown when values is null.
		/// </exception>
		public static SimpleString Join(SimpleString separator, IEnumerable<SimpleString> values)
		{
			if (values == null)
				throw new ArgumentNullException("values");

			// string.Join<T> formats each element through ToString and writes an empty string for
			// null elements. The result is built only from SimpleString text, so newString skips
			// the filter.
			return newString(string.Join<SimpleString>(separator._chars, values));
		}

		/// <summary>
		/// Concatenates an array of UseFullness.SimpleStrings using the provided separator.
		/// </summary>
		/// <returns>The concatenated strings.</returns>
		/// <param name="aggregateString">A separator which will be inserted in between appended strings.</param>
		/// <param name="values">An enumeration of strings to combine.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown when values is null.
		/// </exception>
		public static SimpleString Join(SimpleString separator, params SimpleString[] values)
		{
			return Join(separator, (IEnumerable<SimpleString>)values);
		}

		/// <summary>
		/// Concatenates a range within an array of UseFullness.SimpleStrings using the provided separator.
		/// </summary>
		/// <returns>The concatenated strings.</returns>
		/// <param name="aggregateString">A separator which will be inserted in between appended strings.</param>
		/// <param name="values">An enumeration of strings to combine.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown when values is null.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// Or when startIndex + count is greater than the length of the source string.
		/// </exception>
		public static SimpleString Join(SimpleString separator, SimpleString[] values, int startIndex, int count)
		{
			if (values == null)
				throw new ArgumentNullException("values");

			ExceptionHelper.IndexRange(startIndex, count, values.Length, "startIndex", "count", "array");

			// The slice is copied into its own array so Join sees only count elements. For
			// example, startIndex 2 and count 3 join values[2], values[3] and values[4].
			SimpleString[] strs = new SimpleString[ count ];
			Array.Copy(values, startIndex, strs, 0, count);

			return Join(separator, (IEnumerable<SimpleString>)strs); 
		}

		/// <summary>
		/// Concatenate two UseFullness.SimpleStrings.
		/// </summary>
		/// <param name="arg0">The first string to concatenate.</param>
		/// <param name="arg1">The second string to concatenate.</param>
		/// <returns>The concatenated strings.</returns>
		public static SimpleString Concat(SimpleString arg0, SimpleString arg1)
		{
			// Null operands are treated as Empty. So null + s yields the text of s, and null +
			// null yields an empty instance.
			if (arg0 == null) arg0 = Empty;
			 if (arg1 == null) arg1 = Empty;

			SimpleString str = newString(arg0._chars + arg1._chars);
			return str;
		}

		/// <summary>
		/// Concatenate three UseFullness.SimpleStrings.
		/// </summary>
		/// <param name="arg0">The first string to concatenate.</param>
		/// <param name="arg1">The second string to concatenate.</param>
		/// <param name="arg2">The third string to concatenate.</param>
		/// <returns>The concatenated strings.</returns>
		public static SimpleString Concat(SimpleString arg0, SimpleString arg1, SimpleString arg2)
		{
			if(arg0 == null) arg0 = Empty;
			if(arg1 == null) arg1 = Empty;
			if(arg2 == null) arg2 = Empty;

			SimpleString str = newString(arg0._chars + arg1._chars + arg2._chars);
			return str;
		}

		/// <summary>
		/// Concatenates a collection of UseFullness.SimpleStrings.
		/// </summary>
		/// <returns>The concatenated string.</returns>
		/// <param name="values">A collection of strings to concatenate.</param>
		public static SimpleString Concat(params SimpleString[] values)
		{
			if (values == null)
				throw new ArgumentNullException("values");

			// The cast selects string.Concat<T>(IEnumerable<T>), which concatenates the ToString
			// text of each element.
			return newString(string.Concat((IEnumerable<SimpleString>)values));
		}

		/// <summary>
		/// Concatenate two UseFullness.SimpleStrings.
		/// </summary>
		/// <param name="s1">The first string to concatenate.</param>
		/// <param name="s2">The second string to concatenate.</param>
		/// <returns>The concatenated strings.</returns>
		public static SimpleString operator +(SimpleString s1, SimpleString s2)
		{
			// Inherits the null handling of Concat, so the operator never throws for null
			// operands.
			return Concat(s1, s2);
		}

		/// <summary>
		/// Right-align the characters in this string by padding with a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString of the right-aligned and padded characters in this string.</returns>
		public SimpleString PadLeft( int totalWidth, char paddingChar )
		{
			if (totalWidth < 0) throw new ArgumentOutOfRangeException("totalWidth");
			// A totalWidth below Length returns this same instance. A totalWidth equal to Length
			// produces a new instance with the same text.
			if (totalWidth < Length) return this;
			// An invalid padding character is replaced by '_' rather than rejected. For example,
			// "ab" padded to width 5 with an invalid character gives "___ab".
			if (!IsValidChar(paddingChar)) paddingChar = '_';
			return newString(_chars.PadLeft(totalWidth, paddingChar));

		}

		/// <summary>
		/// Right-align the characters in this string by padding with a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString of the right-aligned and padded characters in this string.</returns>
		public SimpleString PadLeft(int totalWidth, SimpleChar paddingChar)
		{
			return PadLeft(totalWidth, (char)paddingChar);
		}

		/// <summary>
		/// Right-align the characters in this string by padding with a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString of the right-aligned and padded characters in this string.</returns>
		public SimpleString PadLeft(int totalWidth, SimpleCharEnum paddingChar = SimpleCharEnum._)
		{
			return PadLeft(totalWidth, (char)paddingChar);
		}

		/// <summary>
		/// Left-align the characters in this string by padding with a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString of the left-aligned and padded characters in this string.</returns>
		public SimpleString PadRight(int totalWidth, char paddingChar)
		{
			if (totalWidth < 0) throw new ArgumentOutOfRangeException("totalWidth");
			if (totalWidth < Length) return this;
			// Follows the same rules as PadLeft. For example, "ab" padded to width 5 with an
			// invalid character gives "ab___".
			if (!IsValidChar(paddingChar)) paddingChar = '_';
			return newString(_chars.PadRight(totalWidth, paddingChar));

		}

		/// <summary>
		/// Left-align the characters in this string by padding with a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString of the left-aligned and padded characters in this string.</returns>
		public SimpleString PadRight(int totalWidth, SimpleChar paddingChar)
		{
			return PadRight(totalWidth, (char)paddingChar);
		}

		/// <summary>
		/// Left-align the characters in this string by padding with a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>A new UseFullness.SimpleString of the left-aligned and padded characters in this string.</returns>
		public SimpleString PadRight(int totalWidth, SimpleCharEnum paddingChar = SimpleCharEnum._)
		{
			return PadRight(totalWidth, (char)paddingChar);
		}

		/// <summary>
		/// Removes all the characters from this UseFullness.SimpleString beginning from a provided index.
		/// </summary>
		/// <returns>The removed string.</returns>
		/// <param name="startIndex">The index to begin removal from.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public SimpleString Remove(int startIndex)
		{
			// startIndex equal to Length is rejected, although String.Remove accepts it.
			// Remove(startIndex) therefore always throws on an empty instance.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			// Keeps positions 0 through startIndex - 1. For example, "abcdef" with startIndex 2
			// gives "ab".
			return newString(_chars.Remove(startIndex));
		}

		/// <summary>
		/// Removes a range of characters from this UseFullness.SimpleString beginning from a provided index.
		/// </summary>
		/// <returns>The resultant UseFullness.SimpleString.</returns>
		/// <param name="startIndex">The index to begin removal from.</param>
		/// <param name="count">The number of characters to remove.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + count is greater than the length of the source string.
		/// </exception>
		public SimpleString Remove(int startIndex, int count)
		{
			ExceptionHelper.IndexRange(startIndex, count, Length, "startIndex", "count", "string");

			return newString(_chars.Remove(startIndex, count));
		}
		
		/// <summary>
		/// Retrieves a portion of the characters within this UseFullness.SimpleString.
		/// </summary>
		/// <returns>The retrieved UseFullness.SimpleString.</returns>
		/// <param name="startIndex">The index to begin substring selection at.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex is less than 0 or greater or equal to the length of the
		/// source string.
		/// </exception>
		public SimpleString Substring(int startIndex)
		{
			// startIndex equal to Length throws here, though String.Substring returns "" for it.
			// Substring(startIndex) on an empty instance always throws.
			if (startIndex < 0 || startIndex >= Length)
				throw new ArgumentOutOfRangeException("startIndex");

			return newString(_chars.Substring(startIndex));
		}

		/// <summary>
		/// Retrieves a portion of the characters within this UseFullness.SimpleString.
		/// </summary>
		/// <returns>The retrieved UseFullness.SimpleString.</returns>
		/// <param name="startIndex">The index to begin substring selection at.</param>
		/// <param name="length">The number of characters to retrieve.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Throw when startIndex + length is greater than the length of the source string.
		/// </exception>
		public SimpleString Substring(int startIndex, int length)
		{
			ExceptionHelper.IndexRange(startIndex, length, Length, "startIndex", serLength, "string");
			return newString(_chars.Substring(startIndex, length));

		}

		/// <summary>
		/// Returns a copy of the current UseFullness.SimpleString in lower case.
		/// </summary>
		/// <returns>A copy of the current UseFullness.SimpleString in lower case.</returns>
		public SimpleString ToLower()
		{
			// Invariant casing gives the same result under every culture, unlike the
			// culture-sensitive IgnoreCase in StartsWith and EndsWith.
			return newString(_chars.ToLowerInvariant());
		}

		/// <summary>
		/// Returns a copy of the current UseFullness.SimpleString in upper case.
		/// </summary>
		/// <returns>A copy of the current UseFullness.SimpleString in upper case.</returns>
		public SimpleString ToUpper()
		{
			return newString(_chars.ToUpperInvariant());
		}

		// Split and combine

		private char[] splitCheck(char[] separator)
		{
			// A null or empty separator list falls back to '_' as the delimiter, unlike
			// String.Split, which splits on white space in that case.
			if (separator == null || separator.Length == 0)
				return new char[] { '_' };
			return separator;
		}
		private string[] splitCheck(SimpleString[] sep)
		{
			// For SimpleString separators the fallback is the one-character string "_".
			if (sep == null || sep.Length == 0)
				return new string[] { "_" };
			else return Array.ConvertAll(sep, (sStr) => sStr._chars);
		}
		private char[] splitCheck(SimpleChar[] sep)
		{
			if (sep == null || sep.Length == 0)
				return new char[] { '_' };
			
			else return _convert(sep);
		}
		private char[] splitCheck(SimpleCharEnum[] sep)
		{
			if (sep == null || sep.Length == 0)
				return new char[] { '_' };

			else return _convert(sep);
		}

		private SimpleString[] splitCombine(string[] splitStrings)
		{
			SimpleString[] ret = new SimpleString[ splitStrings.Length ];
			// Every piece is a substring of this string, so newString skips the filter.
			for (int i = 0; i < splitStrings.Length; i++)
				ret[ i ] = newString(splitStrings[ i ]);

			return ret;
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char arr<s/>ay.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(params char[] separator)
		{ 
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(params SimpleChar[] separator)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(params SimpleCharEnum[] separator)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(char[] separator, StringSplitOptions options)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(SimpleChar[] separator, StringSplitOptions options)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(SimpleCharEnum[] separator, StringSplitOptions options)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific UseFullness.SimpleString or UseFullness.SimpleString array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The UseFullness.SimpleString used to determine a separation between strings.</param>
		public SimpleString[] Split(SimpleString[] separator, StringSplitOptions options)
		{
			string[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(char[] separator, int count, StringSplitOptions options)
		{
			char[] splitChars = splitCheck(separator);
			// A negative count is rejected here before splitting. The other count overloads leave
			// that check to String.Split.
			if (count < 0) throw new ArgumentOutOfRangeException("count");
			return splitCombine(_chars.Split(splitChars, count, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(SimpleChar[] separator, int count, StringSplitOptions options)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, count, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific char or char array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The char used to determine a separation between strings.</param>
		public SimpleString[] Split(SimpleCharEnum[] separator, int count, StringSplitOptions options)
		{
			char[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, count, options));
		}

		/// <summary>
		/// Splits a UseFullness.SimpleString into an array of UseFullness.SimpleStrings which
		/// are delimited by a specific UseFullness.SimpleString or UseFullness.SimpleString array.
		/// </summary>
		/// <returns>The split UseFullness.SimpleString array.</returns>
		/// <param name="separator">The UseFullness.SimpleString used to determine a separation between strings.</param>
		public SimpleString[] Split(SimpleString[] separator, int count, StringSplitOptions options)
		{
			string[] splitChars = splitCheck(separator);
			return splitCombine(_chars.Split(splitChars, count, options));
		}

		/// <summary>
		/// Replaces all occurrences of a given UseFullness.SimpleChar in this string with a 
		/// different UseFullness.SimpleChar.
		/// </summary>
		/// <returns>The resultant UseFullness.SimpleString. If <c>newChar</c> is not a valid
		/// UseFullness.SimpleChar, the <c>SimpleString</c> not change.</returns>
		/// <param name="oldChar">The char to replace.</param>
		/// <param name="newChar">The char to replace oldChar with.</param>
		public SimpleString Replace(char oldChar, char newChar)
		{
			// An invalid newChar returns this unchanged instead of throwing. oldChar is not
			// tested; if it does not occur, the text is unchanged.
			if (!IsValidChar(newChar)) return this;
			return newString(_chars.Replace(oldChar, newChar));
		}

		/// <summary>
		/// Replaces all occurrences of a given UseFullness.SimpleChar in this string with a 
		/// different UseFullness.SimpleChar.
		/// </summary>
		/// <returns>The resultant UseFullness.SimpleString. If <c>newChar</c> is not a valid
		/// UseFullness.SimpleChar, the <c>SimpleString</c> not change.</returns>
		/// <param name="oldChar">The char to replace.</param>
		/// <param name="newChar">The char to replace oldChar with.</param>
		public SimpleString Replace(SimpleChar oldChar, SimpleChar newChar)
		{
			return Replace((char)oldChar, (char)newChar);
		}

		/// <summary>
		/// Replaces all occurrences of a given UseFullness.SimpleChar in this string with a 
		/// different UseFullness.SimpleChar.
		/// </summary>
		/// <returns>The resultant UseFullness.SimpleString. If <c>newChar</c> is not a valid
		/// UseFullness.SimpleChar, the <c>SimpleString</c> not change.</returns>
		/// <param name="oldChar">The char to replace.</param>
		/// <param name="newChar">The char to replace oldChar with.</param>
		public SimpleString Replace(SimpleCharEnum oldChar, SimpleCharEnum newChar)
		{
			return Replace((char)oldChar, (char)newChar);
		}

		/// <summary>
		/// Replaces all occurrences of a given UseFullness.SimpleString in this string with another
		/// UseFullness.SimpleString.
		/// </summary>
		/// <returns>The resultant UseFullness.SimpleString.</returns>
		/// <param name="oldValue">The UseFullness.SimpleString to replace.</param>
		/// <param name="newValue">The UseFullness.SimpleString to replace oldValue with.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Throw when oldValue is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Throw when oldValue is the empty string (""). Strings cannot be replaced by the UseFullness.SimpleChar
		/// "\0" as that is the terminating character for strings. This exception is thrown even
		/// when the parameters mask the contents of the
		/// empty string.
		/// </exception>
		public SimpleString Replace(SimpleString oldValue, SimpleString newValue)
		{
			if (oldValue == null) throw new ArgumentNullException("oldValue");
			// String.Replace cannot replace an empty string, so the empty case is rejected here
			// with a message naming the parameter.
			if (oldValue.Length == 0) throw new ArgumentException("oldValue is an empty string.", "oldValue");
			return newString(_chars.Replace(oldValue._chars, newValue._chars));
		}

		/// <summary>
		/// Removes all occurrences of a given UseFullness.SimpleString.
		/// </summary>
		/// <returns>The result string.</returns>
		/// <param name="value">The string to remove.</param>
		public SimpleString Delete(SimpleString value)
		{
			// Contains runs first and throws ArgumentNullException for null before value.Length is
			// read. An empty value is contained everywhere, so the Length test returns this for
			// it.
			if (!Contains(value) || value.Length == 0) return this;
			
			else
				return newString(_chars.Replace(value._chars, ""));

		}

		/// <summary>
		/// Removes all occurrences of a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>The result string.</returns>
		/// <param name="value">The char to remove.</param>
		public SimpleString Delete(char value)
		{
			// An absent character returns this same instance without allocating.
			if (!Contains(value)) return this;

			else return
				newString(_chars.Replace(value.ToString(), ""));

		}

		/// <summary>
		/// Removes all occurrences of a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>The result string.</returns>
		/// <param name="value">The char to remove.</param>
		public SimpleString Delete(SimpleChar value)
		{
			return Delete((char)value);
		}

		/// <summary>
		/// Removes all occurrences of a given UseFullness.SimpleChar.
		/// </summary>
		/// <returns>The result string.</returns>
		/// <param name="value">The char to remove.</param>
		public SimpleString Delete(SimpleCharEnum value)
		{
			return Delete((char)value);
		}

		// Certainly we need ToString here... //////////////////////////

		/// <summary>
		/// Retrieves the string value of this UseFullness.SimpleString.
		/// </summary>
		/// <returns>The string value of this UseFullness.SimpleString.</returns>
		public override string ToString()
		{
			// Returns the stored, normalized instance rather than a copy, since strings are
			// immutable.
			return _chars;
		}

		// Finally! I need iteration! /////////////////////////////

		/// <summary>
		/// A UseFullness.SimpleString enumerator.
		/// </summary>
		public struct Enumerator : IEnumerator<char>, IEnumerator<SimpleChar>, IEnumerator<SimpleCharEnum>, IDisposableCheck, ICloneable
		{

			/// <summary>
			/// _str becomes null on Dispose. next is the position to read next, or -1 once the end
			/// has been passed.
			/// </summary>
			private SimpleString _str;
			private int next;
			private SimpleChar curChar;
			private bool _disposed;

			internal Enumerator(SimpleString str)
			{
				_str = str;
				next = 0;
				curChar = default(SimpleChar);
				_disposed = false;
			}

			/// <summary>
			/// Retrieves the current value of the UseFullness.SimpleString enumerator at the
			/// current position.
			/// </summary>
			public SimpleChar Current
			{
				get
				{
					// Every member runs the disposed check first, so it runs before _str, null
					// after Dispose, is touched.
					checkChanged();
					// Before the first MoveNext and after the last one, this returns
					// default(SimpleChar).
					return curChar;
				}
			}
			object IEnumerator.Current
			{
				get { return Current; }
			}
			char IEnumerator<char>.Current
			{
				get { return (char)Current; }
			}
			SimpleCharEnum IEnumerator<SimpleCharEnum>.Current
			{
				get { return (SimpleCharEnum)Current; }
			}

			private void checkChanged()
			{
				ExceptionHelper.CheckDisposed(this);
			}

			/// <summary>
			/// Indicates whether or not this SimpleStrings.Enumerator has been disposed.
			/// </summary>
			public bool IsDisposed
			{
				get { return _disposed; }
			}
			/// <summary>
			/// Dispose of this SimpleStrings.Enumerator.
			/// </summary>
			public void Dispose()
			{
				// Repeated Dispose calls do nothing. The enumerator is a struct, so disposing one
				// copy leaves other copies untouched.
				if (IsDisposed) return;
				_disposed = true;
				_str = null;
			}
			/// <summary>
			/// Move to the next UseFullness.SimpleChar in the collection.
			/// </summary>
			/// <returns>True if the next value exists, false otherwise.</returns>
			public bool MoveNext()
			{
				checkChanged();

				// Once the end is reached, next stays at -1. Further calls then return false
				// without reading _str again.
				if (next < 0)
					return false;
				else if (next < _str.Length)
				{
					// Reads the character at next and then advances. Current returns this cached
					// value.
					curChar = (SimpleChar)_str._chars[ next++ ];
					return true;
				}
				else
				{
					curChar = default(SimpleChar);
					next = -1;
					return false;
				}
			}
			/// <summary>
			/// Reset the enumerator to its beginning-most state.
			/// </summary>
			void IEnumerator.Reset()
			{
				checkChanged();

				// Reset is only reachable through IEnumerator; foreach never calls it.
				next = 0;
				curChar = default(SimpleChar);
			}

			/// <summary>
			/// Clone this SimpleStrings.Enumerator.
			/// </summary>
			/// <returns>A copy of this SimpleStrings.Enumerator.</returns>
			public Enumerator Clone()
			{
				// The copy shares the source string and continues from the same position
				// independently of this one.
				return new Enumerator() { _disposed = false, _str = _str, curChar = curChar, next = next };
			}
			object ICloneable.Clone()
			{
				return Clone();
			}
		}

		/// <summary>
		/// A shared empty UseFullness.SimpleString instance.
		/// </summary>
		public static readonly SimpleString Empty = newString(string.Empty);

		/// <summary>
		/// Retrieves an enumerator for this UseFullness.SimpleString.
		/// </summary>
		/// <returns>An enumerator for this UseFullness.SimpleString.</returns>
		public Enumerator GetEnumerator()
		{
			// Returning the struct lets foreach over a SimpleString avoid boxing. The interface
			// implementations below box a copy.
			return new Enumerator(this);
		}

		IEnumerator<char> IEnumerable<char>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator<SimpleChar> IEnumerable<SimpleChar>.GetEnumerator()
		{
			return GetEnumerator();
		}
		IEnumerator<SimpleCharEnum> IEnumerable<SimpleCharEnum>.GetEnumerator()
		{
			return GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
