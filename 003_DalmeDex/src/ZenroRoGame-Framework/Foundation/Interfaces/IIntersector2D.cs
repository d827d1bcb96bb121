/*
 * Declares boolean intersection tests against bounding circles and bounding rectangles.
 */
namespace DalmeDex.Foundation
{
	public interface IIntersector2D
	{
		bool Intersects(BoundingCircle circle);
		bool Intersects(BoundingRectangle rectangle);
	}
}
