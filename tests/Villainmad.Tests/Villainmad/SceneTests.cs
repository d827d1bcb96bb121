using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DalmeDex;
using DalmeDex.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Villainmad.Tests.DalmeDex;
using Xunit;

namespace Villainmad.Tests.Villainmad
{
    /// <summary>
    /// Villainmad's state as the game shows it: its scene, its music and the configuration written at start.
    /// The games run under Xvfb, one at a time.
    /// </summary>
    [Collection("MonoGame")]
    public class SceneTests : IDisposable
    {
        /// <summary>
        /// Frame is the border colour, and Spray is the tinted glow's colour.
        /// </summary>
        static readonly Color Frame = new Color(0x50, 0x5a, 0x78), Spray = new Color(128, 0, 255), Fuzz = Color.Magenta;

        public void Dispose()
        {
            MonoGameTests.ForgetDeadContexts();
        }

        /// <summary>Starts Villainmad and runs it through its loading screen until the state has begun its stage.</summary>
        static VGame Start()
        {
            MonoGameTests.RestartAudio();
            // Without a fixed time step, each Tick runs one update and draw without waiting for
            // the target frame time.
            var g = new VGame { IsFixedTimeStep = false };
            g.RunOneFrame();
            // Loading is capped at 300 ticks, so a stuck loading screen fails the assert instead
            // of hanging.
            for (int i = 0; i < 300 && g.CurrentStage == null; i++) g.Tick();
            Assert.NotNull(g.CurrentStage);
            return g;
        }

        static bool Near(Color expected, Color c)
        {
            // Each channel may differ by up to 8 to allow for blending and rounding. Alpha is not
            // compared.
            return Math.Abs(c.R - expected.R) <= 8 && Math.Abs(c.G - expected.G) <= 8 && Math.Abs(c.B - expected.B) <= 8;
        }

        static void AssertColor(Color expected, Game game, int x, int y)
        {
            var c = MonoGameTests.Pixel(game, x, y);
            Assert.True(Near(expected, c), $"({x},{y}): expected {expected}, got {c}");
        }

        [Fact]
        public void TheStateDrawsItsFrameGlowsDiamondsAndTheCircleUnderTheMouse()
        {
            using (var g = Start())
            {
                // the stage's particles fly over the play area: stop them to see the state's own drawing
                var emitter = g.CurrentStage.Layers[0].ParticleEmitters.First();
                // With bursts stopped, the loop ticks until the remaining particles die, for at
                // most 200 ticks.
                emitter.StopBursts();
                // Puts the red circle over the frame, away from the glows and diamonds checked
                // below.
                Mouse.SetPosition(1150, 400);
                for (int i = 0; i < 200 && emitter.ParticleCollection.Count > 0; i++) g.Tick();
                Assert.Empty(emitter.ParticleCollection);

                // the border around the black play area, and the broken texture the state draws at (20,20)
                AssertColor(Frame, g, 20, 700);
                AssertColor(Frame, g, 1045, 300);
                AssertColor(Color.Black, g, 45, 45);
                AssertColor(Color.Black, g, 1035, 675);
                // Magenta from 7 to 33, then frame again at 38, bounds the broken texture drawn at
                // (20, 20).
                AssertColor(Color.Magenta, g, 7, 7);
                AssertColor(Color.Magenta, g, 33, 33);
                AssertColor(Frame, g, 38, 20);
                // the glows: white circle over both, the tinted spray alone further out
                AssertColor(Color.White, g, 512, 256);
                AssertColor(Spray, g, 562, 256);
                // the diamonds: red at the centre, nothing past the white one
                AssertColor(Color.Red, g, 512, 512);
                AssertColor(Color.Black, g, 530, 512);
                // the red circle at the mouse, at half its size
                AssertColor(Color.Red, g, 1150, 400);
                // The circle reaches 12 pixels from the mouse but not 20.
                AssertColor(Color.Red, g, 1162, 400);
                AssertColor(Frame, g, 1170, 400);

                // the squares spin under the circle, and the red diamond changes size over the white one
                var seen = new[] { new HashSet<string>(), new HashSet<string>(), new HashSet<string>() };
                // Names a pixel "a" or "b" when it is near one of the two colours, or else gives
                // its raw colour, which makes the set check below fail.
                Func<Color, Color, Color, string> which = (c, a, b) => Near(a, c) ? "a" : Near(b, c) ? "b" : c.ToString();
                // Over these ticks each sampled pixel must show both of its colours and nothing
                // else.
                for (int i = 0; i < 24; i++)
                {
                    g.Tick();
                    seen[0].Add(which(MonoGameTests.Pixel(g, 552, 256), Spray, Fuzz));
                    seen[1].Add(which(MonoGameTests.Pixel(g, 587, 256), Color.Black, Spray));
                    seen[2].Add(which(MonoGameTests.Pixel(g, 502, 512), Color.Red, Color.White));
                }
                foreach (var s in seen)
                    Assert.Equal(new[] { "a", "b" }, s.OrderBy(x => x));
            }
        }

        [Fact]
        public void TheStateMusicLoopsPastTheEndOfTheSound()
        {
            using (var g = Start())
            {
                var state = g.CurrentGameState;
                // The music instance and its sound are read through reflection, so renaming
                // BGMInstance or File breaks this test.
                var music = (AudioInstance)state.GetType().GetField("BGMInstance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(state);
                var file = typeof(AudioInstance).GetProperty("File", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(music);
                Assert.Same(g.Sound.LoadedSounds["loopytestyMem"], file);
                Assert.Equal(AudioState.Playing, music.State);

                // loopytesty.wav lasts 1.5 s
                var watch = Stopwatch.StartNew();
                // Running 2.5 s past a 1.5 s sound means the music is still Playing only if it
                // looped. The sleep lets real time pass between ticks.
                while (watch.ElapsedMilliseconds < 2500)
                {
                    g.Tick();
                    Thread.Sleep(5);
                }
                Assert.Equal(AudioState.Playing, music.State);
            }
        }

        [Fact]
        public void AFreshStartWritesTheDefaultConfiguration()
        {
            var ini = Path.Combine(ZenroRoGame.AssemblyDirPath, "Villainmad.ini");
            // The file is deleted so the game has to write a fresh one. It must exist as soon as
            // the constructor returns.
            File.Delete(ini);
            using (var g = new VGame())
            {
                // Dropping \r makes the checks independent of line endings.
                var text = File.ReadAllText(ini).Replace("\r", "");
                Assert.Contains("[Graphics]\nScreenRes = [1280x720]\nFullscreen = False\nLanguage = en-US\n", text);
                Assert.Contains("[Controls]\nGamepadIndex = 0\nA = Z\nB = X\nX = C\n", text);
                Assert.Contains("Back = F6\n", text);
            }
        }
    }
}
