namespace DalmeDex
{
    using System;
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;
    using System.Diagnostics;
    using UseFullness;
    using DalmeDex.Foundation;
    using DalmeDex.Linq;

    /// <summary>
    /// Defines an axis-aligned rectangle-shaped 2D area.
    /// </summary>
    [Serializable]
    public struct BoundingRectangle : IEquatable<BoundingRectangle>, IArea2D, IIntersector2D
    {
        /// <summary>
        /// The number of corners in a BoundingRectangle. 
        /// </summary>
        public const int CornerCount = 4;

        /// <summary>
        /// The maximum point of the box.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Vector2 _max;

        /// <summary>
        /// The minimum point of the box.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Vector2 _min;
        /// <summary>
        /// Setting Max re-sorts both corners per axis, so it can also move Min. With Min (0,0),
        /// setting Max to (-2,3) gives Min (-2,0) and Max (0,3).
        /// </summary>
        public Vector2 Max
        {
            get { return _max; }
            set { _setMinMax(_min, value); }
        }

        public Vector2 Min
        {
            get { return _min; }
            set { _setMinMax(value, _max); }
        }
        /// <summary>
        /// Sets the rectangle using minimum and maximum points.
        /// </summary>
        /// <param name="min">Minimum point.</param>
        /// <param name="max">Maximum point.</param>
        private void _setMinMax(Vector2 min, Vector2 max)
        {
            _setMinMax(min, max, out _min, out _max);
        }

        /// <summary>
        /// Sorts the two points per axis, so every rectangle built through here keeps Min &lt;= Max
        /// on X and Y. For example, (5,1) and (2,4) become Min (2,1) and Max (5,4).
        /// </summary>
        private static void _setMinMax(Vector2 inMin, Vector2 inMax, out Vector2 outMin, out Vector2 outMax)
        {
            outMin = Vector2.Min(inMin, inMax);
            outMax = Vector2.Max(inMin, inMax);
        }

        public BoundingRectangle(Vector2 min, Vector2 max)
        {
            _setMinMax(min, max, out _min, out _max);
        }

        public BoundingRectangle(float left, float top, float right, float bottom)
            : this(new Vector2(left, top), new Vector2(right, bottom))
        {
        }

        public BoundingRectangle(Rectangle rectangle)
            : this(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom)
        {
        }

        /// <summary>
        /// A negative width or height is not an error: the corners are swapped, so (0,0) with width
        /// -3 spans X from -3 to 0.
        /// </summary>
        public BoundingRectangle(Vector2 min, float width, float height)
            : this(min, new Vector2(min.X + width, min.Y + height))
        {
        }

        public Vector2 Center
        {
            get { return Vector2.Lerp(Min, Max, 0.5f); }
        }

        public float Width
        {
            get { return _max.X - _min.X; }
        }

        public float Height { get { return _max.Y - _min.Y; } }

        public SizeF Size { get { return new SizeF(Width, Height); } }

        /// <summary>
        /// The rectangle's X and Y become the box's, and the Z range is put in order first, so the
        /// box's Min is never above its Max.
        /// </summary>
        public BoundingBox Get3D(float zMin, float zMax)
        {
            if (zMax < zMin)
                MathFuncs.Swap(ref zMin, ref zMax);
            return new BoundingBox(new Vector3(Min, zMin), new Vector3(Max, zMax));
        }

        public BoundingBox Get3D()
        {
            return this.Get3D(0, 0);
        }

        /// <summary>
        /// The comparisons are strict, so rectangles that only share an edge or a corner are not
        /// disjoint. (0,0,1,1) and (1,0,2,1) count as intersecting.
        /// </summary>
        private bool disjointBox(BoundingRectangle rectangle)
        {
            return rectangle.Max.X < this.Min.X ||
                rectangle.Min.X > this.Max.X ||
                rectangle.Max.Y < this.Min.Y ||
                rectangle.Min.Y > this.Max.Y;
        }

        /// <summary>
        /// Reads whether this box contains, intersects, or is disjoint with another box.
        /// </summary>
        /// <param name="rectangle">The other box.</param>
        /// <returns>Containment information.</returns>
        public ContainmentType Contains(BoundingRectangle rectangle)
        {
            // Edges are compared inclusively, so a rectangle contains itself and any rectangle
            // lying flush against its sides.
            if (this.disjointBox(rectangle))
                return ContainmentType.Disjoint;
            else if (rectangle.Min.X >= Min.X && rectangle.Max.X <= Max.X && rectangle.Min.Y >= Min.Y && rectangle.Max.Y <= Max.Y)
                return ContainmentType.Contains;
            return ContainmentType.Intersects;
        }

        /// <summary>
        /// Reads whether this box contains, intersects, or is disjoint with a circle.
        /// </summary>
        /// <param name="circle">The circle.</param>
        /// <returns>Containment information.</returns>
        public ContainmentType Contains(BoundingCircle circle)
        {
            // A zero radius is tested as a point, so a centre on an edge gives Intersects.
            if (circle.Radius == 0)
                return Contains(circle.Center);
            // The rectangle is given a depth of -Radius to Radius, so the 3D box test decides the
            // result from X and Y for a shape of that radius at depth 0.
            return Get3D(-circle.Radius, circle.Radius).Contains(circle.Get3D(0));
        }

        /// <summary>
        /// Reads whether this box contains a point.
        /// </summary>
        /// <param name="vector">The point.</param>
        /// <returns>Containment information.</returns>
        public ContainmentType Contains(Vector2 vector)
        {
            // A point on an edge line but outside the rectangle's extent is Disjoint. (5,100)
            // against X 5..7, Y -1..1 is an example.
            if (!MathFuncs.IsBetween(Min.X, Max.X, vector.X) || !MathFuncs.IsBetween(Min.Y, Max.Y, vector.Y))
                return ContainmentType.Disjoint;
            // A point on the boundary counts as Intersects, never Contains.
            if (vector.X == Min.X || vector.X == Max.X || vector.Y == Min.Y || vector.Y == Max.Y)
                return ContainmentType.Intersects;
            return ContainmentType.Contains;
        }

        public ContainmentType Contains(Point point)
        {
            return this.Contains(point.GetVector());
        }

        public bool Intersects(BoundingCircle circle)
        {
            return !(this.Contains(circle) == ContainmentType.Disjoint);
        }

        public bool Intersects(BoundingRectangle rectangle)
        {
            return !this.disjointBox(rectangle);
        }

        public Nullable<float> Intersects(Ray2D ray)
        {
            // Gives null when the ray misses and 0 when the ray starts inside.
            return ray.Intersects(this);
        }

        public Vector2[] GetCorners()
        {
            // The corners go once around the rectangle: each one shares an edge with the next, and
            // the last shares an edge with the first.
            return new Vector2[]{new Vector2(this.Min.X, Max.Y),
                new Vector2(Max.X, Max.Y),
                new Vector2(Max.X, Min.Y),
                new Vector2(Min.X, Min.Y)};
        }

        public BoundingRectangle Offset(Vector2 amount)
        {
            // The sort is skipped on purpose. Adding the same amount to both corners keeps Min <=
            // Max.
            return new BoundingRectangle() { _min = this._min + amount, _max = this._max + amount };
        }

        public static BoundingRectangle CreateFromPoints(IEnumerable<Vector2> points)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            // Stays true only for an empty sequence. Without it, the float.MaxValue and
            // float.MinValue seeds would be swapped into a huge rectangle instead of throwing.
            bool result = true;
            Vector2 min = new Vector2(float.MaxValue);
            Vector2 max = new Vector2(float.MinValue);
            foreach(Vector2 pt in points)
            {
                result = false;
                min = Vector2.Min(min, pt);
                max = Vector2.Max(max, pt);
            }
            if (result)
                throw ExceptionHelper.CollectEmpty("points");
            return new BoundingRectangle(min, max);
        }

        public static BoundingRectangle CreateFromPoints(params Vector2[] points)
        {
            // The cast selects the IEnumerable overload; without it this method would call itself.
            // A null array still throws ArgumentNullException.
            return BoundingRectangle.CreateFromPoints(points as IEnumerable<Vector2>);
        }

        public static BoundingRectangle CreateFromCircle(BoundingCircle circle)
        {
            Vector2 min = new Vector2(circle.Center.X - circle.Radius, circle.Center.Y - circle.Radius);
            Vector2 max = new Vector2(circle.Center.X + circle.Radius, circle.Center.Y + circle.Radius);
            return new BoundingRectangle(min, max);
        }

        public static BoundingRectangle CreateMerged(IEnumerable<BoundingRectangle> rects)
        {
            if (rects == null)
                throw new ArgumentNullException("rects");
            Vector2 min = new Vector2(float.MaxValue);
            Vector2 max = new Vector2(float.MinValue);
            bool result = true;
            foreach (BoundingRectangle rect in rects)
            {
                result = false;
                min = Vector2.Min(min, rect.Min);
                max = Vector2.Max(max, rect.Max);
            }
            if (result)
                throw ExceptionHelper.CollectEmpty("rects");
            return new BoundingRectangle(min, max);
        }

        public static BoundingRectangle CreateMerged(params BoundingRectangle[] rects)
        {
            return BoundingRectangle.CreateMerged(rects as IEnumerable<BoundingRectangle>);
        }

        public static BoundingRectangle CreateMerged(BoundingRectangle b1, BoundingRectangle b2)
        {
            return BoundingRectangle.CreateMerged(new[] { b1, b2 });
        }



        // Summary:
        //     Determines whether the current BoundingRectangle is equal to a specified BoundingRectangle. 
        //Parameters:
        //   other:
        //     The BoundingRectangle to compare for equality with the current BoundingRectangle.
        //Returns:
        //     true if the current BoundingRectangle is equal to the other parameter; otherwise,
        //     false.
        public bool Equals(BoundingRectangle other)
        {
            // Exact float comparison: corners that differ by rounding are unequal.
            return Min == other.Min && Max == other.Max;
        }
        //
        // Summary:
        //     Determines whether the current BoundingRectangle is equal to a specified Object. 
        //Parameters:
        //   obj:
        //     The Object to compare for equality with the current BoundingRectangle.
        //Returns:
        //     true if the current BoundingRectangle is equal to the obj parameter; otherwise, false.
        public override bool Equals(object obj)
        {
            if (obj is BoundingRectangle)
                return Equals((BoundingRectangle)obj);
            return false;
        }
        /// <summary>
        /// Retun a hash code for this instance
        /// </summary>
        public override int GetHashCode()
        {
            return Min.GetHashCode() + Max.GetHashCode();
        }

         /// <summary>
        /// Determines whether two instances are equal.
        /// </summary>
        /// <param name="b1">The first object to compare.</param><param name="b2">The second object to compare.</param>
        public static bool operator ==(BoundingRectangle b1, BoundingRectangle b2)
        {
            return b1.Equals(b2);
        }

        public static bool operator !=(BoundingRectangle b1, BoundingRectangle b2)
        {
            return !b1.Equals(b2);
        }

        public override string ToString()
        {
            return string.Format("{{Min:{0} Max:{1}}}", this.Min, this.Max);
        }
        public static implicit operator BoundingRectangle(Rectangle rect)
        {
            return new BoundingRectangle(rect);
        }

        public static explicit operator Rectangle(BoundingRectangle rect)
        {
            // Each value is truncated toward zero on its own. With Min.X 1.6 and Width 2.7 you get
            // X 1 and Width 2, so the right edge moves from 4.3 to 3.
            return new Rectangle((int)rect.Min.X, (int)rect.Min.Y, (int)rect.Width, (int)rect.Height);
        }
    }
}
