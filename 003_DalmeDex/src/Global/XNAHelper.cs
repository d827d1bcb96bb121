using System.Linq;
using Microsoft.Xna.Framework;
using UseFullness.Linq;

namespace DalmeDex.Linq
{
	/// <summary>
	/// Contains extensions for the <see cref="Microsoft.Xna.Framework.Color"/> structure.
	/// </summary>
	public static class ColorExtensions
	{
		/// <summary>
		/// Gets the value component for the receiver.
		/// </summary>
		/// <param name="color">The input color.</param>
		/// <returns>The <see cref="Microsoft.Xna.Framework.Color"/>'s value component.</returns>
		public static byte GetHSVValue(this Color color)
		{ return new[] { color.R, color.G, color.B }.Max(); }
		/// <summary>
		/// Gets the chroma component for the receiver.
		/// </summary>
		/// <param name="color">The input color.</param>
		/// <returns>The <see cref="Microsoft.Xna.Framework.Color"/>'s chroma component.</returns>
		public static float GetHSVChroma(this Color color)
		{ return (byte)(new[] { color.R, color.G, color.B }.Max() - new[] { color.R, color.G, color.B }.Min()); }
		/// <summary>
		/// Gets the hue component for the receiver.
		/// </summary>
		/// <param name="color">The input color.</param>
		/// <returns>The <see cref="Microsoft.Xna.Framework.Color"/>'s hue component.</returns>
		public static float GetHSVHue(this Color color)
		{
			var r = color.R;
			var g = color.G;
			var b = color.B;
			//Chroma
			var max = new[] { r, g, b }.Max();
			// When max equals min the color is grey, and its hue is defined as 0.
			var min = new[] { r, g, b }.Min();
			//No calculation when the value is 0
			if (max == min)
				return 0;
			//The value others are compared against
			float val = max - min;
			//Caluclation depending on the color
			float hue;
			// The divisions run in float because val is float. For example, (255, 0, 128): (0 -
			// 128) / 255 ≈ -0.502, plus 6 gives 5.498, times 60 gives about 329.9 degrees.
			if (max == r) hue = (g - b) / val % 6;
			else if (max == g) hue = (b - r) / val + 2;
			else if (max == b) hue = (r - g) / val + 4;
			else hue = 0; //This statement is impossible to reach
			//Keep the hue positive
			if (hue < 0) hue += 6;
			//Return values from 0-360
			return hue * 60;
		}
		/// <summary>
		/// Gets the HSV saturation component for the receiver.
		/// </summary>
		/// <param name="color">The input color.</param>
		/// <returns>The <see cref="Microsoft.Xna.Framework.Color"/>'s HSV saturation value.</returns>
		public static float GetHSVSaturation(this Color color)
		{
			var val = GetHSVValue(color);
			// Chroma and value are both 0–255, so the ratio falls in 0–1. For example, (200, 100,
			// 50) has chroma 150 and value 200, giving 0.75.
			var chroma = GetHSVChroma(color);
			//Whenever chroma or value are 0 the saturation is 0
			if (chroma == 0 || val == 0)
				return 0;
			//Calculate the saturation from chroma and value
			return chroma / val;
		}
	}
}
