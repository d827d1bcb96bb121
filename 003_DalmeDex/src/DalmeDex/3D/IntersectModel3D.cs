using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DalmeDex
{
    /// <summary>
    /// Provides the ability to perform collision checks on the 3D object that this models.
    /// </summary>
    /// <seealso cref="DrawModel3D"/>
    public class IntersectModel3D
    {
        #region Constructors

        /// <summary>
        /// Initialzes a new instance of the <see cref="IntersectModel3D"/> class.
        /// </summary>
        public IntersectModel3D()
        {
            // The parameterless constructor starts with empty lists. The other constructors leave
            // a list null when its argument is null. Every reader in this class checks for null or
            // goes through the Count properties, which count a null list as zero.
            Points = new List<Vector3>();
            Spheres = new List<BoundingSphere>();
            Boxes = new List<BoundingBox>();
            Rays = new List<Ray>();
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="IntersectModel3D"/> class.
        /// </summary>
        /// <param name="spheres">Bounding spheres, or <c>null</c> to have no spheres.</param>
        /// <param name="points">Collision points, or <c>null</c> to have no points.</param>
        /// <param name="boxes">Bounding boxes, or <c>null</c> to have no boxes.</param>
        /// <param name="rays">Collision rays, or <c>null</c> to have no rays.</param>
        /// <param name="autoCoarse">Whether a coarse occlusion detection bound should be calculated automatically.</param>
        public IntersectModel3D(IEnumerable<BoundingSphere> spheres, IEnumerable<Vector3> points, IEnumerable<BoundingBox> boxes, IEnumerable<Ray> rays, bool autoCoarse = false)
        {
            // Each sequence is copied into a new list, so later changes to the caller's sequence
            // do not reach this model.
            if (spheres != null)
                Spheres = new List<BoundingSphere>(spheres);
            if (points != null)
                Points = new List<Vector3>(points);
            if (boxes != null)
                Boxes = new List<BoundingBox>(boxes);
            if (rays != null)
                Rays = new List<Ray>(rays);
            // GenerateCoarse runs only after all lists are filled, because it reads points,
            // spheres and boxes together.
            if (autoCoarse)
                GenerateCoarse();
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="IntersectModel3D"/> class.
        /// </summary>
        /// <param name="spheres">Bounding spheres, or <c>null</c> to have no spheres.</param>
        /// <param name="points">Collision points, or <c>null</c> to have no points.</param>
        /// <param name="boxes">Bounding boxes, or <c>null</c> to have no boxes.</param>
        /// <param name="autoCoarse">Whether a coarse occlusion detection bound should be calculated automatically.</param>
        public IntersectModel3D(IEnumerable<BoundingSphere> spheres, IEnumerable<Vector3> points, IEnumerable<BoundingBox> boxes, bool autoCoarse = false)
            : this (spheres, points, boxes, null, autoCoarse)
        { }

        /// <summary>
        /// Initialzes a new instance of the <see cref="IntersectModel3D"/> class.
        /// </summary>
        /// <param name="spheres">Bounding spheres, or <c>null</c> to have no spheres.</param>
        /// <param name="points">Collision points, or <c>null</c> to have no points.</param>
        /// <param name="boxes">Bounding boxes, or <c>null</c> to have no boxes.</param>
        /// <param name="rays">Collision rays, or <c>null</c> to have no rays.</param>
        /// <param name="coarseBound">The coarse bounds for volume intersection sequences that make use of them.</param>
        public IntersectModel3D(IEnumerable<BoundingSphere> spheres, IEnumerable<Vector3> points, IEnumerable<BoundingBox> boxes,
            IEnumerable<Ray> rays, BoundingSphere? coarseBound)
            : this(spheres, points, boxes, rays)
        {
            // The chained constructor runs with autoCoarse false, so the supplied bound (or null)
            // is used as given and is never recomputed from the shapes.
            CoarseBound = coarseBound;
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="IntersectModel3D"/> class.
        /// </summary>
        /// <param name="spheres">Bounding spheres, or <c>null</c> to have no spheres.</param>
        /// <param name="points">Collision points, or <c>null</c> to have no points.</param>
        /// <param name="boxes">Bounding boxes, or <c>null</c> to have no boxes.</param>
        /// <param name="coarseBound">The coarse bounds for volume intersection sequences that make use of them.</param>
        public IntersectModel3D(IEnumerable<BoundingSphere> spheres, IEnumerable<Vector3> points, IEnumerable<BoundingBox> boxes,
            BoundingSphere? coarseBound)
            : this(spheres, points, boxes, null, coarseBound)
        { }

        #endregion

        #region Points

        /// <summary>
        /// Gets or sets the set of points used for bounded detection.
        /// </summary>
        public List<Vector3> Points { get; set; }

        /// <summary>
        /// The number of points in this instance.
        /// </summary>
        public int PointCount { get { if (Points == null) return 0; return Points.Count; } }

        #endregion

        #region Spheres

        /// <summary>
        /// Gets or sets the set of spheres used for volume detection.
        /// </summary>
        public List<BoundingSphere> Spheres { get; set; }

        /// <summary>
        /// The number of spheres in this instance.
        /// </summary>
        public int SphereCount { get { if (Spheres == null) return 0; return Spheres.Count; } }

        #endregion

        #region Boxes

        /// <summary>
        /// Gets or sets the set of boxes used for volume detection.
        /// </summary>
        public List<BoundingBox> Boxes { get; set; }

        /// <summary>
        /// The number of boxes in this instance.
        /// </summary>
        public int BoxCount { get { if (Boxes == null) return 0; return Boxes.Count; } }

        #endregion

        #region Accumulated

        /// <summary>
        /// Gets the number of points and volumes (spheres and boxes) in this instance.
        /// </summary>
        public int CountPointsVolumes { get { return PointCount + SphereCount + BoxCount; } }

        #endregion

        #region Coarse

        /// <summary>
        /// Gets or sets the coarse bound used for preliminary intersection checks, or <c>null</c> to have none.
        /// </summary>
        public BoundingSphere? CoarseBound { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Generates the coarse bounds based on all additional bounds in this intersections model existing.
        /// </summary>
        public void GenerateCoarse()
        {
            // Collects one enclosing sphere per non-empty shape kind, so at most three, and then
            // merges them into a single coarse sphere. Rays are not included, so a model with only
            // rays gets a null coarse bound.
            var spheres = new List<BoundingSphere>(3);
            if (PointCount != 0)
            {
                spheres.Add(BoundingSphere.CreateFromPoints(Points));
            }
            if (SphereCount != 0)
            {
                // Seeding with the first element and looping from index 1 means a single sphere is
                // used unchanged.
                var sphere = Spheres[0];
                for (int i = 1; i < Spheres.Count; i++)
                {
                    sphere = BoundingSphere.CreateMerged(sphere, Spheres[i]);
                }
                spheres.Add(sphere);
            }
            if (BoxCount != 0)
            {
                // Boxes are merged as boxes first and converted to a sphere once. A merged box
                // from (0,0,0) to (2,2,2) gives a sphere centred at (1,1,1) with a radius of about
                // 1.73.
                var box = Boxes[0];
                for (int i = 1; i < Boxes.Count; i++)
                {
                    box = BoundingBox.CreateMerged(box, Boxes[i]);
                }
                spheres.Add(BoundingSphere.CreateFromBoundingBox(box));
            }

            // With no points, spheres or boxes the coarse bound is cleared rather than left at an
            // earlier value.
            if (spheres.Count == 0)
                CoarseBound = null;
            else
            {
                var sphere = spheres[0];
                for (int i = 1; i < spheres.Count; i++)
                {
                    sphere = BoundingSphere.CreateMerged(sphere, spheres[i]);
                }
                CoarseBound = sphere;
            }
        }

        /// <summary>
        /// Determines the intersection of another <see cref="IntersectModel3D"/>.
        /// </summary>
        /// <param name="other">The other <see cref="IntersectModel3D"/>, or <c>null</c>.</param>
        /// <param name="offset">The offset this instance will have on the other model</param>
        /// <returns>The nature of how this instance volumetrically intersect with the other.</returns>
        /// <remarks><para>Intersections will be calculated among all volume shapes in this instance, and against (i.e. in 
        /// the context of <paramref name="other"/>)</para></remarks>
        public IntersectType IntersectVolumes(IntersectModel3D other, Vector3 offset)
        {
            // Rays are not counted here, so a model holding only rays is always Disjoint in volume
            // checks. IntersectRays handles those.
            if (CountPointsVolumes == 0 || other == null || other.CountPointsVolumes == 0)
                return IntersectType.Disjoint;

            bool isCoarse = false;

            // Check when  another's coarse bounds are not set
            if (CoarseBound != null)
            {
                if (other.CoarseBound == null)
                {
                    // The other model has no coarse bound, so this model's coarse sphere is tested
                    // against each of the other's actual shapes instead.
                    var bound = CoarseBound.Value;
                    // Subtracting the offset moves this model into the other's coordinates. The
                    // same shift is applied to every point, sphere and box below.
                    bound.Center -= offset;
                    if (!_intersect(other, bound))
                        return IntersectType.Disjoint;
                }
                else
                {
                    var bound = CoarseBound.Value;
                    bound.Center -= offset;
                    // When the two coarse spheres miss each other, no exact hit is possible, so
                    // the per-shape checks are skipped.
                    if (!bound.Intersects(other.CoarseBound.Value))
                        return IntersectType.Disjoint;
                }
                // Passing the coarse test alone already counts as Coarse, even if no shape matches
                // below.
                isCoarse = true;
            }

            // Point intersection checks
            if (Points != null)
                for (int i = 0; i < Points.Count; i++)
                {
                    // Any single exact hit ends the search. Coarse results only raise the fallback
                    // result.
                    var point = Points[i] - offset;
                    var intersect = other.Intersects(point);
                    if (intersect == IntersectType.Intersect)
                        return IntersectType.Intersect;
                    else if (intersect == IntersectType.Coarse)
                        isCoarse = true;
                }

            // Point for Point sphere intersection checks
            if (Spheres != null)
                for (int i = 0; i < Spheres.Count; i++)
                {
                    var sphere = Spheres[i];
                    sphere.Center -= offset;
                    var intersect = other.Intersects(sphere);
                    if (intersect == IntersectType.Intersect)
                        return IntersectType.Intersect;
                    else if (intersect == IntersectType.Coarse)
                        isCoarse = true;
                }

            // Point for Point box intersection checks
            if (Boxes != null)
                for (int i = 0; i < Boxes.Count; i++)
                {
                    var box = Boxes[i];
                    box.Min -= offset;
                    box.Max -= offset;
                    var intersect = other.Intersects(box);
                    if (intersect == IntersectType.Intersect)
                        return IntersectType.Intersect;
                    else if (intersect == IntersectType.Coarse)
                        isCoarse = true;
                }

            // Reached only when no shape gave an exact hit.
            return isCoarse ? IntersectType.Coarse : IntersectType.Disjoint;
        }

        /// <summary>
        /// Checks whether an individual point is within the collision mask.
        /// </summary>
        /// <param name="point">The point to check for intersection.</param>
        /// <returns>
        /// If either an exact point intersection or Coarse intersection occurred, <c>true</c>, otherwise <c>false</c>.
        /// </returns>
        public IntersectType Intersects(Vector3 point)
        {
            // The coarse bound acts as a gate: a point outside it is Disjoint without testing any
            // shape. Point-to-point matching uses exact Vector3 equality, so a stored point is hit
            // only by identical coordinates.
            if (CoarseBound != null && CoarseBound.Value.Contains(point) == ContainmentType.Disjoint)
                return IntersectType.Disjoint;

            // Check point intersection
            if (Points != null)
                foreach (var pt in Points)
                    if (point == pt)
                        return IntersectType.Intersect;

            // Check sphere intersection
            if (Spheres != null)
                foreach (var sphere in Spheres)
                    if (sphere.Contains(point) != ContainmentType.Disjoint)
                        return IntersectType.Intersect;

            // Check box intersection
            if (Boxes != null)
                foreach (var box in Boxes)
                    if (box.Contains(point) != ContainmentType.Disjoint)
                        return IntersectType.Intersect;

            // If the coarse bound was passed but no shape was hit, the result is Coarse. Without a
            // coarse bound the same miss is Disjoint.
            return CoarseBound != null ? IntersectType.Coarse : IntersectType.Disjoint;
        }

        /// <summary>
        /// Checks whether a bounding sphere is within the collision mask.
        /// </summary>
        /// <param name="sphere">The bounding sphere to check for intersection.</param>
        /// <returns>
        /// If either an exact point intersection or Coarse intersection occurred, <c>true</c>, otherwise <c>false</c>.
        /// </returns>
        public IntersectType Intersects(BoundingSphere sphere)
        {
            // Check coarse intersection
            if (CoarseBound != null && !sphere.Intersects(CoarseBound.Value))
                return IntersectType.Disjoint;
            else if (_intersect(this, sphere))
                return IntersectType.Intersect;
            // Same fallback rule as for points: Coarse only when a coarse bound exists and was
            // touched.
            return CoarseBound == null ? IntersectType.Disjoint : IntersectType.Coarse;
        }

        /// <summary>
        /// Shared by Intersects(BoundingSphere) and IntersectVolumes. Reports whether the sphere
        /// touches any point, sphere or box of the model, without consulting its coarse bound.
        /// </summary>
        private static bool _intersect(IntersectModel3D model, BoundingSphere sphere)
        {
            // Sphere-to-point
            if (model.Points != null)
                foreach (var point in model.Points)
                    if (sphere.Contains(point) != ContainmentType.Disjoint)
                        return true;

            // Sphere-to-sphere
            if (model.Spheres != null)
                foreach (var other in model.Spheres)
                    if (sphere.Intersects(other))
                        return true;

            // Sphere-to-box
            if (model.Boxes != null)
                foreach (var other in model.Boxes)
                    if (sphere.Intersects(other))
                        return true;

            return false;
        }

        /// <summary>
        /// Checks whether a bounding box is within the collision mask.
        /// </summary>
        /// <param name="box">The bounding box to check for intersection.</param>
        /// <returns>
        /// If either an exact point intersection or Coarse intersection occurred, <c>true</c>, otherwise <c>false</c>.
        /// </returns>
        public IntersectType Intersects(BoundingBox box)
        {
            // A box that misses the coarse bound is Disjoint without testing the individual
            // shapes.
            if (CoarseBound != null && !box.Intersects(CoarseBound.Value))
                return IntersectType.Disjoint;

            // Box-to-point
            if (Points != null)
                foreach (var point in Points)
                    if (box.Contains(point) != ContainmentType.Disjoint)
                        return IntersectType.Intersect;

            // Box-to-sphere
            if (Spheres != null)
                foreach (var sphere in Spheres)
                    if (box.Intersects(sphere))
                        return IntersectType.Intersect;

            // Box-to-box
            if (Boxes != null)
                foreach (var other in Boxes)
                    if (box.Intersects(other))
                        return IntersectType.Intersect;

            return CoarseBound != null ? IntersectType.Coarse : IntersectType.Disjoint;
        }

        /// <summary>
        /// Checks whether a frustum is within the collision mask.
        /// </summary>
        /// <param name="frustum">The frustum to check for intersection.</param>
        /// <returns>
        /// If either an exact point intersection or Coarse intersection occurred, <c>true</c>, otherwise <c>false</c>.
        /// </returns>
        public IntersectType Intersects(BoundingFrustum frustum)
        {
            if (CoarseBound != null && !frustum.Intersects(CoarseBound.Value))
                return IntersectType.Disjoint;

            // Frustum-to-point
            if (Points != null)
                foreach (var point in Points)
                    if (frustum.Contains(point) != ContainmentType.Disjoint)
                        return IntersectType.Intersect;

            // Frustum-to-sphere
            if (Spheres != null)
                foreach (var sphere in Spheres)
                    if (frustum.Intersects(sphere))
                        return IntersectType.Intersect;

            // Frustum-to-box
            if (Boxes != null)
                foreach (var box in Boxes)
                    if (frustum.Intersects(box))
                        return IntersectType.Intersect;

            return CoarseBound != null ? IntersectType.Coarse : IntersectType.Disjoint;
        }

        /// <summary>
        /// Tests the frustum against every shape of the model, without consulting its coarse bound.
        /// </summary>
        private static bool _intersect(IntersectModel3D model, BoundingFrustum frustum)
        {
            // Frustum-to-point
            if (model.Points != null)
                foreach (var point in model.Points)
                    if (frustum.Contains(point) != ContainmentType.Disjoint)
                        return true;

            // Frustum-to-sphere
            if (model.Spheres != null)
                foreach (var sphere in model.Spheres)
                    if (frustum.Intersects(sphere))
                        return true;

            // Frustum-to-box
            if (model.Boxes != null)
                foreach (var box in model.Boxes)
                    if (frustum.Intersects(box))
                        return true;
            
            return false;
        }

        /// <summary>
        /// Checks whether an <see cref="Ray"/> is within the volume of this collision model, or against its coarse bound.
        /// </summary>
        /// <param name="ray">The ray to check for intersections of.</param>
        /// <param name="distance">The distance between <paramref name="ray"/>'s origin its intersection with the nearest object, or null.</param>
        /// <returns><c>true</c> if <paramref name="ray"/> intersects volumetrically within this collision model, 
        /// or <c>false</c> if not (despite having a sufficiently defined coarse bound).</returns>
        public IntersectType Intersects(Ray ray, out float? distance)
        {
            // The distance starts null, so a Disjoint result always leaves it null.
            distance = null;
            var type = IntersectType.Disjoint;

            // Coarse bound intersection
            if (CoarseBound != null)
            {
                // If no exact shape is hit later, the caller receives this distance to the coarse
                // sphere together with Coarse.
                distance = CoarseBound.Value.Intersects(ray);

                if (distance == null) // Always disjoint if coarse bound exists but no intersection occurs
                    return IntersectType.Disjoint;

                type = IntersectType.Coarse;
            }

            float? tempDist;
            // Points are never tested against rays. Only spheres and boxes yield a distance, and
            // the smallest one is kept; hits at 5 and 3 give 3.
            float? nearest = null;

            // Bounding sphere intersection
            if (Spheres != null)
                foreach (var sphere in Spheres)
                {
                    tempDist = ray.Intersects(sphere);
                    if (tempDist == null)
                        continue;
                    else
                        nearest = nearest == null ? tempDist :
                            Math.Min(tempDist.Value, nearest.Value);
                }

            // Bounding box intersection chech
            if (Boxes != null)
                foreach (var box in Boxes)
                {
                    tempDist = ray.Intersects(box);
                    if (tempDist == null)
                        continue;
                    else
                        nearest = nearest == null ? tempDist :
                        Math.Min(tempDist.Value, nearest.Value);
                }

            // An exact hit replaces the coarse distance with the nearest shape distance.
            if (nearest != null)
            {
                type = IntersectType.Intersect;
                distance = nearest;
            }

            return type;
        }

        #endregion

        #region Rays

        /// <summary>
        /// Gets or sets the set of rays used for bounded detection.
        /// </summary>
        public List<Ray> Rays { get; set; }

        /// <summary>
        /// The number of rays in this instance.
        /// </summary>
        public int RayCount { get { if (Rays == null) return 0; return Rays.Count; } }

        /// <summary>
        /// Determines the intersection of rays from this instance of the specified <see cref="IntersectModel3D"/>.
        /// </summary>
        /// <param name="other">The other <see cref="IntersectModel3D"/>.</param>
        /// <param name="offset">The offset this instance and its rays will have on the other model.</param>
        /// <param name="distance">The distance between this instance's ray position and the surface of the closest <paramref name="other"/>'s bounding mask.</param>
        /// <returns>The nature of how the rays from this instance volumetrically intersect with the <paramref name="other"/> model.</returns>
        public IntersectType IntersectRays(IntersectModel3D other, Vector3 offset, out float? distance)
        {
            // Without rays, without another model, or when the other has no spheres or boxes, the
            // result is Disjoint with a null distance. The other's points cannot be hit by a ray.
            IntersectType type = IntersectType.Disjoint;
            distance = null;

            if (RayCount == 0 || other == null) { }

            // Ensure the other has a bounding set for ray intersection check
            else if (other.SphereCount == 0 && other.BoxCount == 0) { }

            else for (int rayI = 0; rayI < RayCount; rayI++)
                {
                    var tempRay = Rays[rayI];
                    // Only the ray origin is shifted. A translation leaves the direction
                    // unchanged.
                    tempRay.Position -= offset;

                    float? tempDist;
                    var intersect = other.Intersects(tempRay, out tempDist);

                    // A null distance means this ray missed the other model entirely.
                    if (tempDist == null)
                        continue;
                    else if (distance != null)
                    {
                        // An Intersect result replaces a Coarse one regardless of distance.
                        // Between two results of the same kind, the closer one is kept. For
                        // example, Coarse at 2 followed by Intersect at 6 gives Intersect at 6.
                        if (intersect == IntersectType.Intersect)
                        {
                            if (type == IntersectType.Coarse
                                || type == IntersectType.Disjoint
                                || distance.Value > tempDist.Value)
                            {
                                type = IntersectType.Intersect;
                                distance = tempDist;
                            }
                        }
                        else if (type == IntersectType.Intersect)
                            continue;
                        else if (distance.Value > tempDist.Value)
                        {
                            // A Coarse hit never replaces an Intersect. It only replaces an
                            // earlier Coarse hit that was farther away.
                            type = IntersectType.Coarse;
                            distance = tempDist;
                        }
                    }
                    else
                    {
                        // The first ray with a distance sets both type and distance. Here the type
                        // is Coarse or Intersect, never Disjoint.
                        type = intersect;
                        distance = tempDist.Value;
                    }
                }
            return type;
        }

        /// <summary>
        /// Determines the intersection of rays from this instance of the specified <see cref="IntersectModel3D"/>.
        /// </summary>
        /// <param name="other">The other <see cref="IntersectModel3D"/>.</param>
        /// <param name="offset">The offset this instance and its rays will have on the other model.</param>
        /// <returns>The nature of how the rays from this instance volumetrically intersect with the <paramref name="other"/> model.</returns>
        public IntersectType IntersectRays(IntersectModel3D other, Vector3 offset)
        {
            float? dist;
            // The distance is computed but discarded.
            return IntersectRays(other, offset, out dist);
        }

        /// <summary>
        /// Determines the complete intersection of another <see cref="IntersectModel3D"/>, including rays, with lowered precedence 
        /// given to Coarse intersections vs. volume intersections, and vice-versa.
        /// </summary>
        /// <param name="other">The other <see cref="IntersectModel3D"/>, or <c>null</c>.</param>
        /// <param name="offset">The offset this instance will have on the other model</param>
        /// <returns>The nature of how this instance completely intersect with the other.</returns>
        /// <remarks><para>No distance is calculated for merged ray checking.</para>
        /// <para>Intersections will be calculated among all volume shapes in this instance, and against (i.e. in 
        /// the context of <paramref name="other"/>) all of <paramref name="other"/>'s rays.  
        /// Additionally, using <see cref="IntersectRays(IntersectModel3D,Microsoft.Xna.Framework.Vector3,out System.Nullable{float})"/>, each 
        /// ray in this model will be checked against, i.e. in the context of, <paramref name="other"/>.
        /// At last, both sets of '<see cref="IntersectType"/>'s will be checked together for a more complete 
        /// intersection check.  Even during volume and ray only detections, Coarse intersections are tracked and 
        /// usually the reverse-merged result forms the returned value.</para></remarks>
        public IntersectType IntersectAll(IntersectModel3D other, Vector3 offset)
        {
            if (other == null)
                return IntersectType.Disjoint;

            // The order is volumes, then this model's rays, then the other's rays. The first
            // Intersect returns at once and skips the remaining checks.
            var volumes1 = IntersectVolumes(other, offset);
            if (volumes1 == IntersectType.Intersect)
                return volumes1;
            var rays1 = IntersectRays(other, offset);
            if (rays1 == IntersectType.Intersect)
                return rays1;
            // The other's rays are cast from the other model's frame, so the offset is negated.
            var rays2 = other.IntersectRays(this, -offset);
            if (rays2 == IntersectType.Intersect)
                return rays2;
            // Reached only when no check returned Intersect, so the bitwise OR combines only
            // Coarse and Disjoint results.
            return volumes1 | rays1 | rays2;
        }

        #endregion
    }
}
