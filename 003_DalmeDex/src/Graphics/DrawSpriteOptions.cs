using System;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using UseFullness;

namespace DalmeDex.Graphics {
    /// <summary>
    /// Contains options for drawing a <see cref="Sprite"/>.
    /// </summary>
    public class DrawSpriteOptions : DrawSpriteBase, ICloneable<DrawSpriteOptions> {
        /// <summary>
        /// Gets or sets the visual resizing of this DrawSpriteOptions.
        /// </summary>
        public Resizer Resize {
            // Null becomes Vector2.One, the same default as the field.
            get { return _resize; }
            set {
                if(value == null)
                    _resize = Vector2.One;
                else
                    _resize = value;
            }
        }

        Resizer _resize = Vector2.One;

        /// <summary>
        /// Gets or sets any selected sprite effects for this Sprite.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SpriteEffects _flip = SpriteEffects.None;

        /// <summary>
        /// Gets or sets any selected sprite effects for this Sprite.
        /// </summary>
        public SpriteEffects Flip { get { return _flip; } set { _flip = value; } }

        /// <summary>
        /// Gets or sets any origin override for this DrawSpriteOptions.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Vector2? _origin = null;

        /// <summary>
        /// Gets or sets any origin override for this DrawSpriteOptions.
        /// </summary>
        public Vector2? Origin { get { return _origin; } set { _origin = value; } }

        /// <summary>
        /// Gets or sets the source rectangle override for this Sprite.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Rectangle? _srcRect = null;

        /// <summary>
        /// Gets or sets the source rectangle override for this Sprite.
        /// </summary>
        public Rectangle? SourceRectangle { get { return _srcRect; } set { _srcRect = value; } }

        /// <summary>
        /// Creates a new <see cref="DrawSpriteOptions"/> implicitly.
        /// </summary>
        public DrawSpriteOptions() {
        }

        /// <summary>
        /// Creates a new <see cref="DrawSpriteOptions"/> implicitly with the specified tint.
        /// </summary>
        /// <param name="tint"></param>
        public DrawSpriteOptions(Color tint) {
            this.Tint = tint;
        }

        /// <summary>
        /// A new SpriteFrame is built on each read, so changing the returned value leaves these
        /// options alone. Assigning one replaces source rectangle, origin and flip together.
        /// </summary>
        public SpriteFrame Frame {
            get { return new SpriteFrame(this._srcRect, this._origin, Flip); }
            set {
                this._srcRect = value.SourceRectangle;
                this._origin = value.Origin;
                this.Flip = value.Flip;
            }
        }

        /// <summary>
        /// Copies every drawing property, including the Frame overrides.
        /// </summary>
        public DrawSpriteOptions Clone() {
            DrawSpriteOptions opt = new DrawSpriteOptions(this.Tint) {
                Flip = this.Flip,
                Origin = this.Origin,
                AngleRadians = this.AngleRadians,
                SourceRectangle = this.SourceRectangle,
                BlendState = this.BlendState,
                DepthStencilState = this.DepthStencilState,
                RasterizerState = this.RasterizerState,
                SamplerState = this.SamplerState,
                Effect = this.Effect,
                Resize = this.Resize
            };
            return opt;
        }

        object System.ICloneable.Clone() {
            return Clone();
        }

        /// <summary>
        /// Lets a bare Color stand for default options with that tint wherever options are
        /// expected.
        /// </summary>
        public static implicit operator DrawSpriteOptions(Color color) {
            return new DrawSpriteOptions(color);
        }
    }

    /// <summary>
    /// Options for drawing an <see cref="Entity"/> in <see cref="DalmeDex.Graphics.Drawing"/>.
    /// </summary>
    public class DrawEntity2DOptions : DrawSpriteOptions, ICloneable<DrawEntity2DOptions> {
        /// <summary>
        /// Both default to false: the offset is not rotated and the position is not rounded.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _rotOffset = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _roundPos = false;

        /// <summary>
        /// Creates a new <see cref="DrawEntity2DOptions"/>.
        /// </summary>
        public DrawEntity2DOptions() {
        }

        /// <summary>
        /// Creates a new <see cref="DrawEntity2DOptions"/>.
        /// </summary>
        /// <param name="tint"></param>
        public DrawEntity2DOptions(Color tint) {
            this.Tint = tint;
        }

        /// <summary>
        /// Gets or sets whether to rotate the entity offset.
        /// </summary>
        public bool RotateOffset { get { return _rotOffset; } set { _rotOffset = value; } }

        /// <summary>
        /// Gets or sets whether to round the entity position.
        /// </summary>
        public bool RoundPosition { get { return _roundPos; } set { _roundPos = value; } }

        /// <summary>
        /// new hides the base Clone, so this runs only through a DrawEntity2DOptions reference.
        /// Through a DrawSpriteOptions reference, the base Clone returns a DrawSpriteOptions
        /// without RotateOffset and RoundPosition.
        /// </summary>
        public new DrawEntity2DOptions Clone() {
            var opt = new DrawEntity2DOptions(this.Tint) {
                AngleRadians = this.AngleRadians,
                BlendState = this.BlendState,
                DepthStencilState = this.DepthStencilState,
                RasterizerState = this.RasterizerState,
                SamplerState = this.SamplerState,
                Effect = this.Effect,
                Flip = this.Flip,
                Origin = this.Origin,

                RotateOffset = this.RotateOffset,
                RoundPosition = this.RoundPosition,
                Resize = this.Resize,
                SourceRectangle = this.SourceRectangle
            };
            return opt;
        }

        /// <summary>
        /// Redeclared so the non-generic Clone also returns a DrawEntity2DOptions.
        /// </summary>
        object System.ICloneable.Clone() {
            return Clone();
        }
    }
}
