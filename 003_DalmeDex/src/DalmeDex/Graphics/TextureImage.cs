/*
 * Pairs a Texture2D with read-only tables of named integers, floats, rectangles and points.
 * Constructors that take an Image first build a texture in genTex, then chain to the main
 * constructor. That constructor checks the texture and drawing system and wraps the tables. Size
 * properties read directly from the texture. The Draw2DSprite overloads hand this image to the
 * DrawingSystem. Disposal and IsDisposed both go through the texture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DalmeDex.Foundation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Drawing.Drawing2D;
using UseFullness;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace DalmeDex.Graphics
{
	public sealed class TextureImage : IGameElement, IDisposableCheck
	{
		#region Fields

		private readonly DrawingSystem _drawing;

		private ReadOnlyDictionary<string, Rectangle> _rectangles;
		private ReadOnlyDictionary<string, Point2> _points;
		private ReadOnlyDictionary<string, int> _integers;
		private ReadOnlyDictionary<string, float> _floats;

		#endregion

		#region Constructors

		public TextureImage(DrawingSystem drawing, Texture2D texture,
			IDictionary<string, int> integers, IDictionary<string, float> floats,
			IDictionary<string, Rectangle> rectangles, IDictionary<string, Point2> points)
		{
			// The texture is checked before the drawing system, so a null or disposed texture is
			// reported first.
			if (texture == null)
				throw new ArgumentNullException("texture");
			if (texture.IsDisposed)
				throw new ObjectDisposedException("texture");

			_drawing = drawing.CheckNullDisposed();
			drawing.GraphicsDevice.ParentMismatch(texture, texture.GraphicsDevice);
			// A missing table becomes an empty one, so the table properties never return null and
			// lookups simply find nothing.
			if (points == null)
				points = new Dictionary<string, Point2>();
			if (rectangles == null)
				rectangles = new Dictionary<string, Rectangle>();
			if (integers == null)
				integers = new Dictionary<string, int>();
			if (floats == null)
				floats = new Dictionary<string, float>();

			_points = new ReadOnlyDictionary<string, Point2>(points);
			_rectangles = new ReadOnlyDictionary<string, Rectangle>(rectangles);
			_integers = new ReadOnlyDictionary<string, int>(integers);
			_floats = new ReadOnlyDictionary<string, float>(floats);
			Texture = texture;
		}

		/// <summary>
		/// Builds an image with all four tables empty.
		/// </summary>
		public TextureImage(DrawingSystem drawing, Texture2D texture):
			this(drawing, texture, null, null, null, null) { }

		public TextureImage(DrawingSystem drawing, Image image, bool premultiply,
			IDictionary<string, int> integers, IDictionary<string, float> floats,
			IDictionary<string, Rectangle> rectangles, IDictionary<string, Point2> points):
			this(drawing, genTex(image, drawing, premultiply), integers, floats, rectangles, points) { }

		public TextureImage(DrawingSystem drawing, Image image,
			IDictionary<string, int> integers, IDictionary<string, float> floats,
			IDictionary<string, Rectangle> rectangles, IDictionary<string, Point2> points):
			this(drawing, image, false, integers, floats, rectangles, points) { }

		/// <summary>
		/// Premultiply defaults to false, and all four tables start empty.
		/// </summary>
		public TextureImage(DrawingSystem drawing, Image image, bool premultiply = false):
			this(drawing, image, premultiply, null, null, null, null) { }

		/// <summary>
		/// Runs as a constructor argument, before the main constructor body. That is why it checks
		/// image and drawing itself: it needs drawing.GraphicsDevice to create the texture.
		/// </summary>
		private static Texture2D genTex(Image image, DrawingSystem drawing, bool premultiply)
		{
			if (image == null)
				throw new ArgumentNullException("image");
			drawing.CheckNullDisposed();

			// Create standard PNG format bitmap containing image
			using (Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
			{
				// Drawing the source into a new 32bpp ARGB bitmap gives every input the same pixel
				// format before encoding.
				using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bitmap))
					gfx.DrawImage(image, 0, 0, image.Width, image.Height);

				// Save bitmap as PNG
				Texture2D texture;
				using (MemoryStream mem = new MemoryStream())
				{
					bitmap.Save(mem, ImageFormat.Png);
					// Saving leaves the stream position at the end. Rewinding to the start lets
					// FromStream read the PNG that was just written.
					mem.Seek(0, SeekOrigin.Begin);
					texture = Texture2D.FromStream(drawing.GraphicsDevice, mem);
				}
				// Premultiplication is applied to the loaded texture, after decoding.
				if (premultiply)
					DrawingSystem.premultiply(texture);
				return texture;
			}
		}

		#endregion

		#region Properties
		/// <summary>
		/// The actual image.
		/// </summary>
		public Texture2D Texture { get; private set; }

		public int Width
		{
			get { return Texture.Width; }
		}

		public int Height
		{
			get { return Texture.Height; }
		}

		public Rectangle Bounds
		{
			get
			{
				// X and Y stay 0, so a 64x32 texture gives the rectangle (0, 0, 64, 32).
				return new Rectangle
				{
					Width = Width,
					Height = Height
				};
			}
		}

		public Size Size
		{
			get { return new Size(Width, Height); }
		}
		public Vector2 Center
		{
			get { return Size.Center; }
		}

		public GraphicsDevice GraphicsDevice
		{
			get { return Texture.GraphicsDevice; }
		}

		public ZenroRoGame Game
		{
			get { return Drawing.Game; }
		}

		public DrawingSystem Drawing
		{
			get { return _drawing; }
		}

		public ReadOnlyDictionary<string, Rectangle> Rectangles
		{
			get { return _rectangles; }
			private set { _rectangles = value; }
		}

		public ReadOnlyDictionary<string, Point2> Points
		{
			get { return _points; }
			private set { _points = value; }
		}

		public ReadOnlyDictionary<string, int> Integers
		{
			get { return _integers; }
			private set { _integers = value; }
		}

		public ReadOnlyDictionary<string, float> Floats
		{
			get { return _floats; }
			private set { _floats = value; }
		}

		#endregion

		#region Methods
		public void Draw2DSprite(Vector2 position, DrawSpriteOptions options)
		{
			Drawing.Draw2DSprite(this, position, options);
		}

		public void Draw2DSprite(Point2 point, DrawSpriteOptions options)
		{
			// Converts the point to a Vector2 and then takes the same path as the Vector2
			// overload.
			Drawing.Draw2DSprite(this, (Vector2) point, options);
		}
		#endregion

		public bool IsDisposed
		{
			// This reflects the texture's own state, so if the texture is disposed elsewhere, this
			// image also reports itself disposed.
			get { return Texture.IsDisposed; }
		}

		public void Dispose()
		{
			// Makes repeated Dispose calls do nothing.
			if (IsDisposed)
				return;
			Texture.Dispose();
		}
	}
}
