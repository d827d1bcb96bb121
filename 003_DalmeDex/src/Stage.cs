using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using UseFullness;
using UseFullness.Linq;

using DalmeDex.Foundation;
using DalmeDex.Input;

using Microsoft.Xna.Framework;
using DalmeDex.Configuration;

namespace DalmeDex
{
    /// <summary>
    /// Represents a game stage that maintains <see cref="Sprite"/> objects.
    /// </summary>
    /// <remarks>A stage manages all of a user's sprites, and like the figure
    /// after which it is named, only one sprite may "be seen" (that is,
    /// rendered) at a time. Other stages may remain behind in the update
    /// cycle, assuming the game, and the stage itself is being updated. 
    /// 
    /// A stage also takes care of initializing asset loading. It gets loaded
    /// on the loading thread (so an overridden constructor should not
    /// reference variables). In addition, for <see cref="CommandUser"/> to
    /// be added, it must first be declared.</remarks>
    public abstract class Stage : CommandUser, IAudioTextureLoader
    {
        /// <summary>
        /// Initializes a <see cref="Stage"/> instance.
        /// </summary>
        public Stage(GameState gameState)
            : base(gameState)
        {
            // Updates per second implied by the target step, rounded. A 1/60 s target gives 60.
            int fps = (int)Math.Round(1 / this.Game.TargetElapsedTime.TotalSeconds);
            _nominalFps = fps;

            _curFPS = (float)fps;
        }

        internal void DoInitialize()
        {
            // The generator is created before Initialize so that Initialize can use
            // RandomGenerator. It stays null until DoInitialize runs, and it can also be null if
            // CreateRandomGen returns null.
            this._randomGen = this.CreateRandomGen(this.GetDefaultSeed());
            this.Initialize();
        }

        /// <summary>
        /// Initialize method
        /// </summary>
        protected virtual void Initialize() { }
        readonly StructRefObfuscate<int> _nominalFps;
        RandomGen _randomGen;
        LinkedList<ParticleEmitter3D> _partEmitters = new LinkedList<ParticleEmitter3D>();

        internal void Register(ParticleEmitter3D emitter)
        {
            this._partEmitters.AddLast(emitter);
        }

        /// <summary>
        /// Gets the textures to load for this stage.
        /// </summary>
        public abstract TextureLoader[] Texture2DList
        {
            get;
        }

        #region InputState

        /// <summary>
        /// Gets the current <see cref="DalmeDex.Input.InputState"/> which corresponds
        /// to the most recent updated state of various inputs.
        /// </summary>
        /// <remarks><c>InputState</c> creates many objects which may contribute to memory
        /// allocation overhead when frequently called. Hence, the object should be checked
        /// for <c>null</c> and saved in a temporary variable for multiple uses.</remarks>
        public DalmeDex.Input.InputState Input
        {
            get;
            private set;
        }

        #endregion

        StructRefObfuscate<double> _seconds = 0;
        StructRefObfuscate<float> _curFPS = 0;
        /// <summary>
        /// Counts the updates flagged IsRunningSlowly within the current measuring window.
        /// </summary>
        int slowCount = 0;
        /// <summary>
        /// Gets whether the current sprite is the active one in the game.
        /// </summary>
        public sealed override bool IsCurrent
        {
            get
            {
                return ReferenceEquals(this, this.GameState.CurrentStage);
            }
        }

        #region Replay

        /// <summary>
        /// Gets whether a replay is being recorded or played.
        /// </summary>
        /// <remarks><c>ReplayActive</c> x -&gt; x <c>||</c> <c><see cref="ReplayRecording"/></c> <c>||</c> <c><see cref="ReplayPlaying"/></c>.</remarks>
        /// <seealso cref="ReplayRecording"/>
        /// <seealso cref="ReplayPlaying"/>
        public virtual bool ReplayActive
        {
            get
            {
                return this.ReplayRecording || this.ReplayPlaying;
            }
        }

        /// <summary>
        /// Gets whether the replay recording is in progress.
        /// </summary>
        public bool ReplayRecording
        {
            get
            {
                // Always false here, so ReplayActive is false unless a subclass overrides it.
                return false;
            }
        }

        /// <summary>
        /// Gets whether the replay is currently playing.
        /// </summary>
        public bool ReplayPlaying
        {
            get
            {
                return false;
            }
        }

        #endregion Replay

        internal override void DoUpdate(GameTime gameTime)
        {
            _seconds.Value += gameTime.ElapsedGameTime.TotalSeconds;
            if (gameTime.IsRunningSlowly) slowCount++;

            int nfps = _nominalFps.Value;
            // Once every nfps updates, on steps 59, 119 and so on at 60, the measured rate is nfps
            // divided by the seconds accumulated. 60 updates over 1.2 s report 50. Then the window
            // is reset.
            if (this.Step % nfps == nfps - 1)
            {
                _curFPS.Value = (float)(nfps / _seconds.Value);
                _seconds.Value = 0;
                float fps = (float)_curFPS;
                Debug.WriteLine("FPS: {0}, slow during {1}", fps, slowCount);
                slowCount = 0;
            }
            // FPS calculation, for debugging purposes only

            // Get (new) inputstate
            this.Input = new InputState(this);

            // Emitters are updated before the commands and layers in the base update. Disposed
            // emitters are dropped.
            this._partEmitters.RemoveAll((emitter) =>
            {
                if (!emitter.IsDisposed)
                    emitter.Update();
                return emitter.IsDisposed;
            });

            // Proceed
            base.DoUpdate(gameTime);
        }

        /// <summary>
        /// Gets a set of locations of sound files to add to the
        /// game and make available through
        /// <see cref="load"/>.
        /// </summary>
        /// <remarks><para>The <c>Sound Files</c> are <c>SoundEffect</c> objects from the XNA Framework
        /// which either reference a WAV file (ONLY THIS FORMAT IS SUPPORTED AT THIS TIME).
        /// This restriction is to be resolved.</para>
        /// <para>The default will return an array of size zero. Changes made to the resulting array.
        /// will be discarded on the next read.</para>
        /// </remarks>
        public virtual AudioLoader[] SoundFileList
        {
            get
            {
                // A new empty array is returned on each read, so changes a caller makes are never
                // seen again.
                return new AudioLoader[0];
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="DalmeDex.Stage"/>.
        /// </summary>
        /// <param name="disposing">true if explicitly being disposed; false if
        /// being disposed from a destructor.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the random generator when the stage is loaded.
        /// </summary>
        /// <param name="baseSeed">The default seed as retrieved from
        /// <see cref="GetDefaultSeed"/>.</param>
        /// <returns>Returns such an object or <c>null</c> to not set on one.</returns>
        protected virtual RandomGen CreateRandomGen(int baseSeed)
        {
            return new RandomMWC(baseSeed, 32);
        }

        /// <summary>
        /// Gets the base seed of the random generator in the test and player.
        /// </summary>
        public virtual int GetDefaultSeed()
        {
            return RandomGen.GetDefaultSeed();
        }

        /// <summary>
        /// Gets the current random generator.
        /// </summary>
        public sealed override RandomGen RandomGenerator
        {
            get { return this._randomGen; }
        }
    }

    /// <summary>
    /// Generic variant of <see cref="Stage"/>.
    /// </summary>
    /// <typeparam name="TState">The specification of the <see cref="GameState"/> to hold.</typeparam>
    public abstract class Stage<TState> : Stage
        where TState : GameState
    {
        /// <summary>
        /// Initializes a <see cref="Stage"/> instance.
        /// </summary>
        public Stage(TState gameState)
            : base(gameState)
        {

        }

        /// <summary>
        /// Gets the (parent) <see cref="GameState"/> that this
        /// <see cref="Stage"/> and its <see cref="Sprite"/>
        /// objects reside in.
        /// </summary>
        public new TState GameState
        {
            get
            {
                // The cast always succeeds because the only constructor takes a TState and
                // GameState is set only in the base constructor.
                return (TState)base.GameState;
            }
        }
    }
}
