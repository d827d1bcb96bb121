using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalmeDex.Graphics
{
    /// <summary>
    /// Represents a single frame of an <see cref="Animation"/>.
    /// </summary>
    public struct AnimationFrame
    {
        /// <summary>
        /// Initialzes a new instance of the <see cref="AnimationFrame"/> structure.
        /// </summary>
        /// <param name="sourceRectangle">The part of the animation's texture drawn in this frame.</param>
        /// <param name="flip">The sprite effects of this frame.</param>
        public AnimationFrame(Rectangle sourceRectangle, SpriteEffects flip)
            : this()
        {
            SourceRectangle = sourceRectangle;
            Flip = flip;
        }

        /// <summary>
        /// Gets or sets the part of the animation's texture drawn in this frame.
        /// </summary>
        public Rectangle SourceRectangle { get; set; }

        /// <summary>
        /// Gets or sets the point of rotation; <c>null</c> for the centre of the frame.
        /// </summary>
        public Vector2? Origin { get; set; }

        /// <summary>
        /// Gets or sets the sprite effects of this frame.
        /// </summary>
        public SpriteEffects Flip { get; set; }

        /// <summary>
        /// Gets or sets the angle added to the drawing angle for this frame, in radians.
        /// </summary>
        public float AngleOffsetRadians { get; set; }

        /// <summary>
        /// Gets or sets the angle added to the drawing angle for this frame, in degrees.
        /// </summary>
        public float AngleOffsetDegrees
        {
            get { return MathHelper.ToDegrees(AngleOffsetRadians); }
            set { AngleOffsetRadians = MathHelper.ToRadians(value); }
        }
    }
}
