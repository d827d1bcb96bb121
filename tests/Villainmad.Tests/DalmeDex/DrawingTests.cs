/*
 * Renders one scene in a real game and checks the pixels it produces. The class fixture builds a
 * single Scene that every test shares. Its constructor runs frames until EndDraw has copied the
 * back buffer into Pixels, which happens only after the state's DrawBackground has drawn
 * everything and set Drawn. Each test then samples that one captured frame, mostly through
 * AssertColor's per-channel tolerance. Apart from a white 400 by 200 rectangle at the top left,
 * which backs the gradients, the shapes lie on black.
 */
using System;
using System.Collections.Generic;
using DalmeDex;
using DalmeDex.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UseFullness.Ini;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// Runs a game whose state draws one scene through the DrawingSystem, then reads the back buffer.
    /// </summary>
    [Collection("MonoGame")]
    public class DrawingTests : IClassFixture<DrawingTests.Scene>
    {
        /// <summary>
        /// Its public fields are written by the game loop in EndDraw and read by the tests once the
        /// constructor has returned.
        /// </summary>
        public sealed class Scene : ZenroRoGame
        {
            public Color[] Pixels;
            public int Width;
            public bool Drawn;
            int drawnFrames;

            public Scene()
            {
                IsFixedTimeStep = false;
                RunOneFrame();
                // Stops after 600 ticks, so a frame that never reads back leaves Pixels null and
                // fails the NotNull check instead of hanging.
                for (int i = 0; Pixels == null && i < 600; i++) Tick();
            }

            protected override string GameName { get { return "DrawingTests"; } }

            protected override IDictionary<Buttons, INISavable<Keys>> DefaultButtons { get { return new Dictionary<Buttons, INISavable<Keys>>(); } }

            protected override GameState InitialGameState(out Stage stage)
            {
                stage = null;
                return new SceneState(this);
            }

            protected override void EndDraw()
            {
                // the first frames under Xvfb read back empty
                if (Drawn && Pixels == null && ++drawnFrames > 3)
                {
                    // The capture runs on the fourth frame after Drawn is set, because
                    // ++drawnFrames must exceed 3; after that Pixels is no longer null and stays
                    // as captured.
                    Width = GraphicsDevice.PresentationParameters.BackBufferWidth;
                    Pixels = new Color[Width * GraphicsDevice.PresentationParameters.BackBufferHeight];
                    GraphicsDevice.GetBackBufferData(Pixels);
                }
                base.EndDraw();
            }
        }

        class SceneState : GameState<Scene>
        {
            /// <summary>
            /// Created once in BeginRun and reused by every frame's DrawBackground.
            /// </summary>
            TextureImage white, strip, halves, image;

            public SceneState(Scene game) : base(game) { }

            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }

            public override void BeginRun()
            {
                white = Make(4, 4, (x, y) => Color.White);
                strip = Make(20, 4, (x, y) => Color.White);
                halves = Make(16, 8, (x, y) => x < 8 ? Color.Red : Color.Blue);
                using (var bitmap = new System.Drawing.Bitmap(4, 4))
                {
                    using (var g = System.Drawing.Graphics.FromImage(bitmap))
                        g.Clear(System.Drawing.Color.Orange);
                    image = new TextureImage(Game.Drawing, bitmap);
                }
            }

            TextureImage Make(int w, int h, Func<int, int, Color> pixel)
            {
                var tex = new Texture2D(Game.GraphicsDevice, w, h);
                var data = new Color[w * h];
                // Fills row by row, so index i becomes column i % w and row i / w; in the 16-wide
                // halves texture i=17 is (1,1), columns 0 to 7 are red and columns 8 to 15 are
                // blue.
                for (int i = 0; i < data.Length; i++) data[i] = pixel(i % w, i / w);
                tex.SetData(data);
                return new TextureImage(Game.Drawing, tex);
            }

            protected override void DrawBackground(GameTime gameTime)
            {
                var d = Game.Drawing;
                // With default options the rectangle is plain white, which the tests expect
                // exactly at (399,199).
                d.Draw2DRectangle(new Rectangle(0, 0, 400, 200), new DrawRectangleOptions());
                d.Draw2DRectangle(new Rectangle(10, 10, 50, 30), new DrawRectangleOptions { Tint = Color.Red });
                var modes = new[] { RectangleMode.VerticalTop, RectangleMode.VerticalBottom, RectangleMode.HorizontalLeft,
                    RectangleMode.HorizontalRight, RectangleMode.DiagonalTopLeft, RectangleMode.DiagonalBottomRight };
                // Lays the six gradients out as two rows of three 64-pixel squares: i % 3 picks x
                // 100, 180 or 260 and i / 3 picks y 10 or 90, matching the InlineData rows of the
                // gradient test, all on the white rectangle.
                for (int i = 0; i < modes.Length; i++)
                    d.Draw2DRectangle(new Rectangle(100 + i % 3 * 80, 10 + i / 3 * 80, 64, 64), new DrawRectangleOptions { Tint = Color.Black, RectangleMode = modes[i] });

                // With a zero origin the 40 by 20 sprite covers x 500 to 539 and y 100 to 119.
                d.Draw2DSprite(white, new Vector2(500, 100), new DrawSpriteOptions { Tint = Color.Red, Origin = Vector2.Zero, Resize = new Size(40, 20) });
                // Turned 90 degrees about its centre, the 20 by 4 strip stands 4 wide and 20 tall
                // around (600,100), so y 92 and 107 are lime but x 607 is not.
                d.Draw2DSprite(strip, new Vector2(600, 100), new DrawSpriteOptions { Tint = Color.Lime, AngleDegrees = 90 });
                // A name with no texture behind it draws the magenta broken texture.
                d.Draw2DSprite("no such texture", new Vector2(700, 100), new DrawSpriteOptions());
                // Resize 5 turns the 4 by 4 orange bitmap into 20 by 20 around (950,100).
                image.Draw2DSprite(new Vector2(950, 100), new DrawSpriteOptions { Resize = 5f });

                // Frame 0 is the red left half of halves and frame 1 the blue right half; the
                // tests expect step 2 to show blue and step 5 red.
                var anim = new Animation(new[] { new AnimationFrame(new Rectangle(0, 0, 8, 8), SpriteEffects.None),
                    new AnimationFrame(new Rectangle(8, 0, 8, 8), SpriteEffects.None) }, halves, 1);
                d.Draw2DAnimation(anim, 2, new Vector2(800, 100), new DrawAnimationOptions { Resize = 2f });
                // The grey tint scales red 255 down to about 128, giving (128,0,0).
                d.Draw2DAnimation(anim, 5, new Vector2(850, 100), new DrawAnimationOptions(new Color(128, 128, 128)));
                // This frame takes columns 4 to 11, across the red and blue border at column 8;
                // scaled by 8 into 64 pixels centred at x=900, that border falls at x=900.
                var across = new Animation(new[] { new AnimationFrame(new Rectangle(4, 0, 8, 8), SpriteEffects.None) }, halves, 1);
                d.Draw2DAnimation(across, 0, new Vector2(900, 300), new DrawAnimationOptions { Resize = 8f, SamplerState = SamplerState.PointClamp });
                // Set last, so EndDraw starts counting frames only after a complete scene.
                Game.Drawn = true;
            }
        }

        readonly Scene scene;

        public DrawingTests(Scene scene)
        {
            this.scene = scene;
        }

        Color At(int x, int y)
        {
            // Pixels is row-major with Width columns per row.
            return scene.Pixels[y * scene.Width + x];
        }

        void AssertColor(Color expected, int x, int y)
        {
            var c = At(x, y);
            // Ignores alpha and lets each of R, G and B differ by up to 8.
            Assert.True(Math.Abs(c.R - expected.R) <= 8 && Math.Abs(c.G - expected.G) <= 8 && Math.Abs(c.B - expected.B) <= 8,
                $"({x},{y}): expected {expected}, got {c}");
        }

        [Fact]
        public void SolidRectangleFillsExactlyItsBoundsWithItsTint()
        {
            Assert.NotNull(scene.Pixels);
            AssertColor(Color.Red, 10, 10);
            AssertColor(Color.Red, 59, 39);
            AssertColor(Color.White, 60, 25);
            AssertColor(Color.White, 30, 40);
            AssertColor(Color.Black, 450, 25);
            Assert.Equal(Color.White, At(399, 199));   // default tint, unblended to the far corner
        }

        [Theory]
        [InlineData(100, 10, 0, 1)]     // vertical, dark at the top
        [InlineData(180, 10, 0, -1)]    // vertical, dark at the bottom
        [InlineData(260, 10, 1, 0)]     // horizontal, dark at the left
        [InlineData(100, 90, -1, 0)]    // horizontal, dark at the right
        [InlineData(180, 90, 1, 1)]     // diagonal, dark at the top left
        [InlineData(260, 90, -1, -1)]   // diagonal, dark at the bottom right
        public void GradientRectangleRampsFromItsTintToClear(int left, int top, int dx, int dy)
        {
            // the point where the tint is full, and the opposite one where it is clear
            int x0 = left + 32 - dx * 32, y0 = top + 32 - dy * 32, x1 = left + 32 + dx * 31, y1 = top + 32 + dy * 31;
            // For the row (100,90,-1,0), x0 = 100+32+32 = 164 is the first column past the square,
            // so it drops to 163; x1 = 100+32-31 = 101, and the midpoint sampled is (132,122).
            if (dx < 0) x0--;
            if (dy < 0) y0--;
            // The tint is black over white, so red alone shows the ramp: near 0 at the full end,
            // near 255 at the clear end and between 96 and 160 halfway.
            Assert.True(At(x0, y0).R < 24, $"dark end {At(x0, y0)}");
            Assert.True(At(x1, y1).R > 231, $"clear end {At(x1, y1)}");
            Assert.InRange(At((x0 + x1) / 2, (y0 + y1) / 2).R, 96, 160);
        }

        [Fact]
        public void SpriteIsTintedResizedAndRotated()
        {
            AssertColor(Color.Red, 500, 100);
            AssertColor(Color.Red, 539, 119);
            AssertColor(Color.Black, 541, 110);
            AssertColor(Color.Black, 520, 121);
            AssertColor(Color.Lime, 600, 92);
            AssertColor(Color.Lime, 600, 107);
            AssertColor(Color.Black, 607, 100);
        }

        [Fact]
        public void SystemDrawingImageBecomesATexture()
        {
            AssertColor(new Color(255, 165, 0), 950, 100);
            AssertColor(new Color(255, 165, 0), 941, 91);
            AssertColor(Color.Black, 962, 100);
        }

        [Fact]
        public void MissingTextureDrawsTheBrokenOne()
        {
            AssertColor(Color.Magenta, 700, 100);
            AssertColor(Color.Magenta, 685, 85);
            AssertColor(Color.Black, 718, 100);
        }

        [Fact]
        public void AnimationDrawsTheFrameOfItsStep()
        {
            AssertColor(Color.Blue, 794, 94);
            AssertColor(Color.Blue, 805, 105);
            AssertColor(Color.Black, 810, 100);
            AssertColor(new Color(128, 0, 0), 850, 100);
            AssertColor(Color.Black, 855, 100);
            // drawn with the options' sampler: the two halves meet without a blend
            AssertColor(Color.Red, 897, 300);
            AssertColor(Color.Blue, 903, 300);
        }
    }
}
