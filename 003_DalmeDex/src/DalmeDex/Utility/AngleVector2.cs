using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using UseFullness;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace DalmeDex
{
	/// <summary>
	/// Holds the description of an angle and magnitude vector
	/// </summary>
	public struct AngleVector2 : IEquatable<AngleVector2>
	{
		/// <summary>
		/// The float forms of 2π and π used by all the angle checks.
		/// </summary>
		public const float DegreesInCircle = 360;
		public const float HalfDegreesInCircle = 180;
		public const float RadiansInCircle = 6.2831855f;
		public const float HalfRadiansInCircle = 3.1415927f;

		#region Fields

		/// <summary>
		/// The angle of the vector.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float _angle;

		/// <summary>
		/// The magnitude of the vector.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float _length;

		#endregion

		#region Radian Properties

		/// <summary>
		/// The angle of the vector's direction in radians.
		/// </summary>
		public float AngleRadians
		{
			get { return _angle; }
			// The stored angle is always normalised into [0, 2π).
			set { _angle = CheckAngleRadians(value); }
		}


		#endregion

		#region Degrees Properties

		/// <summary>
		/// The angle of the vector's direction in degrees.
		/// </summary>
		public float AngleDegrees
		{
			get { return MathHelper.ToDegrees(_angle); }
			set { AngleRadians = MathHelper.ToRadians(value); }
		}

		#endregion

		#region Length Property

		/// <summary>
		/// The length of the vector
		/// </summary>
		/// <remarks>
		/// If given a negative value, its flipped 180 degrees.
		/// As such, the vectors final value is not affected.
		/// </remarks>
		public float Length
		{
			get { return _length; }
			set
			{
				// A negative length is stored as its magnitude with the angle turned by 180°,
				// giving the same XY. For example, (0°, -3) becomes (180°, 3).
				if (value < 0)
				{
					_length = -value;
					AngleDegrees += HalfDegreesInCircle;
				}
				else
					_length = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs the AngleVector2 from the given angle and length.
		/// </summary>
		public AngleVector2(float radians, float length)
		{
			if (length < 0)
			{
				_length = -length;
				// The π shift is added before normalising, so the result still lies in [0, 2π).
				_angle = CheckAngleRadians(radians + HalfRadiansInCircle);
			}
			else
			{
				_length = length;
				_angle = CheckAngleRadians(radians);
			}
		}

		/// <summary>
		/// Initializes with values from the given XNA Vector2.
		/// </summary>
		public AngleVector2(Vector2 vector)
		{
			_length = vector.Length();
			// Atan2 returns (-π, π], and this value is stored without passing through
			// CheckAngleRadians.
			_angle = GetAngleRadians(vector);
		}

		#endregion

		#region Grunt methods

		/// <summary>
		/// Converts from polar to cartesian coordinates using the given angle and length.
		/// </summary>
		public Vector2 GetXY()
		{
			return GetXYRadians(AngleRadians, Length);
		}

		public override string ToString()
		{
			return string.Format("[{0}°,{1}]", AngleDegrees, Length);
		}

		#endregion

		#region GetHashCode, Equals, and operator overloads

		public bool Equals(AngleVector2 other)
		{
			return _angle == other._angle && _length == other._length;
		}

		public override bool Equals(object obj)
		{
			return (obj is AngleVector2) && Equals((AngleVector2) obj);
		}

		public override int GetHashCode()
		{
			return _angle.GetHashCode() ^ _length.GetHashCode();
		}

		public static bool operator ==(AngleVector2 a1, AngleVector2 a2)
		{
			return a1.Equals(a2);
		}

		public static bool operator !=(AngleVector2 a1, AngleVector2 a2)
		{
			return !(a1 == a2);
		}

		#endregion

		#region Static GetXY methods

		/// <summary>
		/// Converts from polar to cartesian coordinates using the input angle in radians and the input length.
		/// </summary>
		public static Vector2 GetXYRadians(float angleRadians, float length)
		{
			// Zero length returns exactly zero and skips the trigonometry.
			if (length == 0) return Vector2.Zero;
			// Angle 0 points along +X, and angles increase towards +Y.
			float x = (float) (length * Math.Cos(angleRadians));
			float y = (float) (length * Math.Sin(angleRadians));
			return new Vector2(x, y);
		}

		/// <summary>
		/// Converts from polar to cartesian coordinates using the input angle in degrees and the input length.
		/// </summary>
		public static Vector2 GetXYDegrees(float angleDegrees, float length)
		{
			return GetXYRadians(MathHelper.ToRadians(angleDegrees), length);
		}

		#endregion

		#region Static GetAngles methods

		/// <summary>
		/// Calculates the angle of an XNA Vector2, in radians.
		/// </summary>
		public static float GetAngleRadians(Vector2 vector)
		{
			return (float) Math.Atan2(vector.Y, vector.X);
		}

		/// <summary>
		/// Same as the GetAngleRadians method, but in Degrees.
		/// </summary>
		public static float GetAngleDegrees(Vector2 vector)
		{
			return MathHelper.ToDegrees(GetAngleRadians(vector));
		}
		#endregion

		#region Check methods

		public static float CheckAngleDegrees(float degrees)
		{
			return checkAngle(degrees, DegreesInCircle);
		}

		public static float CheckAngleRadians(float radians)
		{
			return checkAngle(radians, RadiansInCircle);
		}

		public static float CheckAngleHalfDegrees(float degrees)
		{
			return checkAngle(degrees, HalfDegreesInCircle);
		}

		public static float CheckAngleHalfRadians(float radians)
		{
			return checkAngle(radians, HalfRadiansInCircle);
		}

		/// <summary>
		/// Maps any value into [0, maximum). With maximum 360, -90 gives 270, 725 gives 5 and -725
		/// gives 355.
		/// </summary>
		private static float checkAngle(float value, float maximum)
		{
			value = checkRotation(value, maximum);
			if (value < 0)
				value += maximum;
			return value;
		}

		public static float CheckRotationDegrees(float degrees)
		{
			return checkRotation(degrees, DegreesInCircle);
		}

		public static float? CheckRotationDegrees(float? degrees)
		{
			if (!degrees.HasValue)
				return null;
			return CheckRotationDegrees(degrees.Value);
		}

		public static float CheckRotationRadians(float radians)
		{
			return checkRotation(radians, RadiansInCircle);
		}

		public static float? CheckRotationRadians(float? radians)
		{
			if (!radians.HasValue)
				return null;
			return CheckRotationRadians(radians.Value);
		}

		private static float checkRotation(float value, float maximum)
		{
			// Values already strictly inside (-maximum, maximum) are returned untouched. The float
			// remainder keeps the sign of the input, so -725 % 360 gives -5.
			if (value <= -maximum || value >= maximum)
				value %= maximum;
			return value;
		}

		// Check RangeRadians and RangeDegrees

		private static RangeFloat _checkRange(RangeFloat value, Func<float, float> function, RangeFloat constraint)
		{
			// A span wider than the whole cycle is replaced by the constraint. Otherwise only Min
			// is normalised and the width is kept, so Max may pass the cycle end. For example,
			// degrees 710..730 become 350..370.
			if (value.Length > constraint.Length)
				return constraint;
			float min = function(value.Min);
			return new RangeFloat(min, min + value.Length);
		}

		public static RangeFloat CheckAngleDegrees(RangeFloat degrees)
		{
			return _checkRange(degrees, CheckAngleDegrees, RangeFloat.ThreeSixty);
		}

		public static RangeFloat CheckAngleHalfDegrees(RangeFloat degrees)
		{
			// The half circle limits only the width. The start is normalised over the full circle.
			return _checkRange(degrees, CheckAngleDegrees, new RangeFloat(0, HalfDegreesInCircle));
		}

		public static RangeFloat CheckAngleRadians(RangeFloat radians)
		{
			return _checkRange(radians, CheckAngleRadians, RangeFloat.TwoPi);
		}

		public static RangeFloat CheckAngleHalfRadians(RangeFloat radians)
		{
			return _checkRange(radians, CheckAngleRadians, new RangeFloat(0, HalfRadiansInCircle));
		}

		public static RangeFloat CheckRotationRangeDegrees(RangeFloat degrees)
		{
			return _checkRange(degrees, CheckRotationDegrees, RangeFloat.ThreeSixty);
		}

		/// <summary>
		/// A null range is passed through as null.
		/// </summary>
		public static RangeFloat? CheckRotationRangeDegrees(RangeFloat? degrees)
		{
			if (degrees.HasValue)
				return CheckRotationRangeDegrees(degrees.Value);
			return null;
		}

		public static RangeFloat CheckRotationRangeRadians(RangeFloat radians)
		{
			return _checkRange(radians, CheckRotationRadians, RangeFloat.TwoPi);
		}

		public static RangeFloat? CheckRotationRangeRadians(RangeFloat? radians)
		{
			if (radians.HasValue)
				return CheckRotationRangeRadians(radians.Value);
			return null;
		}

		#endregion
	}
}
