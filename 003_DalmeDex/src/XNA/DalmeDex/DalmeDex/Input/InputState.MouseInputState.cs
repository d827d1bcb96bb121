using System;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using DalmeDex.Linq;

namespace DalmeDex.Input
{
    partial struct InputState
    {
        /// <summary>
        /// O estado do mouse em um step
        /// </summary>
        public struct MouseInputState : IEquatable<MouseInputState>
        {
            public readonly MouseButtons Pressed;

            public readonly MouseButtons JustPressed;

            public readonly MouseButtons JustReleased;

            public readonly Point2 Position;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly Point2 _posDelta;

            public readonly int ScrollWheel;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly long _scrollDelta;

            /// <summary>
            /// Reads game.Input.Mouse as the previous step. It must run before game.Input is
            /// replaced so that edges and deltas are relative to the last step.
            /// </summary>
            internal MouseInputState(Microsoft.Xna.Framework.Input.MouseState mouseState, ZenroRoGame game)
            {
                // Starts from no buttons so that the flags below can be ORed into the readonly
                // field.
                Pressed = 0;
                var prev = game.Input.Mouse;

                if (mouseState.LeftButton == ButtonState.Pressed)
                    Pressed |= MouseButtons.LeftButton;
                if (mouseState.MiddleButton == ButtonState.Pressed)
                    Pressed |= MouseButtons.MiddleButton;
                if (mouseState.RightButton == ButtonState.Pressed)
                    Pressed |= MouseButtons.RightButton;
                if (mouseState.XButton1 == ButtonState.Pressed)
                    Pressed |= MouseButtons.XButton1;
                if (mouseState.XButton2 == ButtonState.Pressed)
                    Pressed |= MouseButtons.XButton2;


                SwapButtons(Pressed, prev.Pressed, out JustPressed, out JustReleased);

                var scale = game.Drawing.Scale2D;

                // Screen coordinates are divided by the 2D scale and truncated toward zero. With
                // scale 1.5, X 300 gives 200, and X 301 (200.67) also gives 200.
                Position = new Point2((int)(mouseState.X / scale), (int)(mouseState.Y / scale));
                _posDelta = this.Position - prev.Position;

                ScrollWheel = mouseState.ScrollWheelValue;
                // Subtracted in long so a wheel jump across the int range cannot overflow the
                // delta.
                _scrollDelta = ScrollWheel - (long)prev.ScrollWheel;
            }
            /// <summary>
            /// Stage snapshot. A button counts as down only if it was already down in the stage or
            /// was newly pressed in the game this step, and it is still held. A button held since
            /// before the stage existed stays Up for the stage until it is pressed again.
            /// </summary>
            internal MouseInputState(Stage stage)
            {
                var prev = stage.Input.Mouse;

                Pressed = ((prev.Pressed | stage.Game.Input.Mouse.JustPressed) & stage.Game.Input.Mouse.Pressed);
                SwapButtons(Pressed, prev.Pressed, out JustPressed, out JustReleased);


                // Position is taken from the game, but its delta is measured against the stage's
                // previous position.
                this.Position = stage.Game.Input.Mouse.Position;
                _posDelta = this.Position - prev.Position;

                // The game's wheel delta is added to the stage's own wheel value. The stage's
                // ScrollWheel can therefore differ from the game's while the delta stays the same.
                this._scrollDelta = stage.Game.Input.Mouse._scrollDelta;
                this.ScrollWheel = (int)(prev.ScrollWheel + _scrollDelta);
            }

            /// <summary>
            /// Replay snapshot. Example: old Left with JustPressed Right and JustReleased Left
            /// gives Right. Position and wheel are accumulated from recorded deltas.
            /// </summary>
            internal MouseInputState(Replay.InputNode iNode, MouseInputState oldState)
            {
                JustPressed = iNode.MousePressed;
                JustReleased = iNode.MouseReleased;

                Pressed = (oldState.Pressed | JustPressed) & ~JustReleased;

                _posDelta = iNode.MousePositionDelta;

                Position = _posDelta + oldState.Position;

                _scrollDelta = iNode.ScrollWheelDelta;

                // Added in long, then cast back to int.
                ScrollWheel = (int)(oldState.ScrollWheel + _scrollDelta);
            }


            /// <summary>
            /// Priority order: JustPressed, then JustReleased, then Down, otherwise Up.
            /// </summary>
            private PressedState getState(MouseButtons button)
            {
                if (JustPressed.HasAllFlags(button))
                    return PressedState.JustPressed;
                else if (JustReleased.HasAllFlags(button))
                    return PressedState.JustReleased;
                else if (Pressed.HasAllFlags(button))
                    return PressedState.Down;
                else
                    return PressedState.Up;
            }

            /// <summary>
            /// Retorna se o botão esquerdo está pressionado, foi solto, ou foi recém alterado
            /// </summary>
            public PressedState LeftButton { get { return getState(MouseButtons.LeftButton); } }

            /// <summary>
            /// Retorna se o botão do meio está pressionado, foi solto, ou foi recém alterado
            /// </summary>
            public PressedState MiddleButton { get { return getState(MouseButtons.MiddleButton); } }

            /// <summary>
            /// Retorna se o botão direito está pressionado, foi solto, ou foi recém alterado
            /// </summary>
            public PressedState RightButton { get { return getState(MouseButtons.RightButton); } }

            /// <summary>
            /// Retorna se o botão X1 está pressionado, foi solto, ou foi recém alterado
            /// </summary>
            public PressedState XButton1 { get { return getState(MouseButtons.XButton1); } }

            /// <summary>
            /// Retorna se o botão X2 está pressionado, foi solto, ou foi recém alterado
            /// </summary>
            public PressedState XButton2 { get { return getState(MouseButtons.XButton2); } }

            /// <summary>
            /// Retorna o valor da posição atual menos o valor da posição anterior
            /// </summary>
            public Point2 PositionDelta { get { return _posDelta; } }

            /// <summary>
            /// Retorna o valor da <see cref="ScrollWheel"/> atual menos o seu valor anterior
            /// </summary>
            public long ScrollWheelDelta { get { return _scrollDelta; } }

            /// <summary>
            /// Retorna se o mouse sofreu alguma alteração
            /// </summary>
            public bool Changed { get { return JustPressed != 0 || JustReleased != 0 || _scrollDelta != 0 || _posDelta != Point2.Zero; } }
            
            /// <summary>
            /// Indica se a posição do mouse intercepta um retângulo adicionando um tamanho extra
            /// </summary>
            /// <param name="rect">O retângulo a ser avaliado</param>
            /// <param name="radius">Raio extra da área do mouse. Padrão: 0</param>
            public bool Intersects(Microsoft.Xna.Framework.Rectangle rect, float radius = 0)
            {
                return Intersects((BoundingRectangle)rect, radius);
            }

            /// <summary>
            /// Indica se a posição do mouse intercepta um retângulo adicionando um tamanho extra
            /// </summary>
            /// <param name="rect">O retângulo a ser avaliado</param>
            /// <param name="radius">Raio extra da área do mouse. Padrão: 0</param>
            public bool Intersects(BoundingRectangle rect, float radius = 0)
            {
                // The mouse is treated as a circle around Position. With radius 0 it is a single
                // point.
                return new BoundingCircle(Position, radius).Intersects(rect);
            }
            /// <summary>
            /// Indica se a posição do mouse intercepta um círculo adicionando um tamanho extra
            /// </summary>
            /// <param name="circle">O círculo a ser avaliado</param>
            /// <param name="radius">Raio extra da área do mouse. Padrão: 0</param>
            public bool Intersects(BoundingCircle circle, float radius = 0)
            {
                return new BoundingCircle(Position, radius).Intersects(circle);
            }
            /// <summary>
            /// Indica se a posição do mouse intercepta um modelo adicionando um tamanho extra
            /// </summary>
            /// <param name="model">O modelo a ser avaliado</param>
            /// <param name="radius">Raio extra da área do mouse. Padrão: 0</param>
            public bool Intersects(IntersectModel2D model, float radius = 0)
            {
                // A null model never intersects. Any result other than Disjoint counts as a hit.
                if (model == null)
                    return false;
                else
                    return model.Intersects(new BoundingCircle(Position, radius)) != IntersectType.Disjoint;
            }

            /// <summary>
            /// Unlike the pad and keyboard, equality also compares position, wheel and their
            /// deltas.
            /// </summary>
            public bool Equals(MouseInputState other)
            {
                return Pressed == other.Pressed
                        && JustPressed == other.JustPressed
                        && JustReleased == other.JustReleased
                        && _posDelta == other._posDelta
                        && Position == other.Position
                        && _scrollDelta == other._scrollDelta
                        && ScrollWheel == other.ScrollWheel;
            }
            public override bool Equals(object obj)
            {
                if (obj is MouseInputState)
                    return Equals((MouseInputState)obj);
                else
                    return false;
            }
            public override int GetHashCode()
            {
                unchecked
                {
                    // Summed in long under unchecked, then folded to int by long.GetHashCode.
                    long hash = (long)Pressed.GetHashCode() +
                        JustPressed.GetHashCode() +
                        JustReleased.GetHashCode() +
                        Position.GetHashCode() +
                        _posDelta.GetHashCode() +
                        ScrollWheel.GetHashCode() +
                        _scrollDelta.GetHashCode();

                    return hash.GetHashCode();
                }
            }
            public static bool operator ==(MouseInputState s1, MouseInputState s2)
            {
                return s1.Equals(s2);
            }
            public static bool operator !=(MouseInputState s1, MouseInputState s2)
            {
                return !s1.Equals(s2);
            }
        }
    }
}
