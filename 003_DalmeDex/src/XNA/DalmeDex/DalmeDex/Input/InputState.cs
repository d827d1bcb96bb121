using System;

using Microsoft.Xna.Framework.Input;

using DalmeDex.Linq;
using UseFullness;

using Microsoft.Xna.Framework;

namespace DalmeDex.Input
{
    /// <summary>
    /// Representa um estado do Input do jogo em um momento
    /// </summary>
    public partial struct InputState : IEquatable<InputState>, Foundation.IStep, Foundation.IGameElement
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ZenroRoGame _game;
        public readonly Buttons Pressed;
        public readonly Buttons JustPressed;
        public readonly Buttons JustReleased;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly LastInput _lastInput;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly KeyboardState _keyboard;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly GamePadState _gamepad;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly MouseInputState _mouse;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _step;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _changedHash;

        internal InputState(ZenroRoGame game, KeyboardState kbState, GamePadState gpState, MouseState moState)
        {
            _step = game.Step;
            _game = game;

            var kbPressed = Buttons.None;

            var gpPressed = Buttons.None;

            Pressed = Buttons.None;

            if (game.UseKeyboard || game.UseGamepad)
            {
                foreach (var item in game.Config.KeyboardKeys)
                {
                    var btn = item.Key;
                    var key = item.Value;

                    var kb = kbState.IsKeyDown(key);
                    var gp = gpState.IsConnected && gpState.IsButtonDown(btn);

                    if (kb)
                    {
                        kbPressed |= btn;
                        Pressed |= btn;
                    }

                    if (gp)
                    {
                        gpPressed |= btn;
                        Pressed |= btn;
                    }
                }
            }

            CheckDirections(ref Pressed);
            if (game.UseKeyboard)
                CheckDirections(ref kbPressed);
            if (game.UseGamepad)
                CheckDirections(ref gpPressed);

            SwapButtons(Pressed, game.Input.Pressed, out JustPressed, out JustReleased);

            _keyboard = new KeyboardState(kbPressed, game.Input._keyboard, game);
            _gamepad = new GamePadState(gpPressed, gpState, game);
            _mouse = new MouseInputState(moState, game);
            
            _lastInput = GetLastInput(game.Input._lastInput, _gamepad.JustPressed, _keyboard.JustPressed, _mouse.JustPressed);
            
            _changedHash = GetChangedHash(game.Input._changedHash, _step, JustPressed, JustReleased, _keyboard, _gamepad, _mouse);
        }

        internal InputState(Stage stage)
        {
            _step = stage.Step;
            _game = stage.Game;

            Pressed = (stage.Input.Pressed | stage.Game.Input.JustPressed) & stage.Game.Input.Pressed;
            var kbPressed = (stage.Input.Keyboard.Pressed | stage.Game.Input.Keyboard.JustPressed) & stage.Game.Input.Keyboard.Pressed;
            var gpPressed = (stage.Input.Gamepad.Pressed | stage.Game.Input.Gamepad.JustPressed) & stage.Game.Input.Gamepad.Pressed;

            SwapButtons(Pressed, stage.Input.Pressed, out JustPressed, out JustReleased);

            _keyboard = new KeyboardState(kbPressed, stage.Input.Keyboard, stage.Game);
            _gamepad = new GamePadState(gpPressed, stage);
            _mouse = new MouseInputState(stage);

            _lastInput = GetLastInput(stage.Input._lastInput, gpPressed, kbPressed, _mouse.Pressed);

            _changedHash = GetChangedHash(stage.Input._changedHash, _step, JustPressed, JustReleased, _keyboard, _gamepad, _mouse);
        }

        internal InputState(Replay.InputNode iNode, InputState previous)
        {
            _step = iNode.Step;
            _game = iNode.Game;

            JustPressed = iNode.JustPressed;
            JustReleased = iNode.JustReleased;

            Pressed = (previous.Pressed | JustPressed) & ~JustReleased;

            var kbPressed = (previous.Keyboard.Pressed | iNode.KeyboardPressed) & ~iNode.KeyboardReleased;

            _keyboard = new KeyboardState(kbPressed, previous.Keyboard, _game);
            _gamepad = new GamePadState(iNode, previous.Gamepad);
            _mouse = new MouseInputState(iNode, previous._mouse);

            _lastInput = GetLastInput(previous.LastInput, _gamepad.Pressed, kbPressed, _mouse.Pressed);

            _changedHash = GetChangedHash(previous._changedHash, _step, JustPressed, JustReleased, _keyboard, _gamepad, _mouse);
        }

        private static readonly Buttons[] _checkDirections = new[]
        {
            Buttons.DPadLeft | Buttons.DPadRight,
            Buttons.DPadUp | Buttons.DPadDown,
            Buttons.LeftThumbstickLeft | Buttons.LeftThumbstickRight,
            Buttons.LeftThumbstickUp | Buttons.LeftThumbstickDown,
            Buttons.RightThumbstickRight | Buttons.RightThumbstickLeft,
            Buttons.RightThumbstickUp | Buttons.RightThumbstickDown
        };

        /// <summary>
        /// Verifica se está pressionado em direções opostas
        /// </summary>
        private static void CheckDirections(ref Buttons buttons)
        {
            Buttons btt;

            for (int i = 0; i < _checkDirections.Length; i++)
            {
                btt = _checkDirections[i];

                if (buttons.HasAllFlags(btt))
                    buttons ^= btt;
            }
        }

        private static void SwapButtons(Buttons pressed, Buttons prevPressed, out Buttons justPressed, out Buttons justReleased)
        {
            justPressed = pressed & ~prevPressed;
            justReleased = prevPressed & ~pressed;
        }
        private static void SwapButtons(MouseButtons pressed, MouseButtons prevPressed, out MouseButtons justPressed, out MouseButtons justReleased)
        {
            justPressed = (MouseButtons)((byte)pressed & ~(byte)prevPressed);
            justReleased = (MouseButtons)((byte)prevPressed & ~(byte)pressed);
        }

        private static LastInput GetLastInput(LastInput oldLastInput, Buttons padPressed, Buttons keysPressed, MouseButtons mousePressed)
        {
            var input = LastInput.None;

            if (keysPressed != Buttons.None || mousePressed != MouseButtons.None)
                input |= LastInput.Input1;
            if (padPressed != Buttons.None)
                input |= LastInput.Input2;

            if (input == LastInput.None)
                return oldLastInput;
            else
                return input;
        }

        private static int GetChangedHash(int oldHash, int _step,
            Buttons JustPressed, Buttons JustReleased,
            KeyboardState _keyboard,
            GamePadState _gamepad,
            MouseInputState _mouse)
        {
            bool padCh = (JustPressed != Buttons.None || JustReleased != Buttons.None),
                mouseCh = _mouse.Changed,
                gpCh = _gamepad.Changed,
                keyCh = _keyboard.Changed;

            if (!padCh && !mouseCh && !gpCh && !keyCh)
                return oldHash;
            else
            {
                unchecked
                {
                    long res = _step;

                    if (padCh)
                        res += (int)JustPressed ^ MathFuncs.BitScroll((int)JustReleased, 12);
                    if (mouseCh)
                        res += _mouse.ScrollWheelDelta.GetHashCode() +
                            _mouse.PositionDelta.GetHashCode() +
                            MathFuncs.BitScroll((int)(byte)_mouse.JustPressed, 5) +
                            MathFuncs.BitScroll((int)(byte)_mouse.JustReleased, 10);
                    if (gpCh)
                        res += _gamepad.ThumbstickLeftDelta.GetHashCode() +
                            _gamepad.ThumbstickRightDelta.GetHashCode() +
                            _gamepad.TriggerLeftDelta.GetHashCode() +
                            _gamepad.TriggerRightDelta.GetHashCode();
                    if (keyCh)
                        res += _keyboard.JustPressed.GetHashCode() + _keyboard.JustReleased.GetHashCode();

                    res += oldHash;

                    return res.GetHashCode();
                }
            }
        }
        
        /// <summary>
        /// Representa o jogo atual ao qual este step se refere
        /// </summary>
        public ZenroRoGame Game { get { return _game; } }

        /// <summary>
        /// Representa como o jogador interagiu pela última vez com o jogo
        /// </summary>
        public LastInput LastInput { get { return _lastInput; } }

        /// <summary>
        /// Representa es estado do teclado
        /// </summary>
        public KeyboardState Keyboard { get { return _keyboard; } }

        /// <summary>
        /// Representa o estado do gamepad
        /// </summary>
        public GamePadState Gamepad { get { return _gamepad; } }

        /// <summary>
        /// Representa o estado do Mouse
        /// </summary>
        public MouseInputState Mouse { get { return _mouse; } }

        /// <summary>
        /// Passo deste teste
        /// </summary>
        public int Step { get { return _step; } }

        /// <summary>
        /// Indica se os dados mudaram em relação ao último teste
        /// </summary>
        public bool Changed
        {
            get
            {
                return JustPressed != Buttons.None || JustReleased != Buttons.None;
            }
        }

        /// <summary>
        /// Retorna o estado do gamepad de um botão específico
        /// </summary>
        public PressedState GetState(Buttons value)
        {
            if (JustPressed.HasAllFlags(value))
                return PressedState.JustPressed;
            else if (JustReleased.HasAllFlags(value))
                return PressedState.JustReleased;
            else if (Pressed.HasAllFlags(value))
                return PressedState.Down;
            else
                return PressedState.Up;
        }

        /// <summary>
        /// Indica se todos os botões de Pressed estão pressionados
        /// </summary>
        public bool IsAllDown(Buttons value)
        {
            return Pressed.HasAllFlags(value);
        }
        /// <summary>
        /// Indica se qualquer botão de <paramref name="value"/> estão pressionados
        /// </summary>
        public bool IsAnyDown(Buttons value)

        {
            return Pressed.HasAnyFlags(value);
        }
        /// <summary>
        /// Indica se todos os botões de Pressed estão Ssoltos
        /// </summary>
        public bool IsAllUp(Buttons value)
        {
            return !IsAnyDown(value);
        }
        /// <summary>
        /// Indica se qualquer botão de <paramref name="value"/> estão soltos
        /// </summary>
        public bool IsAnyUp(Buttons value)
        {
            return !IsAllDown(value);
        }

        internal int ChangedHash { get { return _changedHash; } }

        public bool Equals(InputState other)
        {
            return (object)Game == (object)other.Game &&
                    _step == other._step &&
                    Pressed == other.Pressed &&
                    JustPressed == other.JustPressed &&
                    JustReleased == other.JustReleased &&
                    _lastInput == other._lastInput &&
                    _gamepad == other._gamepad &&
                    _keyboard == other._keyboard &&
                    _mouse == other._mouse;
        }
        public override bool Equals(object obj)
        {
            if (obj is InputState)
                return Equals((InputState)obj);
            else
                return false;
        }
        public override int GetHashCode()
        {
            unchecked
            {
                long hash = (long)Pressed.GetHashCode() +
                    JustPressed.GetHashCode() +
                    JustReleased.GetHashCode() +
                    _lastInput.GetHashCode() +
                    _keyboard.GetHashCode() +
                    _gamepad.GetHashCode() +
                    _mouse.GetHashCode() +
                    _step;

                return hash.GetHashCode();
            }
        }
        public static bool operator ==(InputState s1, InputState s2)
        {
            return s1.Equals(s2);
        }
        public static bool operator !=(InputState s1, InputState s2)
        {
            return !s1.Equals(s2);
        }
    }
}
