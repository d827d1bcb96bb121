using System;
using Microsoft.Xna.Framework;

namespace DalmeDex
{
    /// <summary>
    /// Defines a ray in 2D space: a starting point and a direction.
    /// </summary>
    public struct Ray2D
    {
        /// <summary>
        /// The starting point of the ray.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// The direction of the ray.
        /// </summary>
        public Vector2 Direction;

        /// <summary>
        /// Initializes a new instance of this structure.
        /// </summary>
        /// <param name="position">The starting point of the ray.</param>
        /// <param name="direction">The direction of the ray.</param>
        public Ray2D(Vector2 position, Vector2 direction)
        {
            Position = position;
            Direction = direction;
        }

        /// <summary>
        /// Checks whether the ray intersects a <see cref="BoundingCircle"/>.
        /// </summary>
        /// <param name="circle">The circle to test.</param>
        /// <returns>The distance along the ray to the first intersection; 0 if the ray starts inside the circle; <c>null</c> if it misses.</returns>
        public float? Intersects(BoundingCircle circle)
        {
            Vector2 difference = circle.Center - Position;
            float differenceSquared = difference.LengthSquared();
            float radiusSquared = circle.Radius * circle.Radius;
            if (differenceSquared < radiusSquared) return 0;
            float along = Vector2.Dot(Vector2.Normalize(Direction), difference);
            if (along < 0) return null;
            float dist = radiusSquared + along * along - differenceSquared;
            if (dist < 0) return null;
            return along - (float)Math.Sqrt(dist);
        }

        /// <summary>
        /// Checks whether the ray intersects a <see cref="BoundingRectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle to test.</param>
        /// <returns>The distance along the ray to the first intersection; 0 if the ray starts inside the rectangle; <c>null</c> if it misses.</returns>
        public float? Intersects(BoundingRectangle rectangle)
        {
            Vector2 dir = Vector2.Normalize(Direction);
            float tMin = float.MinValue, tMax = float.MaxValue;
            if (!slab(Position.X, dir.X, rectangle.Min.X, rectangle.Max.X, ref tMin, ref tMax) ||
                !slab(Position.Y, dir.Y, rectangle.Min.Y, rectangle.Max.Y, ref tMin, ref tMax) || tMax < 0)
                return null;
            return Math.Max(tMin, 0);
        }

        /// <summary>
        /// Narrows the span of the ray lying between two bounds on one axis; false if none is left.
        /// </summary>
        private static bool slab(float position, float direction, float min, float max, ref float tMin, ref float tMax)
        {
            if (direction == 0) return position >= min && position <= max;
            float t1 = (min - position) / direction, t2 = (max - position) / direction;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }
}
