using Microsoft.Xna.Framework;

namespace DalmeDex.Graphics {
    /// <summary>
    /// Contains the options common to drawing sprites and animations.
    /// </summary>
    public abstract class DrawSpriteBase : DrawOptionsBase {
        /// <summary>
        /// Gets or sets the tint of the sprite.
        /// </summary>
        public Color Tint { get; set; } = Color.White;

        /// <summary>
        /// Gets or sets the clockwise angle of the sprite, in radians.
        /// </summary>
        public float AngleRadians { get; set; }

        /// <summary>
        /// Gets or sets the clockwise angle of the sprite, in degrees.
        /// </summary>
        public float AngleDegrees {
            get { return MathHelper.ToDegrees(AngleRadians); }
            set { AngleRadians = MathHelper.ToRadians(value); }
        }
    }
}
