using System;
using XNA = Microsoft.Xna.Framework;

namespace DalmeDex
{
	/// <summary>
	/// Represents a point.
	/// </summary>
	public struct Point2 : IEquatable<Point2>
	{
		/// <summary>
		/// X-coordinate or width.
		/// </summary>
		public int X;
		/// <summary>
		/// Y-coordinate or height.
		/// </summary>
		public int Y;

		/// <summary>
		/// Construct a new instance of Point2.
		/// </summary>
		/// <param name="x">X-coordinate.</param>
		/// <param name="y">Y-coordinate.</param>
		public Point2(int x, int y)
		{ X = x; Y = y; }
		/// <summary>
		/// Construct a new instance of Point2.
		/// </summary>
		/// <param name="value">X and Y-coordinate.</param>
		public Point2(int value) : this(value, value)
		{ }
		

		/// <summary>
		/// Point to Point2 is lossless and implicit, while the way back is explicit.
		/// </summary>
		public static implicit operator Point2(XNA.Point point)
		{ return new Point2(point.X, point.Y); }
		public static explicit operator XNA.Point(Point2 point)
		{ return new XNA.Point(point.X, point.Y); }

		public static implicit operator XNA.Vector2(Point2 point)
		{ return new XNA.Vector2(point.X, point.Y); }
		/// <summary>
		/// The cast truncates toward zero. For example, (1.9, -1.9) becomes (1, -1).
		/// </summary>
		public static explicit operator Point2(XNA.Vector2 vector)
		{ return new Point2((int)vector.X, (int)vector.Y); }
		
		public static explicit operator System.Drawing.Size(Point2 point)
		{ return new System.Drawing.Size(point.X, point.Y); }
		public static explicit operator Point2(System.Drawing.Size size)
		{ return new Point2(size.Width, size.Height); }
		
		public static Point2 operator -(Point2 point)
		{ return new Point2(-point.X, -point.Y); }
		
		public static Point2 operator +(Point2 p1, Point2 p2)
		{ return new Point2(p1.X + p2.X, p1.Y + p2.Y); }
		/// <summary>
		/// Subtraction is defined as adding the negated point.
		/// </summary>
		public static Point2 operator -(Point2 val, Point2 sub)
		{ return val + (-sub); }

		public static Point2 operator *(Point2 p1, Point2 p2)
		{ return new Point2(p1.X * p2.X, p1.Y * p2.Y); }
		public static Point2 operator *(Point2 point, int scaleFactor)
		{ return new Point2(point.X * scaleFactor, point.Y * scaleFactor); }
		public static Point2 operator *(int scaleFactor, Point2 point)
		{ return new Point2(point.X * scaleFactor, point.Y * scaleFactor); }
		public static XNA.Vector2 operator *(Point2 point, float scaleFactor)
		{ return new XNA.Vector2(point.X*scaleFactor, point.Y*scaleFactor); }
		public static XNA.Vector2 operator *(float scaleFactor, Point2 point)
		{ return new XNA.Vector2(point.X * scaleFactor, point.Y * scaleFactor); }

		/// <summary>
		/// This uses integer division, which truncates: (7, -7) / 2 gives (3, -3). A zero component
		/// in the divisor throws DivideByZeroException.
		/// </summary>
		public static Point2 operator /(Point2 val, Point2 div)
		{ return new Point2(val.X / div.X, val.Y / div.Y); }
		public static Point2 operator /(Point2 val, int div)
		{ return new Point2(val.X / div, val.Y / div); }
		public static XNA.Vector2 operator /(Point2 val, float div)
		{ return new XNA.Vector2(val.X / div, val.Y / div); }

		/// <summary>
		/// Points with swapped coordinates collide; (1, 2) and (2, 1) both hash to 3. This stays
		/// consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{ return (X + Y); }
		

		/// <summary>
		/// Indicates whether this point is equal to another point.
		/// </summary>
		/// <param name="other">Point to compare against.</param>
		/// <returns><b>True</b> if objects are equal.</returns>
		public bool Equals(Point2 other)
		{
			if (X == other.X && Y == other.Y)
				return true;
			return false;
		}
		/// <summary>
		/// Indicates whether this point instance is equal to specified object.
		/// </summary>
		/// <param name="obj">Point to compare against.</param>
		/// <returns><b>True</b> if objects are equal.</returns>
		public override bool Equals(Object obj)
		{
			// A Vector2 compares equal only when it holds the same whole numbers. (1, 2) equals
			// Vector2(1, 2) but not Vector2(1.5, 2).
			if (obj is Point2)
				return Equals((Point2)obj);
			else if (obj is XNA.Point)
				return Equals((Point2)(XNA.Point)obj);
			else if (obj is XNA.Vector2)
				return ((XNA.Vector2)obj).Equals((XNA.Vector2)this);
			else
				return false;
		}

		public static bool operator ==(Point2 s1, Point2 s2)
		{
			return s1.Equals(s2);
		}
		public static bool operator !=(Point2 s1, Point2 s2)
		{
			return !s1.Equals(s2);
		}

		/// <summary>
		/// Gets a <see cref="Point2"/> that represents (0, 0).
		/// </summary>
		public static Point2 Zero
		{
			// Built through the implicit conversion from XNA.Point.
			get { return XNA.Point.Zero; }
		}
	}
}
