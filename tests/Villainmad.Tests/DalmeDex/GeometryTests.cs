/*
 * Checks the value types of DalmeDex and UseFullness for sizes, ranges, angles, points and
 * resizers, along with their conversions and extension methods, against fixed worked values. The
 * tests share no state and need no running game. Each one builds values and compares them by exact
 * equality or, for floats from trigonometry or wrapping, to a given number of decimal places; 3D
 * points go through AssertNear.
 */
using DalmeDex;
using DalmeDex.Linq;
using Microsoft.Xna.Framework;
using UseFullness;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    public class GeometryTests
    {
        [Fact]
        public void SizeRangesAreComponentWiseAndConvert()
        {
            // The constructor sorts each axis on its own: from (4,10) and (8,2) it takes Min (4,2)
            // and Max (8,10), so Length is (4,8) and Average (6,6).
            var range = new RangeSize(new Size(4, 10), new Size(8, 2));
            Assert.Equal(new Size(4, 2), range.Min);
            Assert.Equal(new Size(8, 10), range.Max);
            Assert.Equal(new Size(4, 8), range.Length);
            Assert.Equal(new Size(6, 6), range.Average);
            Assert.True(range.IsInRange(new Size(5, 9)));
            // Y 11 lies outside 2..10, and one axis out of range is enough to fail.
            Assert.False(range.IsInRange(new Size(5, 11)));
            Assert.Equal(new RangeSize(new Size(3, 7)), (RangeSize)new System.Drawing.Size(3, 7));
            RangeSizeF rangeF = range;
            Assert.Equal(new SizeF(8, 10), rangeF.Max);
            // Converting a float range to an int range drops the fractions: 4.9, 10.5 and 8.2
            // become 4, 10 and 8, matching the int range.
            Assert.Equal(range, (RangeSize)new RangeSizeF(new SizeF(4.9f, 10.5f), new SizeF(8.2f, 2)));
            Assert.Equal(new SizeF(1, 1), SizeF.One);
            // Center is half of each side.
            Assert.Equal(new Vector2(2, 5), new Size(4, 10).Center);
        }

        [Fact]
        public void VectorExtensionsMeasureAndTurn()
        {
            var rect = new Rectangle(10, 20, 30, 40);
            Assert.Equal(new Size(30, 40), rect.Size());
            // Center is the origin plus half the size: (10+15, 20+20).
            Assert.Equal(new Vector2(25, 40), rect.Center());
            // Each component goes to the nearest integer: 1.6 gives 2 and -3.6 gives -4.
            Assert.Equal(new Vector2(2, -4), VectorExtensions.Round(new Vector2(1.6f, -3.6f)));
            // A positive angle turns +X toward +Y: (2,0) by 90° gives (0,2), checked to 4 decimal
            // places.
            var turned = new Vector2(2, 0).RotateDegrees(90);
            Assert.Equal(0f, turned.X, 4);
            Assert.Equal(2f, turned.Y, 4);
            Assert.Equal(90f, Vector2.UnitY.AngleDegrees(), 4);
        }

        [Fact]
        public void AnglesWrapIntoOneTurn()
        {
            // Angles wrap into one turn from 0: -30 becomes 330 and 725 (two turns plus 5) becomes
            // 5, whereas a rotation keeps its sign, so -370 becomes -10.
            Assert.Equal(330f, AngleVector2.CheckAngleDegrees(-30), 3);
            Assert.Equal(5f, AngleVector2.CheckAngleDegrees(725), 3);
            Assert.Equal(-10f, AngleVector2.CheckRotationDegrees(-370), 3);
            Assert.Equal(new RangeFloat(10, 40), AngleVector2.CheckAngleDegrees(new RangeFloat(370, 400)));
            // For a half turn the range end 200 is brought down to 180.
            Assert.Equal(new RangeFloat(0, 180), AngleVector2.CheckAngleHalfDegrees(new RangeFloat(0, 200)));
            // With the arguments 0 and -2 the point lies at (-2, 0), and AngleRadians reports π.
            var av = new AngleVector2(0, -2);
            Assert.Equal(MathHelper.Pi, av.AngleRadians, 4);
            Assert.Equal(-2f, av.GetXY().X, 4);
            // A negative length points against the angle: at π, length -3 puts X at 3.
            av.Length = -3;
            Assert.Equal(3f, av.GetXY().X, 4);
        }

        [Fact]
        public void AngleVector3KeepsItsPointWhenMirrored()
        {
            // A vector converted to angles and back returns to the same point within AssertNear's
            // tolerance.
            var v = new Vector3(1, 2, 3);
            AssertNear(v, new AngleVector3(v).GetXYZ());
            var a = new AngleVector3(0.5f, 0.7f, 0, 2);
            // Two different angle sets with the same last two arguments map to one point.
            AssertNear(a.GetXYZ(), new AngleVector3(0.5f + MathHelper.Pi, MathHelper.TwoPi - 0.7f, 0, 2).GetXYZ());
            // Negating the radius, in the constructor or through the Radius setter, negates the
            // point.
            AssertNear(-a.GetXYZ(), new AngleVector3(0.5f, 0.7f, 0, -2).GetXYZ());
            a.Radius = -2;
            AssertNear(-new AngleVector3(0.5f, 0.7f, 0, 2).GetXYZ(), a.GetXYZ());
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Passes when the points are within 1e-4 of each other; the message shows both.
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"{expected} != {actual}");
        }

        [Fact]
        public void PointsAndVectorRangesCompute()
        {
            var p = new Point2(6, -4);
            // Point2 divides component-wise in integers; multiplying by a float yields a Vector2
            // instead.
            Assert.Equal(new Point2(3, -2), p / 2);
            Assert.Equal(new Point2(7, -3), p - new Point2(-1, -1));
            Assert.Equal(new Vector2(3, -2), p * 0.5f);
            Assert.Equal(new Point(6, -4), (Point)p);
            Assert.True(p.Equals(new Vector2(6, -4)));
            // As with sizes, the corners are sorted per axis, giving Min (0,0) and Max (4,8).
            var r = new RangeVector2(new Vector2(4, 0), new Vector2(0, 8));
            Assert.Equal(new Vector2(0, 0), r.Min);
            Assert.Equal(new Vector2(4, 8), r.Max);
            // Lerp at 0.25 is Min + 0.25 × (Max − Min) = (1, 2).
            Assert.Equal(new Vector2(1, 2), r.Lerp(0.25f));
            // X = 4 equals Max.X and counts as in range; 5 is past it.
            Assert.True(r.IsInRange(new Vector2(4, 1)));
            Assert.False(r.IsInRange(new Vector2(5, 1)));
            // Shift moves both ends by the same vector.
            Assert.Equal(new RangeVector2(new Vector2(1, 1), new Vector2(5, 9)), r.Shift(Vector2.One));
        }

        [Fact]
        public void ResizersScaleToTheirSize()
        {
            // A size-based resizer's scale depends on the texture size; a scale-based one's does
            // not.
            Resizer bySize = new Size(64, 16), byScale = new Vector2(2, 0.5f);
            // 64/32 and 16/32 give (2, 0.5).
            Assert.Equal(new Vector2(2, 0.5f), bySize.GetScale(new Size(32, 32)));
            Assert.Equal(new Vector2(2, 0.5f), byScale.GetScale(new Size(7, 7)));
            Assert.True(bySize.Equals(byScale, new Size(32, 32)));
            // At 16×16 the size resizer gives (4,1), so the two no longer match.
            Assert.False(bySize.Equals(byScale, new Size(16, 16)));
            Assert.True(byScale == Resizer.CreateFromScale(2, 0.5f));
            // The float 1 gives the uniform scale (1,1) at one end of the range.
            Assert.Equal(new RangeVector2(new Vector2(1), new Vector2(2, 0.5f)), new ResizerRange(1f, byScale).GetScales(new Size(3, 3)));
        }
    }
}
