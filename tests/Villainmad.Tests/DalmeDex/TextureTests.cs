/*
 * Tests texture loading, the broken texture used in place of a lost one, and 2D viewports, by
 * drawing through a small test game. The constructor writes a 2x1 PNG and several .tmad files into
 * Content/gfx before each test, and Dispose deletes every tex* file again. TestGame runs at
 * 640x360, and its DrawState and DrawStage delegates let each test choose what the state and the
 * stage draw each frame. Pixel checks use a tolerance, and their coordinates are half the
 * positions the tests draw at.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalmeDex;
using DalmeDex.Configuration;
using DalmeDex.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UseFullness.Ini;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// Textures loaded from .tmad files in Content/gfx, the broken texture drawn in place of a lost one,
    /// and 2D viewports at a screen of half the game's size (Scale2D 0.5). The games run under Xvfb, one at a time.
    /// </summary>
    [Collection("MonoGame")]
    public class TextureTests : IDisposable
    {
        class TestGame : ZenroRoGame
        {
            /// <summary>
            /// A test replaces these delegates before ticking. TestState calls DrawState from its
            /// background draw and TestStage calls DrawStage, so the state draws first and the
            /// stage draws after it.
            /// </summary>
            public Action<DrawingSystem> DrawState = d => { }, DrawStage = d => { };
            public TestGame() { IsFixedTimeStep = false; }
            protected override string GameName { get { return "TextureTests"; } }
            /// <summary>
            /// Half of the positions the tests draw at, so pixel checks use coordinates divided by
            /// two.
            /// </summary>
            protected override ScreenResolution ScreenRes { get { return new ScreenResolution(640, 360); } }
            protected override IDictionary<Buttons, INISavable<Keys>> DefaultButtons { get { return new Dictionary<Buttons, INISavable<Keys>>(); } }
            protected override GameState InitialGameState(out Stage stage)
            {
                var state = new TestState(this);
                stage = new TestStage(state);
                return state;
            }
        }

        class TestState : GameState<TestGame>
        {
            public TestState(TestGame game) : base(game) { }
            public override TextureLoader[] Texture2DList
            {
                // One name has an extension, two have .tmad files that cannot give a picture, one
                // has a malformed line, and texMissing has no file at all. Loading must go on past
                // all four.
                get { return new TextureLoader[] { "texFull", "texPlain.tmad", "texNoPicture", "texNoFile", "texBadLine", "texMissing" }; }
            }
            public override void BeginRun() { }
            protected override void DrawBackground(GameTime gameTime) { Game.DrawState(Game.Drawing); }
        }

        class TestStage : Stage<TestState>
        {
            public TestStage(TestState state) : base(state) { }
            /// <summary>
            /// A stage with no 2D layers, so only the two delegates draw.
            /// </summary>
            protected override Layer2D[] Initialize2DLayers() { return null; }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
            protected override void DrawBackground(GameTime gameTime) { GameState.Game.DrawStage(Game.Drawing); }
        }

        static readonly string gfx = Path.Combine(ZenroRoGame.ContentPath, "gfx");

        public TextureTests()
        {
            Directory.CreateDirectory(gfx);
            // a half-transparent pixel and an opaque one
            using (var bitmap = new System.Drawing.Bitmap(2, 1))
            {
                bitmap.SetPixel(0, 0, System.Drawing.Color.FromArgb(128, 200, 100, 50));
                bitmap.SetPixel(1, 0, System.Drawing.Color.FromArgb(255, 10, 20, 30));
                bitmap.Save(Path.Combine(gfx, "texPicture.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            // The section entries called Bad and Word, and Short and Long with the wrong count of
            // numbers, are malformed and must be dropped. Only Count, Speed, Box and Spot stay.
            File.WriteAllText(Path.Combine(gfx, "texFull.tmad"), "File = texPicture.png\nPremultiply = true\n" +
                "[Integers]\nCount = 3\nBad = x\n[Floats]\nSpeed = 2.5\nBad = y\n" +
                "[Rectangles]\nBox = 1, 2, 3, 4\nShort = 1,2,3\nWord = 1,2,3,x\n[Points]\nSpot = 5,6\nLong = 1,2,3\nWord = a,6\n");
            File.WriteAllText(Path.Combine(gfx, "texPlain.tmad"), "File = texPicture.png\n");
            File.WriteAllText(Path.Combine(gfx, "texNoPicture.tmad"), "File = texNoSuch.png\n");
            File.WriteAllText(Path.Combine(gfx, "texNoFile.tmad"), "[Points]\nSpot = 5,6\n");
            File.WriteAllText(Path.Combine(gfx, "texBadLine.tmad"), "File = texPicture.png\nno equals sign\n");
            MonoGameTests.RestartAudio();
        }

        public void Dispose()
        {
            // Removes every tex* file written by the constructor so that each test starts from the
            // same files.
            foreach (var file in Directory.GetFiles(gfx, "tex*"))
                File.Delete(file);
            MonoGameTests.ForgetDeadContexts();
        }

        static void Ticks(Game game, int count)
        {
            for (int i = 0; i < count; i++) game.Tick();
        }

        /// <summary>
        /// Reads the texture's pixels back, row by row, into an array of Width times Height.
        /// </summary>
        static Color[] Data(TextureImage image)
        {
            var data = new Color[image.Width * image.Height];
            image.Texture.GetData(data);
            return data;
        }

        /// <summary>
        /// Compares only R, G and B within 8 each. Alpha is ignored, and small differences from
        /// scaling and filtering are allowed.
        /// </summary>
        static void AssertColor(Color expected, Game game, int x, int y)
        {
            var c = MonoGameTests.Pixel(game, x, y);
            Assert.True(Math.Abs(c.R - expected.R) <= 8 && Math.Abs(c.G - expected.G) <= 8 && Math.Abs(c.B - expected.B) <= 8,
                $"({x},{y}): expected {expected}, got {c}");
        }

        [Fact]
        public void ATmadFileGivesItsPictureAndItsNamedValues()
        {
            using (var g = new TestGame())
            {
                g.RunOneFrame();
                var full = g.Drawing.LoadedTextures["texFull"];
                Assert.Equal(new Size(2, 1), full.Size);
                // the malformed entries are left out
                Assert.Equal(3, Assert.Single(full.Integers).Value);
                Assert.Equal(2.5f, Assert.Single(full.Floats).Value);
                Assert.Equal(new Rectangle(1, 2, 3, 4), Assert.Single(full.Rectangles).Value);
                Assert.Equal(new Point2(5, 6), Assert.Single(full.Points).Value);
                Assert.Equal(new Point2(5, 6), full.Points["spot"]); // names as in INI files, in any case

                // premultiplied only when the file asks; a name may carry the extension
                Assert.Equal(new[] { new Color(100, 50, 25, 128), new Color(10, 20, 30) }, Data(full));
                Assert.Equal(new[] { new Color(200, 100, 50, 128), new Color(10, 20, 30) }, Data(g.Drawing.LoadedTextures["texPlain"]));
            }
        }

        [Fact]
        public void ALostTextureIsLeftOutAndTheBrokenOneDrawnInItsPlace()
        {
            using (var g = new TestGame())
            {
                TextureImage gone = null;
                // gone is read when the frame is drawn, not when the delegate is made, so setting
                // it after the first frame changes what is drawn.
                g.DrawState = d => d.Draw2DSprite(gone, new Vector2(1000, 200), new DrawSpriteOptions { Origin = Vector2.Zero });
                g.RunOneFrame();
                // a missing picture, no File, a malformed line, no .tmad: not loaded, and the rest still is
                foreach (var name in new[] { "texNoPicture", "texNoFile", "texBadLine", "texMissing" })
                    Assert.False(g.Drawing.IsLoaded(name), name);
                Assert.True(g.Drawing.IsLoaded("texFull") && g.Drawing.IsLoaded("texPlain"));

                // a disposed texture draws the broken one, centred, at half size on this screen
                gone = g.Drawing.LoadedTextures["texFull"];
                gone.Dispose();
                // Several ticks let the disposed texture drop out of LoadedTextures and the broken
                // texture be drawn.
                Ticks(g, 5);
                Assert.False(g.Drawing.LoadedTextures.ContainsKey("texFull"));
                // The sprite is placed at (1000, 200), which is (500, 100) on this screen. Magenta
                // on both sides of that point and black at 510 show the broken texture drawn
                // centred there.
                AssertColor(Color.Magenta, g, 494, 94);
                AssertColor(Color.Magenta, g, 506, 106);
                AssertColor(Color.Black, g, 510, 100);
            }
        }

        [Fact]
        public void AViewportMovesAndClipsWhatTheStateDrawsNextAtTheScreensScale()
        {
            using (var g = new TestGame())
            {
                TextureImage white = null;
                g.DrawState = d =>
                {
                    d.Draw2DSprite(white, new Vector2(100, 100), new DrawSpriteOptions { Origin = Vector2.Zero, Resize = new Size(40, 40) });
                    d.Viewport = new Viewport(400, 200, 400, 200);
                    d.Draw2DRectangle(new Rectangle(0, 0, 1000, 40), new DrawRectangleOptions { Tint = Color.Red });
                    d.Draw2DSprite(white, new Vector2(200, 100), new DrawSpriteOptions { Origin = Vector2.Zero, Resize = new Size(40, 40), Tint = Color.Lime });
                };
                g.DrawStage = d => d.Draw2DRectangle(new Rectangle(1200, 600, 40, 40), new DrawRectangleOptions { Tint = Color.Blue });
                g.RunOneFrame();
                var tex = new Texture2D(g.GraphicsDevice, 2, 2);
                tex.SetData(new[] { Color.White, Color.White, Color.White, Color.White });
                white = new TextureImage(g.Drawing, tex);
                // Ticks are needed because white is only set after the first frame.
                Ticks(g, 5);

                // drawn before the viewport: at half its place and size
                AssertColor(Color.White, g, 52, 52);
                AssertColor(Color.White, g, 67, 67);
                AssertColor(Color.Black, g, 72, 60);
                // inside the viewport, whose corner is at (200,100) on the screen: cut at its right edge
                AssertColor(Color.Red, g, 203, 103);
                AssertColor(Color.Red, g, 396, 116);
                AssertColor(Color.Black, g, 197, 110);
                AssertColor(Color.Black, g, 403, 110);
                // The lime sprite at (200, 100) inside the viewport lands at 200 + 100 = 300 and
                // 100 + 50 = 150 on the screen.
                AssertColor(Color.Lime, g, 303, 153);
                AssertColor(Color.Lime, g, 316, 166);
                AssertColor(Color.Black, g, 323, 160);
                // the stage draws on the whole screen again
                AssertColor(Color.Blue, g, 603, 303);
                AssertColor(Color.Blue, g, 616, 316);
            }
        }

        [Fact]
        public void AResizerRangeScalesBetweenItsTwoResizersForAFrame()
        {
            var frame = new Size(64, 32);
            var sizes = new ResizerRange(new RangeSize(new Size(128, 16), new Size(32, 64)));
            // Each size is divided by the 64x32 frame. 128x16 gives (2, 0.5) and 32x64 gives (0.5,
            // 2), and the range keeps the lowest and highest on each axis: 0.5 to 2.
            Assert.Equal(new RangeVector2(new Vector2(0.5f, 0.5f), new Vector2(2, 2)), sizes.GetScales(frame));
            // a missing resizer scales by one
            Assert.Equal(new RangeVector2(Vector2.One, new Vector2(3)), new ResizerRange(null, 3f).GetScales(frame));
            Assert.Equal(new RangeVector2(Vector2.One), default(ResizerRange).GetScales(frame));
            // the same two resizers in either order
            Assert.True(new ResizerRange(1f, new Size(64, 64)) == new ResizerRange(new Size(64, 64), 1f));
            Assert.False(new ResizerRange(1f, 2f) == new ResizerRange(1f, 3f));
        }
    }
}
