using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace DalmeDex
{
	/// <summary>
	/// Contains the yaw, pitch, and radius, of a vector stored as spherical coordinates.
	/// </summary>
	public struct AngleVector3 : IEquatable<AngleVector3>
	{
		#region Storage fields

		// Representation of rotation around the global Z-axis
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float _yaw;

		// Representation of the angle of elevation
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float _pitch;

		// Representation of rotation around local X-axis
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float _roll;

		// Representation of distance to origin
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float _r;

		#endregion

		#region Radians properties

		/// <summary>
		/// Gets or sets the rotation angle around the global Z-axis in Radians.
		/// </summary>
		public float YawRadians
		{
			get { return _yaw; }
			// Every stored yaw is normalised into [0, 2π), so 3π becomes π and -π/2 becomes 3π/2.
			set { _yaw = AngleVector2.CheckAngleRadians(value); }
		}

		/// <summary>
		/// Gets or sets the angle of elevation in radians.
		/// </summary>
		/// <remarks>
		/// When the stored value falls outside of the accepted range for the angle of elevation, the
		/// stored value is transformed into a new one to maintain correctness.
		/// </remarks>
		public float PitchRadians
		{
			get { return _pitch; }
			set
			{
				// Pitch is first normalised into [0, 2π). Anything above π is then folded back so
				// that the stored pitch stays within [0, π].
				float p = AngleVector2.CheckAngleRadians(value); // Checked pitch
				// Folding keeps the same direction. For example, 3π/2 becomes 2π - 3π/2 = π/2 and
				// yaw gains π. sin(2π - p) equals -sin p, and the π yaw shift negates X and Y a
				// second time, so X, Y and Z are unchanged.
				if (p > AngleVector2.HalfRadiansInCircle) // If pitch is beyond upper bounds, its mirrored.
				{
					// new p is distance to lower bounds:
					_pitch = AngleVector2.RadiansInCircle - p;

					// Mirroring there's a 180deg yaw shift
					YawRadians += AngleVector2.HalfRadiansInCircle; // Since YawRadians sets to a checked value.
				}
				else
					_pitch = p;
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle around the local X-axis in Radians.
		/// </summary>
		/// <remarks>
		/// This has absolutely zero effect on vector X,Y,Z entries.
		/// </remarks>
		public float RollRadians
		{
			get { return _roll; }
			// Roll is normalised like yaw but never takes part in GetXYZ, Equals or GetHashCode.
			set { _roll = AngleVector2.CheckAngleRadians(value); }
		}

		#endregion

		#region Degrees properties

		/// <summary>
		/// Gets or sets the rotation angle around the global Z-axis in Degrees.
		/// </summary>
		public float YawDegrees
		{
			get { return MathHelper.ToDegrees(_yaw); }
			set { YawRadians = MathHelper.ToRadians(value); }
		}

		/// <summary>
		/// Gets or sets the angle of elevation in degrees.
		/// </summary>
		/// Setting this value has the effect of also setting the PitchRadians value.
		/// <remarks>
		/// When the stored value falls outside of the accepted range for the angle of
		/// elevation, the stored value is transformed into a new value to maintain correctness.
		/// </remarks>
		public float PitchDegrees
		{
			get { return MathHelper.ToDegrees(_pitch); }
			set { PitchRadians = MathHelper.ToRadians(value); }
		}

		/// <summary>
		/// Gets or sets the rotation angle around the local X-axis in Degrees.
		/// </summary>
		/// <remarks>
		/// This has absolutely zero effect on vector X,Y,Z entries.
		/// </remarks>
		public float RollDegrees
		{
			get { return MathHelper.ToDegrees(_roll); }
			set { RollRadians = MathHelper.ToRadians(value); }
		}

		#endregion

		#region Radius property

		/// <summary>
		/// Gets or sets the radial distance of the vector from the origin.
		/// </summary>
		/// <remarks>
		/// If a negative value given, it its flipped, while rotated 180 degrees on both axes.
		/// This assures that the vectors final XYZ value is not affected by the attempt.
		/// </remarks>
		public float Radius
		{
			get { return _r; }
			set
			{
				// A negative radius is stored as its magnitude, and the direction is turned to the
				// antipode. Adding π to pitch negates X, Y and Z. The pitch setter then folds the
				// result back into [0, π] and shifts yaw by π. For example, pitch 0.5 becomes π -
				// 0.5 with yaw + π.
				if (value < 0)
				{
					_r = -value;
					// _r is assigned first. The pitch setter can also change yaw, so this one line
					// may move both angles.
					PitchRadians += AngleVector2.HalfRadiansInCircle;
				}
				else
					_r = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs the spherical vector from the given radian values and radius.
		/// </summary>
		public AngleVector3(float yawRadians, float pitchRadians, float rollRadians, float radius)
		{
			// Roll does not depend on the sign of the radius, so it is normalised on its own.
			_roll = AngleVector2.CheckAngleRadians(rollRadians);
			// A negative radius is folded into the raw angles before any normalisation, so one
			// pass below covers both adjustments. Yaw - π with pitch π - p is the antipode of the
			// original direction.
			if (radius < 0)
			{
				_r = -radius;
				yawRadians -= AngleVector2.HalfRadiansInCircle;
				pitchRadians = AngleVector2.HalfRadiansInCircle - pitchRadians;
			}
			else
				_r = radius;
			// This is the same fold as in the PitchRadians setter, repeated on the fields because
			// a struct constructor must assign every field before any property can be used.
			_pitch = AngleVector2.CheckAngleRadians(pitchRadians);
			if (_pitch > AngleVector2.HalfRadiansInCircle)
			{
				yawRadians += AngleVector2.HalfRadiansInCircle;
				_pitch = AngleVector2.RadiansInCircle - _pitch;
			}
			// Yaw is normalised last because the pitch fold above may already have added π to it.
			_yaw = AngleVector2.CheckAngleRadians(yawRadians);
		}

		/// <summary>
		/// Constructs the spherical vector from the given Cartesian vector.
		/// </summary>
		public AngleVector3(Vector3 vector)
		{
			// A zero-length vector would divide by zero in Acos, so its pitch is pinned to 0.
			double r = vector.Length();
			// Acos returns [0, π], which is already inside the pitch range.
			double pitch = r == 0 ? 0 : Math.Acos(vector.Z/r);
			_r = (float) r;
			_pitch = (float) pitch;
			// Atan2 returns (-π, π], and this value is stored without passing through
			// CheckAngleRadians.
			_yaw = (float) Math.Atan2(vector.Y, vector.X);
			_roll = 0;
		}

		#endregion

		#region Grunt methods

		/// <summary>
		/// Returns the calculated Cartesian XYZ coordinates based on the
		/// yaw, pitch, and radius of the vector.
		/// </summary>
		public Vector3 GetXYZ()
		{
			// Roll is ignored here, because rolling about the vector's own axis does not move its
			// tip.
			return GetXYZRadians(Radius, YawRadians, PitchRadians);
		}

		/// <summary>
		/// Returns a rotation matrix calculated from the vectors yaw, pitch, and roll properties.
		/// </summary>
		public Matrix GetRotationMatrix()
		{
			return Matrix.CreateFromYawPitchRoll(YawRadians, PitchRadians, RollRadians);
		}

		/// <summary>
		/// Returns a matrix representing translation of the vectors XYZ values.
		/// </summary>
		public Matrix GetTranslationMatrix()
		{
			return Matrix.CreateTranslation(GetXYZ());
		}

		/// <summary>
		/// Returns a quaternion calculated from the vectors yaw, pitch, and roll properties.
		/// </summary>
		public Quaternion GetQuaternion()
		{
			return Quaternion.CreateFromYawPitchRoll(YawRadians, PitchRadians, RollRadians);
		}

		public override string ToString()
		{
			// Inclination is the pitch and Azimuth is the yaw, both in degrees. Roll is not shown.
			return string.Format("{{Radius:{0}, Inclination:{1}, Azimuth:{2}}}", Radius, PitchDegrees, YawDegrees);
		}

		#endregion

		#region Equals, GetHashCode, and operator overloads

		public override int GetHashCode()
		{
			// Roll is left out so that the hash agrees with Equals, which also ignores roll.
			return _yaw.GetHashCode() ^ _pitch.GetHashCode() ^ _r.GetHashCode();
		}

		public bool Equals(AngleVector3 other)
		{
			// This is exact float comparison on the stored, already normalised fields.
			return _r == other._r && _yaw == other._yaw && _pitch == other._pitch;
		}

		public override bool Equals(object obj)
		{
			return (obj is AngleVector3) && Equals((AngleVector3) obj);
		}

		public static bool operator ==(AngleVector3 a1, AngleVector3 a2)
		{
			return a1.Equals(a2);
		}

		public static bool operator !=(AngleVector3 a1, AngleVector3 a2)
		{
			return !(a1 == a2);
		}

		#endregion

		#region Static Conversion Methods

		/// <summary>
		/// Converts from spherical coordinates to Cartesian coordinates using the given radius and angles in radians.
		/// </summary>
		public static Vector3 GetXYZRadians(float radius, float yawRadians, float pitchRadians)
		{
			// Zero radius returns exactly zero and skips the trigonometry.
			if (radius == 0) return Vector3.Zero;
			// Pitch is measured down from +Z and yaw from +X towards +Y. For example, r = 2, yaw
			// 0, pitch π/2 gives about (2, 0, 0). Float rounding of cos(π/2) leaves a tiny Z.
			float x = (float) (radius * Math.Sin(pitchRadians) * Math.Cos(yawRadians));
			float y = (float) (radius * Math.Sin(pitchRadians) * Math.Sin(yawRadians));
			float z = (float) (radius * Math.Cos(pitchRadians));
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Converts from spherical coordinates to Cartesian coordinates using the given radius and angles in degrees.
		/// </summary>
		public static Vector3 GetXYZDegrees(float radius, float yawDegrees, float pitchDegrees)
		{
			return GetXYZRadians(radius, MathHelper.ToRadians(yawDegrees), MathHelper.ToRadians(pitchDegrees));
		}

		#endregion
	}
}
