using System;
using DalmeDex.Configuration;
using DalmeDex.Foundation;
using Microsoft.Xna.Framework;
using UseFullness;

namespace DalmeDex.Graphics
{
	/// <summary>
	/// A full-screen rectangle whose tint moves linearly from ColorBegin to ColorEnd over MaxAge
	/// steps of the owner.
	/// </summary>
	public class Fade : IDrawUpdate, IGameElement, IDisposableCheck
	{
		#region Private Fields

		/// <summary>
		/// The <see cref="FadeUser"/> who manages this <see cref="Fade"/>.
		/// </summary>
		private readonly FadeUser _owner;

		/// <summary>
		/// Holds draw options that we use to draw a rectangle.
		/// </summary>
		private DrawRectangleOptions rectOptions;

		/// <summary>
		/// Method to call when the Fade object ends.
		/// </summary>
		private Action endAction;

		#endregion

		#region Internal Constructors

		internal Fade(FadeUser owner, int maxAge, DrawFadeOptions options, Action endAction)
		{
			// MaxAge is the divisor in Update, so zero or a negative value is refused.
			if (maxAge < 1)
				throw new ArgumentOutOfRangeException("maxAge");
			// With no options, the default transparent-to-black fade is used.
			if (options == null)
				options = new DrawFadeOptions();

			// Set fields
			_owner = owner;
			// Age is measured from the owner's step at creation, not from elapsed game time.
			BeginStep = owner.Step;
			MaxAge = maxAge;
			this.endAction = endAction;
			ColorBegin = options.ColorBegin;
			ColorEnd = options.ColorEnd;
			// The options are copied into a private object, so later changes to the caller's
			// instance do not affect this fade. The tint starts at ColorBegin.
			rectOptions = new DrawRectangleOptions
			{
				Tint = options.ColorBegin,
				BlendState = options.BlendState,
				SamplerState = options.SamplerState,
				RasterizerState = options.RasterizerState,
				DepthStencilState = options.DepthStencilState,
				Effect = options.Effect
			};
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Color at begin.
		/// </summary>
		public Color ColorBegin { get; private set; }

		/// <summary>
		/// Color at end.
		/// </summary>
		public Color ColorEnd { get; private set; }

		/// <summary>
		/// Color at this current age.
		/// </summary>
		public Color ColorCurrent
		{
			get { return rectOptions.Tint; }
		}

		/// <summary>
		/// Step at which the fade begins.
		/// </summary>
		public int BeginStep { get; private set; }

		/// <summary>
		/// Max amount of time this fade remains in use.
		/// </summary>
		public int MaxAge { get; private set; }

		/// <summary>
		/// Amount of time this <see cref="Fade"/> has existed.
		/// </summary>
		public int Age
		{
			get { return _owner.Step - BeginStep; }
		}

		#endregion

		#region Implementation of IDrawUpdate

		public void Update(GameTime gameTime)
		{
			// At age 0 the tint is still ColorBegin from the constructor.
			if (Age == 0)
				return;
			// Age == MaxAge still reaches exactly ColorEnd. Only the step after that ends the
			// fade.
			if (Age > MaxAge)
			{
				// Call end action and dispose
				if (endAction != null)
					endAction();
				// The end action runs before disposal.
				Dispose();
			}
			else
				rectOptions.Tint = Color.Lerp(ColorBegin, ColorEnd, ((float) Age)/MaxAge);
		}

		/// <summary>
		/// We full screenspace draw here.
		/// </summary>
		private static readonly Rectangle _rect = new Rectangle(0, 0, ScreenResolution.InternalWidth, ScreenResolution.InternalHeight);

		public void Draw(GameTime gameTime)
		{
			Game.Drawing.Draw2DRectangle(_rect, rectOptions);
		}

		#endregion

		#region Implementation of IGameElement

		private ZenroRoGame Game
		{
			get { return _owner.Game; }
		}

		ZenroRoGame IGameElement.Game
		{
			get { return Game; }
		}

		#endregion

		#region Disposal/Finalizing

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			if (IsDisposed)
				return;
			Dispose(true);
			IsDisposed = true;
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		~Fade()
		{
			Dispose(false);
		}

		#endregion
	}
}
