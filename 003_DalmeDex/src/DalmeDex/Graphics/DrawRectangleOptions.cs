using Microsoft.Xna.Framework;

namespace DalmeDex.Graphics
{
	/// <summary>
	/// Holds the options used to draw a solid or gradient rectangle.
	/// </summary>
	public class DrawRectangleOptions : DrawOptionsBase
	{
		/// <summary>
		/// Color of the rectangle.
		/// </summary>
		public Color Tint { get; set; } = Color.White;

		/// <summary>
		/// Whether the rectangle is solid or a gradient, and the gradient's direction.
		/// </summary>
		public RectangleMode RectangleMode { get; set; }
	}
}
