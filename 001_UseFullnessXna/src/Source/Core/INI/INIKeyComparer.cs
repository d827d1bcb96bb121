/*
 * Treats INI key names as equal when they match ignoring case and differences in runs of
 * whitespace, and converts INI text to and from a backslash-escaped form. Equals and GetHashCode
 * both squish first, and GetHashCode also upper-cases, so keys differing only in case or spacing
 * hash alike. The explicit interface members let the struct serve as a dictionary comparer. Escape
 * and EscapeLength classify characters the same way and must stay in step; Unescape reverses both
 * the named escapes and the hexadecimal forms.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Globalization;

namespace UseFullness.Ini
{
  public struct INIKeyComparer : IEqualityComparer<string>
  {
    /// <summary>Removes any whitespace from a string, and trims
    /// the ends of a specified string.</summary>
    public static string Squish(string str)
    {
      if (str == null) throw new ArgumentNullException("str");

      // Trims the ends, then collapses each run of inner whitespace into a single space, so "  Key
      // \t Name " becomes "Key Name".
      str = str.Trim();
      StringBuilder builder = new StringBuilder(str.Length);
      bool wasWhiteSpace = false;

      foreach (char c in str)
      {
        if (!char.IsWhiteSpace(c))
        {
          wasWhiteSpace = false;
          builder.Append(c);
        }
        else if (!wasWhiteSpace)
        {
          wasWhiteSpace = true;
          builder.Append(' ');
        }
      }

      return builder.ToString();
    }

    /// <summary>Checks whether the child string starts with the specified string (squishes).</summary>
    public static bool StartsWith(string str, string val)
    {
      if (str == null) throw new ArgumentNullException("str");
      if (val == null) throw new ArgumentNullException("val");

      return Squish(str).StartsWith(Squish(val), StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>Checks whether the child string ends with the specified string (squishes).</summary>
    public static bool EndsWith(string str, string val)
    {
      if (str == null) throw new ArgumentNullException("str");
      if (val == null) throw new ArgumentNullException("val");

      return Squish(str).EndsWith(Squish(val), StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>Squishes and compares two strings.</summary>
    public static bool Equals(string s1, string s2)
    {
      // Handles two nulls and identical strings. The XOR then returns false when exactly one side
      // is null, before Squish, which throws on null.
      if (s1 == s2) return true;
      else if (s1 == null ^ s2 == null) return false;

      return Squish(s1).Equals(Squish(s2), StringComparison.InvariantCultureIgnoreCase);
    }

    bool IEqualityComparer<string>.Equals(string x, string y)
    {
      return Equals(x, y);
    }

    public static int GetHashCode(string str)
    {
      if (str == null) throw new ArgumentNullException("str");
      // Upper-casing the squished text makes keys that differ only in letter case or whitespace
      // runs produce the same hash.
      return Squish(str).ToUpperInvariant().GetHashCode();
    }

    int IEqualityComparer<string>.GetHashCode(string obj)
    {
      return GetHashCode(obj);
    }

    /// <summary>
    /// Maps the letter after a backslash to the character it stands for. Escape looks entries up by
    /// value with GetKey, and Unescape looks them up by key.
    /// </summary>
    static readonly DoubleDictionary<char, char>.ReadOnly _escapes =
      new DoubleDictionary<char, char>(12, new CaseICharComparer())
      {
        {'\\', '\\'},
        {'0', '\0'},
        {'a', '\a'},
        {'b', '\b'},
        {'f', '\f'},
        {'n', '\n'},
        {'r', '\r'},
        {'t', '\t'},
        {'v', '\v'},
        {'#', '#'},
        {';', ';'}
      }.AsReadOnly();
    /// <summary>
    /// Characters in these categories are always written by Escape in \x hexadecimal form and
    /// counted as six characters by EscapeLength.
    /// </summary>
    static readonly ReadOnlySet<UnicodeCategory> _charCats =
      new ReadOnlySet<UnicodeCategory>(new HashSet<UnicodeCategory>() { 
        UnicodeCategory.Control,
        UnicodeCategory.Format,
        UnicodeCategory.LineSeparator,
        UnicodeCategory.ModifierSymbol,
        UnicodeCategory.OtherNotAssigned,
        UnicodeCategory.ParagraphSeparator,
        UnicodeCategory.PrivateUse,
        UnicodeCategory.SpacingCombiningMark,
        UnicodeCategory.Surrogate
      });

    public static string Escape(string str, bool allUnicode = false)
    {
      if (str == null) throw new ArgumentNullException("str");
      if (str.Length == 0) return string.Empty;

      // Each character becomes at most six characters (\x plus four hex digits), so the builder's
      // maximum capacity is six times the input, computed in long to avoid int overflow.
      long capacity = str.Length * 6;

      // Build a string builder of the max allowed capacity.
      StringBuilder builder = new StringBuilder(str.Length, capacity > int.MaxValue ? int.MaxValue : (int)capacity);

      try
      {
        foreach (char c in str)
        {
          // Named escapes take priority, so a newline becomes \n rather than a hexadecimal form.
          if (_escapes.ContainsValue(c))
          {
            builder.Append('\\');
            builder.Append(_escapes.GetKey(c));
          }
          else if (c < 0x20 || c == '=' || (allUnicode && c >= 0x7F) ||
            _charCats.Contains(char.GetUnicodeCategory(c)))
          {
            // Lowercase hex padded to four digits, so '=' (61) becomes \x003d.
            string hex = Convert.ToString((int)c, 16);
            builder.Append(@"\x");
            builder.Append(hex.PadLeft(4, '0'));
          }
          else builder.Append(c);
        }
      }
      catch (ArgumentOutOfRangeException)
      {
        // StringBuilder throws ArgumentOutOfRangeException once its maximum capacity would be
        // exceeded; that is reported here as an InvalidOperationException.
        throw new InvalidOperationException(
          "The length of the escaped string is greater than int.MaxValue.");
      }

      return builder.ToString();
    }

    /// <summary>
    /// Predicts Escape's output length without building it: 2 per named escape, 6 per hexadecimal
    /// escape and 1 otherwise. It throws as soon as the running total passes int.MaxValue.
    /// </summary>
    public static int EscapeLength(string str, bool allUnicode = false)
    {
      if (str == null) throw new ArgumentNullException("str");

      long count = 0;

      foreach (char c in str)
      {
        if (_escapes.ContainsValue(c))
        {
          count += 2;
        }
        else if (c < 0x20 || c == '=' || (allUnicode && c >= 0x7F) ||
          _charCats.Contains(char.GetUnicodeCategory(c)))
        {
          count += 6;
        }
        else ++count;

        if (count > int.MaxValue)
          throw new InvalidOperationException("The specified string's length after escaping is greater than int.MaxValue.");
      }

      return (int)count;
    }

    public static string Unescape(string str)
    {
      if (str == null) throw new ArgumentNullException("str");

      StringBuilder builder = new StringBuilder(str.Length);
      for (int i = 0; i < str.Length; ++i)
      {
        // A backslash that is the last character is copied as is.
        if (str[i] != '\\' || i == str.Length - 1) // Not the start of an escape sequence
          builder.Append(str[i]);
        else
        {
          ++i;

          // Named escapes such as \t or \; map back to their character.
          if (_escapes.ContainsKey(str[i]))
            builder.Append(_escapes[str[i]]);
          else
          {
            if (i == str.Length - 1)
            {
              builder.Append('\\');
              builder.Append(str[i]);
            }

            char x = str[i];
            // Acceptable hexadecimal format
            if (char.ToLowerInvariant(x) == 'u' || char.ToLowerInvariant(x) == 'x')
            {
              int len;

              if (x == 'u') len = 4;
              else if (x == 'U') len = 8;
              else
              {
                len = 0;
                for (int h = i + 1; h <= i + 4 && h < str.Length; ++h)
                {
                  if ((str[h] >= '0' && str[h] <= '9') ||
                      (str[h] >= 'a' && str[h] <= 'f') || (str[h] >= 'A' && str[h] <= 'F')) ++len;
                  else break;
                }
              }

              try
              {
                string subst = str.Substring(i + 1, len);
                int val = Convert.ToInt32(subst, 16);

                if (x == 'U') builder.Append(char.ConvertFromUtf32(val));
                else builder.Append((char)val);

                i += len;
              }
              catch // Invalid unicode escape sequence, append the characters as-is
              {
                // Reached for too few digits, an empty digit run or an invalid code point. The
                // backslash and letter are kept, and the following characters are then read as
                // ordinary text.
                builder.Append('\\');
                builder.Append(x);
                continue;
              }

            }
            else if (i != str.Length - 1)
            {
              // An unrecognised escape letter, such as \q, is kept together with its backslash.
              builder.Append('\\');
              builder.Append(x);
            }
          }
        }
      }

      return builder.ToString();
    }
  }
}
