/*
 * Runs Villainmad's game class on a bare state and stage and feeds it keys by pushing SDL keyboard
 * events into the queue the window reads. It then checks what the game's and the stage's
 * InputState report frame by frame. Play hands one action to each frame through a GameComponent
 * and calls Exit after the last one, so a key pushed in one frame is seen in the next. The replay
 * InputNode is internal, so the tests build, write, read and replay it by reflection. Every test
 * deletes Villainmad.ini before and after it runs, so each game starts from default keys unless
 * the test writes the file first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using DalmeDex;
using DalmeDex.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// Input states (game and stage), the replay InputNode, RandomInput/RandomUpdate and the keys of Villainmad.ini.
    /// Keys reach the games as SDL events, the way the window gets them; the games run under Xvfb, one at a time.
    /// </summary>
    [Collection("MonoGame")]
    public class InputTests : IDisposable
    {
        /// <summary>
        /// Key codes as SDL reports them; the letter keys use their lowercase character codes.
        /// </summary>
        const int Z = 'z', Q = 'q', F6 = 0x4000003F, Right = 0x4000004F, Left = 0x40000050;

        /// <summary>
        /// Only the fields these tests set; the explicit offsets place them where SDL reads them in
        /// its 56-byte event, and every other byte stays zero.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        struct SdlKeyEvent
        {
            [FieldOffset(0)] public uint Type;
            [FieldOffset(12)] public byte State;
            [FieldOffset(20)] public int Sym;
        }

        /// <summary>
        /// Puts the event on SDL's queue, where the running game picks it up on its next frame.
        /// </summary>
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(ref SdlKeyEvent e);

        static void Key(int sym, bool down)
        {
            // Press and release differ in both the event type and the state byte.
            var e = new SdlKeyEvent { Type = down ? 0x300u : 0x301u, State = (byte)(down ? 1 : 0), Sym = sym };
            SDL_PushEvent(ref e);
        }

        /// <summary>Villainmad with its keys and configuration, on a bare state and stage.</summary>
        class InputGame : VGame
        {
            public InputGame() { IsFixedTimeStep = false; }
            /// <summary>
            /// Swaps the game's own start-up state for an empty state and stage, and no loading
            /// screen is shown first.
            /// </summary>
            protected override GameState InitialGameState(out Stage stage)
            {
                var state = new BareState(this);
                stage = new BareStage(state);
                return state;
            }
            protected override LoadingScreen InitialLoadingScreen() { return null; }
        }

        class BareState : GameState
        {
            public BareState(ZenroRoGame game) : base(game) { }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
            public override void BeginRun() { }
        }

        class BareStage : Stage
        {
            public BareStage(GameState state) : base(state) { }
            protected override Layer2D[] Initialize2DLayers() { return null; }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
        }

        /// <summary>Runs an action each frame, after the frame's input is read.</summary>
        class FrameHook : GameComponent
        {
            readonly Action _action;
            public FrameHook(Game game, Action action) : base(game) { _action = action; }
            /// <summary>
            /// Called as one of the game's components on each update.
            /// </summary>
            public override void Update(GameTime gameTime) { _action(); }
        }

        /// <summary>
        /// Runs the game with an action each frame, after another game may have run in this process.
        /// </summary>
        static void Run(Game game, Action each)
        {
            // Forgetting dead GL contexts and restarting audio has to happen before Run starts the
            // new game; Run then blocks until the game exits.
            MonoGameTests.ForgetDeadContexts();
            MonoGameTests.RestartAudio();
            game.Components.Add(new FrameHook(game, each));
            game.Run();
        }

        /// <summary>Runs the game one action a frame, then exits.</summary>
        static void Play(Game game, params Action[] frames)
        {
            int frame = 0;
            // Frame n runs frames[n]; the frame after the last action calls Exit, which ends Run.
            Run(game, () => { if (frame < frames.Length) frames[frame++](); else game.Exit(); });
        }

        static readonly string iniPath = Path.Combine(ZenroRoGame.AssemblyDirPath, "Villainmad.ini");

        /// <summary>
        /// Each test starts without a configuration file, so the game uses its default keys.
        /// </summary>
        public InputTests() { File.Delete(iniPath); }

        public void Dispose()
        {
            File.Delete(iniPath);
            MonoGameTests.ForgetDeadContexts();
        }

        [Fact]
        public void AMappedKeyIsJustPressedThenDownThenJustReleasedThenUp()
        {
            var seen = new List<string>();
            using (var g = new InputGame())
            {
                // Records the mapped button, the raw key and the source of the last input, before
                // this frame's key event is pushed.
                Action look = () => seen.Add(g.Input.GetState(Buttons.A) + " " + g.Input.Keyboard.GetState(Keys.Z) + " " + g.Input.LastInput);
                Play(g,
                    () => { look(); Key(Z, true); },
                    look,
                    () => { look(); Key(Z, false); },
                    look,
                    look);
            }
            // Z maps to A by default: a key pushed in frame n reads JustPressed in frame n+1 and
            // Down in n+2, a release likewise gives JustReleased then Up, and LastInput stays
            // KeyboardMouse once set.
            Assert.Equal(new[] { "Up Up None", "JustPressed JustPressed KeyboardMouse", "Down Down KeyboardMouse",
                "JustReleased JustReleased KeyboardMouse", "Up Up KeyboardMouse" }, seen);
        }

        [Fact]
        public void OppositeDirectionsCancelEachOther()
        {
            Buttons one = 0, both = 0;
            using (var g = new InputGame())
            {
                // Left alone gives the left-stick-left button, adding Right cancels it to None,
                // and the final empty frame lets the releases be read before Exit.
                Play(g,
                    () => Key(Left, true),
                    () => { one = g.Input.Pressed; Key(Right, true); },
                    () => { both = g.Input.Pressed; Key(Left, false); Key(Right, false); },
                    () => { });
            }
            Assert.Equal(Buttons.LeftThumbstickLeft, one);
            Assert.Equal(Buttons.None, both);
        }

        [Fact]
        public void MousePositionFollowsThePointer()
        {
            using (var g = new InputGame())
            {
                Play(g,
                    () => Mouse.SetPosition(300, 200),
                    () => Mouse.SetPosition(310, 190),
                    () =>
                    {
                        // The pointer set in frame 2 is read in frame 3, and the delta is the
                        // change from the earlier position: (310−300, 190−200).
                        Assert.Equal(new Point2(310, 190), g.Input.Mouse.Position);
                        Assert.Equal(new Point2(10, -10), g.Input.Mouse.PositionDelta);
                    });
            }
        }

        [Fact]
        public void AStageSeesOnlyWhatIsPressedWhileItRuns()
        {
            using (var g = new InputGame())
            {
                Stage next = null;
                // Z is pressed in frame 1 and the new stage is loaded in frame 2; by frame 4 it is
                // current.
                Play(g,
                    () => Key(Z, true),
                    () => { next = new BareStage(g.CurrentGameState); g.Load(next); },
                    () => { },
                    () =>
                    {
                        Assert.Same(next, g.CurrentStage);
                        // Z is held from before the stage began: the game sees it, the stage does not
                        Assert.Equal(Buttons.A, g.Input.Pressed);
                        Assert.Equal(Buttons.None, next.Input.Pressed);
                        Key(Z, false);
                    },
                    () => Key(Z, true),
                    () =>
                    {
                        // A fresh press made after the stage began reaches it as JustPressed, and
                        // as JustReleased one frame after the release.
                        Assert.Equal(PressedState.JustPressed, next.Input.GetState(Buttons.A));
                        Assert.True(next.Input.Keyboard.IsDown(Keys.Z));
                        Key(Z, false);
                    },
                    () => Assert.Equal(PressedState.JustReleased, next.Input.GetState(Buttons.A)));
            }
        }

        // the replay's InputNode is internal to DalmeDex
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Looked up by name in the assembly that defines InputState.
        /// </summary>
        static readonly Type nodeType = typeof(InputState).Assembly.GetType("DalmeDex.Replay.InputNode");

        /// <summary>
        /// Invokes the constructor matching the parameter types, whether public or not.
        /// </summary>
        static object New(Type type, Type[] types, object[] args) { return type.GetConstructor(All, types).Invoke(args); }
        static object Node(InputState state) { return New(nodeType, new[] { typeof(InputState) }, new object[] { state }); }
        /// <summary>
        /// Uses InputState's constructor that builds a state from a node and the state before it.
        /// </summary>
        static InputState Replay(object node, InputState previous) { return (InputState)New(typeof(InputState), new[] { nodeType, typeof(InputState) }, new[] { node, previous }); }
        static bool Is(object node, string property) { return (bool)nodeType.GetProperty(property).GetValue(node); }

        [Fact]
        public void AnInputNodeRecordsAStateAndGivesItBack()
        {
            using (var g = new InputGame())
            {
                InputState before = default(InputState);
                Play(g,
                    () => { before = g.Input; Key(Z, true); Mouse.SetPosition(100, 120); },
                    () =>
                    {
                        var stream = new MemoryStream();
                        var node = Node(g.Input);
                        // Frame 1 kept the input from before Z and the pointer move, so frame 2's
                        // node holds a change with a press and no release.
                        Assert.True(Is(node, "Changed") && Is(node, "AnyPressed") && !Is(node, "AnyReleased"));
                        nodeType.GetMethod("Write", All).Invoke(node, new object[] { stream });
                        // Write emits exactly the node's fixed Size in bytes.
                        Assert.Equal(nodeType.GetField("Size").GetValue(null), (int)stream.Length);

                        // The reading constructor takes a stream and a ref position starting at 0;
                        // afterwards the position has moved past the bytes read, here to the
                        // stream's end.
                        var args = new object[] { g, stream, 0L };
                        var read = New(nodeType, new[] { typeof(ZenroRoGame), typeof(Stream), typeof(long).MakeByRefType() }, args);
                        Assert.Equal(stream.Length, args[2]);
                        // Replaying the read node on the earlier state rebuilds the current one.
                        Assert.Equal(g.Input, Replay(read, before));

                        // an empty node keeps what is held
                        var empty = nodeType.GetMethod("Null", All).Invoke(null, new object[] { g, g.Step + 1 });
                        var held = Replay(empty, g.Input);
                        Assert.False(Is(empty, "Changed"));
                        Assert.Equal(Buttons.A, held.Pressed);
                        Assert.Equal(Buttons.None, held.JustPressed);
                        Assert.Equal(g.Input.Mouse.Position, held.Mouse.Position);
                        Key(Z, false);
                    },
                    () => Assert.True(Is(Node(g.Input), "AnyReleased")));
            }
        }

        [Fact]
        public void RandomUpdateChangesWithTheStepAndRandomInputWithTheInput()
        {
            int update1 = 0, update2 = 0, input1 = 0, input2 = 0, input3 = 0;
            using (var g = new InputGame())
            {
                var frames = new List<Action>();
                // Five empty frames first, so the readings fall on known frames: 6, 8 and 9.
                for (int i = 0; i < 5; i++) frames.Add(() => { });
                // Frames 6 and 8 read both generators with the argument 7 and no key held; frame 8
                // then presses Z, which frame 9's RandomInput sees.
                frames.Add(() => { update1 = new RandomUpdate(g, 7).GetInt(); input1 = new RandomInput(g, 7).GetInt(); });
                frames.Add(() => { });
                frames.Add(() => { update2 = new RandomUpdate(g, 7).GetInt(); input2 = new RandomInput(g, 7).GetInt(); Key(Z, true); });
                frames.Add(() => { input3 = new RandomInput(g, 7).GetInt(); Key(Z, false); });
                Play(g, frames.ToArray());

                var same = new RandomUpdate(g, 7);
                // Two RandomUpdates made at the same step, after the game has stopped, give the
                // same number.
                Assert.Equal(same.GetInt(), new RandomUpdate(g, 7).GetInt());
            }
            // RandomUpdate differed between frames 6 and 8; RandomInput matched while the input
            // was unchanged and differed once Z was held.
            Assert.NotEqual(update1, update2);
            Assert.Equal(input1, input2);
            Assert.NotEqual(input1, input3);
        }

        [Fact]
        public void KeysRemappedInVillainmadIniTakeEffectAtTheNextStart()
        {
            // Moves A to Q and gives B a name that is no key.
            File.WriteAllText(iniPath, "[Controls]\nA = Q\nB = NoSuchKey\n");
            var seen = new List<Buttons>();
            using (var g = new InputGame())
            {
                // The file is read when the game is constructed, before it runs.
                Assert.Equal(Keys.Q, g.Config.KeyboardKeys[Buttons.A]);
                // The unreadable entry falls back to B's default, X.
                Assert.Equal(Keys.X, g.Config.KeyboardKeys[Buttons.B]);
                Play(g,
                    () => Key(Z, true),
                    () => { seen.Add(g.Input.Pressed); Key(Z, false); Key(Q, true); },
                    () => { seen.Add(g.Input.Pressed); Key(Q, false); });
            }
            // Z no longer presses A; Q does.
            Assert.Equal(new[] { Buttons.None, Buttons.A }, seen);
            // the unreadable key is written back as its default
            var text = File.ReadAllText(iniPath);
            Assert.Contains("A = Q", text);
            Assert.Contains("B = X", text);
        }

        [Fact]
        public void VillainmadLoadsItsContentAndF6Quits()
        {
            int frames = 0;
            bool sent = false;
            using (var g = new VGame { IsFixedTimeStep = false })
            {
                Run(g, () =>
                {
                    // Exits after 600 frames if F6 never ends the game, so the final assertion
                    // fails instead of hanging.
                    if (++frames > 600)
                        g.Exit();
                    else if (!sent && g.CurrentStage != null)
                    {
                        // Once a stage exists, these textures and sounds are already loaded.
                        Assert.True(g.Drawing.LoadedTextures.ContainsKey("Border") && g.Drawing.LoadedTextures.ContainsKey("bulSheet"));
                        Assert.True(g.Sound.LoadedSounds.ContainsKey("loopytesty") && g.Sound.LoadedSounds.ContainsKey("loopytestyMem"));
                        // the border frames the play area
                        Assert.Equal(new Color(0x50, 0x5a, 0x78), MonoGameTests.Pixel(g, 1270, 710));
                        // F6 is pushed only once; the game has to exit on its own after that.
                        Key(F6, true);
                        sent = true;
                    }
                });
            }
            // The key was sent and the game ended before the 600-frame limit.
            Assert.True(sent && frames < 600);
        }
    }
}
