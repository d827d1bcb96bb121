using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UseFullness
{
    /// <summary>
    /// Static class of math functions that have no where else to go.
    /// </summary>
    public static class MathFuncs
    {
        /// <summary>
        /// The amount of bits per byte.
        /// </summary>
        private const int BitsPerByte = 8;

        /// <summary>
        /// Message to use on format exception with invalid chars.
        /// </summary>
        private const string convXInvalid = "Invalid characters in base-conversion.";

        /// <summary>
        /// Message to use on format exception that's too high.
        /// </summary>
        private const string convXTooHigh = "Resultant value is too large.";

        /// <summary>
        /// Stores characters used in base conversion. Supports conversion up to base 64.
        /// </summary>
        /// <remarks>Modified from source "http://snipplr.com/view/4424/numbers-bases/"</remarks>
        private const string baseChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz=_";

        /// <summary>
        /// A constant for converting degrees to radians.
        /// </summary>
        public const Single DegreesToRadiansF = (Single)(Math.PI / 180);

        /// <summary>
        /// A constant for converting degrees to radians.
        /// </summary>
        public const Double DegreesToRadiansD = Math.PI / 180;

        /// <summary>
        /// A constant for converting radians to degrees.
        /// </summary>
        public const Single RadiansToDegreesF = (Single)(180 / Math.PI);

        /// <summary>
        /// A constant for converting radians to degrees.
        /// </summary>
        public const Double RadiansToDegreesD = 180 / Math.PI;

        /// <summary>
        /// Gets the Phi constant.
        /// </summary>
        public const Double Phi = 1.618033988749895;

        /// <summary>
        /// Contains the Phi constant as a <see cref="Single"/>.
        /// </summary>
        public const Single PhiF = (Single)Phi;

        /// <summary>
        /// Gets the maximum amount of degrees that occur in a circle.
        /// </summary>
        public const Int32 MaxDegrees = 360;

        /// <summary>
        /// Gets the halfway point of the amount of degrees that occur in a circle.
        /// </summary>
        public const Int32 HalfDegrees = 180;

        /// <summary>
        /// Recursive. Returns the sum of mutiplying an amount by itself depth amounts of times.
        /// </summary>
        /// <param name="amount">Amount.</param>
        /// <param name="depth">Depth.</param>
        /// <returns></returns>
        public static Double StIves(Double amount, Int32 depth)
        {
            // Sums amount^depth + ... + amount^1, with no amount^0 term. For amount 7 and depth 4:
            // 2401 + 343 + 49 + 7 = 2800. Recursion goes depth calls deep, and depth 0 or less
            // gives 0.
            if (depth <= 0) return 0;
            else return Math.Pow(amount, depth) + StIves(amount, depth - 1);
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Byte Clamp(Byte value, Byte min, Byte max)
        {
            // Equal bounds return that bound for any value.
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Decimal Clamp(Decimal value, Decimal min, Decimal max)
        {
            // Equal bounds return that bound. Reversed bounds are swapped by calling again.
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Double Clamp(Double value, Double min, Double max)
        {
            // Equal bounds return that bound. Reversed bounds are swapped by calling again.
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="range"></param>
        /// <returns>Clamped value.</returns>
        public static Double Clamp(Double value, RangeDouble range)
        {
            // The range's bounds go through the overload that accepts them in either order.
            return Clamp(value, range.Min, range.Max);
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Single Clamp(this Single value, Single min, Single max)
        {
            // Equal bounds return that bound. Reversed bounds are swapped by calling again.
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="range"></param>
        /// <returns>Clamped value.</returns>
        public static Single Clamp(Single value, RangeFloat range)
        {
            return Clamp(value, range.Min, range.Max);
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Int32 Clamp(Int32 value, Int32 min, Int32 max)
        {
            // Equal bounds return that bound. Reversed bounds are swapped by calling again.
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="range"></param>
        /// <returns>Clamped value.</returns>
        public static Int32 Clamp(Int32 value, RangeInt range)
        {
            return Clamp(value, range.Min, range.Max);
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Int64 Clamp(Int64 value, Int64 min, Int64 max)
        {
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="range"></param>
        /// <returns>Clamped value.</returns>
        public static Int64 Clamp(Int64 value, RangeLong range)
        {
            return Clamp(value, range.Min, range.Max);
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static SByte Clamp(SByte value, SByte min, SByte max)
        {
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static Int16 Clamp(Int16 value, Int16 min, Int16 max)
        {
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static UInt32 Clamp(UInt32 value, UInt32 min, UInt32 max)
        {
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static UInt64 Clamp(UInt64 value, UInt64 min, UInt64 max)
        {
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps a number between a min and max.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <param name="min">Min value it can have.</param>
        /// <param name="max">Max value it can have.</param>
        /// <returns>Clamped value.</returns>
        public static UInt16 Clamp(UInt16 value, UInt16 min, UInt16 max)
        {
            if (max == min) return min;
            else if (max < min) return Clamp(value, max, min);

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Indicates if a 64-bit signed integer is a power of 2.
        /// </summary>
        /// <param name="num">Number to examine.</param>
        /// <returns>
        /// Returns a boolean that indicates whether the 64-bit signed
        /// integer is a power of 2.
        /// </returns>
        public static Boolean IsPowerOf2(Int64 num)
        {
            // A power of 2 has a single set bit, and subtracting 1 clears it while setting every
            // bit below it, so the AND is 0. 8 & 7 = 0, but 12 & 11 = 8. The num > 0 test keeps 0
            // and negatives out.
            return (num > 0) && ((num & (num - 1)) == 0);
        }

        /// <summary>
        /// Indicates if a 64-bit unsigned integer is a power of 2.
        /// </summary>
        /// <param name="num">Number to examine.</param>
        /// <returns>
        /// Returns a boolean that indicates whether the 64-bit unsigned
        /// integer is a power of 2.
        /// </returns>
        public static Boolean IsPowerOf2(UInt64 num)
        {
            return (num > 0) && ((num & (num - 1)) == 0);
        }

        /// <summary>
        /// Indicates if a double-precision floating-point is a power of 2.
        /// </summary>
        /// <param name="num">Number to examine.</param>
        /// <returns>
        /// Returns a boolean that indicates whether the double-precision floating-point is
        /// a power of 2.
        /// </returns>
        /// <remarks>
        /// Modified from: http://stackoverflow.com/questions/600293/how-to-check-if-a-number-is-a-power-of-2
        /// </remarks>
        public static Boolean IsPowerOf2(Double num)
        {
            // Zero and negatives are rejected before the bits are read, so the sign bit never
            // needs checking.
            if (num <= 0.0) return false;

            Int64 val = BitConverter.DoubleToInt64Bits(num);
            // Bits 52..62 of an IEEE 754 double hold the 11-bit biased exponent, and 2047 masks
            // those 11 bits.
            Int64 exp = ((val >> 52) & 2047);
            // The low 52 bits are the fraction. A zero fraction with a normal exponent means the
            // value is exactly 2 raised to some integer power. This includes fractions such as 0.5
            // and 0.25.
            Int64 mantis = (val & 0xFFFFFFFFFFFFF);

            // A zero exponent field marks zero or subnormals, and those never report as a power of
            // 2 here.
            return (mantis == 0) && (exp != 0);
        }

        /// <summary>
        /// A function that tries to gets the next power of two based on the value of the parameter given.
        /// </summary>
        /// <param name="num">Number to get next power of two of.</param>
        /// <returns>Returns the next power of two of the parameter value if there is one, otherwise the same number.</returns>
        public static Int32 NextPowerOf2(Int32 num)
        {
            // Another exit on negitives.
            if (num <= 0) return 1;

            // Subtracting 1 first makes an exact power of 2 map to itself: 64 becomes 63, fills to
            // 63, and returns 64. Without it, 64 would give 128.
            num--;
            // The shifts copy the highest set bit into every lower bit. 36 becomes 63, and adding
            // 1 gives 64. Shifts of 1, 2, 4, 8 and 16 cover all 32 bits.
            num |= num >> 1;
            num |= num >> 2;
            num |= num >> 4;
            num |= num >> 8;
            num |= num >> 16;
            // Above 2^30 there is no Int32 power of 2 left. The fill reaches Int32.MaxValue, and
            // the checked add throws OverflowException rather than wrapping negative.
            num = checked(num + 1);

            return num;
        }

        /// <summary>
        /// A function that tries to gets the next power of two based on the value of the parameter given.
        /// </summary>
        /// <param name="num">Number to get next power of two of.</param>
        /// <returns>Returns the next power of two of the parameter value if there is one, otherwise the same number.</returns>
        public static UInt32 NextPowerOf2(UInt32 num)
        {
            if (num == 0) return 1;

            num--;
            num |= num >> 1;
            num |= num >> 2;
            num |= num >> 4;
            num |= num >> 8;
            num |= num >> 16;
            // Inputs above 2^31 fill to UInt32.MaxValue, so the checked add throws
            // OverflowException.
            num = checked(num + 1);

            return num;
        }

        /// <summary>
        /// A function that tries to gets the next power of two based on the value of the parameter given.
        /// </summary>
        /// <param name="num">Number to get next power of two of.</param>
        /// <returns>Returns the next power of two of the parameter value if there is one, otherwise the same number.</returns>
        public static Int64 NextPowerOf2(Int64 num)
        {
            // Another exit on negitives.
            if (num <= 0) return 1;

            num--;
            num |= num >> 1;
            num |= num >> 2;
            num |= num >> 4;
            num |= num >> 8;
            num |= num >> 16;
            // The extra 32-bit shift extends the fill to all 64 bits. Inputs above 2^62 throw
            // OverflowException on the checked add.
            num |= num >> 32;
            num = checked(num + 1);

            return num;
        }

        /// <summary>
        /// A function that tries to gets the next power of two based on the value of the parameter given.
        /// </summary>
        /// <param name="num">Number to get next power of two of.</param>
        /// <returns>Returns the next power of two of the parameter value if there is one, otherwise the same number.</returns>
        public static UInt64 NextPowerOf2(UInt64 num)
        {
            if (num == 0) return 1;

            num--;
            num |= num >> 1;
            num |= num >> 2;
            num |= num >> 4;
            num |= num >> 8;
            num |= num >> 16;
            num |= num >> 32;
            // Inputs above 2^63 fill to UInt64.MaxValue, so the checked add throws
            // OverflowException.
            num = checked(num + 1);

            return num;
        }

        /// <summary>
        /// Tries to get the next power of two of the parameter.
        /// </summary>
        /// <param name="num">Number to get next power of two of.</param>
        /// <returns>Returns the next power of two of the parameter value if there is one, otherwise the same number.</returns>
        public static Double NextPowerOf2(Double num)
        {
            if (num < 1.0) return 1;

            // Rounds log2 up to the next whole exponent. For 5, log2 is about 2.32, which rounds
            // up to 3, giving 8. Anything below 1, including zero and negatives, returns 1.
            return Math.Pow(2, Math.Ceiling(Math.Log(num, 2)));
        }

        /// <summary>
        /// Tries to get the next power of two of the parameter.
        /// </summary>
        /// <param name="num">Number to get next power of two of.</param>
        /// <returns>Returns the next power of two of the parameter value if there is one, otherwise the same number.</returns>
        public static Single NextPowerOf2(Single num)
        {
            return (Single)NextPowerOf2((Double)num);
        }

        /// <summary>
        /// Indicates whether a value lies between two bounds, inclusive, in either order.
        /// </summary>
        /// <param name="bound1">First bound.</param>
        /// <param name="bound2">Second bound.</param>
        /// <param name="test">Value to test.</param>
        public static Boolean IsBetween(Double bound1, Double bound2, Double test)
        {
            // Accepts the bounds in either order, with both ends included. A NaN anywhere makes
            // every comparison false, so the result is false.
            return (bound1 <= test && test <= bound2) || (bound1 >= test && test >= bound2);
        }

        /// <summary>
        /// Indicates whether a value lies between two bounds, inclusive, in either order.
        /// </summary>
        /// <param name="bound1">First bound.</param>
        /// <param name="bound2">Second bound.</param>
        /// <param name="test">Value to test.</param>
        public static Boolean IsBetween(Decimal bound1, Decimal bound2, Decimal test)
        {
            return (bound1 <= test && test <= bound2) || (bound1 >= test && test >= bound2);
        }

        /// <summary>
        /// Indicates whether a value lies between two bounds, inclusive, in either order.
        /// </summary>
        /// <param name="bound1">First bound.</param>
        /// <param name="bound2">Second bound.</param>
        /// <param name="test">Value to test.</param>
        public static Boolean IsBetween(Int64 bound1, Int64 bound2, Int64 test)
        {
            return (bound1 <= test && test <= bound2) || (bound1 >= test && test >= bound2);
        }

        /// <summary>
        /// Indicates whether a value lies between two bounds, inclusive, in either order.
        /// </summary>
        /// <param name="bound1">First bound.</param>
        /// <param name="bound2">Second bound.</param>
        /// <param name="test">Value to test.</param>
        public static Boolean IsBetween(UInt64 bound1, UInt64 bound2, UInt64 test)
        {
            return (bound1 <= test && test <= bound2) || (bound1 >= test && test >= bound2);
        }

        /// <summary>
        /// Swaps the contents of two variables.
        /// </summary>
        /// <typeparam name="T">The type of the variables to swap.</typeparam>
        /// <param name="val1">The variable to swap its contents with val2's.</param>
        /// <param name="val2">The variable to swap its contents with val1's.</param>
        public static void Swap<T>(ref T val1, ref T val2)
        {
            T temp = val1;
            val1 = val2;
            val2 = temp;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="degrees">Degrees to convert.</param>
        /// <returns>Radians.</returns>
        public static Single DegreesToRadians(Single degrees)
        {
            return degrees * MathFuncs.DegreesToRadiansF;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="degrees">Degrees to convert.</param>
        /// <returns>Radians.</returns>
        public static Double DegreesToRadians(Double degrees)
        {
            return degrees * MathFuncs.DegreesToRadiansD;
        }

        /// <summary>
        /// Converts values of a <see cref="RangeFloat"/> from degrees to radians.
        /// </summary>
        /// <param name="degrees"><see cref="RangeFloat"/> to convert.</param>
        /// <returns>Radians.</returns>
        public static RangeFloat DegreesToRadians(this RangeFloat degrees)
        {
            // Each end is converted on its own, and their order is kept as given.
            return new RangeFloat(
                DegreesToRadians(degrees.Min),
                DegreesToRadians(degrees.Max));
        }

        /// <summary>
        /// Converts values of a <see cref="RangeDouble"/> from degrees to radians.
        /// </summary>
        /// <param name="degrees"><see cref="RangeDouble"/> to convert.</param>
        /// <returns>Radians.</returns>
        public static RangeDouble DegreesToRadians(RangeDouble degrees)
        {
            return new RangeDouble(
                DegreesToRadians(degrees.Min),
                DegreesToRadians(degrees.Max));
        }

        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        /// <param name="radians">Radians to convert.</param>
        /// <returns>Degrees.</returns>
        public static Single RadiansToDegrees(Single radians)
        {
            return radians * MathFuncs.RadiansToDegreesF;
        }

        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        /// <param name="radians">Radians to convert.</param>
        /// <returns>Degrees.</returns>
        public static Double RadiansToDegrees(Double radians)
        {
            return radians * MathFuncs.RadiansToDegreesD;
        }

        /// <summary>
        /// Converts values of a <see cref="RangeFloat"/> from radians to degrees.
        /// </summary>
        /// <param name="radians"><see cref="RangeFloat"/> to convert.</param>
        /// <returns>Degrees.</returns>
        public static RangeFloat RadiansToDegrees(this RangeFloat radians)
        {
            return new RangeFloat(
                RadiansToDegrees(radians.Min),
                RadiansToDegrees(radians.Max));
        }

        /// <summary>
        /// Converts values of a <see cref="RangeDouble"/> from radians to degrees.
        /// </summary>
        /// <param name="radians"><see cref="RangeDouble"/> to convert.</param>
        /// <returns>Degrees.</returns>
        public static RangeDouble RadiansToDegrees(RangeDouble radians)
        {
            return new RangeDouble(
                RadiansToDegrees(radians.Min),
                RadiansToDegrees(radians.Max));
        }

        /// <summary>
        /// Converts a number given in the base specified into an integer.
        /// </summary>
        /// <param name="number">Number to convert.</param>
        /// <param name="baseFrom">Base to convert from.</param>
        /// <param name="baseTo">Base to convert to.</param>
        /// <returns></returns>
        public static String ConvertBase(String number, Int32 baseFrom, Int32 baseTo)
        {
            // Both bases must lie in 2..64, the number of digit characters. Each character's index
            // in baseChars is its digit value.
            if (baseFrom < 2 || baseFrom > baseChars.Length) throw new ArgumentOutOfRangeException("baseFrom");
            if (baseTo < 2 || baseTo > baseChars.Length) throw new ArgumentOutOfRangeException("baseTo");

            // The first 36 digit characters hold only digits and upper-case letters, so
            // upper-casing makes input in base 36 or lower case-insensitive. Above 36, case
            // carries meaning and is kept. This runs before the equal-base return, so that path
            // also returns upper case.
            if (baseFrom <= 36) number = number.ToUpper();
            if (baseFrom == baseTo) return number;

            // Only the first base characters are copied, so a digit not valid in the source base
            // fails the lookup rather than parsing as a larger value.
            Char[] charsFrom = new Char[baseFrom];
            baseChars.CopyTo(0, charsFrom, 0, baseFrom);
            Char[] charsTo = new Char[baseTo];
            baseChars.CopyTo(0, charsTo, 0, baseTo);

            // Base 10 input goes through the string path, which also accepts a leading '-'. Every
            // other path passes through UInt64, so it takes no sign and stays within
            // 0..UInt64.MaxValue.
            if (baseFrom == 10)
                return _convertFrom10(number, (UInt32)baseTo, charsTo);
            else if (baseTo == 10)
                return _convertTo10(number, baseFrom, charsFrom).ToString();
            else
                return _convertFrom10(_convertTo10(number, baseFrom, charsFrom), (UInt32)baseTo, charsTo);
        }

        /// <summary>
        /// Converts a base from supplied number to base 10.
        /// </summary>
        private static UInt64 _convertTo10(String number, Int32 from, Char[] charsFrom)
        {
            Int32 pos = number.Length - 1;
            // The sum is kept in Decimal so it can exceed UInt64.MaxValue and be caught by the
            // check below instead of wrapping.
            Decimal result = 0;

            // Reads digits most significant first. For "1F" in base 16, the 1 is weighted 16 and F
            // adds 15, for 31. An empty string skips the loop and yields 0.
            for (Int32 i = 0; i <= pos; ++i)
            {
                Int32 val = Array.IndexOf(charsFrom, number[i]);
                // Any character outside this base's digit set raises FormatException with the
                // shared message.
                if (val < 0) throw new FormatException(MathFuncs.convXInvalid);

                // The last digit has weight 1, so it is added directly and the power loop is
                // skipped.
                if (i == pos)
                {
                    result += val;
                    continue;
                }

                // This digit's weight is from^(pos - i), built by repeated multiplication in
                // Decimal.
                Int32 power = pos - i;
                Decimal powVal = 1;
                for (Int32 j = 0; j < power; ++j)
                    powVal *= from;

                result += powVal * val;

                if (result > UInt64.MaxValue) throw new OverflowException(MathFuncs.convXTooHigh);
            }

            return (UInt64)result;
        }

        /// <summary>
        /// Converts from base 10 from supplied number to given base.
        /// </summary>
        private static String _convertFrom10(String numberString, UInt32 to, Char[] charsTo)
        {
            try
            {
                // A leading minus is stripped, the magnitude is converted, and the sign is put
                // back in front of the result. This is the only path that keeps a sign.
                if (numberString[0] == '-') return '-' + _convertFrom10(Convert.ToUInt64(numberString.Substring(1), 10), to, charsTo);

                return _convertFrom10(Convert.ToUInt64(numberString, 10), to, charsTo);
            }
            catch (OverflowException)
            {
                throw new OverflowException(MathFuncs.convXTooHigh);
            }
            catch (FormatException)
            {
                throw new FormatException(MathFuncs.convXInvalid);
            }
        }

        /// <summary>
        /// Converts from base 10 from supplied number to given base.
        /// </summary>
        private static String _convertFrom10(UInt64 number, UInt32 to, Char[] charsTo)
        {
            // Zero is handled up front because the loop below would emit no digits for it. It
            // becomes the first digit character, '0'.
            if (number == 0) return charsTo[0].ToString();

            var sb = new StringBuilder();

            while (number != 0)
            {
                // Each remainder is the next least significant digit, so it is inserted at the
                // front. 31 in base 16 gives F, then 1, which reads as "1F".
                UInt64 decResult = number % to;
                sb.Insert(0, charsTo[decResult]);
                number /= to;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a value between two values based on a given amount.
        /// </summary>
        /// <param name="min">Min value it can be.</param>
        /// <param name="max">Max value it can be.</param>
        /// <param name="amount">Amount.</param>
        public static Double Lerp(Double min, Double max, Double amount)
        {
            // Gives the same result as the general formula when min is 0. amount is not clamped,
            // so values outside 0..1 extrapolate: Lerp(10, 20, 1.5) = 25.
            if (min == 0) return max * amount;

            // Lerp(10, 20, 0.25) = 10 + 10 * 0.25 = 12.5.
            return min + (max - min) * amount;
        }

        /// <summary>
        /// Returns a value that is the input range of <see cref="RangeDouble"/> from a given amount.
        /// </summary>
        /// <param name="range"><see cref="RangeDouble"/> to work with.</param>
        /// <param name="amount">Amount between 0 and 1.</param>
        public static Double Lerp(RangeDouble range, Double amount)
        {
            return range.Lerp(amount);
        }

        /// <summary>
        /// Returns a value between two values based on a given amount.
        /// </summary>
        /// <param name="min">Min value it can be.</param>
        /// <param name="max">Max value it can be.</param>
        /// <param name="amount">Amount.</param>
        public static Single Lerp(Single min, Single max, Single amount)
        {
            return (Single)Lerp((Double)min, (Double)max, amount);
        }

        /// <summary>
        /// Returns a value that is the input range of <see cref="RangeFloat"/> from a given amount.
        /// </summary>
        /// <param name="range"><see cref="RangeFloat"/> to work with.</param>
        /// <param name="amount">Amount between 0 and 1.</param>
        public static Single Lerp(RangeFloat range, Single amount)
        {
            return range.Lerp(amount);
        }

        /// <summary>
        /// Returns a value between two values based on a given amount.
        /// </summary>
        /// <param name="min">Min value it can be.</param>
        /// <param name="max">Max value it can be.</param>
        /// <param name="amount">Amount.</param>
        public static Int32 Lerp(Int32 min, Int32 max, Single amount)
        {
            // Computed in Single and rounded with Math.Round's default to-even rule, so Lerp(0, 5,
            // 0.5) is 2, not 3. Ends beyond 2^24 lose whole-number precision in Single.
            return (Int32)Math.Round((Double)Lerp((Single)min, (Single)max, amount));
        }

        /// <summary>
        /// Returns a value that is the input range of <see cref="RangeInt"/> from a given amount.
        /// </summary>
        /// <param name="range"><see cref="RangeInt"/> to work with.</param>
        /// <param name="amount">Amount between 0 and 1.</param>
        public static Int32 Lerp(RangeInt range, Single amount)
        {
            return Lerp(range.Min, range.Max, amount);
        }

        /// <summary>
        /// Returns a value between two values based on a given amount.
        /// </summary>
        /// <param name="min">Min value it can be.</param>
        /// <param name="max">Max value it can be.</param>
        /// <param name="amount">Amount.</param>
        public static Int64 Lerp(Int64 min, Int64 max, Double amount)
        {
            // Computed in Double and rounded to even, so ends beyond 2^53 are not exact.
            return (Int64)Math.Round(Lerp((Double)min, max, amount));
        }

        /// <summary>
        /// Returns a value that is the input range of <see cref="RangeLong"/> from a given amount.
        /// </summary>
        /// <param name="range"><see cref="RangeLong"/> to work with.</param>
        /// <param name="amount">Amount between 0 and 1.</param>
        public static Int64 Lerp(RangeLong range, Double amount)
        {
            return Lerp(range.Min, range.Max, amount);
        }

        /// <summary>
        /// Calcualtes the hypotenuse of a triangle with the given side lengths.
        /// </summary>
        /// <param name="side1">First side length.</param>
        /// <param name="side2">Second side length.</param>
        public static Double Hypotenuse(Double side1, Double side2)
        {
            return Math.Sqrt(HypotenuseSquared(side1, side2));
        }

        /// <summary>
        /// Calcualtes the hypotenuse squared of a triangle with the given side lengths.
        /// </summary>
        /// <param name="side1">First side length.</param>
        /// <param name="side2">Second side length.</param>
        /// <remarks>
        /// This is less resource intensive to call.
        /// </remarks>
        public static Double HypotenuseSquared(Double side1, Double side2)
        {
            // Skipping the square root keeps this cheaper, and it is enough for comparing lengths.
            // For sides 3 and 4 it gives 25.
            return side1 * side1 + side2 * side2;
        }

        /// <summary>
        /// Calcualtes the hypotenuse of a triangle with the given side lengths.
        /// </summary>
        /// <param name="side1">First side length.</param>
        /// <param name="side2">Second side length.</param>
        public static Single Hypotenuse(Single side1, Single side2)
        {
            // The Single square is widened to Double only for the square root.
            return (Single)Math.Sqrt(HypotenuseSquared(side1, side2));
        }

        /// <summary>
        /// Calcualtes the hypotenuse squared of a triangle with the given.
        /// </summary>
        /// <param name="side1">First side length.</param>
        /// <param name="side2">Second side length.</param>
        /// <remarks>
        /// This is less resource intensive to call.
        /// </remarks>
        public static Single HypotenuseSquared(Single side1, Single side2)
        {
            // Computed in Single, so large sides can reach infinity sooner than in the Double
            // overload.
            return side1 * side1 + side2 * side2;
        }

        /// <summary>
        /// Calcualtes the length of a triangle's opposite side
        /// given the hypothoneuse and side length.
        /// </summary>
        /// <param name="hypotenuse">Hypotenuse length.</param>
        /// <param name="side">Side length.</param>
        public static Double OppositeLength(Double hypotenuse, Double side)
        {
            return Math.Sqrt(OppositeLengthSquared(hypotenuse, side));
        }

        /// <summary>
        /// Calcualtes the length of a triangle's opposite side squared
        /// given the hypothoneuse and side length.
        /// </summary>
        /// <param name="hypotenuse">Hypotenuse length.</param>
        /// <param name="side">Side length.</param>
        /// <remarks>
        /// This is less resource intensive to call.
        /// </remarks>
        public static Double OppositeLengthSquared(Double hypotenuse, Double side)
        {
            // Negative when side exceeds hypotenuse. OppositeLength then takes Math.Sqrt of it and
            // gets NaN. For 5 and 3 it gives 16.
            return hypotenuse * hypotenuse - side * side;
        }

        /// <summary>
        /// Calcualtes the length of a triangle's opposite side
        /// given the hypothoneuse and side length.
        /// </summary>
        /// <param name="hypotenuse">Hypotenuse length.</param>
        /// <param name="side">Side length.</param>
        public static Single OppositeLength(Single hypotenuse, Single side)
        {
            return (Single)Math.Sqrt(OppositeLengthSquared(hypotenuse, side));
        }

        /// <summary>
        /// Calcualtes the length of a triangle's opposite side squared
        /// given the hypothoneuse and side length.
        /// </summary>
        /// <param name="hypotenuse">Hypotenuse length.</param>
        /// <param name="side">Side length.</param>
        /// <remarks>
        /// This is less resource intensive to call.
        /// </remarks>
        public static Single OppositeLengthSquared(Single hypotenuse, Single side)
        {
            return hypotenuse * hypotenuse - side * side;
        }

        /// <summary>
        /// Scrolls bits by a certain amount.
        /// </summary>
        /// <param name="value">A value to shift.</param>
        /// <param name="amount">Amount to scroll.</param>
        /// <param name="bitSize">The amount of bits in the datatype (any type higher than 64 does not work - will mask against 64bits).</param>
        /// <param name="mask">A mask for the resulting value.</param>
        private static UInt64 BitScroll(UInt64 value, Byte amount, Byte bitSize, UInt64 mask)
        {
            // Reduces the amount to 0..bitSize-1 so a full turn or more acts as the remainder. For
            // 32 bits, 33 acts as 1.
            if (amount >= bitSize) amount %= bitSize;
            // Rotates left, not a plain shift: bits pushed out at the top come back in at the
            // bottom. The left shift is done in 64 bits and then masked back to bitSize bits.
            // Example for 32 bits: 0x80000001 by 1 gives 0x100000003 before the mask and
            // 0x00000003 after it. When amount is 0, value >> bitSize keeps the value whole (64 -
            // 0 shifts a ulong by 0, since C# masks the count to 6 bits; for 32 bits the 32-bit
            // value shifted right by 32 is 0), so the result is the value unchanged.
            return ((value << amount) | (value >> (bitSize - amount))) & mask;
        }

        /// <summary>
        /// Scrolls bits by a certain amount.
        /// </summary>
        /// <param name="value">A value to shift.</param>
        /// <param name="amount">Amount to scroll.</param>
        public static UInt32 BitScroll(UInt32 value, Byte amount)
        {
            return (UInt32)BitScroll(value, amount, 32, UInt32.MaxValue);
        }

        /// <summary>
        /// Scrolls bits by a certain amount.
        /// </summary>
        /// <param name="value">A value to shift.</param>
        /// <param name="amount">Amount to scroll.</param>
        public static Int32 BitScroll(Int32 value, Byte amount)
        {
            // The cast only reinterprets the bits, so a negative value rotates as its two's
            // complement pattern. -1 stays -1 for any amount.
            UInt32 result = BitScroll((UInt32)value, amount);
            return (Int32)result;
        }

        /// <summary>
        /// Scrolls bits by a certain amount.
        /// </summary>
        /// <param name="value">A value to shift.</param>
        /// <param name="amount">Amount to scroll.</param>
        public static UInt64 BitScroll(UInt64 value, Byte amount)
        {
            // Keeps the amount in 0..63 before passing 64 as the bit size.
            if (amount >= 64) amount %= 64;
            return BitScroll(value, amount, 64, UInt64.MaxValue);
        }

        /// <summary>
        /// Scrolls bits by a certain amount.
        /// </summary>
        /// <param name="value">A value to shift.</param>
        /// <param name="amount">Amount to scroll.</param>
        public static Int64 BitScroll(Int64 value, Byte amount)
        {
            // The cast only reinterprets the bits, so the sign bit takes part in the rotation like
            // any other bit.
            UInt64 result = BitScroll((UInt64)value, amount);
            return (Int64)result;
        }

        /// <summary>
        /// Gets the average of the items.
        /// </summary>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static Double Average(IEnumerable<Int32> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            Double sum = 0;
            Int32 length = 0;

            // Sums in Double so totals beyond Int32 range do not wrap.
            foreach (Int32 item in collection)
            {
                sum += item;
                length += 1;
            }

            // An empty collection throws what ExceptionHelper.CollectEmpty builds, instead of
            // dividing by zero.
            if (length == 0) throw ExceptionHelper.CollectEmpty();

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the items.
        /// </summary>
        public static Double Average(IEnumerable<Int64> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            Double sum = 0;
            Int32 length = 0;

            foreach (Int64 item in collection)
            {
                sum += item;
                length += 1;
            }

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the items.
        /// </summary>
        public static Double Average(IEnumerable<Double> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            Double sum = 0;
            Int32 length = 0;

            foreach (Double item in collection)
            {
                sum += item;
                length += 1;
            }

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the items.
        /// </summary>
        public static Single Average(IEnumerable<Single> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            Single sum = 0;
            Int32 length = 0;

            foreach (Single item in collection)
            {
                sum += item;
                length += 1;
            }

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the items.
        /// </summary>
        public static Decimal Average(IEnumerable<Decimal> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            Decimal sum = 0;
            Int32 length = 0;

            foreach (Decimal item in collection)
            {
                sum += item;
                length += 1;
            }

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the collection using the converter.
        /// </summary>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static Double Average<TInput>(IEnumerable<TInput> collection, Converter<TInput, Int32> converter)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (converter == null) throw new ArgumentNullException("converter");

            Double sum = 0;
            Int32 length = 0;

            // The collection is enumerated once, so a lazy sequence is evaluated a single time.
            foreach (TInput item in collection)
            {
                // The converter runs exactly once per item, in enumeration order.
                sum += converter.Invoke(item);
                length += 1;
            }

            if (length == 0) throw ExceptionHelper.CollectEmpty();

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the collection using the converter.
        /// </summary>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static Double Average<TInput>(IEnumerable<TInput> collection, Converter<TInput, Int64> converter)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (converter == null) throw new ArgumentNullException("converter");

            Double sum = 0;
            Int32 length = 0;

            foreach (TInput item in collection)
            {
                sum += converter.Invoke(item);
                length += 1;
            }

            if (length == 0) throw ExceptionHelper.CollectEmpty();

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the collection using the converter.
        /// </summary>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static Double Average<TInput>(IEnumerable<TInput> collection, Converter<TInput, Double> converter)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (converter == null) throw new ArgumentNullException("converter");

            Double sum = 0;
            Int32 length = 0;

            foreach (TInput item in collection)
            {
                sum += converter.Invoke(item);
                length += 1;
            }

            if (length == 0) throw ExceptionHelper.CollectEmpty();

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the collection using the converter.
        /// </summary>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static Single Average<TInput>(IEnumerable<TInput> collection, Converter<TInput, Single> converter)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (converter == null) throw new ArgumentNullException("converter");

            Single sum = 0;
            Int32 length = 0;

            foreach (TInput item in collection)
            {
                sum += converter.Invoke(item);
                length += 1;
            }

            if (length == 0) throw ExceptionHelper.CollectEmpty();

            return sum / length;
        }

        /// <summary>
        /// Gets the average of the collection using the converter.
        /// </summary>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static Decimal Average<TInput>(IEnumerable<TInput> collection, Converter<TInput, Decimal> converter)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (converter == null) throw new ArgumentNullException("converter");

            Decimal sum = 0;
            Int32 length = 0;

            foreach (TInput item in collection)
            {
                sum += converter.Invoke(item);
                length += 1;
            }

            if (length == 0) throw ExceptionHelper.CollectEmpty();

            return sum / length;
        }

        /// <summary>
        /// Gets the minimum of the items.
        /// </summary>
        /// <param name="collection">Collection to determine min of.</param>
        /// <param name="comparer">Comparer to use - if <b>null</b> uses the <see cref="TypeAttributes.DefaultComparer"/> attribute.</param>
        /// <exception cref="ArgumentException">No <see cref="IComparer{T}"/> supplied and did not supply a default comparer either - <see cref="DefaultComparer"/>.</exception>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static T Min<T>(IEnumerable<T> collection, IComparer<T> comparer)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            IEnumerator<T> en = collection.GetEnumerator();
            // Emptiness is checked before the comparer is resolved, so an empty collection fails
            // the same way whether or not a comparer was given.
            if (!en.MoveNext()) throw ExceptionHelper.CollectEmpty();

            // A null comparer is replaced by whatever DefaultComparer<T> supplies for T.
            comparer = DefaultComparer<T>.GetDefaultIfNull(comparer);

            T result = en.Current;
            while (en.MoveNext())
            {
                // A null element counts as smaller than anything: once a null is the current or
                // running result, it is returned without consulting the comparer. A lone null
                // element is returned as is.
                if (result == null) return result;
                if (en.Current == null) return en.Current;

                // A strict greater-than keeps the first of equal minima.
                if (comparer.Compare(result, en.Current) > 0) result = en.Current;
            }

            return result;
        }

        /// <summary>
        /// See <see cref="Min{T}(IEnumerable{T}, IComparer{T})"/>.
        /// </summary>
        public static T Min<T>(IEnumerable<T> collection)
        {
            // The cast picks the comparer overload. A bare null could bind to the params overload
            // as an element.
            return Min(collection, (IComparer<T>)null);
        }

        /// <summary>
        /// See <see cref="Min{T}(IEnumerable{T}, IComparer{T})"/>.
        /// </summary>
        public static T Min<T>(IComparer<T> comparer, params T[] collection)
        {
            // The params array is passed as the enumerable, so Min(comparer) with no items throws
            // the empty-collection error.
            return Min(collection, comparer);
        }

        /// <summary>
        /// See <see cref="Min{T}(IEnumerable{T}, IComparer{T})"/>.
        /// </summary>
        public static T Min<T>(params T[] collection)
        {
            // The cast makes null the comparer argument instead of an extra element of the array.
            return Min((IComparer<T>)null, collection);
        }

        /// <summary>
        /// Gets the maximum of the items.
        /// </summary>
        /// <param name="collection">Collection to determine max of.</param>
        /// <param name="comparer">Comparer to use - if <b>null</b> uses the <see cref="TypeAttributes.DefaultComparer"/> attribute.</param>
        /// <exception cref="ArgumentException">No <see cref="IComparer{T}"/> supplied and did not supply a default comparer either - <see cref="DefaultComparer"/>.</exception>
        /// <exception cref="InvalidOperationException">Collection is empty.</exception>
        public static T Max<T>(IEnumerable<T> collection, IComparer<T> comparer)
        {
            if (collection == null) throw new ArgumentNullException("collection");

            IEnumerator<T> en = collection.GetEnumerator();
            Boolean hasCur = en.MoveNext();
            if (!hasCur) throw ExceptionHelper.CollectEmpty();

            comparer = DefaultComparer<T>.GetDefaultIfNull(comparer);

            T result = en.Current;
            while (en.MoveNext())
            {
                // A strict less-than keeps the first of equal maxima. Unlike Min, null elements
                // are passed to the comparer.
                if (comparer.Compare(result, en.Current) < 0) result = en.Current;
            }

            return result;
        }

        /// <summary>
        /// See <see cref="Max{T}(IEnumerable{T}, IComparer{T})"/>.
        /// </summary>
        public static T Max<T>(IEnumerable<T> collection)
        {
            return Max(collection, (IComparer<T>)null);
        }

        /// <summary>
        /// See <see cref="Max{T}(IEnumerable{T}, IComparer{T})"/>.
        /// </summary>
        public static T Max<T>(IComparer<T> comparer, params T[] collection)
        {
            return Max(collection, comparer);
        }

        /// <summary>
        /// See <see cref="Max{T}(IEnumerable{T}, IComparer{T})"/>.
        /// </summary>
        public static T Max<T>(params T[] collection)
        {
            return Max((IComparer<T>)null, collection);
        }

        /// <summary>
        /// Gets the factors of an integer.
        /// </summary>
        public static Int32[] GetFactors(Int32 value)
        {
            // Zero returns a one-element array holding 0, since every integer divides zero and no
            // finite list exists.
            if (value == 0) return new Int32[1];
            else return ExceptionHelper.ToArray(_getFactors(value));
        }

        /// <summary>
        /// Stores the factor getting logic.
        /// </summary>
        private static HashSet<Int32> _getFactors(Int32 value)
        {
            // A set is used so that a square's root is stored once. For 36, the pair (6,6) adds a
            // single 6.
            var hashset = new HashSet<Int32>();

            // Divisors are found in pairs up to the square root, so only about sqrt(|value|) steps
            // run. For 12, the pairs are (1,12), (2,6) and (3,4).
            for (Int32 i = 1; i * i <= Math.Abs(value); ++i)
            {
                if (value % i != 0) continue;

                hashset.Add(i);
                var val = value / i;

                // For negative input, both signs of each divisor are added. -6 yields 1, 6, -1,
                // -6, 2, 3, -2, -3. The order follows set enumeration and is not sorted.
                if (value < 0)
                {
                    hashset.Add(-val);
                    hashset.Add(-i);
                }

                hashset.Add(val);
            }

            return hashset;
        }
    }
}
