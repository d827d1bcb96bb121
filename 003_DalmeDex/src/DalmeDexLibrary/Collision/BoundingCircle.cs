using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DalmeDex.Foundation;
using DalmeDex.Linq;

namespace DalmeDex
{
	/// <summary>
	/// Defines a bounding circle in 2D space.
	/// </summary>
	[System.Serializable]
	public struct BoundingCircle : IArea2D, IIntersector2D, System.IEquatable<BoundingCircle>
    {
        #region Fields

		/// <summary>
		/// The center of the circle in the 2D plane.
		/// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Vector2 _center;

		/// <summary>
		/// The radius of the circle.
		/// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _radius;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the vertex of the circle.
        /// </summary>
        public Vector2 Center { get { return _center; } set { _center = value; } }

        /// <summary>
        /// Gets or sets the radius of the circle. Negative values are stored as their absolute value.
        /// </summary>
        public float Radius { get { return _radius; } set { _radius = System.Math.Abs(value); } }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of this structure.
        /// </summary>
        /// <param name="center">The vertex center of the circle.</param>
        /// <param name="radius">The radius of the circle. Negative values are stored as their absolute value.</param>
        public BoundingCircle(Vector2 center, float radius)
        {
            // Radius is kept non-negative here and in the Radius setter. The containment and merge
            // tests below rely on radii never being negative.
            _center = center;
            _radius = System.Math.Abs(radius);
        }

        /// <summary>
        /// Initializes a new instance of this structure.
        /// </summary>
        /// <param name="center">The vertex center of the circle.</param>
        /// <param name="radius">The radius of the circle. Negative values are stored as their absolute value.</param>
        public BoundingCircle(Point center, float radius)
            : this(center.GetVector(), radius) { }

        #endregion

        /// <summary>
        /// Gets the <see cref="BoundingSphere"/> value.
        /// </summary>
        /// <param name="z">Z depth.</param>
        /// <returns>A <see cref="BoundingSphere"/> value.</returns>
        public BoundingSphere Get3D(float z = 0) { return new BoundingSphere(new Vector3(_center, z), _radius); }

        #region Private Method

        /// <summary>
        /// Used by Contains and Intersects. It sets result when the circles are strictly apart and
        /// returns the squared center distance so Contains can reuse it. Comparing squares avoids a
        /// square root. Circles that just touch are not disjoint: radii 1 and 2 with centers 3
        /// apart give 9 &gt; 9, which is false.
        /// </summary>
        private float disjointCircle(BoundingCircle circle, out bool result)
        {
            float radiusSum = _radius + circle._radius;
            float centersDist = Vector2.DistanceSquared(_center, circle._center);
            result = (centersDist > radiusSum * radiusSum);
            return centersDist;
        }
        #endregion

        #region Public Methods

        #region Contains

        /// <summary>
        /// Checks whether the current circle contains other specified circle [BASIC].
        /// </summary>
        /// <param name="circle">the specified circle.</param>
        /// <returns>Returns a <see cref="ContainmentType"/> variable with the result of the test.</returns>
        public ContainmentType Contains(BoundingCircle circle)
        {
            bool result;
            float centersDist = disjointCircle(circle, out result);
            if (result) return ContainmentType.Disjoint;

            // This is only reached when the circles overlap or touch. The other circle is inside
            // when the center distance plus its radius does not exceed this radius. Equal circles
            // and internal tangency count as Contains. Example: radius 5 at the origin and radius
            // 2 at (3,0) give 3 <= 3.
            double realDist = System.Math.Sqrt(centersDist);
            if (realDist <= _radius - circle._radius) return ContainmentType.Contains;
            // This covers touching from outside, partial overlap, and the other circle being
            // larger than this one.
            return ContainmentType.Intersects;
        }

        /// <summary>
        /// Checks whether the current circle contains a <see cref="BoundingRectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle to test.</param>
        /// <returns>Returns a <see cref="ContainmentType"/> variable with the result of the test.</returns>
        public ContainmentType Contains(BoundingRectangle rectangle)
        {
            // The rectangle is inside when every corner is in or on the circle. A corner exactly
            // on the edge yields Intersects from Contains(Vector2), and that still counts here.
            bool allCornersIn = true;
            Vector2[] corners = rectangle.GetCorners();
            for (int i = 0; i < corners.Length; i++)
            {
                Vector2 corner = corners[i];
                if (Contains(corner) == ContainmentType.Disjoint)
                {
                    allCornersIn = false;
                    break;
                }
            }
            if (allCornersIn) return ContainmentType.Contains;

            // Otherwise take the squared distance from the center to the nearest point of the
            // rectangle, adding the gap on each axis where the center lies outside Min..Max. A
            // center inside the rectangle leaves it at 0, which gives Intersects.
            double dist = 0.0;

            if (_center.X < rectangle.Min.X) dist += (_center.X - rectangle.Min.X) * (_center.X - rectangle.Min.X);
            else if (_center.X > rectangle.Max.X) dist += (_center.X - rectangle.Max.X) * (_center.X - rectangle.Max.X);
            if (_center.Y < rectangle.Min.Y) dist += (_center.Y - rectangle.Min.Y) * (_center.Y - rectangle.Min.Y);
            else if (_center.Y > rectangle.Max.Y) dist += (_center.Y - rectangle.Max.Y) * (_center.Y - rectangle.Max.Y);

            // Example: radius 2 at (0,0) against a rectangle from (1,1) to (5,5). The gaps are 1
            // and 1, so the squared distance is 2 <= 4, giving Intersects.
            if (dist <= _radius * _radius) return ContainmentType.Intersects;

            return ContainmentType.Disjoint;
        }

        /// <summary>
        /// Checks whether the current circle contains a point [BASIC].
        /// </summary>
        /// <param name="vector">the specified point.</param>
        /// <returns>Returns a <see cref="ContainmentType"/> variable with the result of the test.</returns>
        public ContainmentType Contains(Vector2 vector)
        {
            // Squared distances avoid a square root. A point exactly on the edge gives Intersects;
            // a point strictly inside gives Contains.
            float distance = Vector2.DistanceSquared(_center, vector);
            float radiusSquared = _radius * _radius;
            if (distance > radiusSquared) return ContainmentType.Disjoint;
            if (distance < radiusSquared) return ContainmentType.Contains;
            return ContainmentType.Intersects;
        }

        /// <summary>
        /// Checks whether the current circle contains a point [BASIC].
        /// </summary>
        /// <param name="point">the specified point.</param>
        /// <returns>Returns a <see cref="ContainmentType"/> variable with the result of the test.</returns>
        public ContainmentType Contains(Point point)
        {
            return Contains(point.GetVector());
        }

        #endregion

        #region Intersects

        /// <summary>
        /// Checks whether the current circle intersects other specified circle.
        /// </summary>
        /// <param name="circle">the specified circle.</param>
        /// <returns>Returns a <see cref="System.Boolean"/> specifying a test result.</returns>
        public bool Intersects(BoundingCircle circle)
        {
            bool result;
            disjointCircle(circle, out result);
            return !result;
        }

        /// <summary>
        /// Checks whether the current circle intersects other specified <see cref="BoundingRectangle"/>.
        /// </summary>
        /// <param name="rect">Rectangle to test.</param>
        /// <returns>Returns a <see cref="System.Boolean"/> specifying a test result.</returns>
        public bool Intersects(BoundingRectangle rect)
        {
            // A zero-radius circle is tested as a point against the rectangle instead of going
            // through the corner and nearest-point test.
            return _radius == 0.0 ? rect.Contains(_center) != ContainmentType.Disjoint : Contains(rect) != ContainmentType.Disjoint;
        }

        /// <summary>
        /// Checks whether the circle intersects specified <see cref="Ray2D"/>.
        /// </summary>
        /// <param name="ray">Ray to test.</param>
        /// <returns>Returns <see cref="Nullable{Single}"/> value with distance to the intersection point, if any.</returns>
        public float? Intersects(Ray2D ray)
        {
            // Delegates to Ray2D, so both types report the same distance for the same pair.
            return ray.Intersects(this);
        }

        #endregion

        #region Create From

        /// <summary>
        /// Creates the smallest <see cref="BoundingCircle"/> that can contain a specified <see cref="BoundingRectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle used to create the <see cref="BoundingCircle"/>.</param>
        /// <returns>The created <see cref="BoundingCircle"/>.</returns>
        public static BoundingCircle CreateFromRectangle(BoundingRectangle rectangle)
        {
            Vector2 center = rectangle.Center;
            // The radius is the distance from the rectangle's Center to its Max corner. With
            // Center at the midpoint, a rectangle from (0,0) to (6,8) gives center (3,4) and
            // radius 5.
            float radius = Vector2.Distance(center, rectangle.Max);
            return new BoundingCircle(center, radius);
        }

        /// <summary>
        /// Creates the smallest <see cref="BoundingCircle"/> that contains all the specified points.
        /// </summary>
        /// <param name="points">The list of points the circle should contain.</param>
        /// <returns>The created <see cref="BoundingCircle"/>.</returns>
        /// <seealso cref="System.ArgumentNullException"/>
        /// <seealso cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"><para>points</para></exception>
        /// <exception cref="System.ArgumentException"><para>points</para></exception>
        public static BoundingCircle CreateFromPoints(IEnumerable<Vector2> points)
        {
            if (points == null) throw new System.ArgumentNullException("points");

            float maxRadius = 0.0f;
            Vector2 center = Vector2.Zero;

            // Calculating the circle's center.
            int tempCounter = 0;
            // points is enumerated twice, once for the average and once for the radius, so it must
            // yield the same items on both passes.
            foreach (Vector2 point in points)
            {
                center += point;
                tempCounter++;
            }
            // Checked after the first pass, since an IEnumerable has no count up front. This also
            // keeps the division below from dividing by zero.
            if (tempCounter == 0) throw ExceptionHelper.CollectEmpty("points");
            // The center is the average of the points. For example, (0,0), (2,0) and (4,0) give
            // center (2,0) and radius 2.
            center /= tempCounter;

            // Finding the radius.
            foreach (Vector2 point in points)
            {
                // A single point gives radius 0.
                float distance = Vector2.Distance(point, center);
                if (distance > maxRadius) maxRadius = distance;
            }

            return new BoundingCircle(center, maxRadius);
        }

        ///<summary>
        ///Creates the smallest <see cref="BoundingCircle"/> that contains all the specified points.
        ///</summary>
        ///<param name="points">The list of points the circle should contain.</param>
        /// <returns>The created <see cref="BoundingCircle"/>.</returns>
        /// <seealso cref="System.ArgumentNullException"/>
        /// <seealso cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"><para>points</para></exception>
        /// <exception cref="System.ArgumentException"><para>points</para></exception>
        public static BoundingCircle CreateFromPoints(params Vector2[] points)
        {
            return CreateFromPoints((IEnumerable<Vector2>)points);
        }
        #endregion

        #region Create Merge

        /// <summary>
        /// Creates a new circle that contains all Points from two <see cref="BoundingCircle"/>.
        /// </summary>
        /// <param name="c1">One of the circle to create merged circle from.</param>
        /// <param name="c2">One of the circle to create merged circle from.</param>
        /// <returns>The new <see cref="BoundingCircle"/> containing other two.</returns>
        public static BoundingCircle CreateMerged(BoundingCircle c1, BoundingCircle c2)
        {
            // c1 or c2 is returned unchanged when it already encloses the other. The outer check
            // skips that work when the circles are apart.
            Vector2 C2C1 = c2.Center - c1.Center;
            float C2C1len = C2C1.Length();
            if (C2C1len <= c1.Radius + c2.Radius)
            {
                if (C2C1len <= c1.Radius - c2.Radius) return c1;
                if (C2C1len <= c2.Radius - c1.Radius) return c2;
            }
            // Along the line from c1 to c2, both values are measured from c2's center. LeftRad is
            // how far the union reaches past c2 away from c1, and RightRad is how far it reaches
            // back toward and past c1. The new radius is their mean, and the center moves from c2
            // by half their difference.
            float LeftRad = System.Math.Max(c1.Radius - C2C1len, c2.Radius);
            float RightRad = System.Math.Max(c1.Radius + C2C1len, c2.Radius);
            // A zero distance never gets here. With non-negative radii, one of the two checks
            // above then returns, so this division has a non-zero length. Example: radius 1 at
            // (0,0) and at (4,0) give LeftRad 1 and RightRad 5, so the offset becomes (2,0) and
            // the result is center (2,0), radius 3.
            C2C1 += ((LeftRad - RightRad) / (2 * C2C1.Length())) * C2C1;
            return new BoundingCircle(c1.Center + C2C1, (LeftRad + RightRad) * 0.5f);
        }

        /// <summary>
        /// Creates the smallest <see cref="BoundingCircle"/> that contains all Points from an enumerable collection.
        /// </summary>
        ///<param name="circles">The list of circles to create merged circle from.</param>
        /// <returns>The new <see cref="BoundingCircle"/> containing other all circles.</returns>
        /// <seealso cref="System.ArgumentNullException"/>
        /// <seealso cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"><para>circles</para></exception>
        /// <exception cref="System.ArgumentException"><para>circles</para></exception>
        public static BoundingCircle CreateMerged(IEnumerable<BoundingCircle> circles)
        {
            if (circles == null) throw new System.ArgumentNullException("circles");
            // Nullable marks that no circle has been seen yet, so an empty sequence throws instead
            // of returning a default circle.
            BoundingCircle? _circle = null;
            foreach (BoundingCircle circle in circles)
            {
                // Folds the circles pairwise starting from the first. A single circle is returned
                // unchanged.
                if (_circle != null) _circle = CreateMerged(_circle.GetValueOrDefault(), circle);
                else _circle = circle;
            }
            if (_circle == null) throw ExceptionHelper.CollectEmpty("circles");

            return _circle.GetValueOrDefault();
        }

        /// <summary>
        /// Creates the smallest <see cref="BoundingCircle"/> that contains all Points from specified array.
        /// </summary>
        ///<param name="circles">The list of circles to create merged circle from.</param>
        /// <returns>The new <see cref="BoundingCircle"/> containing other all circles.</returns>
        /// <seealso cref="System.ArgumentNullException"/>
        /// <seealso cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"><para>circles</para></exception>
        /// <exception cref="System.ArgumentException"><para>circles</para></exception>
        public static BoundingCircle CreateMerged(params BoundingCircle[] circles)
        {
            return CreateMerged((IEnumerable<BoundingCircle>)circles);
        }

        #endregion
        #endregion

        #region Определения, Перегрузки

        #region IEquatable<BoundingCircle> Members

        /// <summary>
        /// Compares the current instance of a class to another instance to determine whether they are the same.
        /// </summary>
        /// <param name="other">The object to compare with the current instance.</param>
        /// <returns><c>true</c> if the current instance is equal to the other instance; otherwise, <c>false</c>.</returns>
        public bool Equals(BoundingCircle other)
        {
            // Exact float comparison, so circles that differ only by rounding are unequal.
            return (Center == other.Center &&
                Radius == other.Radius);
        }

        #endregion

        #region Equals, GetHashCode

        /// <summary>
        /// Tests whether two specified <see cref="BoundingCircle"/> structures are equivalent.
        /// </summary>
        /// <param name="obj">The <see cref="BoundingCircle"/> that is to be compared to this instance.</param>
        /// <returns><c>true</c> if the two <see cref="BoundingCircle"/> structures are equivalent; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return (obj is BoundingCircle) && Equals((BoundingCircle)obj);
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Equal circles give equal hashes, as Equals and the operators require.
            return Radius.GetHashCode() + Center.GetHashCode();
        }

        #endregion

        #region Operators

        /// <summary>
        /// Determines whether the specified structure are equal.
        /// </summary>
        /// <param name="b1">The <see cref="BoundingCircle"/> to compare with b2.</param>
        /// <param name="b2">The <see cref="BoundingCircle"/> to compare with b1.</param>
        /// <returns><c>true</c> if the two <see cref="BoundingCircle"/> structures are equal; otherwise, <c>false</c>.</returns>
        public static bool operator ==(BoundingCircle b1, BoundingCircle b2)
        {
            return b1.Equals(b2);
        }

        /// <summary>
        /// Checks whether two <see cref="BoundingCircle"/> structures are not equal.
        /// </summary>
        /// <param name="b1">The <see cref="BoundingCircle"/> to compare with b2.</param>
        /// <param name="b2">The <see cref="BoundingCircle"/> to compare with b1.</param>
        /// <returns><c>true</c> if the two <see cref="BoundingCircle"/> structures are not equal; otherwise, <c>false</c>.</returns>
        public static bool operator !=(BoundingCircle b1, BoundingCircle b2)
        {
            return !b1.Equals(b2);
        }

        #endregion

        #region ToString

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns>string representation of this instance.</returns>
        public override string ToString()
        {
            return string.Format("{{Center:{0} Radius:{1}}}", Center.ToString(), Radius.ToString());
        }

        #endregion

        #endregion
    }
}
