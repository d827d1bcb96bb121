/*
 * Runs the test scene. On start it reads named rectangles and points from the bullet sheet, starts
 * looping music, builds a diamond animation and loads a VStage. Each update checks input to exit
 * or to re-enqueue the music, and advances two spin angles. The background drawing uses those
 * angles to rotate layered glow sprites. The public rectangles and static positions are shared
 * with VStage, which is created only after they are filled in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DalmeDex;
using DalmeDex.Audio;
using DalmeDex.Graphics;
using DalmeDex.Input;
using DalmeDex.Linq;

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Villainmad
{
    class VState : GameState<VGame>
    {
        public const string texBorder = "Border", texBullet = "bulSheet";
        /// <summary>
        /// Both sounds are listed for loading, but only loopyTesty2 is ever played.
        /// </summary>
        const string loopyTesty1 = "loopytesty", loopyTesty2 = "loopytestyMem";

        private static TextureLoader[] texList = new TextureLoader[]
        {
            texBorder,
            texBullet
        };

        private static AudioLoader[] audList = new AudioLoader[]
        {
            loopyTesty1,
            loopyTesty2
        };

        /// <summary>
        /// diamRows holds the grid's column count in X and its row count in Y, diamSize is the size
        /// of one cell, and diamStart is the top-left cell.
        /// </summary>
        private Point2 diamRows, diamSize, diamStart;
        private AudioInstance BGMInstance;
        /// <summary>
        /// VStage reads rectBurst for its particles.
        /// </summary>
        public Rectangle rectCircle, rectFuzz, rectBurst;

        private Animation diamondAnim;

        private float spinX = 0, spinY = 0;

        public static readonly Vector2 postVect1 = new Vector2(512, 256);
        public static readonly Vector2 postVect2 = new Vector2(512, 512);

        public VState(VGame game)
            : base(game)
        {

        }

        public override void BeginRun()
        {
            TextureImage ti = this.Game.Drawing.LoadedTextures[texBullet];
            foreach (var v in ti.Points) Debug.WriteLine(v);
            foreach (var v in ti.Rectangles) Debug.WriteLine(v);

            rectCircle = ti.Rectangles["GlowyBase"];
            rectFuzz = ti.Rectangles["GlowyFuzz"];
            rectBurst = ti.Rectangles["GlowySpray"];

            this.Game.Sound.GetInstance(loopyTesty2, out this.BGMInstance);
            this.BGMInstance.PlayLooping();

            this.diamRows = ti.Points["DiamondRows"];
            this.diamSize = ti.Points["DiamondSize"];
            this.diamStart = ti.Points["Diamond"];

            List<AnimationFrame> test = new List<AnimationFrame>(this.diamRows.X * this.diamRows.Y);
            // Walks the grid row by row, left to right, skipping the first cell because
            // DrawBackground draws it separately. For example, a 4×2 grid of 16-pixel cells
            // starting at (0, 0) gives seven frames, the first at (16, 0).
            for (int i = 0; i < this.diamRows.Y; ++i)
                for (int j = 0; j < this.diamRows.X; ++j)
                    if (j == 0 && i == 0) continue;
                    else test.Add(new AnimationFrame(new Rectangle(this.diamStart.X + j * this.diamSize.X, this.diamStart.Y + i * diamSize.Y, this.diamSize.X, this.diamSize.Y), SpriteEffects.None));
            
            this.diamondAnim = new Animation(test, texBullet, this.Game.Drawing, 0);

            // Loaded last, so rectBurst is already set when VStage.BeginRun reads it.
            this.Game.Load(new VStage(this));
        }

        protected override void Update(GameTime gameTime)
        {
            InputState _is = this.Game.Input;
            // This tests Pressed rather than JustPressed, so the game exits on any frame where
            // Back is held.
            if (_is.Pressed.HasAnyFlags(Buttons.Back))
                this.Game.Exit();

            // The else-if chain handles at most one music request per frame, and A takes
            // precedence over B and X.
            if (_is.JustPressed.HasAnyFlags(Buttons.A))
                this.BGMInstance.PlayLooping(EnqueueMode.NextImmediateLooping);

            else if (_is.JustPressed.HasAnyFlags(Buttons.B))
                this.BGMInstance.PlayLooping(EnqueueMode.QueueLooping);

            else if (_is.JustPressed.HasAnyFlags(Buttons.X))
                this.BGMInstance.PlayLooping(EnqueueMode.InterruptLooping);

            // spins at two different rates
            spinX = AngleVector2.CheckAngleDegrees(spinX + 61);
            // Each update adds 61 and 191 degrees, and both sums are passed through
            // AngleVector2.CheckAngleDegrees.
            spinY = AngleVector2.CheckAngleDegrees(spinY + 191);
        }

        public override TextureLoader[] Texture2DList
        {
            get { return texList; }
        }

        public override AudioLoader[] SoundFileList
        {
            get { return audList; }
        }

        protected override void DrawBackground(GameTime gameTime)
        {
            DrawSpriteOptions dso;

            dso = new DrawSpriteOptions
            {
                Origin = Vector2.Zero
            };
            Game.Drawing.Draw2DSprite(texBorder, Vector2.Zero, dso);
            Game.Drawing.Draw2DSprite(String.Empty, new Vector2(20), dso);

            DrawRectangleOptions dro = new DrawRectangleOptions { Tint = Color.Black };
            // Covers the same area as VStage's viewport, giving the playfield a black backdrop.
            this.Game.Drawing.Draw2DRectangle(new Rectangle(40, 40, 1000, 640), dro);

            // The burst and fuzz are drawn additively at the same spot, each rotated by its own
            // spin angle. The untinted core circle is then drawn on top.
            dso = new DrawSpriteOptions
            {
                SourceRectangle = rectBurst,
                Tint = new Color(0.5f, 0, 1),
                BlendState = BlendState.Additive,
                AngleDegrees = spinX
            };
            Game.Drawing.Draw2DSprite(texBullet, postVect1, dso);
            dso.SourceRectangle = rectFuzz;
            dso.Tint = new Color(1f, 0, 1);
            dso.AngleDegrees = spinY;
            Game.Drawing.Draw2DSprite(texBullet, postVect1, dso);

            dso = new DrawSpriteOptions { BlendState = BlendState.Additive, SourceRectangle = this.rectCircle };
            Game.Drawing.Draw2DSprite(texBullet, postVect1, dso);

            // Clears any scaling before the diamond sprites; a resize is set again only for the
            // mouse sprite.
            dso.Resize = null;
            dso.BlendState = BlendState.NonPremultiplied;
            dso.Tint = Color.White;
            dso.SourceRectangle = new Rectangle(this.diamStart.X, this.diamStart.Y, this.diamSize.X, this.diamSize.Y);
            // The first grid cell is drawn as a still sprite. The animation, built from the
            // remaining cells, is drawn at the same position with Color.Red in its options.
            Game.Drawing.Draw2DSprite(texBullet, postVect2, dso);
            Game.Drawing.Draw2DAnimation(this.diamondAnim, Step, postVect2, new DrawAnimationOptions(Color.Red));

            dso.Tint = Color.Red;
            dso.SourceRectangle = rectCircle;
            dso.Resize = new Vector2(0.5f, 0.5f);
            // A half-size red circle follows the mouse position each frame.
            Game.Drawing.Draw2DSprite(texBullet, Game.Input.Mouse.Position, dso);
        }
    }
}
