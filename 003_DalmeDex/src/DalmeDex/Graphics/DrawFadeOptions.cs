/*
 * Holds the start and end colors for a fade, plus the render settings inherited from
 * DrawOptionsBase. A new instance fades from transparent to black. Fade's constructor reads these
 * values once into its own state, so later edits to an options object do not change a fade that
 * has already been built.
 */
using System;
using Microsoft.Xna.Framework;
using UseFullness;

namespace DalmeDex.Graphics
{
	/// <summary>
	/// Holds the options used to draw a fade between two colors.
	/// </summary>
	public class DrawFadeOptions : DrawOptionsBase, ICloneable<DrawFadeOptions>, ICloneable
	{
		#region Fields

		private Color _colorBegin = Color.Transparent;

		private Color _colorEnd = Color.Black;

		#endregion

		#region Constructors

		public DrawFadeOptions()
		{
		}

		public DrawFadeOptions(Color colorBegin, Color colorEnd)
		{
			ColorBegin = colorBegin;
			ColorEnd = colorEnd;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Color at begin.
		/// </summary>
		public Color ColorBegin
		{
			get { return _colorBegin; }
			set { _colorBegin = value; }
		}

		/// <summary>
		/// Color at end.
		/// </summary>
		public Color ColorEnd
		{
			get { return _colorEnd; }
			set { _colorEnd = value; }
		}

		#endregion

		#region Cloning

		public DrawFadeOptions Clone()
		{
			// Assigns all five base-class render settings and both colors to the copy. A property
			// added to this class or its base must also be added here, or clones will lose it.
			return new DrawFadeOptions
			{
				BlendState = BlendState,
				DepthStencilState = DepthStencilState,
				SamplerState = SamplerState,
				RasterizerState = RasterizerState,
				Effect = Effect,
				ColorBegin = ColorBegin,
				ColorEnd = ColorEnd
			};
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
