/*
 * Records the input changes of one step and moves that record to and from a binary stream. The
 * changes are presses, releases, stick, trigger, mouse and wheel deltas. A node is built in one of
 * three ways: from the live InputState, as an all-zero placeholder through Null, or by reading at
 * a stream offset. Write emits the same fields in the same order that the stream constructor reads
 * them, so the two methods and Size must change together. The step number also serves as the
 * replay identifier.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using DalmeDex.Foundation;
using DalmeDex.Input;
using DalmeDex.Linq;
using Buttons = Microsoft.Xna.Framework.Input.Buttons;

namespace DalmeDex.Replay
{
    internal struct InputNode : IReplayNode, IStep, IGameElement
    {
        /// <summary>
        /// This is the byte length of one node as the stream constructor reads it. The step takes
        /// 4, six button masks take 24, two stick vectors take 16, two triggers take 8, two mouse
        /// masks take 2, the mouse delta takes 8 and the wheel takes 8, for a total of 70.
        /// </summary>
        public const int Size = 70;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int _step;

        public readonly Buttons
            JustPressed, JustReleased,
            KeyboardPressed, KeyboardReleased,
            GamepadPressed, GamepadReleased;

        public readonly Vector2 ThumbstickLeftDelta, ThumbstickRightDelta;

        public readonly float TriggerLeftDelta, TriggerRightDelta;

        public readonly MouseButtons MousePressed, MouseReleased;
        public readonly Point2 MousePositionDelta;
        public readonly long ScrollWheelDelta;

        /// <summary>
        /// The game is not serialized, so every construction path takes it from the caller or from
        /// the input state.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ZenroRoGame _game;

        #region Constructors

        /// <summary>
        /// Initializes new instance of this structure.
        /// </summary>
        /// <param name="inputState">Input state, whose states will be stored.</param>
        internal InputNode(InputState inputState)
        {
            JustPressed = inputState.JustPressed;
            JustReleased = inputState.JustReleased;

            // Keyboard and gamepad changes are kept apart from the combined masks, so Changed,
            // AnyPressed and AnyReleased each test every source.
            KeyboardPressed = inputState.Keyboard.JustPressed;
            KeyboardReleased = inputState.Keyboard.JustReleased;

            GamepadPressed = inputState.Gamepad.JustPressed;
            GamepadReleased = inputState.Gamepad.JustReleased;

            ThumbstickLeftDelta = inputState.Gamepad.ThumbstickLeftDelta;
            ThumbstickRightDelta = inputState.Gamepad.ThumbstickRightDelta;

            TriggerLeftDelta = inputState.Gamepad.TriggerLeftDelta;
            TriggerRightDelta = inputState.Gamepad.TriggerRightDelta;

            MousePressed = inputState.Mouse.JustPressed;
            MouseReleased = inputState.Mouse.JustReleased;

            MousePositionDelta = inputState.Mouse.PositionDelta;
            ScrollWheelDelta = inputState.Mouse.ScrollWheelDelta;

            _step = inputState.Step;
            _game = inputState.Game;
        }

        /// <summary>
        /// Initializes new empty instance of this structure.
        /// </summary>
        /// <param name="game">The game, in which this structure will be used.</param>
        /// <param name="step">The step this structure belongs to.</param>
        private InputNode(ZenroRoGame game, int step)
        {
            _game = game;
            _step = step;
            // Every field is zeroed, so Changed, AnyPressed and AnyReleased are all false for this
            // node.
            JustPressed = JustReleased = KeyboardPressed = KeyboardReleased = GamepadPressed = GamepadReleased = 0;
            MousePressed = MouseReleased = (MouseButtons)0;
            ScrollWheelDelta = 0;

            ThumbstickLeftDelta = ThumbstickRightDelta = Vector2.Zero;
            MousePositionDelta = Point2.Zero;
            TriggerLeftDelta = TriggerRightDelta = 0;
        }

        /// <summary>
        /// Initializes new instance of this structure.
        /// </summary>
        /// <param name="game">The game, in which this structure will be used.</param>
        /// <param name="stream">Stream to take data from.</param>
        /// <param name="offset">Offset from which this structure will be taken.</param>
        internal InputNode(ZenroRoGame game, Stream stream, ref long offset)
        {
            // Both the position and the seek go to the absolute offset, so reading starts exactly
            // there wherever the stream was left.
            stream.Position = offset;
            stream.Seek(offset, SeekOrigin.Begin);
            // The reader is never disposed, because disposing a BinaryReader by default also
            // closes the underlying stream.
            BinaryReader bin = new BinaryReader(stream);
            _game = game;

            _step = bin.ReadInt32();

            JustPressed = (Buttons)bin.ReadInt32();
            JustReleased = (Buttons)bin.ReadInt32();

            KeyboardPressed = (Buttons)bin.ReadInt32();
            KeyboardReleased = (Buttons)bin.ReadInt32();

            GamepadPressed = (Buttons)bin.ReadInt32();
            GamepadReleased = (Buttons)bin.ReadInt32();

            ThumbstickLeftDelta = new Vector2(bin.ReadSingle(), bin.ReadSingle());
            ThumbstickRightDelta = new Vector2(bin.ReadSingle(), bin.ReadSingle());

            TriggerLeftDelta = bin.ReadSingle();
            TriggerRightDelta = bin.ReadSingle();

            // Mouse button masks take one byte each, unlike the four-byte button masks.
            MousePressed = (MouseButtons)bin.ReadByte();
            MouseReleased = (MouseButtons)bin.ReadByte();

            MousePositionDelta = new Point2(bin.ReadInt32(), bin.ReadInt32());
            ScrollWheelDelta = bin.ReadInt64();

            // The position just past the bytes read is handed back through offset, so a caller can
            // pass it straight into the next read.
            offset = stream.Position;
        }

        #endregion

        internal void Write(Stream stream)
        {
            if (stream == null) throw new System.ArgumentNullException("stream");

            BinaryWriter bin = new BinaryWriter(stream);
            // The order here must match the stream constructor field for field, starting with the
            // step; any mismatch shifts every later value when it is read back.
            bin.Write(_step);

            bin.Write((int)JustPressed);
            bin.Write((int)JustReleased);

            bin.Write((int)KeyboardPressed);
            bin.Write((int)KeyboardReleased);

            bin.Write((int)GamepadPressed);
            bin.Write((int)GamepadReleased);

            bin.Write(ThumbstickLeftDelta.X);
            bin.Write(ThumbstickLeftDelta.Y);
            bin.Write(ThumbstickRightDelta.X);
            bin.Write(ThumbstickRightDelta.Y);

            bin.Write(TriggerLeftDelta);
            bin.Write(TriggerRightDelta);

            // Casting to byte keeps only the low eight bits of each mouse mask, which matches the
            // single-byte read.
            bin.Write((byte)MousePressed);
            bin.Write((byte)MouseReleased);

            bin.Write(MousePositionDelta.X);
            bin.Write(MousePositionDelta.Y);
            bin.Write(ScrollWheelDelta);
        }

        /// <summary>
        /// This gives a placeholder for a step that has no recorded input, built without needing an
        /// InputState.
        /// </summary>
        internal static InputNode Null(ZenroRoGame game, int step)
        {
            return new InputNode(game, step);
        }

        #region Properties

        public bool Changed
        {
            get
            {
                // This is true when any recorded field is nonzero. For example, a node where only
                // the scroll wheel moved by 120 still counts as changed.
                return
                    JustPressed != 0
                    || JustReleased != 0
                    || GamepadPressed != 0
                    || GamepadReleased != 0
                    || KeyboardPressed != 0
                    || KeyboardReleased != 0
                    || ThumbstickLeftDelta != Vector2.Zero
                    || ThumbstickRightDelta != Vector2.Zero
                    || TriggerLeftDelta != 0
                    || TriggerRightDelta != 0
                    || MousePressed != 0
                    || MouseReleased != 0
                    || MousePositionDelta != Point2.Zero
                    || ScrollWheelDelta != 0;
            }
        }

        public bool AnyPressed
        {
            get
            {
                // Presses from every source count, the mouse included, but stick, trigger and
                // wheel movement do not.
                return JustPressed != 0 || GamepadPressed != 0 || KeyboardPressed != 0
                    || MousePressed != MouseButtons.None;
            }
        }

        public bool AnyReleased
        {
            get
            {
                return JustReleased != 0 || KeyboardReleased != 0 || GamepadReleased != 0
                   || MouseReleased != MouseButtons.None;
            }
        }

        #endregion

        #region Implementation of IStep

        public int Step
        {
            get { return _step; }
        }

        #endregion

        #region Implementation of IGameElement

        public ZenroRoGame Game
        {
            get { return _game; }
        }

        #endregion

        #region Implementation of IReplayNode

        /// <summary>
        /// The step number acts as the node's identifier.
        /// </summary>
        int IReplayNode.Identifier { get { return Step; } }

        NodeKey IReplayNode.Key
        {
            get { return new NodeKey(this); }
        }

        #endregion
    }
}
