using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Input;
using DalmeDex.Linq;
using UseFullness;

namespace DalmeDex.Input
{
    partial struct InputState
    {
        /// <summary>
        /// Contem o estado do teclado no início do step
        /// </summary>
        public struct KeyboardState : IEquatable<KeyboardState>
        {
            public readonly Buttons Pressed;

            public readonly Buttons JustPressed;

            public readonly Buttons JustReleased;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly ReadOnlySet<Keys> _keysDown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly ReadOnlySet<Keys> _keysJPressed, _keysJReleased;

            /// <summary>
            /// Builds key sets from the configured button-to-key map, using the button edges
            /// computed against oldState. Several buttons mapped to one key add it once.
            /// </summary>
            internal KeyboardState(Buttons pressed, KeyboardState oldState, ZenroRoGame game)
            {
                Pressed = pressed;
                SwapButtons(Pressed, oldState.Pressed, out JustPressed, out JustReleased);

                var keysDwn = new HashSet<Keys>();
                var keysJP = new HashSet<Keys>();
                var keysJR = new HashSet<Keys>();

                foreach (var item in game.Config.KeyboardKeys)
                {
                    // An entry whose button value has several flags puts its key in a set only
                    // when all of those flags are present.
                    if (Pressed.HasAllFlags(item.Key))
                        keysDwn.Add(item.Value);
                    if (JustPressed.HasAllFlags(item.Key))
                        keysJP.Add(item.Value);
                    if (JustReleased.HasAllFlags(item.Key))
                        keysJR.Add(item.Value);
                }

                _keysDown = new ReadOnlySet<Keys>(keysDwn);
                _keysJPressed = new ReadOnlySet<Keys>(keysJP);
                _keysJReleased = new ReadOnlySet<Keys>(keysJR);
            }

            /// <summary>
            /// Todos os Keys que estão pressionadas
            /// </summary>
            public ReadOnlySet<Keys> KeysPressed { get { return _keysDown; } } 

            /// <summary>
            /// Todos os keys que foram pressionadas
            /// </summary>
            public ReadOnlySet<Keys> KeysJustPressed { get { return _keysJPressed; } }

            /// <summary>
            /// Todos os keys que foram soltas
            /// </summary>
            public ReadOnlySet<Keys> KeysJustReleased { get { return _keysJReleased; } }


            /// <summary>
            /// Indica se ocorreu qualquer mudança no teclado
            /// </summary>
            public bool Changed { get { return JustPressed != Buttons.None || JustReleased != Buttons.None; } }

            /// <summary>
            /// Returna o estado de Pressionado, Solto, ou recém alterado de um botão do teclado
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
            /// Returna se a Key foi soltada, presisonada, ou foi recém-alterada
            /// </summary>
            public PressedState GetState(Keys key)
            {
                // Same priority as the button overload: a just-pressed key is never reported as
                // Down.
                if (_keysJPressed.Contains(key))
                    return PressedState.JustPressed;
                else if (_keysJReleased.Contains(key))
                    return PressedState.JustReleased;
                else if (_keysDown.Contains(key))
                    return PressedState.Down;
                else
                    return PressedState.Up;
            }
            /// <summary>
            /// Indica se está pressionado
            /// </summary>
            public bool IsDown(Keys key)
            {
                return _keysDown.Contains(key);
            }
            /// <summary>
            /// Indica se todas as teclas estão pressionadas
            /// </summary>
            public bool IsAllDown(Buttons value)
            {
                return Pressed.HasAllFlags(value);
            }
            /// <summary>
            /// Indica se qualquer tecla está pressionada
            /// </summary>
            public bool IsAnyDown(Buttons value)

            {
                return Pressed.HasAnyFlags(value);
            }
            /// <summary>
            /// Indica se todos os botõesestão soltos
            /// </summary>
            public bool IsAllUp(Buttons value)
            {
                return !IsAnyDown(value);
            }

            /// <summary>
            /// Indica se qualquer tecla está solta
            /// </summary>
            public bool IsAnyUp(Buttons value)
            {
                return !IsAllDown(value);
            }

            /// <summary>
            /// Only the button sets are compared. The key sets are derived from them through the
            /// config and are left out.
            /// </summary>
            public bool Equals(KeyboardState other)
            {
                return Pressed == other.Pressed &&
                        JustPressed == other.JustPressed &&
                        JustReleased == other.JustReleased;
            }
            public override bool Equals(object obj)
            {
                if (obj is KeyboardState)
                    return Equals((KeyboardState)obj);
                else
                    return false;
            }
            public override int GetHashCode()
            {
                // Added as long under unchecked, then reduced to int by long.GetHashCode.
                return unchecked((long)Pressed.GetHashCode() + (long)JustPressed.GetHashCode() + JustReleased.GetHashCode()).GetHashCode();
            }
            public static bool operator ==(KeyboardState s1, KeyboardState s2)
            {
                return s1.Equals(s2);
            }
            public static bool operator !=(KeyboardState s1, KeyboardState s2)
            {
                return !s1.Equals(s2);
            }
        }
    }
}
