using System;

namespace UseFullness.Linq {
    /// <summary>Helper class containing methods to manipulate strings.</summary>
    public static class StringExtensions {
        /// <summary>Reverses a section of a string</summary>
        /// <remarks>Additionally, this method checks for surrogate runes.
        /// If starting position cuts off surrogate, then that end is swapped.</remarks>
        /// <param name="str">The string to reverse.</param>
        /// <param name="startIndex">The starting index out of the character string.</param>
        /// <param name="count">The number of characters remaining in the string to reverse.</param>
        /// <returns>The new string cloned and reversed.</returns>
        public static string Reverse( this string str, int startIndex, int count ) {
            if( str == null ) throw new ArgumentNullException( "str" );

            // Checks args
            ExceptionHelper.IndexRange( startIndex, count, // params
                                        str.Length, // string length
                                        "startIndex", "count", "string" ); // names

            // The range is validated above, so _doReverse receives in-range arguments.
            return _doReverse( str, startIndex, count );
        }

        /// <summary>Reverses the string starting at the sepcified start index.</summary>
        /// <param name="str">The string to reverse.</param>
        /// <param name="startIndex">The starting index out of the character string.</param>
        /// <returns>The new string cloned and reversed.</returns>
        public static string Reverse( this string str, int startIndex ) {
            if( str == null ) throw new ArgumentNullException( "str" );
            // startIndex must fall inside the string, so an empty string always throws here.
            if( startIndex < 0 || startIndex >= str.Length ) throw new ArgumentOutOfRangeException( "startIndex" );

            return _doReverse( str, startIndex, str.Length - startIndex );
        }

        /// <summary>Reverses the entire string.</summary>
        /// <param name="str">The string to reverse.</param>
        /// <returns>The new string cloned and reversed.</returns>
        public static string Reverse( this string str ) {
            if( str == null ) throw new ArgumentNullException( "str" );

            // An empty string yields an empty result.
            return _doReverse( str, 0, str.Length );
        }

        /// <summary>Handles internals reversing</summary>
        private static string _doReverse( string str, int startIndex, int count ) {
            // Setup
            char[] res = new char[str.Length];

            // Check if we cut off surrogates
            if( startIndex > 0 && IsSurrogatePair( str, startIndex - 1 ) ) {
                // If the range starts on the trail half of a pair (H L with L at startIndex), the
                // trail is skipped so the pair is not split. Example: startIndex 2 and count 3
                // become 3 and 2.
                startIndex++;
                count--;
            } // careful we don't want startIndex to be out-of-range
            // If the range ends on a lead whose trail lies just outside, that lead is left in
            // place by shrinking count.
            if( startIndex + count < str.Length && IsSurrogatePair( str, startIndex + count - 1 ) ) {
                count--;
            } // no need for extra check since count will make sure its ok

            // Copy over first [0 to si) characters
            int i;
            // Characters before the range are copied unchanged.
            for (i = 0; i < startIndex; i++)
                res[i] = str[i];

            // Copy over twixt [si+count to length) characters
            i = startIndex + count;
            // Characters after the range are copied unchanged.
            for (; i < str.Length; i++)
                res[i] = str[i];

            // Setup to reverse
            for( int x = startIndex, y = startIndex + count - 1;
                x < startIndex + count; x++, y-- ) {
                // Check if we have surrogate at multiple string positions
                if( y > 0 && IsSurrogatePair( str, y - 1 ) ) { // handle swapping surrogage
                    // A pair met while reading backwards is written lead then trail, so "aHL"
                    // becomes "HLa" rather than the invalid "LHa".
                    res[x + 1] = str[y];
                    res[x]     = str[y - 1];

                    x++;
                    // The pair takes two slots, so both cursors move one step extra.
                    y--; // extra inc/dec; (loop handles other inc/dec)
                } else res[x] = str[y];
            }

            return new string( res );
        }

        /// <summary>Determines whether any of the characters are found in the string</summary>
        /// <param name="str">The string to search through</param>
        /// <param name="anyOf">The characters to search for within the string</param>
        /// <returns>True if at least one element is found; otherwise false.</returns>
        public static bool ContainsAny( this string str, char[] anyOf ) {
            if( str == null ) throw new ArgumentNullException( "str" );

            // IndexOfAny returns -1 when no character matches; a null anyOf makes
            // string.IndexOfAny throw ArgumentNullException.
            return str.IndexOfAny( anyOf ) >= 0;
        }

        /// <summary>Determines whether any of the characters are found within the string</summary>
        /// <param name="str">The string to search through</param>
        /// <param name="anyOf">The characters to search for within the string</param>
        /// <param name="startIndex">The initial char to start searching at (inclusive)</param>
        /// <returns>True if at least one element is found; otherwise false.</returns>
        public static bool ContainsAny( this string str, char[] anyOf, int startIndex ) {
            if( str == null ) throw new ArgumentNullException( "str" );

            return str.IndexOfAny( anyOf, startIndex ) >= 0;
        }

        /// <summary>Determines whether any of the characters are found within the string</summary>
        /// <param name="str">The string to search through</param>
        /// <param name="anyOf">The characters to search for within the string</param>
        /// <param name="startIndex">The initial char to start searching at (inclusive)</param>
        /// <param name="count">The number of characters to iterate (to determine unsafe area)</param>
        /// <returns>True if at least one element is found; otherwise false.</returns>
        public static bool ContainsAny( this string str, char[] anyOf, int startIndex, int count ) {
            if( str == null ) throw new ArgumentNullException( "str" );

            ExceptionHelper.IndexRange( startIndex, count,
                str.Length,
                "startIndex", "count", "string" );

            return str.IndexOfAny( anyOf, startIndex, count ) >= 0;
        }

        /// <summary>Determines whether a character is the lead surrogage</summary>
        /// <param name="c">The char to check</param>
        /// <returns>True if the character is a lead surrogage; otherwise false.</returns>
        public static bool IsSurrogateLead( this char c ) {
            // A lead (high) surrogate lies in the UTF-16 range D800 to DBFF.
            return c >= 0xD800 && c <= 0xDBFF;
        }

        /// <summary>Determines whether a character is the trail surrogage</summary>
        /// <param name="c">The char to check</param>
        /// <returns>True if the character is a trail surrogage; otherwise false.</returns>
        public static bool IsSurrogateTrail( this char c ) {
            // A trail (low) surrogate lies in the UTF-16 range DC00 to DFFF.
            return c >= 0xDC00 && c <= 0xDFFF;
        }

        /// <summary>Determines whether a character is a surrogate pair in the string</summary>
        /// <param name="str">The string to check against</param>
        /// <param name="index">The char index to see if it starts a surrogate pair</param>
        /// <returns>True if the character is a surrogage pair; otherwise false.</returns>
        public static bool IsSurrogatePair( this string str, int index ) {
            if( str == null ) throw new ArgumentNullException( "str" );
            if( index < 0 || index >= str.Length ) throw new ArgumentOutOfRangeException( "index" );
            // A valid pair needs a lead immediately followed by a trail; the last index is always
            // false because nothing follows it.
            return index < str.Length - 1 && IsSurrogateLead( str[index] ) && IsSurrogateTrail( str[index + 1] );
        }

        /// <summary>Deletes all occurances of a sub-string within the finial string</summary>
        /// <param name="str">The string to iterate and cut out a sub-string</param>
        /// <param name="value">The value to remove from the string</param>
        /// <returns>The string after it has removed all occurances of the value</returns>
        public static string Delete( this string str, string value ) {
            if( str == null ) throw new ArgumentNullException( "str" );
            if( value == null ) throw new ArgumentNullException( "value" );
            // string.Replace throws on an empty oldValue, so an empty value returns str unchanged.
            // When value is absent, the same instance is returned.
            if( !str.Contains( value ) || value.Length == 0 ) return str; // safety check
            return str.Replace( value, "" ); // autowork
        }

        /// <summary>Deletes all occurances of a char within the finial string</summary>
        /// <param name="str">The string to iterate and cut out a char</param>
        /// <param name="value">The value to remove from the string</param>
        /// <returns>The string after it has removed all occurances of the value</returns>
        public static string Delete( this string str, char value ) {
            // The char is treated as a one-character string, so it follows the same rules.
            return Delete( str, value.ToString() );
        }
    }
}
