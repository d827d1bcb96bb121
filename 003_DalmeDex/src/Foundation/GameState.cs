/*
 * Base for game states that hold an optional current stage and a stack of menus. Each DoUpdate
 * gives the frame to the topmost menu, or to the stage if no menu is open, then runs UpdateEnd and
 * counts the step. DoDraw draws the background, then the stage, then every menu from first to
 * last, so the current menu ends up over the others. DoEndRun runs the subclass EndRun and
 * disposes the stage and all menus at most once. Menus live in a linked list whose last node is
 * the current menu, and Menus exposes it read-only.
 */
using System.Diagnostics;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using UseFullness;

namespace DalmeDex {
    /// <summary>
    /// Base class for containers of <see cref="Entity"/>, all of which are updated and drawn when required.
    /// </summary>
    public abstract class GameState : Foundation.FadeUser, Foundation.IDrawUpdateBegin, Microsoft.Xna.Framework.IGameComponent {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ZenroRoGame _game;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _step;

        public abstract TextureLoader[] Texture2DList { get; }
        public abstract void BeginRun();

        /// <summary>
        /// Base class for containers of <see cref="Entity"/>, all of which are updated and drawn when required.
        /// </summary>
        /// <param name="game"></param>
        public GameState(ZenroRoGame game)
            : base() {
            _game = Foundation.ExceptionHelper.CheckNullDisposed(game);
            // This assignment replaces the list from the field initializer; the read-only wrapper
            // on the next line is built over this list, so _menus must not be reassigned later.
            _menus = new LinkedList<Menu>();
            _rMenus = new ReadOnlyCollection<Menu>(_menus);
        }
        public sealed override ZenroRoGame Game { get { return _game; } }

        protected internal virtual void Initialize() {
        }

        /// <summary>
        /// The explicit interface method forwards to the protected hook, so subclasses override
        /// Initialize without making it public.
        /// </summary>
        void Microsoft.Xna.Framework.IGameComponent.Initialize() {
            Initialize();
        }

        bool _endRan = false;

        public bool IsCurrent {
            // Compared by reference against the game's CurrentGameState, so an equal but distinct
            // state is not current.
            get { return ReferenceEquals(this, Game.CurrentGameState); }
        }

        public sealed override int Step { get { return _step; } }

        Stage _curStage = null;

        public virtual AudioLoader[] SoundFileList { get { return new AudioLoader[] { }; } }

        internal sealed override void DoUpdate(GameTime gameTime) {
            base.DoUpdate(gameTime);

            // While any menu is open, the stage gets no update and stays frozen.
            if(CurrentMenu != null) {
                CurrentMenu.DoUpdate(gameTime);
            } else {
                if(CurrentStage != null) {
                    CurrentStage.DoUpdate(gameTime);
                }
            }
            // UpdateEnd runs after the menu or stage update, but before the step count rises.
            UpdateEnd(gameTime);
            // Step counts finished DoUpdate calls; during the first frame it is 0, and after three
            // frames it is 3.
            _step++;
        }

        internal sealed override void DoDraw(GameTime gameTime) {
            DrawBackground(gameTime);

            Game.Drawing.DrawingFinish();
            if(CurrentStage != null) {
                CurrentStage.DoDraw(gameTime);
            }

            // Every menu is drawn, not just the current one, in list order, so the last menu added
            // is drawn last and appears on top.
            foreach(Menu m in _menus) {
                m.DoDraw(gameTime);
            }

            base.DoDraw(gameTime);
        }

        protected override void Update(GameTime gameTime) {
        }

        protected override void Draw(GameTime gameTime) {
        }

        protected virtual void DrawBackground(GameTime gameTime) {
        }

        internal void DoUpdateEnd(GameTime gameTime) {
            this.UpdateEnd(gameTime);
        }

        protected virtual void UpdateEnd(GameTime gameTime) {
        }

        public virtual void EndRun() {
        }

        internal sealed override void DoEndRun() {
            // The guard stops a second call from running EndRun again and disposing the stage and
            // menus twice.
            if(_endRan) return;
            // EndRun runs before anything is disposed, so subclasses can still use the stage and
            // menus there.
            EndRun();
            if(_curStage != null) _curStage.Dispose();
            foreach(Menu m in _menus) {
                m.Dispose();
            }
            // The flag is set only after all disposals finish; if one throws, a later call runs
            // the whole teardown again.
            _endRan = true;
        }

        public Stage CurrentStage {
            get { return _curStage; }
            // Assigning a new stage does not dispose the old one.
            internal set {
                _curStage = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        LinkedList<Menu> _menus = new LinkedList<Menu>();

        internal LinkedList<Menu> MenuList { get { return _menus; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly ReadOnlyCollection<Menu> _rMenus;

        public ReadOnlyCollection<Menu> Menus { get { return _rMenus; } }

        public Menu CurrentMenu {
            // The last node of the list is the current menu; with no menus this is null.
            get { if(_menus.Count == 0) return null; else return _menus.Last.Value; }
        }
    }

    /// <summary>
    /// Base class for <see cref="Entity"/> containers that are all updated when required.
    /// </summary>
    public abstract class GameState<TGame> : GameState, Foundation.IGameElement<TGame> where TGame : ZenroRoGame {
        /// <summary>
        /// Base class for <see cref="Entity"/> containers that are all updated when required.
        /// </summary>
        public GameState(TGame game)
            : base(game) {
        }

        /// <summary>
        /// The cast always succeeds, because the stored game is the TGame passed to the
        /// constructor.
        /// </summary>
        public new TGame Game { get { return (TGame)base.Game; } }
    }
}
