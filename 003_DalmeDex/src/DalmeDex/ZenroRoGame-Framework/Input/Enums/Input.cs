#region Using Directives
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace DalmeDex.Input
{
	/// <summary>
	/// This is stored in a byte. Values run from 0 to 3 in the order declared.
	/// </summary>
	public enum LastInput : byte
	{
	    None,             // No input has been updated (G+K)
	    KeyboardMouse,    // Keyboard or mouse was just updated (K+M)
	    Gamepad,          // Gamepad was just updated (GP)
	    Both              // Both systems are in effect (AN)
	}
	//-----------------------------------------
	
	[Flags]
	public enum MouseButtons : byte
	{
	    /// <summary>
	    /// Each button takes one bit, so the five fit in a byte and can be ORed together. None (0)
	    /// means no button is held.
	    /// </summary>
	    None = 0x00,
	    LeftButton = 0x01,
	    RightButton = 0x02,
	    MiddleButton = 0x04,
	    XButton1 = 0x08,
	    XButton2 = 0x10
	}
	//-----------------------------------------
	
	public enum PressedState
	{
	    Up,
	    Down,            // down and remained down from last time
	    JustReleased,
	    JustPressed
	}
	//-----------------------------------------
}
