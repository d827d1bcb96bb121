/*
 * Checks the 2D and 3D bounding shapes, and the intersect models built from them, against geometry
 * worked out by hand. A ray test reads its result as a distance in world units from the ray's
 * origin: null on a miss and zero when the origin is already inside. Containment tests expect a
 * three-way result. The model tests shift the second model by an offset before comparing it with
 * the first. Every expected number follows from the two shared shapes below.
 */
using System;
using DalmeDex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    public class CollisionTests
    {
        /// <summary>
        /// Spans x 8 to 12 and y -2 to 2.
        /// </summary>
        static readonly BoundingCircle Circle = new BoundingCircle(new Vector2(10, 0), 2);
        /// <summary>
        /// The arguments are minimum x, minimum y, maximum x and maximum y, as the CreateFromPoints
        /// check below shows, so this spans x 5 to 7 and y -1 to 1.
        /// </summary>
        static readonly BoundingRectangle Rect = new BoundingRectangle(5, -1, 7, 1);

        [Fact]
        public void RayHitsCircleAndRectangleAtTheirNearSide()
        {
            // The direction has length 5, yet the circle's near side at x=8 comes back as 8, not
            // 1.6, so the result counts distance and not multiples of the direction.
            var ray = new Ray2D(Vector2.Zero, new Vector2(5, 0));
            Assert.Equal(8f, Circle.Intersects(ray).Value, 4);
            Assert.Equal(5f, Rect.Intersects(ray).Value, 4);
            // enters the rectangle through its top side, not its left one
            Assert.Equal(3 * MathF.Sqrt(2), new BoundingRectangle(2, 3, 5, 10).Intersects(new Ray2D(Vector2.Zero, Vector2.One)).Value, 4);
        }

        [Fact]
        public void RayMissesAwayOrBesideAndIsZeroFromInside()
        {
            var away = new Ray2D(Vector2.Zero, -Vector2.UnitX);
            Assert.Null(Circle.Intersects(away));
            Assert.Null(Rect.Intersects(away));
            var beside = new Ray2D(new Vector2(0, 3), Vector2.UnitX);
            Assert.Null(Circle.Intersects(beside));
            Assert.Null(Rect.Intersects(beside));
            // This ray runs along x=8, outside the rectangle's x range, while the one from (6,-6)
            // meets y=-1 after 5 units.
            Assert.Null(Rect.Intersects(new Ray2D(new Vector2(8, -5), Vector2.UnitY)));
            Assert.Equal(5f, Rect.Intersects(new Ray2D(new Vector2(6, -6), Vector2.UnitY)).Value, 4);
            Assert.Equal(0f, Circle.Intersects(new Ray2D(new Vector2(9, 0), -Vector2.UnitX)));
            Assert.Equal(0f, Rect.Intersects(new Ray2D(new Vector2(6, 0), -Vector2.UnitX)));
        }

        [Fact]
        public void CirclesAndRectanglesContainAndIntersect()
        {
            // Both corners (5,-1) and (7,1) lie √2 from (6,0), well inside radius 3.
            Assert.Equal(ContainmentType.Contains, new BoundingCircle(new Vector2(6, 0), 3).Contains(Rect));
            // The nearest edge, x=8.5, is 1.5 from the centre but the corners at x=7 are √10 away,
            // so the shapes overlap without containment; against Rect the nearest point (7,0) is 3
            // away, beyond radius 2.
            Assert.Equal(ContainmentType.Intersects, Circle.Contains(new BoundingRectangle(7, -1, 8.5f, 1)));
            Assert.Equal(ContainmentType.Disjoint, Circle.Contains(Rect));
            Assert.True(Rect.Intersects(new BoundingCircle(new Vector2(8, 0), 1.5f)));
            Assert.False(Rect.Intersects(new BoundingRectangle(7.5f, 0, 9, 1)));
            // a point on an edge line touches only within the rectangle's extent
            Assert.Equal(ContainmentType.Intersects, Rect.Contains(new Vector2(5, 0)));
            Assert.Equal(ContainmentType.Disjoint, Rect.Contains(new Vector2(5, 100)));
            // Circles at x=±10 with radius 2 merge into one at the origin with radius 10+2.
            var merged = BoundingCircle.CreateMerged(Circle, new BoundingCircle(new Vector2(-10, 0), 2));
            Assert.Equal(Vector2.Zero, merged.Center);
            Assert.Equal(12f, merged.Radius, 4);
            Assert.Equal(new BoundingRectangle(-1, -2, 4, 3), BoundingRectangle.CreateFromPoints(new Vector2(4, -2), new Vector2(-1, 3)));
            Assert.Throws<ArgumentException>(() => BoundingCircle.CreateFromPoints());
            Assert.Throws<ArgumentException>(() => BoundingRectangle.CreateMerged());
        }

        [Fact]
        public void Model2DIntersectsAreasAndRaysWithOffset()
        {
            // b's rectangles leave a gap between x=7 and x=20.
            var a = new IntersectModel2D(new[] { new BoundingCircle(Vector2.Zero, 1) }, null, null, new[] { new Ray2D(Vector2.Zero, Vector2.UnitX) }, true);
            var b = new IntersectModel2D(null, null, new[] { Rect, new BoundingRectangle(20, -1, 22, 1) }, true);
            Assert.Equal(IntersectType.Disjoint, a.IntersectAreas(b, Vector2.Zero));
            // The offset moves b relative to a: at (-5,0) Rect spans x 0 to 2 and meets the unit
            // circle, and at (-1,0) it starts at x=4, where a's ray along +X enters it.
            Assert.Equal(IntersectType.Intersect, a.IntersectAreas(b, new Vector2(-5, 0)));
            Assert.Equal(IntersectType.Intersect, a.IntersectRays(b, new Vector2(-1, 0), out float? dist));
            Assert.Equal(4f, dist.Value, 4);
            // At (0,20) both rectangles sit at y 19 to 21, clear of a's ray.
            Assert.Equal(IntersectType.Disjoint, a.IntersectRays(b, new Vector2(0, 20)));
            Assert.Equal(IntersectType.Intersect, b.Intersects(new Vector2(21, 0)));
            // (14,0) lies in the gap, within the span of b's rectangles but inside neither, which
            // yields Coarse rather than Intersect or Disjoint.
            Assert.Equal(IntersectType.Coarse, b.Intersects(new Vector2(14, 0)));
            // At (0,5) no shape of a touches b's rectangles at y 4 to 6, yet the 2D model reports
            // Coarse where the 3D one below reports Disjoint.
            Assert.Equal(IntersectType.Coarse, a.IntersectAll(b, new Vector2(0, 5)));
        }

        [Fact]
        public void Model3DIntersectsVolumesAndRaysWithOffset()
        {
            var a = new IntersectModel3D(new[] { new BoundingSphere(Vector3.Zero, 1) }, null, null, new[] { new Ray(Vector3.Zero, Vector3.UnitX) }, true);
            var b = new IntersectModel3D(new[] { new BoundingSphere(new Vector3(10, 0, 0), 1) }, null, null, true);
            Assert.Equal(IntersectType.Disjoint, a.IntersectVolumes(b, Vector3.Zero));
            // Offset (-10,0,0) puts b's sphere on the origin; at (-2,0,0) it is centred at x=8 and
            // the ray enters it at 7.
            Assert.Equal(IntersectType.Intersect, a.IntersectVolumes(b, new Vector3(-10, 0, 0)));
            Assert.Equal(IntersectType.Intersect, a.IntersectRays(b, new Vector3(-2, 0, 0), out float? dist));
            Assert.Equal(7f, dist.Value, 4);
            Assert.Equal(IntersectType.Disjoint, a.IntersectAll(b, new Vector3(0, 5, 0)));
            // A model holding a single point at b's sphere centre counts as intersecting that
            // sphere.
            var point = new IntersectModel3D(null, new[] { new Vector3(10, 0, 0) }, null);
            Assert.Equal(IntersectType.Intersect, point.IntersectVolumes(b, Vector3.Zero));
        }
    }
}
