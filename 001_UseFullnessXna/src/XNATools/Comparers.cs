/*
 * Provides case-insensitive equality comparers for string, char, SimpleString and SimpleChar, for
 * use wherever an IEqualityComparer<T> is accepted. In each comparer, Equals and GetHashCode both
 * fold letter case, so values that differ only in case compare equal and hash alike. The string
 * and SimpleString comparers accept null in Equals but throw on it in GetHashCode.
 */
using System.Collections.Generic;
using UseFullness;
namespace UseFullness
{
    /// <summary>
    /// Compares Strings through ignore case comparison
    /// </summary>
    public struct CaseIStringComparer : IEqualityComparer<string>
    {
        #region IEqualityComparer<string> Members

        public bool Equals(string x, string y)
        {
            // String == compares contents, so identical text, or two nulls, returns true here
            // without a case fold.
            if (x == y) return true;
            // XOR is true when exactly one side is null, which answers false before Equals could
            // be called on a null.
            if (x == null ^ y == null) return false;
            return x.Equals(y, System.StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(string str)
        {
            if (str == null) throw new System.ArgumentNullException("str");
            // Hashing the upper-cased text gives "abc" and "ABC" the same hash code, so they can
            // meet in one bucket.
            return str.ToUpperInvariant().GetHashCode();
        }
        #endregion
    }
    /// <summary>
    /// Compares Char through ignore case comparison
    /// </summary>
    public struct CaseICharComparer : IEqualityComparer<char>
    {
        #region IEqualityComparer<char> Members

        public bool Equals(char x, char y)
        {
            // Both sides are mapped to invariant upper case first, e.g. 'a' and 'A' both become
            // 'A'.
            return char.ToUpperInvariant(x).Equals(char.ToUpperInvariant(y)); 
        }

        public int GetHashCode(char chr)
        {
            return char.ToUpperInvariant(chr).GetHashCode();
        }
        #endregion
    }
    /// <summary>
    /// Compares SimpleStrings through ignore case comparison
    /// </summary>
    public struct CaseISStringComparer : IEqualityComparer<SimpleString>
    {
        #region IEqualityComparer<simString> Members

        public bool Equals(SimpleString x, SimpleString y)
        {
            // Casting to object makes these reference and null tests, so any == overload on
            // SimpleString is not used.
            if ((object)x == (object)y) return true;
            if ((object)x == null ^ (object)y == null) return false;
            return x.Equals(y, true);
        }

        public int GetHashCode(SimpleString str)
        {
            if (str == null) throw new System.ArgumentNullException("str");
            return str.ToUpper().GetHashCode();
        }
        #endregion
    }
    /// <summary>
    /// Compares SimpleChars through ignore case comparison
    /// </summary>
    public struct CaseISCharComparer : IEqualityComparer<SimpleChar>
    {
        #region IEqualityComparer<simString> Members

        public bool Equals(SimpleChar x, SimpleChar y)
        {
            return x.ToUpper().Equals(y.ToUpper());
        }

        public int GetHashCode(SimpleChar chr)
        {
            return chr.ToUpper().GetHashCode();
        }
        #endregion
    }
}
