using System.Collections.Generic;
using System.Diagnostics;

using DalmeDex.Foundation;

using Microsoft.Xna.Framework;

namespace DalmeDex
{
    /// <summary>
    /// Represents a screen shown while a <see cref="GameState"/> and/or <see cref="Stage"/> is loaded.
    /// </summary>
    /// <remarks>Its own textures (<see cref="Texture2DList"/>) are loaded before it begins running.
    /// The base <see cref="BeginRun()"/> loads the game state and stage and then calls <see cref="EndRun"/>;
    /// the base <see cref="EndRun"/> makes them current and begins running them.</remarks>
    public abstract class LoadingScreen : FadeUser
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly ZenroRoGame _game;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _step;

        int _totalItemsState, _totalItemsStage;
        int _loadedItemsState, _loadedItemsStage;
        List<AudioLoader> _audState, _audStage;
        List<TextureLoader> _texState, _texStage;

        /// <summary>
        /// Initializes a <see cref="LoadingScreen"/> instance.
        /// </summary>
        public LoadingScreen(ZenroRoGame game)
        {
            _game = ExceptionHelper.CheckNullDisposed(game);
        }

        public sealed override ZenroRoGame Game { get { return _game; } }

        public sealed override int Step { get { return _step; } }

        /// <summary>
        /// Gets the textures to load for this loading screen.
        /// </summary>
        public virtual TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }

        /// <summary>
        /// Gets the number of items of the game state and stage loaded so far.
        /// </summary>
        public int LoadingItemsTotal { get { return _loadedItemsState + _loadedItemsStage; } }

        /// <summary>
        /// Gets the number of items of the game state and stage to load.
        /// </summary>
        public int LoadingMaxTotal { get { return _totalItemsState + _totalItemsStage; } }

        internal void BeginRun(int totalItemsStage, int totalItemsState,
            List<AudioLoader> audState, List<TextureLoader> texState, List<AudioLoader> audStage, List<TextureLoader> texStage)
        {
            _totalItemsStage = totalItemsStage;
            _totalItemsState = totalItemsState;
            _audState = audState;
            _texState = texState;
            _audStage = audStage;
            _texStage = texStage;
            BeginRun();
        }

        /// <summary>
        /// Loads the game state and stage, then calls <see cref="EndRun"/>.
        /// </summary>
        public virtual void BeginRun()
        {
            Game.DoLoad(ref _loadedItemsState, ref _loadedItemsStage, _audState, _texState, _audStage, _texStage);
            EndRun();
        }

        /// <summary>
        /// Makes the loaded game state and stage current and begins running them.
        /// </summary>
        public virtual void EndRun()
        {
            Game.EndLoad();
        }

        internal override void DoUpdate(GameTime gameTime)
        {
            base.DoUpdate(gameTime);
            _step++;
        }

        protected override void Update(GameTime gameTime)
        {
        }

        internal sealed override void DoEndRun()
        {
        }
    }
}
