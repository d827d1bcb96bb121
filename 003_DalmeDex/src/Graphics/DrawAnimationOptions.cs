/*
 * Holds per-draw settings for an animation and turns them into DrawSpriteOptions for one frame.
 * ToSpriteOptions picks the frame for the given step and merges it with these settings: the flips
 * combine, the angles add, and the source rectangle and origin come from the frame alone. The
 * remaining render states, the tint and the resize pass through unchanged. Clone copies the
 * settings into a new instance.
 */
using System;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using DalmeDex.Foundation;
using UseFullness;

namespace DalmeDex.Graphics {
    /// <summary>
    /// Options for drawing a custom Animation class.
    /// </summary>
    public class DrawAnimationOptions : DrawSpriteBase, ICloneable<DrawAnimationOptions> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SpriteEffects _flip = SpriteEffects.None;

        /// <summary>
        /// Gets or sets the sprite effects for this DrawAnimationOptions.
        /// </summary>
        public SpriteEffects Flip { get { return _flip; } set { _flip = value; } }

        /// <summary>
        /// Creates default DrawAnimationOptions.
        /// </summary>
        public DrawAnimationOptions() {
        }

        /// <summary>
        /// Creates default DrawAnimationOptions with the specified tint.
        /// </summary>
        /// <param name="tint"></param>
        public DrawAnimationOptions(Color tint) {
            this.Tint = tint;
        }

        internal DrawSpriteOptions ToSpriteOptions(Animation animation, int step) {
            // The step passed in decides which frame of the animation is used.
            AnimationFrame frame = animation.CurFrame(step);

            // Flip uses XOR, so horizontal flips on both the options and the frame cancel out to
            // none. The angle adds the frame offset, so 0.5 plus 0.25 gives 0.75 radians. Origin
            // comes only from the frame and ignores these options.
            return new DrawSpriteOptions(Tint) {
                Flip = this.Flip ^ frame.Flip,
                SourceRectangle = frame.SourceRectangle,
                BlendState = this.BlendState,
                SamplerState = this.SamplerState,
                RasterizerState = this.RasterizerState,
                DepthStencilState = this.DepthStencilState,
                Effect = this.Effect,
                Resize = this.Resize,
                AngleRadians = this.AngleRadians + frame.AngleOffsetRadians,
                Origin = frame.Origin
            };
        }

        /// <summary>
        /// Starts at Vector2.One, which is converted to a Resizer and gives unit scale by default.
        /// </summary>
        Resizer _resize = Vector2.One;

        /// <summary>
        /// Gets or sets the visual resizing of this DrawAnimationOptions.
        /// </summary>
        public Resizer Resize {
            get { return _resize; }
            set {
                // Null resets the value to unit scale, so Resize never returns null and
                // ToSpriteOptions can pass it on as is.
                if(value == null)
                    _resize = Vector2.One;
                else {
                    _resize = value;
                }
            }
        }


        public DrawAnimationOptions Clone() {
            DrawAnimationOptions opt = new DrawAnimationOptions() {
                AngleRadians = this.AngleRadians,
                BlendState = this.BlendState,
                SamplerState = this.SamplerState,
                RasterizerState = this.RasterizerState,
                DepthStencilState = this.DepthStencilState,
                Effect = this.Effect,
                Tint = this.Tint,
                Resize = this.Resize,

                Flip = this.Flip
            };
            return opt;
        }

        /// <summary>
        /// The untyped ICloneable.Clone returns the same typed copy as the public Clone.
        /// </summary>
        object ICloneable.Clone() {
            return Clone();
        }
    }
}
