/*
 * Declares a 2D area that adds ray intersection and containment tests for circles, rectangles and
 * points.
 */
using Microsoft.Xna.Framework;

using UseFullness;

namespace DalmeDex.Foundation
{
	public interface IArea2D : IIntersector2D
	{
		float? Intersects(Ray2D ray);
		ContainmentType Contains(BoundingCircle circle);
		ContainmentType Contains(BoundingRectangle rectangle);
		ContainmentType Contains(Vector2 vector);
		ContainmentType Contains(Point point);
	}
}
