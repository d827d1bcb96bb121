using System.IO;
using System.Diagnostics;
using System;
using UseFullness.Linq;

namespace DalmeDex
{
	/// <summary>
	/// Represents a file that is loadable via the Content.Load function.
	/// </summary>
	public class FileLoader
	{
		/// <summary>
		/// Gets the subdirectory in the content folder that the file is stored in.
		/// </summary>
		public virtual string SubDir { get { return ""; } }

		const string invalidPathCharMessage = "The name contained invalid path characters.";

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string _name;
		/// <summary>
		/// Gets or sets the name of the loadable file, including the extension but <b>not</b> any directory path information.
		/// </summary>
		public string FilePath { get { return _name; } set {
			if (String.IsNullOrWhiteSpace(value))
				throw new InvalidOperationException("The name cannot be null, empty, or contain only whitespace.");
			if (value.ContainsAny(Path.GetInvalidPathChars()))
				throw new InvalidOperationException(invalidPathCharMessage);
			_name = value;
		} }

		/// <summary>
		/// Constructs a new instance of the FileLoader.
		/// </summary>
		/// <param name="FilePath">The name of the file to be loaded, including the extension but <b>not</b> any path information.</param>
		public FileLoader(string FilePath)
		{
			// Validating first makes bad input raise ArgumentException here. The FilePath setter
			// would raise InvalidOperationException for the same input.
			ValidateName(FilePath);
			this.FilePath = FilePath;
		}

		/// <summary>
		/// Loads the file into a stream.
		/// </summary>
		/// <param name="FilePath">The path of the file which should be loaded into a stream.</param>
		/// <returns>A stream containing the data from the loaded file.</returns>
		protected internal virtual Stream LoadStream(string FilePath)
		{
			// This check is outside the try block, so a missing file surfaces as
			// FileNotFoundException and is not wrapped.
			if (!FileExists(FilePath))
				throw new FileNotFoundException("The specified path does not exist.", FilePath);
			try
			{
				var path = Path.Combine(ZenroRoGame.ContentPath, SubDir, FilePath);
				// The file is opened read-only, and other readers are still allowed.
				return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
				// Any failure while opening is wrapped in an IOException, with the original
				// exception as the inner one.
				throw new IOException("An error occurred when loading the stream.", e);
			}
		}
		public Stream LoadStream()
		{
			return LoadStream(FilePath);
		}
		/// <summary>
		/// Whether or not the file specified exists in the enclosing folder.
		/// </summary>
		/// <param name="FilePath">The path of the file being checked.</param>
		/// <returns><b>True</b> if the file exists.</returns>
		public virtual bool FileExists(string FilePath)
		{
			// The path is ContentPath, then SubDir, then the name. For example, a TextureLoader
			// for "hero.tmad" checks ContentPath/gfx/hero.tmad.
			ValidateName(FilePath);  var path = Path.Combine(ZenroRoGame.ContentPath, SubDir, FilePath);
			Debug.WriteLine("Checking path: {0}", path);
			return File.Exists(path);
		}

		protected void ValidateName(string FilePath)
		{
			if (FilePath == null) throw new ArgumentNullException("FilePath");
			if (String.IsNullOrWhiteSpace(FilePath))
				throw new ArgumentException("The specified file path was an empty string or contained only whitespace.", "FilePath");
			if (FilePath.ContainsAny(Path.GetInvalidPathChars()))
				throw new ArgumentException(invalidPathCharMessage, "FilePath");
		}

		/// <summary>
		/// Lets a string be passed wherever a FileLoader is expected. A null or blank string
		/// throws.
		/// </summary>
		public static implicit operator FileLoader(string FilePath)
		{ return new FileLoader(FilePath); }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="FileLoader"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="FileLoader"/>.</returns>
		public override string ToString()
		{
			// The doubled braces are literal braces, so "a.tmad" gives "{Loader:a.tmad}".
			return String.Format("{{Loader:{0}}}", FilePath);
		}

		/// <summary>
		/// Trims the value and appends Extension unless the value already ends with it, ignoring
		/// case. For example, " hero " gives "hero.tmad", "HERO.TMAD" stays as it is, and null
		/// returns null.
		/// </summary>
		internal static string ConvertExtension(string val, string Extension)
		{
			if (val == null) return null;
			val = val.Trim();
			if (!val.EndsWith(Extension, StringComparison.InvariantCultureIgnoreCase))
				val += Extension;
			return val;
		}
	}

	/// <summary>
	/// Represents a texture that is loadable via the Content.Load function.
	/// </summary>
	public class TextureLoader : FileLoader
	{
		/// <summary>
		/// The file extension used by Textures.
		/// </summary>
		public const string Extension = ".tmad";

		protected const string Dir = "gfx";

		/// <summary>
		/// Constructs a new instance of the TextureLoader with the specified name.
		/// <seealso cref="FileLoader.FilePath"/>
		/// </summary>
		/// <param name="FilePath">The name of the texture to be loaded.</param>
		public TextureLoader(string FilePath)
			: base(FilePath)
		{
		}

		/// <summary>
		/// Gets the subdirectory in the content folder that the file is stored in.
		/// </summary>
		public override string SubDir
		{
			// Textures resolve under the "gfx" subdirectory.
			get { return Dir; }
		}

		public static implicit operator TextureLoader(string FilePath)
		{ return new TextureLoader(FilePath); }
	}

	/// <summary>
	/// Audio files resolve under the "sfx" subdirectory.
	/// </summary>
	public class AudioLoader : FileLoader
	{
		/// <summary>
		/// The file extension used by audio files.
		/// </summary>
		public const string Extension = ".amad";

		protected const string Dir = "sfx";

        /// <summary>
        /// Constructs a new instance of the AudioLoader with the specified name.
        /// <seealso cref="FileLoader.FilePath"/>
        /// </summary>
        /// <param name="FilePath">The name of the audio file to be loaded.</param>
        public AudioLoader(string FilePath)
            : base(FilePath)
        {
        }

		/// <summary>
		/// Gets the subdirectory in the content folder that the file is stored in.
		/// </summary>
		public override string SubDir
		{
			get { return Dir; }
		}

		public static implicit operator AudioLoader(string FilePath)
		{ return new AudioLoader(FilePath); }
	}
}
