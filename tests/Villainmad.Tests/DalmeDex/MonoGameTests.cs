using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// What a game test needs to run a game after another in one process under MonoGame 3.8.
    /// </summary>
    static class MonoGameTests
    {
        /// <summary>
        /// MonoGame shuts OpenAL down when a game is disposed and never starts it again by itself.
        /// </summary>
        public static void RestartAudio()
        {
            // The field is set back to 0 so that the Initialize call below starts audio again.
            typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
            SoundEffect.Initialize();
        }

        /// <summary>
        /// A disposed game leaves its GL context in MonoGame's list of contexts to delete, which a later
        /// Run() deletes after SDL has closed its display (a crash): forget them.
        /// </summary>
        public static void ForgetDeadContexts()
        {
            ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        public static Color Pixel(Game game, int x, int y)
        {
            var px = new Color[1];
            // Reads one back-buffer pixel: what the last frame drew at screen point (x,y).
            game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), px, 0, 1);
            return px[0];
        }
    }
}
