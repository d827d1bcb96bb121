using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using UseFullness.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using UseFullness;

namespace DalmeDex.Foundation
{
    /// <summary>
    /// Abstract base for a user-defined sprite.
    /// </summary>
    public abstract class CommandUser : FadeUser, IDrawUpdateBegin, IStep
    {
        /// <summary>
        /// Live layers in update and draw order. Disposed layers are removed during DoUpdate.
        /// </summary>
        List<Layer2D> _layers;

        /// <summary>
        /// gameState must be non-null and not disposed. The layer list is built here, in the
        /// constructor, from Initialize2DLayers.
        /// </summary>
        internal CommandUser(GameState gameState)
        {
            this.GameState = gameState.CheckNullDisposed();
            Layer2D[] lyrs = this.Initialize2DLayers();
            if (lyrs == null)
                _layers = new List<Layer2D>();
            else
            {
                _layers = new List<Layer2D>(lyrs.Length);
                foreach (var l in lyrs)
                {
                    // Null or disposed layers are dropped, and so are layers whose Commander is
                    // another object, so every kept layer belongs to this sprite.
                    if (l != null && !l.IsDisposed &&
                        object.ReferenceEquals(l.Commander, this))
                        _layers.Add(l);
                }
                // The list length is fixed after construction, so spare capacity is released.
                _layers.TrimExcess();
            }
            Layers = new ReadOnlyList<Layer2D>(_layers);
        }

        /// <summary>
        /// Initialize results get placed into <see cref="Layers"/>.
        /// </summary>
        /// <returns></returns>
        protected abstract Layer2D[] Initialize2DLayers();

        /// <summary>
        /// Gets the random generator in use.
        /// </summary>
        public abstract RandomGen RandomGenerator
        {
            get;
        }

        /// <summary>
        /// Gets a read-only list of the layers.
        /// </summary>
        public ReadOnlyList<Layer2D> Layers
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets whether the sprite has been paused in the last update.
        /// </summary>
        public bool Paused
        {
            get;
            private set;
        }

        /// <summary>
        /// Paused is set here and cleared at the end of the next DoUpdate.
        /// </summary>
        internal virtual void DoPause()
        {
            this.Paused = true;
            this.OnPause();
        }
        internal virtual void DoResume()
        {
            this.OnResume();
        }

        /// <summary>
        /// Called when update is rejected because the stage is paused.
        /// </summary>
        public virtual void OnPause() { }
        /// <summary>
        /// Called when the update actually occurs on a paused stage. This should only
        /// be called once until <see cref="Paused"/> is reset.
        /// </summary>
        public virtual void OnResume() { }

        private LinkedList<Command> _commands = new LinkedList<Command>();
        /// <summary>
        /// The order is: due commands, then layers, then base update, then Paused reset, then step
        /// increment. Step is incremented last, so a command due at the current step runs in this
        /// same update.
        /// </summary>
        internal override void DoUpdate(GameTime gameTime)
        {
            _commands.RemoveAll((command) =>
            {
                // A command runs once Step reaches its EndStep. It leaves the queue only once
                // disposed, so one still undisposed after Invoke is checked again next update.
                if (!command.IsDisposed && this.Step >= command.EndStep)
                    command.Invoke();
                return command.IsDisposed;
            });

            _layers.RemoveAll((c) =>
                {
                    if (!c.IsDisposed)
                        c.DoUpdate(gameTime);
                    return c.IsDisposed;
                });

            base.DoUpdate(gameTime);

            this.Paused = false;
            _step++;
        }
        /// <summary>
        /// Called at the end of the update cycle to draw the sprite.
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values.</param>
        internal override void DoDraw(GameTime gameTime)
        {
            // The sprite batch is ended after the background so that each layer draws with its own
            // batch.
            this.DrawBackground(gameTime);
            this.Game.Drawing.SpriteBatchEnd();
            foreach (var c in _layers)
            {
                // Disposed layers are only removed in DoUpdate, so one disposed since the last
                // update can still be met here and is skipped.
                if (!c.IsDisposed)
                    c.DoDraw(gameTime);
                else
                    Debug.WriteLine("Layer is disposed!");
            }
            base.DoDraw(gameTime);
        }

        /// <summary>
        /// Work to perform in addition to the standard update (Optional).
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values.</param>
        /// <remarks>The sprite will be updated before the layers. Effects
        /// rendered here will appear behind any rendered by layers.</remarks>
        protected override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Drawing to perform before drawing the layers or standard effects (Optional).
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values.</param>
        /// <remarks>The sprite will be drawn after the layers. Effects
        /// rendered here will appear in front of layers', but behind the
        /// standard ones.</remarks>
        protected virtual void DrawBackground(GameTime gameTime) { }

        /// <summary>
        /// Drawing to perform in addition to the standard drawing (Optional).
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values.</param>
        /// <remarks>The sprite will be drawn after the layers and the user's background.
        /// Effects rendered here will appear in front of every other drawn item.</remarks>
        protected override void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Enqueues a command.
        /// </summary>
        /// <param name="action">The command to run.</param>
        /// <param name="delay">The number of updates to pass
        /// before the command should run.</param>
        /// <returns>The enqueued command object.</returns>
        /// <propert name="delay">When adding <c>Command</c> objects while the stage
        /// is updating, it may not be guaranteed when certain enqueued commands will
        /// be enqueued until the updating stage has completed.</propert>
        public Command EnqueueCommand(Action action, int delay)
        {
            // A null action or negative delay enqueues nothing and returns null instead of
            // throwing.
            if (action == null || delay < 0) return null;

            // EndStep = current step + delay. With delay 0 the command runs in the next update
            // that reaches it.
            var newAction = new Command(this, action, this.Step, this.Step + delay);
            _commands.AddLast(newAction);

            return newAction;
        }

        /// <summary>
        /// Converts seconds to updates at the target frame rate, truncating. At 60 updates per
        /// second, 0.5 s is 30 updates and 0.01 s is 0. A negative value gives a negative delay and
        /// therefore null.
        /// </summary>
        public Command EnqueueCommandSecs(Action action, float delaySeconds)
        {
            int delay = (int)(delaySeconds/ this.Game.TargetElapsedTime.TotalSeconds);
            return this.EnqueueCommand(action, delay);
        }
        /// <summary>
        /// Gets whether the current sprite is the active one on its stage.
        /// </summary>
        public abstract bool IsCurrent
        {
            get;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _step = 0;
        /// <summary>
        /// Gets the current update step.
        /// </summary>
        public sealed override int Step { get { return _step; } }

        /// <summary>
        /// Gets a reference to the game.
        /// </summary>
        public sealed override ZenroRoGame Game
        {
            get
            {
                return this.GameState.Game;
            }
        }

        /// <summary>
        /// Gets the (parent) gaming session that the stage and its sprites/components are in.
        /// </summary>
        public GameState GameState
        {
            get;
            private set;
        }
        /// <summary>
        /// Releases all resources used by this <see cref="DalmeDex.Sprite"/>.
        /// </summary>
        /// <param name="disposing">true if explicitly being disposed; false if
        /// being disposed from a destructor.</param>
        protected override void Dispose(bool disposing)
        {
            // Pending commands are disposed and dropped only on explicit disposal, not on
            // finalization.
            if (disposing)
            {
                foreach (var c in _commands)
                    c.Dispose();
                _commands.Clear();
            }
        }

        /// <summary>
        /// Called before <see cref="Stage.SpriteBegin"/> is called for the first time.
        /// </summary>
        public virtual void BeginRun() { }

        /// <summary>
        /// Called after the last time <see cref="Stage.SpriteEnd"/> is called before
        /// the stage is disposed.
        /// </summary>
        public virtual void EndRun() { }

        bool _endRan = false;
        /// <summary>
        /// EndRun is called at most once however often DoEndRun is called.
        /// </summary>
        internal sealed override void DoEndRun()
        {
            if (!_endRan) this.EndRun();
            _endRan = true;
        }
    }
}
