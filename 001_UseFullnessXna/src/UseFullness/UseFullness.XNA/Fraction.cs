using UseFullness.Utils;
using System;
using System.ComponentModel;

namespace UseFullness {
    /// <summary>
    /// Represents a fraction composed of two values; one numerator and one denominator.
    /// </summary>
    /// <remarks>
    /// For proper comparison, once a fraction is created, it cannot be changed.
    /// If a numerator or denominator need to be changed, a new variable is required.
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(FractionConverter))]
    public struct Fraction : IEquatable<Fraction>, IComparable<Fraction>, IEquatable<double>, IComparable<double>, IComparable, IFormattable, IConvertible {
        private const string stringFormat = "{0}/{1}";
        private const string stringFormatMixed = "{0} {1}/{2}";

        /// <summary>
        /// The number at the top of the fraction.
        /// </summary>
        public readonly int Numerator;
        /// <summary>
        /// The number at the bottom of the fraction.
        /// </summary>
        public readonly int Denominator;

        /// <summary>
        /// Creates a new fraction from the given numerator and denominator.
        /// </summary>
        /// <param name="Numerator">The int to use as the numerator.</param>
        /// <param name="Denominator">The int to use as the denominator.  Can't be 0.</param>
        /// <param name="LowestTerms">True to reduce the value to its simplest ratio.</param>
        /// <exception cref="DivideByZeroException">Denominator must not be equal to 0.</exception>
        public Fraction(int Numerator, int Denominator, bool LowestTerms = true) {
            if (Denominator == 0 && Numerator != 0) { //saying 0/0 is valid, it's equal to 1
                throw new DivideByZeroException("Attempted to set the denominator of a fraction as 0.");
            }
            if (LowestTerms) {
                getLowTerms(ref Numerator, ref Denominator);
            }
            if (Denominator < 0 && Denominator != int.MinValue && Numerator != int.MinValue) { //Numerator and Denominator can never be int.MinValue
                this.Numerator = -Numerator;
                this.Denominator = -Denominator;
            }
            else {
                this.Numerator = Numerator;
                this.Denominator = Denominator;
            }
        }
        /// <summary>
        /// Creates a new fraction from the given integer value.  The denominator will be 1.
        /// </summary>
        /// <param name="Numerator">The value of the fraction in integer form.</param>
        public Fraction(int Numerator) {
            this.Numerator = Numerator;
            Denominator = 1;
        }
        /// <summary>
        /// Gets the double equivalent of this fraction.
        /// </summary>
        /// <remarks>
        /// To avoid DivideByZeroException, Numerator/Denominator is not used in calculation.
        /// </remarks>
        public double Value {
            get {
                if (Numerator == 0) return 0; //Not absolutely necessary
                if (Numerator == Denominator) return 1; //Safety
                return (double)Numerator / Denominator;
            }
        }
        /// <summary>
        /// Gets the integer value of the fraction (rounded down).
        /// </summary>
        public int MixedWhole {
            get { return (int)Value; }
        }
        /// <summary>
        /// If the fraction were written in a mixed fraction format, gets the numerator of the fractional portion.
        /// </summary>
        /// <remarks>
        /// Sometimes, it can be beneficial to think of a fraction having more than one numerator.
        /// For example 7/4 always means seven over four, but it can also be shown as 1 3/4.  For this fraction,
        /// MixedNumerator would be 3, because 3 is the "true numerator" of the fraction.
        /// </remarks>
        public int MixedNumerator { get { return Denominator == 0 ? 0 : Numerator % Denominator; } }
        /// <summary>
        /// Whether the value of the fraction zero is zero.
        /// </summary>
        /// <remarks>
        /// A fraction can only be zero if the numerator is 0.  Otherwise, a DivideByZero exception would have been thrown.
        /// After a fraction has been created, it's not possible to change the denominator; thus, either both are 0 or neither are.
        /// </remarks>
        public bool IsZero { get { return Numerator == 0 || Denominator == 0; } }
        /// <summary>
        /// Whether the value of the fraction is equal to 1.
        /// </summary>
        public bool IsOne { get { return Numerator != 0 && Numerator == Denominator; } }

        /// <summary>
        /// Returns a new fraction that is the reciprocal of this fraction.
        /// </summary>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        /// <exception cref="DivideByZeroException">This fraction has a value of 0.</exception>
        public Fraction GetReciprocal(bool LowestTerms = true) {
            if (Numerator == 0 && Denominator != 0) throw new DivideByZeroException("Attempted to create a reciprocal fraction from a value of 0.");
            return new Fraction(Denominator, Numerator, LowestTerms);
        }
        /// <summary>
        /// Reduces a given fraction to its lowest terms individually.
        /// </summary>
        private static void getLowTerms(ref int numerator, ref int denominator) {
            /* The numerator and the denominator are both divided by their
             * greatest common divisor.
             */

            //Edge cases to skip the search
            if (Math.Abs(denominator) == 1 || denominator == 0 ||
                Math.Abs(numerator) == 1 || numerator == 0) return;
            if (numerator == denominator) {
                numerator = 1;
                denominator = 1;
                return;
            }

            //Finds the greatest common divisor of both values
            long gcd = Math.Abs((long)numerator);
            long rest = Math.Abs((long)denominator);
            while (rest != 0) {
                long temp = gcd % rest;
                gcd = rest;
                rest = temp;
            }

            //If the divisor is 1, the fraction cannot be reduced
            if (gcd == 1) return;

            //Performs reduction
            numerator /= (int)gcd;
            denominator /= (int)gcd;
        }
        /// <summary>
        /// Converts both fractions to values with the same denominator; returns the higher value numerators.
        /// </summary>
        private static void equalize(Fraction fract1, Fraction fract2, out long num1, out long num2, out long denom) {
            if (fract1.Denominator == fract2.Denominator) {
                num1 = fract1.Numerator;
                num2 = fract2.Numerator;
                denom = fract1.Denominator;
            }
            else {
                num1 = (long)fract1.Numerator * fract2.Denominator;
                num2 = (long)fract2.Numerator * fract1.Denominator;
                denom = (long)fract1.Denominator * fract2.Denominator;
            }
        }
        /// <summary>
        /// Use after potentially overflowing operations and before converting back to Int32.
        /// </summary>
        private static void checkVal(params long[] values) {
            foreach (long value in values) {
                if (value < int.MinValue || value > int.MaxValue) {
                    throw new OverflowException("Combined values are out of the valid range for System.Int32.");
                }
            }
        }
        
        /// <summary>
        /// Returns an equivalent fraction with the same value but in the lowest terms; the ratio of the numerator to the denominator is simplified.
        /// </summary>
        /// <remarks>
        /// Examples:
        /// 5/2, 10/4, and 15/6 are all equivalent to each other, but 5/2 is the lowest terms of that value.
        /// </remarks>
        public Fraction GetLowestTerms() {
            return new Fraction(Numerator, Denominator, true);
        }

        /// <summary>
		/// Negates a fraction value.
		/// </summary>
		public static Fraction operator -(Fraction fract) {
            if (fract.Numerator == int.MinValue) {
                if (fract.Denominator == int.MinValue) {
                    throw new OverflowException("Attempted to negate a fraction with a numerator and denominator which were both equal to Int32.MinValue.");
                }
                return new Fraction(fract.Numerator, -fract.Denominator, false);
            }
            else {
                return new Fraction(-fract.Numerator, fract.Denominator, false);
            }
        }

        /// <summary>
        /// Adds two fractions together.
        /// </summary>
        /// <param name="addend1">The first fraction to add.</param>
        /// <param name="addend2">The second fraction to add.</param>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        public static Fraction Add(Fraction addend1, Fraction addend2, bool LowestTerms = true) {
            long numer1, numer2, denom;
            equalize(addend1, addend2, out numer1, out numer2, out denom);
            long numer = numer1 + numer2;
            checkVal(numer, denom);
            return new Fraction((int)numer, (int)denom, LowestTerms);
        }
        /// <summary>
        /// Adds another fraction to this fraction to create a new fraction.
        /// </summary>
        /// <param name="other">Another fraction to be added.</param>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        /// <returns>
        /// A new fraction that represents the result of the given fractions added together.
        /// </returns>
        public Fraction Add(Fraction other, bool LowestTerms = true) {
            return Add(this, other, LowestTerms);
        }
        /// <summary>
		/// Adds two fractions together.
		/// </summary>
		public static Fraction operator +(Fraction addend1, Fraction addend2) {
            return Add(addend1, addend2);
        }
        /// <summary>
        /// Adds the value of a fraction with another double precision floating point value and returns the sum.
        /// </summary>
        /// <param name="fract">A <see cref="Fraction"/> value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>The result of the addition of the two values.</returns>
        public static double operator +(Fraction fract, double dbl) {
            return fract.Value + dbl;
        }
        /// <summary>
        /// Adds a double precision floating point value with the value of a fraction and returns the sum.
        /// </summary>
        /// <param name="fract">A <see cref="Fraction"/> value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>The result of the addition of the two values.</returns>
        public static double operator +(double dbl, Fraction fract) {
            return dbl + fract.Value;
        }

        /// <summary>
        /// Subtracts the second fraction from the first fraction and returns the value of the difference.
        /// </summary>
        /// <param name="minuend">The fraction to be subtracted from (the minuend).</param>
        /// <param name="subtrahend">The fraction to be subtracted (the subtrahend).</param>
        /// <returns>The value of a <see cref="Fraction"/> minus another <see cref="Fraction"/>.</returns>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        public static Fraction Subtract(Fraction minuend, Fraction subtrahend, bool LowestTerms = true) {
            return Add(minuend, -subtrahend, LowestTerms);
        }
        /// <summary>
        /// Subtracts one fraction from another fraction to create a new fraction that
        /// represents the difference of the two fractions.
        /// </summary>
        /// <param name="other">The fraction to be subtracted from this <see cref="Fraction"/> (the subtrahend).</param>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        /// <returns>A new fraction that is the value of one fraction subtracted from the value of another fraction.</returns>
        public Fraction Subtract(Fraction other, bool LowestTerms = true) {
            return Subtract(this, other, LowestTerms);
        }
        /// <summary>
        /// Subtracts the second fraction from the first fraction and returns the difference.
        /// </summary>
        /// <param name="min">A <see cref="Fraction"/> value (the minuend).</param>
        /// <param name="sub">A <see cref="Fraction"/> value (the subtrahend).</param>
        /// <returns>The value of a <see cref="Fraction"/> minus another <see cref="Fraction"/>.</returns>
        public static Fraction operator -(Fraction min, Fraction sub) {
            return Subtract(min, sub);
        }
        /// <summary>
        /// Subtracts a <see cref="Double"/> from a <see cref="Fraction"/> and returns the difference.
        /// </summary>
        /// <param name="min">A <see cref="Fraction"/> value (the minuend).</param>
        /// <param name="sub">A <see cref="Double"/> value (the subtrahend).</param>
        /// <returns>The difference of the subtraction.</returns>
        public static double operator -(Fraction min, double sub) {
            return min.Value - sub;
        }
        /// <summary>
        /// Subtracts a <see cref="Fraction"/> from a <see cref="Double"/> and returns the difference.
        /// </summary>
        /// <param name="min">A <see cref="Double"/> value (the minuend).</param>
        /// <param name="sub">A <see cref="Fraction"/> value (the subtrahend).</param>
        /// <returns>The difference of the subtraction.</returns>
        public static double operator -(double min, Fraction sub) {
            return min - sub.Value;
        }

        /// <summary>
        /// Multiplies two fractions together.
        /// </summary>
        /// <param name="factor1">The first fraction to multiply.</param>
        /// <param name="factor2">The second fraction to multiply.</param>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        public static Fraction Multiply(Fraction factor1, Fraction factor2, bool LowestTerms = true) {
            long numer = (long)factor1.Numerator * factor2.Numerator;
            long denom = (long)factor1.Denominator * factor2.Denominator;
            checkVal(numer, denom);
            return new Fraction((int)numer, (int)denom, LowestTerms);
        }
        /// <summary>
        /// Multiplies another fraction by this fraction to create a new fraction.
        /// </summary>
        /// <param name="other">Another fraction to be multiplied.</param>
        /// <returns>
        /// A new fraction that represents the number of another fraction multiplied by this fraction and returns the subtrahend.
        /// </returns>
        public Fraction Multiply(Fraction other) {
            return Multiply(this, other, true);
        }
        /// <summary>
        /// Multiplies two fractions together.
        /// </summary>
        public static Fraction operator *(Fraction factor1, Fraction factor2) {
            return Multiply(factor1, factor2);
        }
        /// <summary>
        /// Multplies the value of a <see cref="Fraction"/> with another double precision floating-point value and returns the product.
        /// </summary>
        /// <param name="fract">A <see cref="Fraction"/> value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>The result of the multiplication of the two values.</returns>
        public static double operator *(Fraction fract, double dbl) {
            return fract.Value * dbl;
        }
        /// <summary>
        /// Multplies a double precision floating-point value with the value of a <see cref="Fraction"/> and returns the product.
        /// </summary>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <param name="fract">A <see cref="Fraction"/> value.</param>
        /// <returns>The result of the multiplication of the two values.</returns>
        public static double operator *(double dbl, Fraction fract) {
            return fract.Value * dbl;
        }

        /// <summary>
        /// Divides the first fraction by the second fractions and returns the value of the quotient.
        /// </summary>
        /// <param name="dividend">The fraction to be divided (the dividend).</param>
        /// <param name="divisor">The fraction to be divided by (the divisor).</param>
        /// <returns>The value of a <see cref="Fraction"/> divided by another <see cref="Fraction"/>.</returns>
        /// <param name="LowestTerms">True to reduce the result to its simplest ratio.</param>
        public static Fraction Divide(Fraction dividend, Fraction divisor, bool LowestTerms = true) {
            long numer1, numer2, denom;
            equalize(dividend, divisor, out numer1, out numer2, out denom);
            checkVal(numer1, numer2);
            return new Fraction((int)numer1, (int)numer2, LowestTerms);
        }
        /// <summary>
        /// Divides one fraction by another fraction to create a new fraction that
        /// represents the quotient of the two fractions.
        /// </summary>
        /// <param name="other">The fraction to divide the number of this fraction by (the divisor).</param>
        /// <returns>A new fraction that represents this fraction divided by another fraction.</returns>
        public Fraction Divide(Fraction other) {
            return Divide(this, other, true);
        }
        /// <summary>
        /// Divides the first fraction by the second fractions and returns the quotient.
        /// </summary>
        /// <param name="dividend">A <see cref="Fraction"/> value (the dividend).</param>
        /// <param name="divisor">A <see cref="Fraction"/> value (the divisor).</param>
        /// <returns>The value of a <see cref="Fraction"/> divided by another <see cref="Fraction"/>.</returns>
        public static Fraction operator /(Fraction dividend, Fraction divisor) {
            return Divide(dividend, divisor);
        }
        /// <summary>
        /// Divides the value of a <see cref="Fraction"/> by a <see cref="Double"/> and returns the quotient.
        /// </summary>
        /// <param name="dividend">A <see cref="Fraction"/> value (the dividend).</param>
        /// <param name="divisor">A <see cref="Double"/> value (the divisor).</param>
        /// <returns>The value of the dividend divided by the divisor.</returns>
        public static Double operator /(Fraction dividend, Double divisor) {
            return dividend.Value / divisor;
        }
        /// <summary>
        /// Divides the value of a <see cref="Double"/> by a <see cref="Fraction"/> and returns the quotient.
        /// </summary>
        /// <param name="dividend">A <see cref="Double"/> value (the dividend).</param>
        /// <param name="divisor">A <see cref="Fraction"/> value (the divisor).</param>
        /// <returns>The value of the dividend divided by the divisor.</returns>
        public static Double operator /(Double dividend, Fraction divisor) {
            return dividend / divisor.Value;
        }

        /// <summary>
        /// Clamps a fractional value to a maximum and minimum value..
        /// </summary>
        /// <remarks>
        /// The output will always be equal to a given value if no clamp was needed in the first place;
        /// IE, if the value is already between the max and min, it will pass it out unchanged.  So,
        /// if someone were to clamp the value 5/4 whilst the min was 1/2 and the max was 5/6, it would
        /// return a new fraction of value 5/6, instead of the given 5/4.  This means that it's possible
        /// for the clamp function to return a fraction of equal value but different parameters from the
        /// original value.  Therefore, this method can't definitively be used to check if a value needed
        /// to be clamped or not.
        /// </remarks>
        /// <param name="value">The value which needs clamping.</param>
        /// <param name="min">The lowest possible value (inclusive).</param>
        /// <param name="max">The highest possible value (inclusive).</param>
        public static Fraction Clamp(Fraction value, Fraction min, Fraction max) {
            double valDouble = value.Value;
            double minDouble = min.Value;
            double maxDouble = max.Value;
            if (maxDouble == minDouble) return max;
            else if (maxDouble < minDouble) return Clamp(value, max, min);
            if (valDouble < minDouble) return min;
            else if (valDouble > maxDouble) return max;
            else return value;
        }

        private static bool _fromDouble(double value, bool throwException, out Fraction result) {
            if (value < int.MinValue || value > int.MaxValue) {
                string msg = string.Format("The {0} is out of range for System.Int32.", "specified value");
                if (throwException) throw new OverflowException(msg);
                result = new Fraction();
                return false;
            }

            double floor = Math.Floor(value);
            //Multiply changes by a magnitude of ten until a valid fraction can be created
            for (long mult = 1; mult < int.MaxValue; mult *= 10) {
                double changed = value * mult;
                double changedFloor = floor * mult;
                //If the raised value matches the raised floor, this value is an integer
                if (changedFloor == changed) {
                    result = new Fraction((int)changed);
                    return true;
                }
                else {
                    double remainder = changed - changedFloor;
                    //The numerator is integer, and the even smaller numerator is used as new denominator
                    if (remainder == Math.Floor(remainder)) {
                        if (changed < int.MinValue || changed > int.MaxValue) {
                            string msg = string.Format("The {0} is out of range for System.Int32.", "calculated numerator");
                            if (throwException) throw new OverflowException(msg);
                            result = new Fraction();
                            return false;
                        }
                        result = new Fraction((int)changed, (int)mult);
                        return true;
                    }
                    else {
                        double newRemainder = Math.Round(Math.Abs(1.0 / remainder), 9);
                        if (newRemainder == Math.Floor(newRemainder)) {
                            if (newRemainder > int.MaxValue) {
                                string msg = string.Format("The {0} is out of range for System.Int32.", "calculated denominator");
                                if (throwException) throw new OverflowException(msg);
                                result = new Fraction();
                                return false;
                            }
                            int newDenominator = (int)newRemainder;
                            double newNumerator = (changedFloor * newDenominator) + mult;
                            if (newNumerator > int.MaxValue || newNumerator < int.MinValue) {
                                string msg = string.Format("The {0} is out of range for System.Int32.", "calculated numerator");
                                if (throwException) throw new OverflowException(msg);
                                result = new Fraction();
                                return false;
                            }

                            result = new Fraction((int)newNumerator, newDenominator);
                            return true;
                        }
                    }
                }
            }

            if (throwException) throw new OverflowException(string.Format("The {0} is out of range for System.Int32.", "calculated denominator"));
            result = new Fraction();
            return false;
        }
        /// <summary>
        /// Converts the value of a specified floating-point number to an equivalent fraction, returning a bool that represents whether the conversion succeeded.
        /// </summary>
        /// <param name="value">A double-precision floating point number.</param>
        /// <param name="result">When this method returns, contains a fraction equivalent in value to <paramref name="value"/>. If the conversion failed, the fraction 0 is returned instead. This parameter is passed uninitialized.</param>
        /// <returns>True if the conversion succeeded; otherwise, false.</returns>
        public static bool TryParseDouble(double value, out Fraction result) {
            return _fromDouble(value, false, out result);
        }
        /// <summary>
        /// Converts the value of a specified <see cref="Double"/> .
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <returns>A <see cref="Fraction"/> equivolant to <paramref name="value"/>.</returns>
        /// <exception cref="OverflowException"><paramref name="value"/> is out of the range of the Fraction type.</exception>
        public static Fraction ParseDouble(double value) {
            Fraction result;
            _fromDouble(value, true, out result);
            return result;
        }

        private static bool _fromString(string s, bool exception, out Fraction result) {
            result = new Fraction();
            if (s == null) {
                if (exception)
                    throw new ArgumentNullException("s");
                return false;
            }

            //Split the string at the numerator/denominator; exact match
            string[] fracts = s.Split('/');
            //Protects against too few or too many numerators or denominators
            if (ExceptionHelper.ParseStringFormat(fracts.Length != 2, exception)) return false;
            int parsedDenom;
            if (parseStr(fracts[1], exception, out parsedDenom)) return false;
            string[] strNumers = fracts[0].Split(' ', '+');
            int preparsedTotal, parsedNumer; //parsedNumer is the full numerator; preparsedTotal is the result of all numerators summed before being added to parsedNumer
            switch (strNumers.Length) {
                case 1: //if the string is simply a fraction
                    if (parseStr(strNumers[0], exception, out parsedNumer)) return false;
                    break;
                case 2: //if the string was written in mixed form
                    //Parse the individual fractions from the split string
                    try {
                        if (parseStr(strNumers[0], exception, out preparsedTotal)) return false;
                        preparsedTotal = checked(preparsedTotal * parsedDenom);
                        //Add the mixed whole numerator to the actual numerator
                        if (parseStr(strNumers[1], exception, out parsedNumer)) return false;
                        parsedNumer = checked(strNumers[0][0] == '-' ? preparsedTotal - parsedNumer : preparsedTotal + parsedNumer);
                    }
                    catch (OverflowException ex) {
                        if (exception) throw ex;
                        return false;
                    }
                    break;
                default:
                    ExceptionHelper.ParseStringFormat(true, exception);
                    return false;
            }

            result = new Fraction(parsedNumer, parsedDenom, false); //doesn't change
            return true;
        }
        private static bool parseStr(string s, bool exception, out int value) {
            return ExceptionHelper.ParseStringFormat(!int.TryParse(s, out value), exception);
        }

        /// <summary>
        /// Converts the specified <see cref="String"/> to its <see cref="Fraction"/> counterpart.
        /// </summary>
        /// <param name="s">String to convert.</param>
        /// <param name="result">When this method returns true, contains the <see cref="Fraction"/>
        /// equivalent of the number that is contained in s. This parameter is passed uninitialized.</param>
        /// <returns>true if the s parameter was converted successfully; otherwise, false.</returns>
        public static bool TryParse(string s, out Fraction result) {
            return _fromString(s, false, out result);
        }
        /// <summary>
        /// Converts the specified <see cref="String"/> to its <see cref="Fraction"/> counterpart.
        /// </summary>
        /// <param name="s">String to convert.</param>
        /// <returns>A <see cref="Fraction"/> equivalent to s.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="s"/> is null.</exception>
        /// <exception cref="FormatException"><paramref name="s"/> does not represent a single valid <see cref="Fraction"/>.</exception>
        /// <exception cref="OverflowException"><paramref name="s"/> is out of range of the Fraction data type.</exception>
        public static Fraction Parse(string s) {
            Fraction result;
            _fromString(s, true, out result);
            return result;
        }

        /// <summary>
        /// Equates two fractions by their double precision floating-point values.
        /// </summary>
        /// <param name="other">The fraction to compare.</param>
        public bool Equals(Fraction other) {
            return Value.Equals(other.Value);
        }
        /// <summary>
        /// Equates the numerators and denominators of two fractions.
        /// </summary>
        public bool ValueEquals(Fraction other) {
            return (Numerator == other.Numerator && Denominator == other.Denominator);
        }
        /// <summary>
        /// Returns a value indicating whether the value or the double-precision floating point value is equal to the specified double-precision floating-point number.
        /// </summary>
        /// <param name="otherValue">The value to compare.</param>
        /// <returns>true if the value of this instance is equal to the value of the value parameter; otherwise, false.</returns>
        public bool Equals(double otherValue) {
            return Value.Equals(otherValue);
        }
        /// <summary>
        /// Determines whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.  Comparable values are Fraction and Double.</param>
        /// <returns>true if obj has a value equal to this instance; otherwise, false.</returns>
        public override bool Equals(object obj) {
            if (obj is Fraction)
                return Equals((Fraction)obj);
            return Value.Equals(obj);
        }
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Compares this fraction value to another one.
        /// </summary>
        /// <param name="other">A fraction to compare with this fraction.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the value parameter.
        /// Less than zero, this instance is less than value.
        /// Zero, this instance is equal to value.
        /// Greater than zero, this instance is greater than value.
        /// </returns>
        public int CompareTo(Fraction other) {
            return Value.CompareTo(other.Value);
        }
        /// <summary>
        /// Compares this fraction value to a double-precision floating point value.
        /// </summary>
        /// <param name="otherValue">A value to compare with this fraction.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the value parameter.
        /// Less than zero, this instance is less than value.
        /// Zero, this instance is equal to value.
        /// Greater than zero, this instance is greater than value.
        /// </returns>
        public int CompareTo(double otherValue) {
            return Value.CompareTo(otherValue);
        }
        /// <summary>
        /// Compares this fraction value to the value of an object.
        /// </summary>
        /// <param name="obj">An object to compare with this fraction.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the value parameter.
        /// Less than zero, this instance is less than value.
        /// Zero, this instance is equal to value.
        /// Greater than zero, this instance is greater than value.
        /// </returns>
        public int CompareTo(object obj) {
            if (obj is Fraction)
                return CompareTo((Fraction)obj);
            return Value.CompareTo(obj);
        }

        /// <summary>
        /// Equates two fractions by their double precision floating-point values.
        /// </summary>
        public static bool operator ==(Fraction f1, Fraction f2) {
            return f1.Equals(f2);
        }
        /// <summary>
        /// Evaluates the double-precision floating-point values of two fractions for inequality.
        /// </summary>
        public static bool operator !=(Fraction f1, Fraction f2) {
            return !(f1 == f2);
        }
        /// <summary>
        /// Equates the value of a Fraction and the value of a <see cref="Double"/>.
        /// </summary>
        /// <param name="fract">A fraction value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator ==(Fraction fract, Double dbl) {
            return fract.Equals(dbl);
        }
        /// <summary>
        /// Equates the value of a Fraction and the value of a <see cref="Double"/>.
        /// </summary>
        /// <param name="fract">A fraction value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator ==(Double dbl, Fraction fract) {
            return fract == dbl;
        }
        /// <summary>
        /// Evaluates a Fraction and <see cref="Double"/> for inequality.
        /// </summary>
        /// <param name="fract">A fraction value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator !=(Fraction fract, Double dbl) {
            return !(fract == dbl);
        }
        /// <summary>
        /// Evaluates a Fraction and <see cref="Double"/> for inequality.
        /// </summary>
        /// <param name="fract">A fraction value.</param>
        /// <param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator !=(Double dbl, Fraction fract) {
            return fract != dbl;
        }
        /// <summary>
        /// Evaluates if one fraction's double-precision floating-point value is less than the other's.
        /// </summary>
        public static bool operator <(Fraction f1, Fraction f2) {
            return f1.Value < f2.Value;
        }
        /// <summary>
        /// Determines whether the value of a fraction is less than the value of a double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator <(Fraction fract, Double dbl) {
            return fract.Value < dbl;
        }
        /// <summary>
        /// Determines whether the value of a fraction is less than the value of a double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator <(Double dbl, Fraction fract) {
            return dbl < fract.Value;
        }
        /// <summary>
        /// Evaluates if one fraction's double-precision floating-point value is less than or equal to the other's.
        /// </summary>
        public static bool operator <=(Fraction f1, Fraction f2) {
            return f1.Value <= f2.Value;
        }
        /// <summary>
        /// Determines whether the value of a fraction is less than or equal to the value of a double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator <=(Fraction fract, Double dbl) {
            return fract.Value <= dbl;
        }
        /// <summary>
        /// Determines whether the value of a fraction is less than or equal to the value of a double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator <=(Double dbl, Fraction fract) {
            return dbl <= fract.Value;
        }
        /// <summary>
        /// Evaluates if one fraction's double-precision floating-point value is greater than the other's.
        /// </summary>
        public static bool operator >(Fraction f1, Fraction f2) {
            return f1.Value > f2.Value;
        }
        /// <summary>
        /// Determines whether the value of a fraction is greater than the value of a to double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator >(Fraction fract, Double dbl) {
            return fract.Value > dbl;
        }
        /// <summary>
        /// Determines whether the value of a fraction is greater than the value of a to double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator >(Double dbl, Fraction fract) {
            return dbl > fract.Value;
        }
        /// <summary>
        /// Evaluates if one fraction's double-precision floating-point value is greater than or equal to the other's.
        /// </summary>
        public static bool operator >=(Fraction f1, Fraction f2) {
            return f1.Value >= f2.Value;
        }
        /// <summary>
        /// Determines whether the value of a fraction is greater than or equal to the value of a to double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator >=(Fraction fract, Double dbl) {
            return fract.Value >= dbl;
        }
        /// <summary>
        /// Determines whether the value of a fraction is greater than or equal to the value of a to double precision floating point.
        /// </summary>
        ///<param name="fract">A <see cref="Fraction"/> value.</param>
        ///<param name="dbl">A <see cref="Double"/> value.</param>
        /// <returns>A value indicating the result of the comparison.</returns>
        public static bool operator >=(Double dbl, Fraction fract) {
            return dbl >= fract.Value;
        }
        /// <summary>
        /// Gets the value of a fraction as a <see cref="Double"/> equivalent.
        /// </summary>
        /// <param name="fract">A <see cref="Fraction"/> value.</param>
        /// <returns>The equivolent of <paramref name="fract"/> as a <see cref="Double"/>.</returns>
        public static implicit operator Double(Fraction fract) {
            return fract.Value;
        }

        /// <summary>
        /// Represents the fraction Zero; 0/0.  This is the only invalid fraction value.
        /// </summary>
        public static readonly Fraction Zero = new Fraction();
        /// <summary>
        /// Represents the fraction One; 1/1.  Numerators can never be 0.
        /// </summary>
        public static readonly Fraction One = new Fraction(1, 1);

        /// <summary>
        /// Converts this fraction instance to a string representation.
        /// </summary>
        /// <param name="mixed">True to represent this fraction in it's mixed fraction form.</param>
        public string ToString(bool mixed) {
            return ToString(null, null, mixed);
        }
        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation.
        /// </summary>
        /// <remarks>Culture info must always be invarient.  The format of this string can change depending on the thread's current culture.</remarks>
        public override string ToString() {
            return ToString(false);
        }
        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation using the specified format and culture-specific format information.
        /// </summary>
        public string ToString(string format, IFormatProvider provider, bool mixed) {
            if (mixed) {
                long mixedNumerator = MixedWhole == 0 ? (long)MixedNumerator * Math.Sign(Denominator) : Math.Abs(MixedNumerator);
                long mixedDenominator = Math.Abs((long)Denominator);
                return string.Format(provider, format ?? stringFormatMixed, MixedWhole, mixedNumerator, mixedDenominator);
            }
            else {
                long num;
                long denom;
                if (Denominator < 0) {
                    num = -(long)Numerator;
                    denom = -(long)Denominator;
                }
                else {
                    num = Numerator;
                    denom = Denominator;
                }
                return string.Format(provider, format ?? stringFormat, num, denom);
            }
        }
        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation using the specified format, which must be stringFormat, and culture-specific format information.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) {
            return ToString(stringFormat, provider, false);
        }
        /// <summary>
        /// Parameter provider to be used in format specific implementation; non standard signature.
        /// </summary>
        public string ToString(IFormatProvider provider) {
            return ToString(provider, false);
        }
        /// <summary>
        /// Overrides the existing <see cref="IFormattable"/> implementation.  Because it doesn't include a string format parameter, it uses the default format.
        /// </summary>
        public string ToString(IFormatProvider provider, bool mixed) {
            return ToString(null, provider, mixed);
        }
        /// <summary>
        /// Overrides the existing <see cref="IFormattable"/> implementation.  Because it doesn't include an <see cref="IFormatProvider"/> parameter, it uses the current culture.
        /// </summary>
        public string ToString(string format, bool mixed = false) {
            return ToString(format, null, mixed);
        }

        TypeCode IConvertible.GetTypeCode() { return TypeCode.Double; }
        bool IConvertible.ToBoolean(IFormatProvider provider) { return ((IConvertible)this.Value).ToBoolean(provider); }
        byte IConvertible.ToByte(IFormatProvider provider) { return ((IConvertible)this.Value).ToByte(provider); }
        char IConvertible.ToChar(IFormatProvider provider) { return ((IConvertible)this.Value).ToChar(provider); }
        DateTime IConvertible.ToDateTime(IFormatProvider provider) { return ((IConvertible)this.Value).ToDateTime(provider); }
        Decimal IConvertible.ToDecimal(IFormatProvider provider) { return ((IConvertible)this.Value).ToDecimal(provider); }
        double IConvertible.ToDouble(IFormatProvider provider) { return ((IConvertible)this.Value).ToDouble(provider); }
        Int16 IConvertible.ToInt16(IFormatProvider provider) { return ((IConvertible)this.Value).ToInt16(provider); }
        Int32 IConvertible.ToInt32(IFormatProvider provider) { return ((IConvertible)this.Value).ToInt32(provider); }
        Int64 IConvertible.ToInt64(IFormatProvider provider) { return ((IConvertible)this.Value).ToInt64(provider); }
        SByte IConvertible.ToSByte(IFormatProvider provider) { return ((IConvertible)this.Value).ToSByte(provider); }
        float IConvertible.ToSingle(IFormatProvider provider) { return ((IConvertible)this.Value).ToSingle(provider); }
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) { return ((IConvertible)this.Value).ToType(conversionType, provider); }
        UInt16 IConvertible.ToUInt16(IFormatProvider provider) { return ((IConvertible)this.Value).ToUInt16(provider); }
        UInt32 IConvertible.ToUInt32(IFormatProvider provider) { return ((IConvertible)this.Value).ToUInt32(provider); }
        UInt64 IConvertible.ToUInt64(IFormatProvider provider) { return ((IConvertible)this.Value).ToUInt64(provider); }
    }
}
