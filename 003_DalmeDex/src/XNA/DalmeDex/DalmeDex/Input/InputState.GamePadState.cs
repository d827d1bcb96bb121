/*
 * Holds one step's gamepad input: the held button mask, the buttons that went down or up since the
 * previous step, and the thumbstick and trigger values together with their change from the
 * previous step. There are three ways to build it. The live constructor reads hardware values and
 * compares them with the game's previous gamepad state. The stage constructor rebuilds the button
 * edges against the stage's own previous state but copies the analog values and deltas from the
 * game. The replay constructor turns recorded edges and deltas back into absolute values by
 * applying them to the previous state.
 */
using System;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using DalmeDex.Linq;

namespace DalmeDex.Input
{
    partial struct InputState
    {
        /// <summary>
        /// Representa o estado do Gamepad em um step
        /// </summary>
        public struct GamePadState : IEquatable<GamePadState>
        {
            /// <summary>
            /// Buttons held this step; the mask comes from the caller, already filtered and with
            /// opposing directions cancelled.
            /// </summary>
            public readonly Buttons Pressed;

            /// <summary>
            /// Buttons held now but not in the previous state, derived by SwapButtons from Pressed
            /// and the previous Pressed.
            /// </summary>
            public readonly Buttons JustPressed;

            public readonly Buttons JustReleased;

            public readonly Vector2 ThumbstickLeft;
            /// <summary>
            /// Change from the previous step's ThumbstickLeft, exposed through ThumbstickLeftDelta;
            /// the other private fields pair with their public values the same way.
            /// </summary>
            private readonly Vector2 _thLeftDelta;
            public readonly Vector2 ThumbstickRight;
            private readonly Vector2 _thRightDelta;

            public readonly float TriggerLeft;
            private readonly float _trLeftDelta;
            public readonly float TriggerRight;
            private readonly float _trRightDelta;

            /// <summary>
            /// Precondition: game.Input must still hold the previous step's state, since every edge
            /// and delta here is measured against it.
            /// </summary>
            internal GamePadState(Buttons gpPressed, Microsoft.Xna.Framework.Input.GamePadState gpState, ZenroRoGame game)
            {
                var old = game.Input.Gamepad;
                Pressed = gpPressed;

                // Example: Pressed = A|B and old.Pressed = B|X give JustPressed = A and
                // JustReleased = X.
                SwapButtons(Pressed, old.Pressed, out JustPressed, out JustReleased);

                // The stick is kept only when the configured valid buttons include
                // LeftThumbstickDown; that single flag decides for the whole stick.
                if (game.Config.ValidButtons.HasAllFlags(Buttons.LeftThumbstickDown))
                    ThumbstickLeft = gpState.ThumbSticks.Left;
                else
                    ThumbstickLeft = Vector2.Zero;

                if (game.Config.ValidButtons.HasAllFlags(Buttons.RightThumbstickDown))
                    ThumbstickRight = gpState.ThumbSticks.Right;
                else
                    ThumbstickRight = Vector2.Zero;

                // Triggers read 0 unless the configuration lists the matching trigger button.
                TriggerLeft = game.Config.ValidButtons.HasFlag(Buttons.LeftTrigger) ? gpState.Triggers.Left : 0;
                TriggerRight = game.Config.ValidButtons.HasFlag(Buttons.RightTrigger) ? gpState.Triggers.Right : 0;

                // Deltas are taken after the config gating, so a stick that is zeroed while the
                // old value was (0.5, 0) yields a delta of (-0.5, 0).
                _thLeftDelta = ThumbstickLeft - old.ThumbstickLeft;
                _thRightDelta = ThumbstickRight - old.ThumbstickRight;
                _trLeftDelta = TriggerLeft - old.TriggerLeft;
                _trRightDelta = TriggerRight - old.TriggerRight;
            }

            /// <summary>
            /// Buttons get edges relative to the stage's previous gamepad state, while the analog
            /// values and deltas are copied from stage.Game.Input.Gamepad. The deltas are therefore
            /// the game's deltas, not deltas against the stage's own previous values.
            /// </summary>
            internal GamePadState(Buttons gpPressed, Stage stage)
            {
                var old = stage.Input.Gamepad;
                Pressed = gpPressed;

                SwapButtons(Pressed, old.Pressed, out JustPressed, out JustReleased);

                this.ThumbstickLeft = stage.Game.Input.Gamepad.ThumbstickLeft;
                _thLeftDelta = stage.Game.Input.Gamepad._thLeftDelta;

                this.ThumbstickRight = stage.Game.Input.Gamepad.ThumbstickRight;
                _thRightDelta = stage.Game.Input.Gamepad._thRightDelta;

                this.TriggerLeft = stage.Game.Input.Gamepad.TriggerLeft;
                _trLeftDelta = stage.Game.Input.Gamepad._trLeftDelta;

                this.TriggerRight = stage.Game.Input.Gamepad.TriggerRight;
                _trRightDelta = stage.Game.Input.Gamepad._trRightDelta;
            }

            /// <summary>
            /// Replay rebuild: edges come from the node and the absolute values are the previous
            /// ones plus the recorded deltas, so the previous state must be the one rebuilt for the
            /// step before.
            /// </summary>
            internal GamePadState(Replay.InputNode iNode, GamePadState previous)
            {
                JustPressed = iNode.GamepadPressed;
                JustReleased = iNode.GamepadReleased;

                // If a button appears in both edges, the release wins. Example: previous A|B,
                // JustPressed X, JustReleased B gives A|X.
                Pressed = (previous.Pressed | JustPressed) & ~JustReleased;

                _thLeftDelta = iNode.ThumbstickLeftDelta;
                ThumbstickLeft = _thLeftDelta + previous.ThumbstickLeft;

                _thRightDelta = iNode.ThumbstickRightDelta;
                ThumbstickRight = _thRightDelta + previous.ThumbstickRight;

                _trLeftDelta = iNode.TriggerLeftDelta;
                TriggerLeft = _trLeftDelta + previous.TriggerLeft;

                _trRightDelta = iNode.TriggerRightDelta;
                TriggerRight = _trRightDelta + previous.TriggerRight;
            }

            /// <summary>
            /// Retorna a diferença do valor de <see cref="ThumbstickLeft"/> em relação ao step anterior
            /// </summary>
            public Vector2 ThumbstickLeftDelta { get { return _thLeftDelta; } }

            /// <summary>
            /// Retorna a diferença do valor de <see cref="ThumbstickRight"/> em relação ao step anterior
            /// </summary>
            public Vector2 ThumbstickRightDelta { get { return _thRightDelta; } }

            /// <summary>
            /// Retorna a diferença do valor de <see cref="TriggerLeft"/> em relação ao step anterior
            /// </summary>
            public float TriggerLeftDelta { get { return _trLeftDelta; } }

            /// <summary>
            /// Retorna a diferença do valor de <see cref="TriggerRight"/> em relação ao step anterior
            /// </summary>
            public float TriggerRightDelta { get { return _trRightDelta; } }

            /// <summary>
            /// Retorna se algum estado mudou
            /// </summary>
            public bool Changed
            {
                get{
                    // True when any button edge exists or any stick or trigger delta is nonzero;
                    // unchanged but non-zero analog values alone do not count.
                    return JustPressed != 0 || JustReleased != 0
                            || _thLeftDelta != Vector2.Zero || _thRightDelta != Vector2.Zero
                            || _trLeftDelta != 0 || _trRightDelta != 0;
                }
            }
            /// <summary>
            /// Returna o estado de Pressionado, Solto, ou recém alterado de um botão do gamepad
            /// </summary>
            public PressedState GetState(Buttons value)
            {
                // JustPressed is checked first, then JustReleased, then Pressed, and each check
                // needs every flag of value. Example: value A|B with A just pressed and B held
                // long before fails the first two checks and returns Down.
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
                // Every flag in value must be held.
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
                // True only when none of the flags in value is held.
                return !IsAnyDown(value);
            }
            /// <summary>
            /// Indica se qualquer botão de <paramref name="value"/> estão soltos
            /// </summary>
            public bool IsAnyUp(Buttons value)
            {
                // True when at least one flag in value is not held.
                return !IsAllDown(value);
            }
            public bool Equals(GamePadState other)
            {
                // Equality compares only the three button masks; stick and trigger values play no
                // part.
                return Pressed == other.Pressed && JustPressed == other.JustPressed && JustReleased == other.JustReleased;
            }
            public override bool Equals(object obj)
            {
                if (obj is GamePadState)
                    return Equals((GamePadState)obj);
                else
                    return false;
            }
            public override int GetHashCode()
            {
                unchecked
                {
                    // The parts are summed in a long inside unchecked, so overflow wraps instead
                    // of throwing, and the long's own GetHashCode folds the sum to an int.
                    long l = (long)Pressed.GetHashCode() + 
                        JustPressed.GetHashCode() + 
                        JustReleased.GetHashCode() + 
                        ThumbstickLeft.GetHashCode() +
                        _thLeftDelta.GetHashCode() +
                        ThumbstickRight.GetHashCode() +
                        _thRightDelta.GetHashCode() +
                        TriggerLeft.GetHashCode() +
                        _trLeftDelta.GetHashCode() +
                        TriggerRight.GetHashCode() +
                        _trRightDelta.GetHashCode();

                    return l.GetHashCode();
                }
            }
            /// <summary>
            /// The operators delegate to Equals, so they too ignore the analog values.
            /// </summary>
            public static bool operator ==(GamePadState s1, GamePadState s2)
            {
                return s1.Equals(s2);
            }
            public static bool operator !=(GamePadState s1, GamePadState s2)
            {
                return !s1.Equals(s2);
            }
        }
    }
}
