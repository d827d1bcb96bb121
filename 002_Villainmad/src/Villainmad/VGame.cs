/*
 * Sets up the game for its base class: its name, a default keyboard key for each gamepad button,
 * the first game state and the loading screen. Startup returns a new VState with no stage, and a
 * VLoadingScreen is shown while content loads.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using UseFullness.Ini;
using DalmeDex;

namespace Villainmad
{
    /// <summary>
    /// This is the main game class.
    /// </summary>
    public class VGame : ZenroRoGame
    {
        /// <summary>
        /// Each Keys value is converted to INISavable&lt;Keys&gt; as it is inserted, and each
        /// button gets one key: the left thumbstick directions map to the arrow keys.
        /// </summary>
        private Dictionary<Buttons, INISavable<Keys>> _buttons = new Dictionary<Buttons, INISavable<Keys>>
        {
            { Buttons.A, Keys.Z },
            { Buttons.B, Keys.X },
            { Buttons.X, Keys.C },
            { Buttons.LeftThumbstickUp, Keys.Up },
            { Buttons.LeftThumbstickDown, Keys.Down },
            { Buttons.LeftThumbstickLeft, Keys.Left },
            { Buttons.LeftThumbstickRight, Keys.Right },
            { Buttons.Start, Keys.Escape },
            { Buttons.Back, Keys.F6 },
            { Buttons.Y, Keys.Enter },
            { Buttons.LeftTrigger, Keys.LeftShift }
        };

        public VGame()
        {
            // Saves the base class's Config during construction, before Main calls Run.
            this.Config.Save();
        }

        protected override string GameName { get { return "Villainmad"; } }

        protected override IDictionary<Buttons, INISavable<Keys>> DefaultButtons
        {
            get { return this._buttons; }
        }

        protected override GameState InitialGameState(out Stage stage)
        {
            VState retVal = new VState(this);
            // No stage is supplied here, because VState builds and loads its own VStage in
            // BeginRun.
            stage = null;

            return retVal;
        }

        protected override LoadingScreen InitialLoadingScreen()
        {
            return new VLoadingScreen(this);
        }
    }
}
