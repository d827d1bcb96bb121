/*
 * Flag and press-state helpers for input and rectangle-mode enums, called as extension methods on
 * a value; the flag tests mask the value with the given bits and compare the result.
 */
using System.Runtime.CompilerServices;
using DalmeDex.Input;
using DalmeDex.Graphics;
using Buttons = Microsoft.Xna.Framework.Input.Buttons;

namespace DalmeDex.Linq
{
    /// <summary>
    /// Contains methods, extending enumumeration structures.
    /// </summary>
    public static class EnumExtensions
    {
        #region Flags

        public static bool HasAllFlags(this Buttons curValue, Buttons flags)
        {
            // Every bit of flags must be set, so an empty flags value yields true.
            return (curValue & flags) == flags;
        }

        public static bool HasAllFlags(this MouseButtons curValue, MouseButtons flags)
        {
            return (curValue & flags) == flags;
        }

        public static bool HasAnyFlags(this Buttons curValue, Buttons flags)
        {
            // At least one shared bit is needed, so an empty flags value yields false.
            return (curValue & flags) != 0;
        }

        public static bool HasAnyFlags(this MouseButtons curValue, MouseButtons flags)
        {
            return (curValue & flags) != 0;
        }

        public static bool HasAllFlags(this RectangleMode curValue, RectangleMode flags)
        {
            return (curValue & flags) == flags;
        }

        public static bool HasAnyFlags(this RectangleMode curValue, RectangleMode flags)
        {
            return (curValue & flags) != 0;
        }

        #endregion

        public static bool IsDown(this PressedState state)
        {
            // A button first pressed on this step already counts as down.
            return state == PressedState.Down || state == PressedState.JustPressed;
        }

        public static bool IsUp(this PressedState state)
        {
            return state == PressedState.Up || state == PressedState.JustReleased;
        }
    }
}
