/*
 * Compares audio file names after `FileLoader.ConvertExtension` rewrites them to
 * `AudioLoader.Extension`, ignoring case.
 */
using System;
using System.Collections.Generic;

namespace DalmeDex.Audio
{
	public struct AudioFileKeyComparer : IEqualityComparer<string>
	{
		private string Convert(string val)
		{
			return FileLoader.ConvertExtension(val, AudioLoader.Extension);
		}

		public bool Equals(string x, string y)
		{
			if (ReferenceEquals(x, y))
				return true;
			// The XOR is true when exactly one side is null, since two nulls already matched as
			// equal references.
			if (ReferenceEquals(x, null) ^ ReferenceEquals(y, null))
				return false;
			return Convert(x).Equals(Convert(y), StringComparison.InvariantCultureIgnoreCase);
		}

		public int GetHashCode(string s)
		{
			if (s == null)
				throw new ArgumentNullException("s");
			return Convert(s).ToUpper().GetHashCode();
		}
	}
}
