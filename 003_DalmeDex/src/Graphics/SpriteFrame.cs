using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalmeDex.Graphics {
    /// <summary>
    /// Describes which part of a texture is drawn as a sprite, and how.
    /// </summary>
    public struct SpriteFrame {
        /// <summary>
        /// Creates a new <see cref="SpriteFrame"/>.
        /// </summary>
        /// <param name="sourceRectangle">The part of the texture; <c>null</c> for the whole texture.</param>
        /// <param name="origin">The point of rotation; <c>null</c> for the centre of the sprite.</param>
        /// <param name="flip">The sprite effects.</param>
        public SpriteFrame(Rectangle? sourceRectangle, Vector2? origin = null, SpriteEffects flip = SpriteEffects.None) {
            SourceRectangle = sourceRectangle;
            Origin = origin;
            Flip = flip;
        }

        /// <summary>
        /// Gets the part of the texture; <c>null</c> for the whole texture.
        /// </summary>
        public Rectangle? SourceRectangle { get; }

        /// <summary>
        /// Gets the point of rotation; <c>null</c> for the centre of the sprite.
        /// </summary>
        public Vector2? Origin { get; }

        /// <summary>
        /// Gets the sprite effects.
        /// </summary>
        public SpriteEffects Flip { get; }
    }
}
