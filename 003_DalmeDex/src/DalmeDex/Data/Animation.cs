using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DalmeDex.Foundation;
using UseFullness;
using UseFullness.Linq;

namespace DalmeDex.Graphics
{
    /// <summary>
    /// Represents a simple graphical animation which occurs procedurally.
    /// </summary>
    public class Animation : IGameElement
    {
        #region Texture

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        TextureImage _texture;

        /// <summary>
        /// Gets the texture in which this animated graphic is drawn from.
        /// </summary>
        public TextureImage Texture 
        { 
            get
            {
                // A disposed texture is swapped for the drawing system's BrokenTexture, reached
                // through the disposed texture's Game. The swap is stored in the field, so later
                // reads return the broken texture directly.
                if (_texture.IsDisposed)
                    _texture = _texture.Game.Drawing.BrokenTexture;
                return _texture;
            }
        }

        #endregion

        #region Delay

        /// <summary>
        /// Gets the delay in frames before the next animation step occurs.
        /// </summary>
        public int FrameDelay { get; private set; }

        #endregion

        #region Frames

        /// <summary>
        /// Gets the frames within this animation.
        /// </summary>
        public ReadOnlyList<AnimationFrame> Frames { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialzes a new instance of the <see cref="Animation"/> class.
        /// </summary>
        /// <param name="texture">The texture containing the images used in this animation.</param>
        /// <param name="frameDelay">The delay in frames before the next animation step occurs.</param>
        /// <param name="frames">The frames contained in this animation.</param>
        public Animation(TextureImage texture, int frameDelay, params AnimationFrame[] frames)
            : this(frames, texture, frameDelay) { }
        /// <summary>
        /// Initialzes a new instance of the <see cref="Animation"/> class.
        /// </summary>
        /// <param name="textureName">The name of a loaded texture which contains the images used in this animation.</param>
        /// <param name="drawing">The drawing system containing <paramref name="textureName"/>.</param>
        /// <param name="frameDelay">The delay in frames before the next animation step occurs.</param>
        /// <param name="frames">The frames contained in this animation.</param>
        public Animation(string textureName, DrawingSystem drawing, int frameDelay, params AnimationFrame[] frames) 
            : this(frames, textureName, drawing, frameDelay) { }

        /// <summary>
        /// Initialzes a new instance of the <see cref="Animation"/> class.
        /// </summary>
        /// <param name="frames">The frames contained in this animation.</param>
        /// <param name="texture">The texture containing the images used in this animation.</param>
        /// <param name="frameDelay">The delay in frames before the next animation step occurs.</param>
        /// <exception cref="ArgumentNullException"><paramref name="frames"/> or <paramref name="texture"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="frames"/> contains zero elements.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="frameDelay"/> is negative.</exception>
        public Animation(IEnumerable<AnimationFrame> frames, TextureImage texture, int frameDelay)
        {
            if (texture == null)
                throw new ArgumentNullException("texture");

            if (frames == null)
                throw new ArgumentNullException("frames");
            // Zero is allowed and means every frame lasts a single step.
            if (frameDelay < 0)
                throw new ArgumentOutOfRangeException("frameDelay");

            if (frames.IsEmpty())
                throw new ArgumentException("Collection contained zero elements.", "frames");

            // Lists and arrays are wrapped as they are. Any other sequence is copied once with
            // ToArray.
            var fits = frames as IList<AnimationFrame> ?? frames.ToArray();
            Frames = new ReadOnlyList<AnimationFrame>(fits);

            _texture = texture;
            FrameDelay = frameDelay;
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="Animation"/> class.
        /// </summary>
        /// <param name="frames">The frames contained in this animation.</param>
        /// <param name="textureName">The name of a loaded texture which contains the images used in this animation.</param>
        /// <param name="drawing">The drawing system containing <paramref name="textureName"/>.</param>
        /// <param name="frameDelay">The delay in frames before the next animation step occurs.</param>
        /// <exception cref="ArgumentNullException"><paramref name="frames"/> or <paramref name="textureName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="frames"/> contains zero elements; or <paramref name="textureName"/>
        /// represents an invalid texture in <paramref name="drawing"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="frameDelay"/> is negative.</exception>
        public Animation(IEnumerable<AnimationFrame> frames, string textureName, DrawingSystem drawing, int frameDelay)
            : this(frames, ExceptionHelper.CheckNullDisposed(drawing).GetLoadedTexture(textureName, "textureName"), frameDelay) { }

        #endregion

        #region Frame access

        /// <summary>
        /// Gets the total number of frames within this animation.
        /// </summary>
        public int Count { get { return Frames.Count; } }

        /// <summary>
        /// Gets the number of animation steps within a single loop of this instance's animation sequence.
        /// </summary>
        public int LengthSteps { get { return Count * (FrameDelay + 1); } }

        /// <summary>
        /// Gets the index of the current frame for a given animation step.
        /// </summary>
        /// <param name="step">The animation step to access the current frame index for.</param>
        /// <returns>The index of the current frame in <see cref="Frames"/> for the given <paramref name="step"/>.</returns>
        public int CurFrameIndex(int step)
        {
            // Negative steps wrap backwards, so the animation loops in both directions. With
            // LengthSteps 12, step -13 becomes -1 through the modulo and then 11.
            while (step < 0)
            {
                if (step <= -LengthSteps)
                    step %= LengthSteps;
                step += LengthSteps;
            }
            // Steps past one full loop wrap around to the start.
            if (step >= LengthSteps)
                step %= LengthSteps;
            // Each frame lasts FrameDelay + 1 steps. With 4 frames and FrameDelay 2, LengthSteps
            // is 12 and step 7 gives frame 7 / 3 = 2.
            return step / (FrameDelay + 1);
        }

        /// <summary>
        /// Gets the current frame for a given animation step.
        /// </summary>
        /// <param name="step">The animation step to access the current frame for.</param>
        /// <returns>The current <see cref="AnimationFrame"/> in <see cref="Frames"/> for the given <paramref name="step"/>.</returns>
        public AnimationFrame CurFrame(int step)
        {
            var index = CurFrameIndex(step);
            return Frames[index];
        }

        #endregion

        /// <summary>
        /// Gets the game which this animation is utilized by.  The animation's <see cref="Texture"/> must not be 
        /// <c>null</c> or in a disposed state.
        /// </summary>
        public ZenroRoGame Game
        {
            // This goes through Texture, so a disposed texture is replaced before its Game is
            // read.
            get { return Texture.Game; }
        }
    }
}
