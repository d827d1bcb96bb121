/*
 * Exposes the static RandomCrypt helpers as extension methods on RandomNumberGenerator, so a call
 * can read generator.GetInt(...) instead of RandomCrypt.GetInt(generator, ...). Each method passes
 * its arguments straight through and adds no checks of its own. Results, range handling and
 * behaviour on a null generator therefore come from RandomCrypt. Only the default parameter values
 * are set here.
 */
#region Namespaces

using System.Security.Cryptography;
#endregion

namespace UseFullness.Linq {

	/// <summary> Provides extension methods for working with random number generators. </summary>
	public static class RNGExtensions {

		#region Create

		public static byte[] GetBytes(this RandomNumberGenerator generator, int size) {
			return RandomCrypt.GetBytes(generator, size);
		}
		#endregion

		#region Double

		public static double GetDouble(this RandomNumberGenerator generator,
			bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32) {
			return RandomCrypt.GetDouble(generator, exclusive, variability);
		}

		/// <summary>
		/// Lets a caller choose variability without naming exclusive, by forwarding to the overload
		/// above with exclusive set to false.
		/// </summary>
		public static double GetDouble(this RandomNumberGenerator generator, RandomDoubleVar variability) {
			return GetDouble(generator, false, variability);
		}

		public static double GetDouble(this RandomNumberGenerator generator, RangeDouble range,
			bool exclusive = false, RandomDoubleVar variability = RandomDoubleVar.Bits32) {
			return RandomCrypt.GetDouble(generator, range, exclusive, variability);
		}

		/// <summary>
		/// Unlike the overload above, this forwards to the RandomCrypt overload that takes no
		/// exclusive argument.
		/// </summary>
		public static double GetDouble(this RandomNumberGenerator generator, RangeDouble range,
			RandomDoubleVar variability) {
			return RandomCrypt.GetDouble(generator, range, variability);
		}
		#endregion

		#region Float

		public static float GetFloat(this RandomNumberGenerator generator, bool exclusive = false) {
			return RandomCrypt.GetFloat(generator, exclusive);
		}

		public static float GetFloat(this RandomNumberGenerator generator, RangeFloat range,
			bool exclusive = false) {
			return RandomCrypt.GetFloat(generator, range, exclusive);
		}
		#endregion

		#region Int


		/// <summary>
		/// The same RandomCrypt call appears in the collections with 0 and Count - 1 to pick an
		/// element index.
		/// </summary>
		public static int GetInt(this RandomNumberGenerator generator,
			int MinValue, int MaxValue) {
			return RandomCrypt.GetInt(generator, MinValue, MaxValue);
		}

		public static int GetInt(this RandomNumberGenerator generator, int maxValue = int.MaxValue) {
			return RandomCrypt.GetInt(generator, maxValue);
		}

		public static int GetInt(this RandomNumberGenerator generator, RangeInt range) {
			return RandomCrypt.GetInt(generator, range);
		}
		#endregion

		#region Long

		public static long GetLong(this RandomNumberGenerator generator, long maxValue = long.MaxValue) {
			return RandomCrypt.GetLong(generator, maxValue);
		}

		/// <summary>
		/// Mirrors the two-bound int overload for long values, passing both bounds unchanged.
		/// </summary>
		public static long GetLong(this RandomNumberGenerator generator, long minValue, long maxValue) {
			return RandomCrypt.GetLong(generator, minValue, maxValue);
		}

		public static long GetLong(this RandomNumberGenerator generator, RangeLong range) {
			return RandomCrypt.GetLong(generator, range);
		}
		#endregion
	}
}
