using System;

using Microsoft.Xna.Framework;

using UseFullness;
using DalmeDex.Graphics;

namespace DalmeDex.Foundation
{
    /// <summary>
    /// Abstract base for game elements that are updated and drawn, and over which a <see cref="Fade"/> can run.
    /// </summary>
    public abstract class FadeUser : IDrawUpdate, IStep, IGameElement, IDisposableCheck
    {
        private Fade _fade;

        internal FadeUser()
        {
        }

        /// <summary>
        /// Gets a reference to the game.
        /// </summary>
        public abstract ZenroRoGame Game { get; }

        /// <summary>
        /// Gets the current update step.
        /// </summary>
        public abstract int Step { get; }

        /// <summary>
        /// Updates this instance, then its current fade.
        /// </summary>
        internal virtual void DoUpdate(GameTime gameTime)
        {
            Update(gameTime);
            if (_fade != null && !_fade.IsDisposed)
                _fade.Update(gameTime);
        }

        /// <summary>
        /// Draws this instance, then its current fade over it.
        /// </summary>
        internal virtual void DoDraw(GameTime gameTime)
        {
            Draw(gameTime);
            if (_fade != null && !_fade.IsDisposed)
                _fade.Draw(gameTime);
        }

        /// <summary>
        /// Called once when this instance is disposed.
        /// </summary>
        internal abstract void DoEndRun();

        protected abstract void Update(GameTime gameTime);

        protected abstract void Draw(GameTime gameTime);

        void IDrawUpdate.Update(GameTime gameTime)
        {
            Update(gameTime);
        }

        void IDrawUpdate.Draw(GameTime gameTime)
        {
            Draw(gameTime);
        }

        /// <summary>
        /// Starts a fade from <paramref name="begin"/> to <paramref name="end"/> over this instance, replacing the current one.
        /// </summary>
        /// <param name="maxAge">The number of steps the fade lasts.</param>
        /// <param name="endAction">Called when the fade ends; may be null.</param>
        protected void SetFade(Color begin, Color end, int maxAge, Action endAction)
        {
            _fade = new Fade(this, maxAge, new DrawFadeOptions(begin, end), endAction);
        }

        #region Disposal/Finalizing

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            DoEndRun();
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        ~FadeUser()
        {
            Dispose(false);
        }

        #endregion
    }
}
