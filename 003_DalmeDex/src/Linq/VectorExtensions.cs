/*
 * Adds rounding, floor and ceiling for each vector component, rotation by angle, and size and
 * center helpers for rectangles and textures. Rounding, floor and ceiling widen each float to
 * double, apply the System.Math function, and narrow the result back to float. Rotation turns a
 * vector into an angle and a length through AngleVector2, shifts the angle, and rebuilds the
 * vector. The degree form converts to radians and calls the radian form. Center builds on Size, so
 * texture centers pass through the same null check.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalmeDex.Linq
{
    public static class VectorExtensions
    {
        /// <summary>
        /// Math.Round with no mode rounds halves to the nearest even number, so (2.5, 3.5) becomes
        /// (2, 4) and (-0.5, 0.5) becomes (0, 0).
        /// </summary>
        public static Vector2 Round(this Vector2 value)
        {
            return new Vector2(
                (float)Math.Round((double)value.X),
                (float)Math.Round((double)value.Y));
        }

        public static Vector3 Round(this Vector3 value)
        {
            return new Vector3(
                (float)Math.Round((double)value.X),
                (float)Math.Round((double)value.Y),
                (float)Math.Round((double)value.Z));
        }

        public static Vector4 Round(this Vector4 value)
        {
            return new Vector4(
                (float)Math.Round((double)value.X),
                (float)Math.Round((double)value.Y),
                (float)Math.Round((double)value.Z),
                (float)Math.Round((double)value.W));
        }

        /// <summary>
        /// This is declared without this, so unlike Round it is called as
        /// VectorExtensions.Floor(v). Flooring moves toward negative infinity, so -1.5 becomes -2.
        /// </summary>
        public static Vector2 Floor(Vector2 value)
        {
            return new Vector2(
                (float)Math.Floor((double)value.X),
                (float)Math.Floor((double)value.Y));
        }

        public static Vector3 Floor(Vector3 value)
        {
            return new Vector3(
                (float)Math.Floor((double)value.X),
                (float)Math.Floor((double)value.Y),
                (float)Math.Floor((double)value.Z));
        }

        public static Vector4 Floor(Vector4 value)
        {
            return new Vector4(
                (float)Math.Floor((double)value.X),
                (float)Math.Floor((double)value.Y),
                (float)Math.Floor((double)value.Z),
                (float)Math.Floor((double)value.W));
        }

        /// <summary>
        /// This is also a plain static method. Ceiling moves toward positive infinity, so -1.5
        /// becomes -1 and 1.2 becomes 2.
        /// </summary>
        public static Vector2 Ceiling(Vector2 value)
        {
            return new Vector2((float)Math.Ceiling((double)value.X), (float)Math.Ceiling((double)value.Y));
        }

        public static Vector3 Ceiling(Vector3 value)
        {
            return new Vector3((float)Math.Ceiling((double)value.X), (float)Math.Ceiling((double)value.Y), (float)Math.Ceiling((double)value.Z));
        }

        public static Vector4 Ceiling(Vector4 value)
        {
            return new Vector4((float)Math.Ceiling((double)value.X), (float)Math.Ceiling((double)value.Y), (float)Math.Ceiling((double)value.Z), (float)Math.Ceiling((double)value.W));
        }

        public static AngleVector2 GetAngleVector(this Vector2 vector)
        {
            return new AngleVector2(vector);
        }
        public static AngleVector3 GetAngleVector(this Vector3 vector)
        {
            return new AngleVector3(vector);
        }
        public static float AngleRadians(this Vector2 vector)
        {
            return AngleVector2.GetAngleRadians(vector);
        }
        public static float AngleDegrees(this Vector2 vector)
        {
            return AngleVector2.GetAngleDegrees(vector);
        }
        public static Vector2 RotateRadians(this Vector2 vector, float radians)
        {
            // A zero vector has no direction, so it is returned unchanged instead of being passed
            // to the angle lookup.
            if (vector == Vector2.Zero) return vector; 
            float angle = AngleRadians(vector);
            angle += radians;
            // The vector is rebuilt from the shifted angle and the original length, so rotation
            // keeps the magnitude.
            return AngleVector2.GetXYRadians(angle, vector.Length());
        }
        public static Vector2 RotateDegrees(this Vector2 vector, float degrees)
        {
            return RotateRadians(vector, MathHelper.ToRadians(degrees));
        }

        public static Vector2 GetVector(this Point point)
        {
            return new Vector2(point.X, point.Y);
        }
        public static Point Position(this Rectangle rect)
        {
            return new Point(rect.X, rect.Y);
        }
        /// <summary>
        /// Finds a <see cref="Vector2"/> to represent the Center of the given <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        public static Vector2 Center(this Rectangle rectangle)
        {
            // The center comes from the size alone, so X and Y are added to place it in the
            // rectangle's own coordinates.
            var cnt = rectangle.Size().Center;
            cnt.X += rectangle.X;
            cnt.Y += rectangle.Y;
            return cnt;
        }
        /// <summary>
        /// Finds a <see cref="Vector2"/> to represent the Center of the given <see cref="Texture2D"/>.
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        public static Vector2 Center(this Texture2D texture)
        {
            return texture.Size().Center;
        }

        public static Size Size(this Rectangle rect)
        {
            return new Size(rect.Width, rect.Height);
        }
        public static Size Size(this Texture2D texture)
        {
            // Null is rejected here, which also covers Center(Texture2D) because it calls this
            // method.
            if (texture == null)
                throw new ArgumentNullException("texture");
            return texture.Bounds.Size();
        }
    }
}
