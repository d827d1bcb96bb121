/*
 * Turns a source Size into a 2D scale factor in one of two ways. ResizerSize divides a target size
 * by the source size, and ResizerScale returns a fixed scale. Static factories and implicit
 * conversions let a float, Vector2, Size or SizeF be used wherever a Resizer is expected.
 * Equals(Resizer) compares two resizers of the same kind by their stored value. Equals(Resizer,
 * Size) compares the scales they produce for one particular size.
 */
using System;
using Microsoft.Xna.Framework;
using UseFullness;
using DalmeDex.Graphics;

namespace DalmeDex
{
    public abstract class Resizer:IEquatable<Resizer>, ICloneable<Resizer>
    {
        #region abstract
        /// <summary>
        /// Returns the x and y factors that map the given source size to the result.
        /// </summary>
        public abstract Vector2 GetScale(Size size);
        #endregion abstract

        #region static
        public static ResizerScale CreateFromScale(float scale)
        {
            return new ResizerScale(scale);
        }
        public static ResizerScale CreateFromScale(Vector2 scale)
        {
            return new ResizerScale(scale);
        }
        public static ResizerScale CreateFromScale(float scaleX, float scaleY)
        {
            return new ResizerScale(scaleX, scaleY);
        }

        public static ResizerSize CreateFromSize(Size size)
        {
            return new ResizerSize(size);
        }
        public static ResizerSize CreateFromSize(SizeF size)
        {
            return new ResizerSize(size);
        }
        public static ResizerSize CreateFromSize(float width, float height)
        {
            return new ResizerSize(width, height);
        }
        public static ResizerSize CreateFromSize(int width, int height)
        {
            return new ResizerSize(width, height);
        }

        /// <summary>
        /// Sizes become ResizerSize and numbers or vectors become ResizerScale, so the argument's
        /// type chooses the resize mode.
        /// </summary>
        public static implicit operator Resizer(SizeF size)
        {
            return new ResizerSize(size);
        }
        public static implicit operator Resizer(Size size)
        {
            return new ResizerSize(size);
        }
        public static implicit operator Resizer(float scale)
        {
            return new ResizerScale(scale);
        }
        public static implicit operator Resizer(Vector2 scale)
        {
            return new ResizerScale(scale);
        }
        #endregion static

        /// <summary>
        /// Compares effective scales, so resizers of different kinds can match for one size. For
        /// example, ResizerSize(200,100) applied to Size(100,50) gives (2,2), which equals
        /// ResizerScale(2).
        /// </summary>
        public virtual bool Equals(Resizer other, Size size)
        {
            if(other==null) return false;
            return GetScale(size)==other.GetScale(size);
        }
        public override bool Equals(object obj)
        {
            if(ReferenceEquals(this, obj)) return true;
            // Any Resizer argument is passed on to the type-specific Equals overload, so the
            // comparison is structural.
            if(obj is Resizer) return Equals((Resizer)obj);
            return base.Equals(obj);
        }
        public abstract bool Equals(Resizer other);
        public static bool operator==(Resizer r1, Resizer r2)
        {
            if(ReferenceEquals(r1, r2)) return true;
            // If exactly one operand is null the result is false. Two nulls were already caught by
            // the reference check, so r1 is non-null when Equals is called.
            if(ReferenceEquals(r1, null)^ReferenceEquals(r2, null)) return false;
            return r1.Equals(r2);
        }
        public static bool operator!=(Resizer r1, Resizer r2)
        {
            return !(r1==r2);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        object ICloneable.Clone(){return Clone();}
        public abstract Resizer Clone();
    }
    /// <summary>
    /// Scales a source to a fixed target size. The public Size field can be changed after
    /// construction.
    /// </summary>
    public sealed class ResizerSize : Resizer, IEquatable<ResizerSize>
    {
        public SizeF Size;
        public ResizerSize(SizeF size)
        {
            Size=size;
        }
        public ResizerSize(Size size)
            :this((SizeF)size)
        {
        }
        public ResizerSize(float width, float height)
            :this(new SizeF(width, height))
        {
        }
        public ResizerSize(int width, int height)
            :this(new Size(width, height))
        {
        }
        /// <summary>
        /// Each axis is target divided by source. For example, a target of 64×32 on a source of
        /// 128×128 gives (0.5, 0.25).
        /// </summary>
        public override Vector2 GetScale(Size size)
        {
            var x=Size.Width/size.Width;
            var y=Size.Height/size.Height;
            return new Vector2(x, y);
        }
        public override Resizer Clone()
        {
            return new ResizerSize(Size);
        }
        public override bool Equals(Resizer other)
        {
            if(ReferenceEquals(this, other)) return true;
            if(other==null) return false;
            // A ResizerScale never equals a ResizerSize here, even when both produce the same
            // scale; use Equals(other, size) for that.
            if(other is ResizerSize) return Size==((ResizerSize)other).Size;
            return false;
        }
        public bool Equals(ResizerSize other)
        {
            if(ReferenceEquals(this, other)) return true;
            if(other==null) return false;
            return Size==other.Size;
        }
        public override int GetHashCode()
        {
            return Size.GetHashCode();
        }
        public override string ToString()
        {
            return "ResizerSize:"+Size;
        }
    }
    /// <summary>
    /// Applies the same scale whatever the source size. The public Scale field can be changed after
    /// construction.
    /// </summary>
    public sealed class ResizerScale:Resizer, IEquatable<ResizerScale>
    {
        public Vector2 Scale;
        public ResizerScale(Vector2 scale)
        {
            Scale=scale;
        }
        public ResizerScale(float scale)
            :this(new Vector2(scale))
        {
        }
        public ResizerScale(float scaleX, float scaleY)
            :this(new Vector2(scaleX, scaleY))
        {
        }

        public override Vector2 GetScale(Size size)
        {
            return Scale;
        }
        public override Resizer Clone()
        {
            return new ResizerScale(Scale);
        }
        public bool Equals(ResizerScale other)
        {
            if(ReferenceEquals(this, other)) return true;
            if(other==null) return false;
            return Scale==other.Scale;
        }
        public override bool Equals(Resizer other)
        {
            if(ReferenceEquals(this, other)) return true;
            if(other==null) return false;
            if(other is ResizerScale) return Scale==((ResizerScale)other).Scale;
            return false;
        }
        public override bool Equals(Resizer other, Size size)
        {
            // Two scale resizers are compared directly, because their result does not depend on
            // size. Any other kind goes through the base comparison of computed scales.
            if(other is ResizerScale) return Equals((ResizerScale)other);
            return base.Equals(other, size);
        }
        public override int GetHashCode()
        {
            return Scale.GetHashCode();
        }
        public override string ToString()
        {
            return "ResizerScale:"+Scale;
        }
    }
}
