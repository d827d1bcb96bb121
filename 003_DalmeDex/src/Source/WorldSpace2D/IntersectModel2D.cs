namespace DalmeDex
{
	using System;
	using System.Collections.Generic;
	using Microsoft.Xna.Framework;
	using DalmeDex.Foundation;
	
	/// <summary>
	/// Collision model made of points, circles, rectangles and rays, plus an optional coarse
	/// bounding circle. Any list may be null, and every reader treats null as empty.
	/// </summary>
	public class IntersectModel2D
	{
		#region Constructors
		public IntersectModel2D() 
		{
			Circles = new List<BoundingCircle>();
			Points = new List<Vector2>();
			Rectangles = new List<BoundingRectangle>();
			Rays = new List<Ray2D>();
		}
		
		/// <summary>
		/// The sequences are copied into new lists, so later changes to the arguments do not affect
		/// the model.
		/// </summary>
		public IntersectModel2D(IEnumerable<BoundingCircle> circles,
		                        IEnumerable<Vector2> points,
		                        IEnumerable<BoundingRectangle> rectangles,
		                        IEnumerable<Ray2D> rays, bool autoCoarse = false)
		{
			// A null argument leaves the matching list null rather than empty, unlike the
			// parameterless constructor.
			if (circles != null)
				Circles = new List<BoundingCircle>(circles);
			if (points != null)
				Points = new List<Vector2>(points);
			if (rectangles != null)
				Rectangles = new List<BoundingRectangle>(rectangles);
			if (rays != null)
				Rays = new List<Ray2D>(rays);
			if (autoCoarse) GenerateCoarse();
		}
		
		public IntersectModel2D(
			IEnumerable<BoundingCircle> circles, IEnumerable<Vector2> points,
			IEnumerable<BoundingRectangle> rectangles, bool autoCoarse = false) :
			this(circles, points, rectangles, null, autoCoarse) { }
		
		/// <summary>
		/// Constructs a model whose coarse bound is already known.
		/// </summary>
		/// <param name="circles"></param>
		/// <param name="points"></param>
		/// <param name="rectangles"></param>
		/// <param name="coarseBound"></param>
		public IntersectModel2D(
			IEnumerable<BoundingCircle> circles, IEnumerable<Vector2> points,
			IEnumerable<BoundingRectangle> rectangles, IEnumerable<Ray2D> rays,
			BoundingCircle? coarseBound) : this(circles, points, rectangles, rays, false)
		{
			// The given bound is used as is. autoCoarse was false, so it is never replaced by a
			// generated one here.
			CoarseBound = coarseBound;
		}
		
		public IntersectModel2D(
			IEnumerable<BoundingCircle> circles, IEnumerable<Vector2> points,
			IEnumerable<BoundingRectangle> rectangles, BoundingCircle? coarseBound) :
			this(circles, points, rectangles, null, coarseBound) { }
		#endregion
		
		#region Members
		
		private List<Vector2> _points;
		/// <summary>
		/// All Points are currently defined as zero-radius circles
		/// </summary>
		public List<Vector2> Points { get { return _points; } set { _points = value; } }
		public int PointCount { get { return (Points == null) ? 0 : Points.Count; } }
		
		private List<BoundingCircle> _circles;
		public List<BoundingCircle> Circles { get { return _circles; } set { _circles = value; } }
		public int CircleCount { get { return (Circles == null) ? 0 : Circles.Count; } }
		
		private List<BoundingRectangle> _rectangles;
		public List<BoundingRectangle> Rectangles { get { return _rectangles; } set { _rectangles = value; } }
		public int RectangleCount { get { return (Rectangles == null) ? 0 : Rectangles.Count; } }
		
		/// <summary>
		/// Total number of points, circles and rectangles.
		/// </summary>
		public int CountPointsShapes
		{
			// Rays are not counted, so a model with only rays takes part in ray tests but never in
			// IntersectAreas.
			get { return this.PointCount + this.CircleCount + this.RectangleCount; }
		}
		#endregion
		
		#region CoarseBound
		private BoundingCircle? _coarse;
		/// <summary>
		/// If this value is not null, that indicates that this model has
		/// a preliminary bound that other models can check against in order
		/// to possibly save time in the Intersect method.  It is highly
		/// recommended that any native XNA Intersector type object (such as
		/// a Rectangle, Circle, Bounds, Polygon etc.) which is returned from
		/// a propery or a method be placed within this property (if applicable).
		/// </summary>
		public BoundingCircle? CoarseBound { get { return _coarse; } set {	 _coarse = value; } }
		/// <summary>
		/// Generates a circle that encompasses all of the Points, Circles,
		/// and Rectangles (if any) within this model and sets the CoarseBound
		/// property.
		/// </summary>
		public void GenerateCoarse()
		{
			// At most one circle per shape kind. Rectangles are merged into one rectangle first,
			// and its circle is then added.
			List<BoundingCircle> circs = new List<BoundingCircle>(3);
			// add the points
			if (this.PointCount != 0)
			{
				circs.Add(BoundingCircle.CreateFromPoints(this.Points));
			}
			// add circles
			if (this.CircleCount != 0)
			{
				circs.Add(BoundingCircle.CreateMerged(this.Circles));
			}
			// add rectangles
			if (this.RectangleCount != 0)
			{
				BoundingRectangle rect = BoundingRectangle.CreateMerged(this.Rectangles);
				circs.Add(BoundingCircle.CreateFromRectangle(rect));
			}
			
			// With no shapes, any earlier bound is cleared. Rays never contribute.
			if (circs.Count == 0) this.CoarseBound = null;
			else this.CoarseBound = BoundingCircle.CreateMerged(circs);
		}
		#endregion
		
		/// <summary>
		/// This model is shifted by -offset into the other model's frame; for example, a point at
		/// (5,5) with offset (2,0) is tested at (3,5). Returns Intersect on the first real overlap,
		/// Coarse if only bounds overlap, and Disjoint otherwise.
		/// </summary>
		public IntersectType IntersectAreas(IntersectModel2D other, Vector2 offset)
		{
			// CHECK NULL
			if (this.CountPointsShapes == 0 || other == null ||
			    other.CountPointsShapes == 0) return IntersectType.Disjoint;
			// CHECK OFFSET
			bool coarseOverlap = false;
			
			if (this.CoarseBound != null)
			{
				// Without a bound on the other side, our shifted bound is tested against the
				// other's actual shapes.
				if (other.CoarseBound == null)
				{
					BoundingCircle bCircle = this.CoarseBound.Value;
					bCircle.Center -= offset;
					// check if our bound is disjoint from the other's innards
					if (!_intersect(other, bCircle)) return IntersectType.Disjoint;
				}
				else
				{
					BoundingCircle thisCircle = this.CoarseBound.Value;
					thisCircle.Center -= offset;
					if (!thisCircle.Intersects(other.CoarseBound.Value))
						return IntersectType.Disjoint;
				}
				// The coarse check passed, so the result is at least Coarse.
				coarseOverlap = true;
			}
			// we now need to check all of the components, adjusted by the
			// given offset
			if (this.Points != null)
			{
				for (int i = 0; i < Points.Count; i++)
				{
					Vector2 point = Points[i] - offset;
					IntersectType result = other.Intersects(point);
					if (result == IntersectType.Intersect)
						return IntersectType.Intersect;
					else if (result == IntersectType.Coarse)
						coarseOverlap = true;
				}
			}
			if (this.Circles != null)
			{
				for (int i = 0; i < Circles.Count; i++)
				{
					BoundingCircle circle = Circles[i];
					circle.Center -= offset;
					IntersectType result = other.Intersects(circle);
					if (result == IntersectType.Intersect)
						return IntersectType.Intersect;
					else if (result == IntersectType.Coarse)
						coarseOverlap = true;
				}
			}
			if (this.Rectangles != null)
			{
				for (int i = 0; i < Rectangles.Count; i++)
				{
					BoundingRectangle rect = Rectangles[i].Offset(-offset);
					IntersectType result = other.Intersects(rect);
					if (result == IntersectType.Intersect)
						return IntersectType.Intersect;
					else if (result == IntersectType.Coarse)
						coarseOverlap = true;
				}
			}
			return coarseOverlap ? IntersectType.Coarse : IntersectType.Disjoint;
		}
		
		#region Type-based intersectors
		
		/// <summary>
		/// This method intersects with the point, and returns an IntersectType value
		/// based on if the point was contained in the overall intersect model.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public IntersectType Intersects(Vector2 point)
		{
			// Points match only on exact equality, since they count as zero-radius circles.
			// Without a coarse bound, a miss is Disjoint rather than Coarse.
			if (this.CoarseBound != null &&
			    this.CoarseBound.Value.Contains(point) == ContainmentType.Disjoint)
				return IntersectType.Disjoint;
			if (Points != null)
			{
				foreach (Vector2 shapePoint in Points)
				{
					if (shapePoint == point) return IntersectType.Intersect;
				}
			}
			if (Circles != null)
			{
				foreach (BoundingCircle circle in Circles)
				{
					if (circle.Contains(point) != ContainmentType.Disjoint)
						return IntersectType.Intersect;
				}
			}
			if (Rectangles != null)
			{
				foreach (BoundingRectangle rect in Rectangles)
				{
					if (rect.Contains(point) != ContainmentType.Disjoint)
						return IntersectType.Intersect;
				}
			}
			// we didn't intersect anywhere with the innards, so let's
			// return whether or not we intersected with the CoarseBound
			return CoarseBound.HasValue ? IntersectType.Coarse : IntersectType.Disjoint;
		}
		public IntersectType Intersects(Point point)
		{
			return Intersects(Linq.VectorExtensions.GetVector(point));
		}
		/// <summary>
		/// True if any shape of the model touches the area. Null or empty lists give false.
		/// </summary>
		private static bool _intersect(IntersectModel2D model, IArea2D area2D)
		{
			if (model.Points != null)
			{
				foreach (Vector2 point in model.Points)
				{
					if (area2D.Contains(point) != ContainmentType.Disjoint) return true;
				}
			}
			if (model.Circles != null)
			{
				foreach (BoundingCircle circle in model.Circles)
				{
					if (area2D.Intersects(circle)) return true;
				}
			}
			if (model.Rectangles != null)
			{
				foreach (BoundingRectangle rect in model.Rectangles)
				{
					if (area2D.Intersects(rect)) return true;
				}
			}
			return false;
		}
		
		private static bool _disjointCoarse(IntersectModel2D model, IArea2D area2D)
		{
			// A model without a bound is never rejected here.
			return model.CoarseBound != null && !area2D.Intersects(model.CoarseBound.Value);
		}
		/// <summary>
		/// This method intersects the given circle against each shape in this
		/// intersect model and returns an IntersectType representing the state
		/// of the intersectionality.
		/// </summary>
		/// <param name="circle"></param>
		/// <returns></returns>
		public IntersectType Intersects(BoundingCircle circle)
		{
			if (_disjointCoarse(this, circle)) return IntersectType.Disjoint;
			else if (_intersect(this, circle))  return IntersectType.Intersect;
			else return CoarseBound.HasValue ? IntersectType.Coarse : IntersectType.Disjoint;
		}
		/// <summary>
		/// This method intersects the given rectangle against each shape in this
		/// intersect model and returns an IntersectType representing the state
		/// of the intersectionality.
		/// </summary>
		/// <param name="rectangle"></param>
		/// <returns></returns>
		public IntersectType Intersects(BoundingRectangle rectangle)
		{
			if (_disjointCoarse(this, rectangle)) return IntersectType.Disjoint;
			else if (_intersect(this, rectangle)) return IntersectType.Intersect;
			else return CoarseBound.HasValue ? IntersectType.Coarse : IntersectType.Disjoint;
		}
		
		/// <summary>
		/// Intersects the ray against the circles and rectangles in this
		/// intersect model and gives the nearest distance found.
		/// </summary>
		/// <param name="ray"></param>
		/// <returns></returns>
		public IntersectType Intersects(Ray2D ray, out float? distance)
		{
			// Points are ignored. On a coarse-only hit, distance holds the distance to the bound;
			// otherwise it holds the nearest shape hit.
			distance = null;
			IntersectType result = IntersectType.Disjoint;
			if (CoarseBound != null)
			{
				distance = CoarseBound.Value.Intersects(ray);
				if (distance == null) return IntersectType.Disjoint;
				result = IntersectType.Coarse;
			}
			float? val1 = null;
			float? tmp;
			if (Circles != null)
			{
				foreach (BoundingCircle circle in Circles)
				{
					tmp = ray.Intersects(circle);
					if (tmp == null) continue;
					if (val1 != null) val1 = Math.Min(tmp.Value, val1.Value);
					else val1 = tmp;
				}
			}
			if (Rectangles != null)
			{
				foreach (BoundingRectangle rect in Rectangles)
				{
					tmp = ray.Intersects(rect);
					if (tmp == null) continue;
					if (val1 != null) val1 = Math.Min(tmp.Value, val1.Value);
					else val1 = tmp;
				}
			}
			if (val1 != null)
			{
				distance = val1;
				return IntersectType.Intersect;
			}
			else return result;
		}
		#endregion
		
		#region Rays, IntersectRays
		
		private List<Ray2D> _rays;
		public List<Ray2D> Rays { get { return _rays; } set { _rays = value; } }
		public int RayCount { get { return (Rays == null) ? 0 : Rays.Count; } }
		
		/// <summary>
		/// Intersects all rays of this model against the other model.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public IntersectType IntersectRays(IntersectModel2D other, Vector2 offset,
		                                   out float? distance)
		{
			IntersectType innerResult = IntersectType.Disjoint;
			distance = null;
			// check null
			if (RayCount == 0 || other == null ||
			    other.CircleCount == 0 && other.RectangleCount == 0)
			{
				return IntersectType.Disjoint;
			}
			else
			{
				for (int i = 0; i < RayCount; i++)
				{
					Ray2D r = Rays[i];
					// Only the ray's origin shifts; its direction is unchanged.
					r.Position -= offset;
					float? innerDist;
					IntersectType result = other.Intersects(r, out innerDist);
					if (innerDist == null) continue;
					if (distance != null)
					{
						if (result == IntersectType.Intersect)
						{
							if (innerResult != IntersectType.Intersect ||
							    (distance != null && distance.Value > innerDist.Value))
							{
								innerResult = IntersectType.Intersect;
								distance = innerDist;
							}
						}
						else if (innerResult != IntersectType.Intersect)
						{
							if (distance.Value > innerDist.Value)
							{
								innerResult = IntersectType.Coarse;
								distance = innerDist;
							}
						}
					}
					else
					{
						// The first ray that hits anything is taken whatever its kind, so later
						// rays are compared against it.
						innerResult = result;
						distance = innerDist.Value;
					}
				}
				return innerResult;
			}
		}
		/// <summary>
		/// Intersects all rays of this model against the other model.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public IntersectType IntersectRays(IntersectModel2D other, Vector2 offset)
		{
			float? distance;
			return IntersectRays(other, offset, out distance);
		}
		
		public IntersectType IntersectAll(IntersectModel2D other, Vector2 offset)
		{
			// CHECK NULL
			if (other == null) return IntersectType.Disjoint;
			var k0 = this.IntersectAreas(other, offset);
			if (k0 == IntersectType.Intersect) return k0;
			var k1 = this.IntersectRays(other, offset);
			if (k1 == IntersectType.Intersect) return k1;
			// Roles are swapped, so the offset is negated to keep the same relative placement.
			var k2 = other.IntersectRays(this, -offset);
			if (k2 == IntersectType.Intersect) return k2;
			return k0 | k1 | k2;
		}
		#endregion
	}
}
