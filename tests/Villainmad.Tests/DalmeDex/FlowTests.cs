/*
 * Drives small GameState, Stage, Menu and LoadingScreen subclasses through ZenroRoGame and checks
 * the order in which they begin, end, pause and resume, using one log shared by the game and the
 * game's current state, stage and menu. Each test builds a TestGame and lets RunOneFrame start
 * state A with stage A1. It then calls Load and steps the game with Tick, so each switch shows up
 * on a Tick after it is asked for. Fades and the real VGame start-up are checked by reading
 * back-buffer pixels. Dispose clears MonoGame's leftover GL contexts so the next test's game can
 * start in the same process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalmeDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UseFullness;
using UseFullness.Ini;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// Game flow: loading of states, stages, loading screens and menus; commands; fades; layers.
    /// The games run under Xvfb, one at a time.
    /// </summary>
    [Collection("MonoGame")]
    public class FlowTests : IDisposable
    {
        /// <summary>
        /// Game whose states and stages append to Log, so a test can compare the exact order of
        /// lifecycle calls.
        /// </summary>
        class TestGame : ZenroRoGame
        {
            public readonly List<string> Log = new List<string>();
            /// <summary>
            /// Texture names for the initial state A; the object initializer sets them before
            /// RunOneFrame reaches InitialGameState, which reads them.
            /// </summary>
            public string[] FirstTextures = new string[0];
            /// <summary>
            /// With IsFixedTimeStep off, each Tick runs one update and draw without waiting for the
            /// frame time, so tests can count frames exactly.
            /// </summary>
            public TestGame() { IsFixedTimeStep = false; }
            protected override string GameName { get { return "FlowTests"; } }
            /// <summary>
            /// An empty map: no button has a default key.
            /// </summary>
            protected override IDictionary<Buttons, INISavable<Keys>> DefaultButtons { get { return new Dictionary<Buttons, INISavable<Keys>>(); } }
            /// <summary>
            /// Called by the base game at start-up; this is how RunOneFrame comes to log
            /// A.Initialize, A.BeginRun and A1.BeginRun.
            /// </summary>
            protected override GameState InitialGameState(out Stage stage)
            {
                var s = new TestState(this, "A", FirstTextures);
                stage = new TestStage(s, "A1");
                return s;
            }
        }

        /// <summary>
        /// State that records its lifecycle calls in the game's Log under its own name and declares
        /// the given texture names for loading.
        /// </summary>
        class TestState : GameState
        {
            readonly string _name;
            readonly TextureLoader[] _tex;
            public TestState(TestGame game, string name, params string[] textures) : base(game)
            {
                _name = name;
                // Each name is cast to a TextureLoader; with no names the list is empty, not null.
                _tex = Array.ConvertAll(textures, t => (TextureLoader)t);
            }
            /// <summary>
            /// The list belongs to the game, so every state and stage of one game writes into one
            /// list in call order.
            /// </summary>
            List<string> Log { get { return ((TestGame)Game).Log; } }
            public override TextureLoader[] Texture2DList { get { return _tex; } }
            protected override void Initialize() { Log.Add(_name + ".Initialize"); }
            public override void BeginRun() { Log.Add(_name + ".BeginRun"); }
            public override void EndRun() { Log.Add(_name + ".EndRun"); }
            /// <summary>
            /// Public entry to the protected SetFade so a test can start a fade from outside.
            /// </summary>
            public void Fade(Color begin, Color end, int maxAge, Action endAction) { SetFade(begin, end, maxAge, endAction); }
        }

        /// <summary>
        /// Stage that logs begin, end, pause and resume, and runs OnUpdate from its own Update,
        /// which lets a test act at the moment the stage is stepped.
        /// </summary>
        class TestStage : Stage
        {
            readonly string _name;
            public Action OnUpdate;
            public AudioLoader[] Sounds = new AudioLoader[0];
            public TestStage(GameState state, string name) : base(state) { _name = name; }
            List<string> Log { get { return ((TestGame)Game).Log; } }
            protected override Layer2D[] Initialize2DLayers() { return null; }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
            /// <summary>
            /// These sounds count as loading items next to the state's textures.
            /// </summary>
            public override AudioLoader[] SoundFileList { get { return Sounds; } }
            public override void BeginRun() { Log.Add(_name + ".BeginRun"); }
            public override void EndRun() { Log.Add(_name + ".EndRun"); }
            public override void OnPause() { Log.Add(_name + ".OnPause"); }
            public override void OnResume() { Log.Add(_name + ".OnResume"); }
            protected override void Update(GameTime gameTime) { if (OnUpdate != null) OnUpdate(); }
        }

        class TestMenu : Menu
        {
            public TestMenu(GameState state) : base(state) { }
            protected override Layer2D[] Initialize2DLayers() { return null; }
            public override void BeginRun() { ((TestGame)Game).Log.Add("M.BeginRun"); }
        }

        /// <summary>
        /// Loading screen with a settable texture list; while Hold is true its EndRun does nothing,
        /// so the screen and its textures stay until a test clears Hold and calls EndRun itself.
        /// </summary>
        class TestScreen : LoadingScreen
        {
            public TextureLoader[] Textures = new TextureLoader[0];
            public bool Hold;
            public TestScreen(ZenroRoGame game) : base(game) { }
            public override TextureLoader[] Texture2DList { get { return Textures; } }
            public override void EndRun() { if (!Hold) base.EndRun(); }
            protected override void Draw(GameTime gameTime) { }
        }

        /// <summary>
        /// Runs after each test: the disposed game's GL context is dropped from MonoGame's list so
        /// the next game's Run does not delete it after SDL has closed its display.
        /// </summary>
        public void Dispose()
        {
            MonoGameTests.ForgetDeadContexts();
        }

        static void Ticks(Game game, int count)
        {
            for (int i = 0; i < count; i++) game.Tick();
        }

        [Fact]
        public void LoadingAStateThroughALoadingScreenEndsTheOldAndBeginsTheNew()
        {
            // An earlier test's disposed game has shut audio down, and B1's sound needs it running
            // again.
            MonoGameTests.RestartAudio();
            using (var g = new TestGame { FirstTextures = new[] { "bulSheet" } })
            {
                g.RunOneFrame();
                Assert.Equal(new[] { "A.Initialize", "A.BeginRun", "A1.BeginRun" }, g.Log);
                var a = g.CurrentGameState;
                var a1 = g.CurrentStage;
                g.Log.Clear();

                var b = new TestState(g, "B", "Border");
                var screen = new TestScreen(g);
                // Load only queues the switch: the old state stays current until the next Tick.
                g.Load(b, new TestStage(b, "B1") { Sounds = new AudioLoader[] { "loopytesty" } }, screen);
                Assert.Same(a, g.CurrentGameState);
                g.Tick();

                // One Tick ends A and its stage first, then initializes and begins B, then begins
                // B's stage.
                Assert.Equal(new[] { "A.EndRun", "A1.EndRun", "B.Initialize", "B.BeginRun", "B1.BeginRun" }, g.Log);
                Assert.True(a.IsDisposed && a1.IsDisposed);
                Assert.Same(b, g.CurrentGameState);
                // Two items: B's one texture plus B1's one sound; B1 has no textures and this
                // screen none.
                Assert.Equal(2, screen.LoadingMaxTotal);
                Assert.Equal(screen.LoadingMaxTotal, screen.LoadingItemsTotal);
                // the old state's texture is unloaded, the new one's is loaded
                Assert.True(g.Drawing.LoadedTextures.ContainsKey("Border"));
                Assert.False(g.Drawing.LoadedTextures.ContainsKey("bulSheet"));
            }
        }

        [Fact]
        public void ALoadingScreenKeepsItsTexturesUntilItEnds()
        {
            MonoGameTests.RestartAudio();
            using (var g = new TestGame())
            {
                g.RunOneFrame();
                var b = new TestState(g, "B", "Border");
                // The screen brings its own texture and holds itself open past the load.
                var screen = new TestScreen(g) { Textures = new TextureLoader[] { "bulSheet" }, Hold = true };
                g.Load(b, new TestStage(b, "B1"), screen);
                g.Tick();
                // After the Tick the held screen's texture is still loaded and not disposed.
                Assert.False(g.Drawing.LoadedTextures["bulSheet"].IsDisposed);

                // Clearing Hold lets the manual EndRun reach the base class; afterwards B is
                // current, the screen's texture is gone and B's remains.
                screen.Hold = false;
                screen.EndRun();
                Assert.Same(b, g.CurrentGameState);
                Assert.False(g.Drawing.LoadedTextures.ContainsKey("bulSheet"));
                Assert.True(g.Drawing.LoadedTextures.ContainsKey("Border"));
            }
        }

        [Fact]
        public void StagesAndMenusAreLoadedIntoTheCurrentState()
        {
            using (var g = new TestGame())
            {
                g.RunOneFrame();
                var state = g.CurrentGameState;
                var old = g.CurrentStage;
                g.Log.Clear();
                // Loading a stage alone keeps the state: on the next Tick only A1 ends and A2
                // begins.
                g.Load(new TestStage(state, "A2"));
                g.Tick();
                Assert.Equal(new[] { "A1.EndRun", "A2.BeginRun" }, g.Log);
                Assert.True(old.IsDisposed);
                Assert.Same(state, g.CurrentGameState);

                var stage = g.CurrentStage;
                var menu = new TestMenu(state);
                // A menu loaded into the state pauses the stage while the menu is current.
                g.Load(menu);
                g.Tick();
                Assert.Same(menu, g.CurrentMenu);
                int step = stage.Step;
                Ticks(g, 3);
                Assert.Equal(step, stage.Step); // the stage waits behind the menu
                // The menu was stepped on the Tick that loaded it and on each of the next three: 1
                // + 3 = 4.
                Assert.Equal(4, menu.Step);

                // Disposing the menu removes it on the next Tick; the log shows the stage paused
                // before the menu began and resumed after, and the stage is stepped again in that
                // same Tick.
                menu.Dispose();
                g.Tick();
                Assert.Null(g.CurrentMenu);
                Assert.Equal(new[] { "A1.EndRun", "A2.BeginRun", "A2.OnPause", "M.BeginRun", "A2.OnResume" }, g.Log);
                Assert.Equal(step + 1, stage.Step);
                // A stage whose state is not the current one is refused.
                Assert.Throws<InvalidOperationException>(() => g.Load(new TestStage(new TestState(g, "C"), "C1")));
            }
        }

        [Fact]
        public void CommandsRunTheirDelayInUpdatesLater()
        {
            using (var g = new TestGame())
            {
                g.RunOneFrame();
                var stage = (TestStage)g.CurrentStage;
                int queuedAt = -1, ranAt = -1;
                // Queues one command with a delay of 3 the first time the stage updates, and
                // records the stage step at that moment.
                stage.OnUpdate = () =>
                {
                    if (queuedAt >= 0) return;
                    queuedAt = stage.Step;
                    stage.EnqueueCommand(() => ranAt = stage.Step, 3);
                };
                // Worked trace: queued during the first Tick at step s, the command has not run by
                // steps s+1 and s+2; it runs on the fourth Tick, at step s+3.
                Ticks(g, 3);
                Assert.Equal(-1, ranAt);
                g.Tick();
                Assert.Equal(queuedAt + 3, ranAt);
            }
        }

        [Fact]
        public void AFadeIsDrawnOverTheStateAndEndsAfterItsAge()
        {
            using (var g = new TestGame())
            {
                g.RunOneFrame();
                var state = (TestState)g.CurrentGameState;
                int ended = 0;
                // Fade from white to transparent over 10 frames; ended counts calls of the end
                // action.
                state.Fade(Color.White, Color.Transparent, 10, () => ended++);
                g.Tick();
                // The first fade frame covers the sampled pixel in white.
                Assert.Equal(Color.White, MonoGameTests.Pixel(g, 640, 360));
                Ticks(g, 5);
                // Five frames later the red channel is midway, between 90 and 170, as the white
                // blends toward the black beneath.
                Assert.InRange(MonoGameTests.Pixel(g, 640, 360).R, 90, 170);
                Ticks(g, 5);
                // After 11 Ticks the end action has not run; it runs on the 12th, not again in the
                // next two, and then the pixel shows the black beneath.
                Assert.Equal(0, ended);
                g.Tick();
                Assert.Equal(1, ended);
                Ticks(g, 2);
                Assert.Equal(1, ended);
                Assert.Equal(Color.Black, MonoGameTests.Pixel(g, 640, 360));
            }
        }

        [Fact]
        public void VillainmadStartsCentredAndFadesItsLoadingScreenInAndOut()
        {
            MonoGameTests.RestartAudio();
            using (var g = new VGame())
            {
                g.IsFixedTimeStep = false;
                g.RunOneFrame();
                var mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                var pp = g.GraphicsDevice.PresentationParameters;
                // The window sits at half the spare display space on each axis, never below 0; for
                // example, a 1920-wide display and a 1280-wide back buffer give X = 320.
                Assert.Equal(new Point(Math.Max(0, (mode.Width - pp.BackBufferWidth) / 2),
                    Math.Max(0, (mode.Height - pp.BackBufferHeight) / 2)), g.Window.Position);
                // Starting VGame writes its ini file next to the assembly.
                Assert.True(File.Exists(Path.Combine(ZenroRoGame.AssemblyDirPath, "Villainmad.ini")));

                // the loading screen's red frame fades in from black; the bar is empty until loading
                g.Tick();
                // Tick 1: the frame pixel at (130,130) is nearly black as the fade-in starts.
                Assert.InRange(MonoGameTests.Pixel(g, 130, 130).R, 0, 16);
                Ticks(g, 14);
                Assert.InRange(MonoGameTests.Pixel(g, 130, 130).R, 90, 170);
                // Tick 15: the frame is about half red, and the loading bar pixel is still black.
                Assert.Equal(Color.Black, MonoGameTests.Pixel(g, 1140, 190));
                Ticks(g, 16);
                // Tick 31: the frame is fully red and the bar pixel white, yet no state is current
                // while the screen shows.
                Assert.Equal(Color.Red, MonoGameTests.Pixel(g, 130, 130));
                Assert.Equal(Color.White, MonoGameTests.Pixel(g, 1140, 190)); // all of the state's items loaded
                Assert.Null(g.CurrentGameState);

                // it fades out to black, then the state begins and loads its stage
                Ticks(g, 15);
                Assert.InRange(MonoGameTests.Pixel(g, 130, 130).R, 0, 16);
                Assert.Null(g.CurrentGameState);
                // The state becomes current on the next Tick and its stage only on the Tick after
                // that.
                g.Tick();
                Assert.Equal("VState", g.CurrentGameState.GetType().Name);
                Assert.Null(g.CurrentStage);
                g.Tick();
                Assert.Equal("VStage", g.CurrentStage.GetType().Name);
                Ticks(g, 10);
                // Ten Ticks into the stage, the first layer's first emitter has produced
                // particles.
                Assert.NotEmpty(g.CurrentStage.Layers[0].ParticleEmitters.First().ParticleCollection);
            }
        }
    }
}
