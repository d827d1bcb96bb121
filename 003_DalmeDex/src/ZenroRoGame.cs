#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using DalmeDex.Configuration;
using DalmeDex.Graphics;
using DalmeDex.Audio;
using DalmeDex.Input;
using DalmeDex.Foundation;

using UseFullness;
using UseFullness.Ini;

using Path = System.IO.Path;

#endregion

namespace DalmeDex
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public abstract class ZenroRoGame : Microsoft.Xna.Framework.Game, UseFullness.IDisposableCheck
    {
        #region Private Fields

        internal const string ContentDirectory = "Content";

        private GraphicsDeviceManager graphics;
        internal readonly ContentManager defaultContent;

        /// <summary>
        /// Privately managed player configuration.  Cannot be directly accessed.
        /// <para>Use <see cref="Config"/> instead.</para>
        /// </summary>
        private readonly Configuration.Config _config;
        private readonly DrawingSystem _drawing;
        private AudioSystem _sound;

        private GameState _curState;

        /// <summary>
        /// This field is static, so every instance shares it unless AudioProcessors is overridden.
        /// </summary>
        private static DoubleDictionary<string, AudioProcessor> _audioProc = new DoubleDictionary<string, AudioProcessor>(new INIKeyComparer(), null);
        private GameTime _lastUpdateGameTime;
        private LoadingScreen doLoadLoadingScreen;
        private GameState doLoadGameState;
        private Stage doLoadStage;
        private Menu loadMenu;

        #endregion

        #region Virtuals

        protected internal abstract string GameName { get; }

        protected abstract GameState InitialGameState(out Stage stage);

        protected internal abstract IDictionary<Buttons, INISavable<Keys>> DefaultButtons { get; }

        #endregion

        #region Private Temp Fields

        private bool initialized = false;
        private bool _isPaused = false;

        /// <summary>
        /// These sets hold the file paths each owner loaded. UnloadUnnecessary keeps only the
        /// textures listed in them.
        /// </summary>
        internal HashSet<string> texturesLoadingScreen = new HashSet<string>(new TextureFileKeyComparer());
        internal HashSet<string> texturesGameState = new HashSet<string>(new TextureFileKeyComparer());
        internal HashSet<string> texturesStage = new HashSet<string>(new TextureFileKeyComparer());
        internal HashSet<string> soundsGameState = new HashSet<string>(new AudioFileKeyComparer());
        internal HashSet<string> soundsStage = new HashSet<string>(new AudioFileKeyComparer());

        private InputState _input;
        private int _step;
        private LoadingScreen loadLoadingScreen = null;
        private Stage loadStage = null;
        private GameState loadGameState = null;
        private LoadingCode _curLoadingCode;

        private bool _isDisposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Standard initiator.
        /// </summary>
        public ZenroRoGame()
        {
            // The GraphicsDeviceManager is created in the constructor, before the game runs.
            // _config and _drawing must exist before RefreshScreen, which reads Config and writes
            // to Drawing.
            graphics = new GraphicsDeviceManager(this);
            defaultContent = Content;
            // set rooted directory of content
            Content.RootDirectory = ContentDirectory;

            _config = new Configuration.Config(this);

            _drawing = new DrawingSystem(this);
            _sound = new AudioSystem(this);

            // Only preferences are set here; the change is not applied.
            RefreshScreen(false);
        }

        #endregion

        /// <summary>
        /// Direct access to the graphics device
        /// </summary>
        public GraphicsDevice GraphicsDevice { get { return base.GraphicsDevice; } }

        /// <summary>
        /// Gets the code for the current platform.
        /// </summary>
        /// <returns></returns>
        public PlatformCode GetPlatformCode()
        {
            // default to windows platform
            return PlatformCode.Windows;
        }

        #region Game Properties

        /// <summary>
        /// Player Configuration and Options
        /// </summary>
        public Config Config
        {
            get
            {
                checkDisposed();
                return _config;
            }
        }
        /// <summary>
        /// Access static input state for this frame
        /// </summary>
        public InputState Input { get => _input; private set => _input = value; }

        /// <summary>
        /// Manages Drawing
        /// </summary>
        public DrawingSystem Drawing
        {
            get
            {
                checkDisposed();
                return _drawing;
            }
        }

        /// <summary>
        /// All sound functionality (<see cref="AudioSystem"/>)
        /// </summary>
        public AudioSystem Sound
        {
            get
            {
                checkDisposed();
                return _sound;
            }
        }

        /// <summary>
        /// How many frames have passed since the game started.
        /// </summary>
        public int Step { get => _step; private set => _step = value; }

        /// <summary>
        /// The path to local content directory
        /// </summary>
        public static string ContentPath { get { return Path.Combine(AssemblyDirPath, ContentDirectory); } }

        /// <summary>
        /// The path to the executables directory
        /// </summary>
        public static string AssemblyDirPath { get { return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location); } }

        /// <summary>
        /// Gets the GameState currently running
        /// </summary>
        public GameState CurrentGameState
        {
            get
            {
                checkDisposed();
                return _curState;
            }
        }

        /// <summary>
        /// Gets the stage for the current <see cref="GameState"/>
        /// </summary>
        public Stage CurrentStage
        {
            get
            {
                checkDisposed();
                if (CurrentGameState == null) return null;
                return CurrentGameState.CurrentStage;
            }
            internal set
            {
                CurrentGameState.CurrentStage = value;
            }
        }

        /// <summary>
        /// Gets the active menu from the current <see cref="GameState"/>.
        /// </summary>
        public Menu CurrentMenu
        {
            get
            {
                checkDisposed();
                if (CurrentGameState == null) return null;
                return CurrentGameState.CurrentMenu;
            }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Default language to be used by the entire game.
        /// </summary>
        protected internal virtual string DefaultLanguage { get { return "en-US"; } }

        /// <summary>
        /// If not null, describes the loading screen to use when <see cref="Load"/>ing.
        /// <para>If applicable, this will be initially loaded together with <see cref="InitialGameState"/>.</para>
        /// </summary>
        protected virtual LoadingScreen InitialLoadingScreen() { return null; }

        protected internal virtual ScreenResolution ScreenRes { get { return ScreenResolution.Default; } }
        protected internal virtual DoubleDictionary<string, AudioProcessor> AudioProcessors { get { return _audioProc; } }

        /// <summary>
        /// Whether or not to use the Keyboard for input.
        /// </summary>
        public virtual bool UseKeyboard { get { return true; } }
        /// <summary>
        /// Whether or not to use the Mouse for input.
        /// </summary>
        public virtual bool UseMouse { get { return true; } }
        /// <summary>
        /// Whether or not to use the Gamepad for input.
        /// </summary>
        public virtual bool UseGamepad { get { return true; } }


        #endregion

        #region Utility Code

        protected sealed override void Initialize()
        {
            // Repeated calls do nothing. Drawing and Sound are initialized after base.Initialize,
            // so they see a created graphics device.
            if (initialized)
                return;
            initialized = true;

            base.Initialize();
            Drawing.Initialize();
            Sound.Initialize();

            GraphicsDevice.Viewport = Drawing.BaseViewport;

            centerWindow();
        }

        #region Content Managing Code

        /// <summary>
        /// Content is loaded through the Load methods and CheckLoading instead of here.
        /// </summary>
        protected sealed override void LoadContent() { }

        protected sealed override void UnloadContent()
        {
            // Loaded textures and sounds are disposed, but the dictionaries that hold them are not
            // cleared.
            foreach (var t in _drawing._loadedTextures)
                t.Value.Dispose();
            foreach (var s in _sound._loadedSounds)
                s.Value.Dispose();
        }

        #endregion

        #endregion

        #region Game Code

        protected sealed override void BeginRun()
        {
            // The initial state, stage and loading screen are checked for null, disposal and
            // ownership. They are then loaded immediately, so the first Update already has a
            // state.
            doLoadGameState = ExceptionHelper.ParentMismatch(this,
                ExceptionHelper.CheckNullDisposed(InitialGameState(out doLoadStage), "InitialGameState()"));
            if (doLoadStage != null)
            {
                ExceptionHelper.CheckNullDisposed(doLoadStage, "InitialStage()");
                ExceptionHelper.ParentMismatch(doLoadGameState, doLoadStage);
            }
            doLoadLoadingScreen = InitialLoadingScreen();
            if (doLoadLoadingScreen != null)
            {
                ExceptionHelper.CheckNullDisposed(doLoadLoadingScreen, "InitialLoadingScreen()");
                ExceptionHelper.ParentMismatch(this, doLoadLoadingScreen);
            }
            CheckLoading(new GameTime());
        }

        protected sealed override void Update(GameTime gameTime)
        {
            // While the window is inactive, sounds are paused once and the update time is frozen.
            // Nothing else runs, and Step does not advance.
            if (!IsActive)
            {
                if (_isPaused)
                    return;
                _lastUpdateGameTime = gameTime;
                _isPaused = true;

                foreach (var p in Sound.Playing.Values)
                    p.FocusPause();
            }
            else
            {
                // On the first active frame after losing focus, the time stored when focus was
                // lost is passed on instead of the current one.
                if (_isPaused)
                {
                    _isPaused = false;
                    foreach (var p in Sound.Playing.Values)
                        p.FocusResume();
                }
                else
                    _lastUpdateGameTime = gameTime;

                // This is checked on every active frame, so a game that disables all three inputs
                // throws on its first active update.
                if (!UseGamepad && !UseKeyboard && !UseMouse)
                {
                    throw new InvalidOperationException("Game must use at least one of Gamepad, Keyboard, or Mouse!");
                }
                var Mouse = UseMouse ? Microsoft.Xna.Framework.Input.Mouse.GetState() : default(MouseState);
                var Gamepad = UseGamepad ? GamePad.GetState((PlayerIndex)Config.GamepadIndex) : default(GamePadState);
                var Keyboard = UseKeyboard ? Microsoft.Xna.Framework.Input.Keyboard.GetState() : default(KeyboardState);
                Input = new InputState(this, Keyboard, Gamepad, Mouse);

                Sound.Update();

                // Loading runs before the state update, so a load that finishes synchronously is
                // updated in the same frame.
                CheckLoading(gameTime);

                if (CurrentGameState != null)
                {
                    CurrentGameState.DoUpdate(_lastUpdateGameTime);
                }
                // ensure this is always called, just in case.
                base.Update(_lastUpdateGameTime);

                Step++;
            }
        }

        protected sealed override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            Drawing.DrawingBegin();

            base.Draw(gameTime);

            if (CurrentGameState != null)
            {
                CurrentGameState.DoDraw(gameTime);
            }

            // The loading screen is drawn after the game state so it appears over it.
            if (loadLoadingScreen != null)
            {
                loadLoadingScreen.DoDraw(gameTime);
            }

            Drawing.DrawingEnd();
        }
        private void Load(LoadingScreen loadingScreen)
        {
            ExceptionHelper.CheckNullDisposed(loadingScreen);
            doLoadLoadingScreen = ExceptionHelper.ParentMismatch(this, loadingScreen);
        }
        /// <summary>
        /// Replaces the <see cref="GameState"/> the game is using and initializes it.
        /// </summary>
        public void Load(GameState gameState)
        {
            // Load only queues the request; the swap happens in CheckLoading on the next active
            // Update.
            ExceptionHelper.CheckNullDisposed(gameState);
            doLoadGameState = ExceptionHelper.ParentMismatch(this, gameState);
        }
        /// <summary>
        /// Replaces the <see cref="GameState"/> the game is using, and sets a <see cref="LoadingScreen"/>.
        /// </summary>
        public void Load(GameState gameState, LoadingScreen loadingScreen)
        {
            Load(gameState);
            Load(loadingScreen);
        }
        /// <summary>
        /// Replaces the current <see cref="Stage"/> in <see cref="CurrentGameState"/> with a new one.
        /// <para>Requires <see cref="CurrentGameState"/> to not be null.</para>
        /// </summary>
        public void Load(Stage stage)
        {
            ExceptionHelper.CheckNullDisposed(stage);
            // The stage's owner is checked against the current game state, so this requires a
            // state to be running.
            doLoadStage = ExceptionHelper.ParentMismatch(CurrentGameState, stage);
        }
        /// <summary>
        /// Replaces the current <see cref="Stage"/> in <see cref="CurrentGameState"/> with a new one, and sets a <see cref="LoadingScreen"/>.
        /// <para>Requires <see cref="CurrentGameState"/> to not be null.</para>
        /// </summary>
        public void Load(Stage stage, LoadingScreen loadingScreen)
        {
            Load(stage);
            Load(loadingScreen);
        }
        /// <summary>
        /// Replaces the <see cref="GameState"/> the game is using with a new one, initializes it, and adds a <see cref="Stage"/> to it.
        /// </summary>
        public void Load(GameState gameState, Stage stage)
        {
            Load(gameState);
            ExceptionHelper.CheckNullDisposed(stage);
            // Here the stage is checked against the new game state, not the current one.
            doLoadStage = ExceptionHelper.ParentMismatch(gameState, stage);
        }
        /// <summary>
        /// Replaces the <see cref="GameState"/> the game is using with a new one, initializes it, and adds a <see cref="Stage"/> to it, and sets a <see cref="LoadingScreen"/>.
        /// </summary>
        public void Load(GameState gameState, Stage stage, LoadingScreen loadingScreen)
        {
            Load(gameState, stage);
            Load(loadingScreen);
        }

        public void Load(Menu menu)
        {
            ExceptionHelper.CheckNullDisposed(menu);
            loadMenu = ExceptionHelper.ParentMismatch(CurrentGameState, menu);
        }

        /// <summary>
        /// Centers the game screen on the monitor it is on.
        /// </summary>
        private void centerWindow()
        {
            if (!graphics.IsFullScreen)
            {
                var bounds = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                // Math.Max keeps the window on screen when the back buffer is larger than the
                // display. A 1920x1080 display with a 1280x720 buffer gives the position (320,
                // 180).
                var x = Math.Max(0, (bounds.Width - graphics.PreferredBackBufferWidth) / 2);
                var y = Math.Max(0, (bounds.Height - graphics.PreferredBackBufferHeight) / 2);
                Window.Position = new Point(x, y);
            }
        }

        private void checkDisposed()
        {
            if (IsDisposed) throw new ObjectDisposedException(GetType().ToString());
        }

        private void checkMenus(bool adding)
        {
            // Only disposed menus at the end of the list are removed, walking backward until a
            // live one is found. Disposed menus below a live one stay in the list.
            var n = CurrentGameState.MenuList.Last;
            bool removed = false;
            while (n != null && n.Value.IsDisposed)
            {
                var c = n;
                n = n.Previous;
                CurrentGameState.MenuList.Remove(c);
                removed = true;
            }
            // Nothing happens unless a menu is being added or one was just removed. Adding pauses
            // the current top (menu or stage) before the new menu goes on. Removing resumes
            // whichever is now on top.
            if (!adding && !removed) return;
            CommandUser t;
            if (CurrentMenu != null)
                t = CurrentMenu;
            else if (CurrentStage != null)
                t = CurrentStage;
            else return;
            if (adding)
                t.OnPause();
            else t.DoResume();
        }

        #endregion

        #region Screen Modifications

        /// <summary>
        /// Nothing happens if fullscreen and size already match the config. Callers pass
        /// apply=false to set preferences without calling ApplyChanges.
        /// </summary>
        internal void RefreshScreen(bool apply)
        {
            var currentRes = Config.ScreenRes;

            if (graphics.IsFullScreen == Config.Fullscreen &&
                graphics.PreferredBackBufferWidth == currentRes.Width &&
                graphics.PreferredBackBufferHeight == currentRes.Height)
                return;
            graphics.IsFullScreen = Config.Fullscreen;

            ScreenResolution newRes;
            if (Config.Fullscreen)
            {
                // current resolution uses a "standard resolution
                bool found = false;

                // because of the nature of StandardResolutions being sorted from smallest to largest,
                // this should build the list up from smallest to largest, and break when the first "good" resolution is found
                newRes = ScreenResolution.Default;
                // Picks the smallest standard resolution that the current one fits within. If none
                // fits, the largest is used instead.
                for (var i = 0; i < ScreenResolution.StandardResolutions.Count; i++)
                {
                    newRes = ScreenResolution.StandardResolutions[i];
                    if (currentRes <= newRes)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // no standard (that is supported by the default 4:3 ratio) resolutions were found to fit the current resolution, so default to the largest.
                    newRes = ScreenResolution.StandardResolutions[ScreenResolution.StandardResolutions.Count - 1];
                }
            }
            else
            {
                // Windowed height is derived from the width: a width of 1024 at 4:3 gives 768.
                newRes = new ScreenResolution(currentRes.Width, (int)(currentRes.Width / ScreenResolution.DefaultRatio));
            }

            Debug.WriteLine("Set screen res: {0}", newRes);
            SetScreenSize(newRes);
            Config.ScreenRes = newRes;
            // Scale2D is the width relative to the default width, so 1600 against a default of 800
            // gives 2.
            Drawing.Scale2D = (float)newRes.Width / ScreenResolution.Default.Width;

            if (apply)
            {
                graphics.ApplyChanges();

                Drawing.Viewport = Drawing.DefaultViewport;
                centerWindow();
            }
        }

        private void SetScreenSize(ScreenResolution screenRes)
        {
            double ratio = screenRes.Ratio;
            double defaultRatio = ScreenResolution.DefaultRatio;
            int newWidth = screenRes.Width;
            int newHeight = screenRes.Height;

            int xOffset = 0;
            int yOffset = 0;

            Viewport newViewport = new Viewport(xOffset, yOffset, newWidth, newHeight);
            graphics.PreferredBackBufferWidth = newWidth;
            graphics.PreferredBackBufferHeight = newHeight;
            if (ratio < defaultRatio)
            {
                // keep height, adjust using equation: (width / defaultRatio) = adjheight
                int adjHeight = (int)((double)newWidth / defaultRatio);
                // offset y, so that the y two sides are equal
                yOffset = (newHeight - adjHeight) / 2;
                newViewport = new Viewport(0, yOffset, newWidth, adjHeight);
            }
            else if (ratio > defaultRatio)
            {
                // keep width, adjust using equation: (height * defaultRatio) = adjwidth
                int adjWidth = (int)((double)newHeight * defaultRatio);
                // offset x, so that the x two sides are equal
                xOffset = (newWidth - adjWidth) / 2;
                newViewport = new Viewport(xOffset, 0, adjWidth, newHeight);
            }

            Drawing.BaseViewport = newViewport;
            // BaseViewport is the boxed area on the real screen, while Viewport is reset to the
            // default-resolution viewport used as the logical drawing space.
            Drawing.Viewport = ScreenResolution.Default.Viewport;
        }

        #endregion

        #region Static Utils

        /// <summary>
        /// Gets the absolute file path for the given "virtual" path from the executables directory.
        /// <para>Same as <see cref="Path.Combine"/>(<see cref="AssemblyDirPath"/>, string.Join("\", <paramref name="args"/>)</para>
        /// </summary>
        /// <param name="args">Each argument is its own virtual directory walk.
        /// <para>"Path" would be one whereas, "Path\Directory" would be two.</para></param>
        /// <returns>An absolute file path coincided by the virtual file path.</returns>
        internal static string GetPath(params string[] args)
        {
            // Path.Combine discards earlier parts when a later part is rooted, so a rooted
            // argument replaces AssemblyDirPath.
            return Path.Combine(AssemblyDirPath, Path.Combine(args));
        }

        #endregion

        #region Game Loading

        private void CheckLoading(GameTime gameTime)
        {
            // Pending requests are moved into the load fields and cleared before StartLoad, so a
            // Load call made during loading queues a new load for a later frame. Priority order:
            // start a pending load, then update a running loading screen, then add a queued menu,
            // then prune disposed menus.
            if (doLoadLoadingScreen != null || doLoadGameState != null || doLoadStage != null)
            {
                loadLoadingScreen = doLoadLoadingScreen;
                doLoadLoadingScreen = null;
                loadGameState = doLoadGameState;
                doLoadGameState = null;
                loadStage = doLoadStage;
                doLoadStage = null;
                StartLoad();
            }
            // only show menus while a gamestate/stage is active and loaded (don't do this)
            else if (loadLoadingScreen != null)
            {
                loadLoadingScreen.DoUpdate(gameTime);
            }
            else if (loadMenu != null)
            {
                checkMenus(true);
                CurrentGameState.MenuList.AddLast(loadMenu);
                loadMenu.BeginRun();
                loadMenu = null;
            }
            else
                checkMenus(false);
        }

        internal LoadingCode CurLoadingCode { get => _curLoadingCode; private set => _curLoadingCode = value; }
        internal void StartLoad()
        {
            List<TextureLoader> texStage = null;
            List<TextureLoader> texState = null;
            List<AudioLoader> audStage = null;
            List<AudioLoader> audState = null;

            int totalItemsStage = 0;
            int totalItemsState = 0;

            if (loadGameState != null)
            {
                // The loader lists are copied, so later changes to the state's or stage's own
                // lists do not affect this load.
                audState = new List<AudioLoader>(loadGameState.SoundFileList);
                texState = new List<TextureLoader>(loadGameState.Texture2DList);

                totalItemsState = audState.Count + texState.Count;
            }
            if (loadStage != null)
            {
                audStage = new List<AudioLoader>(loadStage.SoundFileList);
                texStage = new List<TextureLoader>(loadStage.Texture2DList);

                totalItemsStage = audStage.Count + texStage.Count;
            }

            int loadedItemsState = -1;
            int loadedItemsStage = -1;

            if (loadLoadingScreen == null)
            {
                // Without a loading screen, the whole load runs synchronously inside this call.
                DoLoad(ref loadedItemsState, ref loadedItemsStage, audState, texState, audStage, texStage);
            }
            else
            {
                CurLoadingCode = LoadingCode.LoadingScreen;
                // The loading screen's textures are loaded first so it can draw. It then receives
                // the totals and loader lists to carry out the rest of the load.
                loadTextures(new List<TextureLoader>(loadLoadingScreen.Texture2DList), texturesLoadingScreen, ref loadedItemsState);
                loadLoadingScreen.BeginRun(totalItemsStage, totalItemsState, audState, texState, audStage, texStage);
            }
        }

        internal void DoLoad(ref int loadedItemsState, ref int loadedItemsStage,
            List<AudioLoader> audState, List<TextureLoader> texState, List<AudioLoader> audStage, List<TextureLoader> texStage)
        {
            if (loadGameState != null)
            {
                CurLoadingCode = LoadingCode.GameStateEndingOld;
                if (CurrentGameState != null)
                {
                    CurrentGameState.Dispose();
                    _curState = null;
                }
                CurLoadingCode = LoadingCode.GameStateInitializing;
                loadGameState.Initialize();
                CurLoadingCode = LoadingCode.GameState;
                loadTextureAudio(texState, audState, soundsGameState, texturesGameState, ref loadedItemsState);
            }

            if (loadStage != null)
            {
                CurLoadingCode = LoadingCode.StageEndingOld;
                // If a game state was replaced above, _curState is now null, so CurrentStage
                // returns null and this branch is skipped. The new state is only assigned in
                // EndLoad.
                if (CurrentStage != null)
                {
                    CurrentStage.DoEndRun();
                    CurrentStage.Dispose();
                    CurrentStage = null;
                }
                CurLoadingCode = LoadingCode.StageInitializing;
                loadStage.DoInitialize();
                CurLoadingCode = LoadingCode.Stage;
                loadTextureAudio(texStage, audStage, soundsStage, texturesStage, ref loadedItemsStage);
            }
            CurLoadingCode = LoadingCode.FinishedLoading;

            // Runs while loadLoadingScreen is still set, so the loading screen's own textures
            // survive this pass.
            UnloadUnnecessary();
            CurLoadingCode = LoadingCode.FinishedCleanup;

            // When a loading screen is active, this method does not end the load; the switch to
            // the new state and stage happens only once EndLoad is called.
            if (loadLoadingScreen == null)
            {
                EndLoad();
            }
        }

        private void loadTextureAudio(
            List<TextureLoader> texLoaders, List<AudioLoader> audioLoaders,
            HashSet<string> sounds, HashSet<string> textureNames, ref int loadedItems)
        {
            // The flag is set with |= and then cleared with ^=. This works only because the flag
            // was just set, so XOR removes it.
            CurLoadingCode |= LoadingCode.Audio;
            foreach (var a in audioLoaders)
            {
                // A loader that throws is skipped: it is neither counted nor recorded, so a failed
                // asset never stops the rest of the load.
                try
                {
                    Sound.LoadSound(a);
                    // The sound set is not cleared here, unlike the texture set, so paths from
                    // earlier loads remain in it.
                    sounds.Add(a.FilePath);
                    loadedItems++;
                }
                catch { continue; }
            }
            CurLoadingCode ^= LoadingCode.Audio;
            loadTextures(texLoaders, textureNames, ref loadedItems);
        }

        private void loadTextures(List<TextureLoader> texLoaders, HashSet<string> textureNames, ref int loadedItems)
        {
            CurLoadingCode |= LoadingCode.Graphics;
            // The set is cleared first so it lists only the textures of this load.
            // UnloadUnnecessary relies on this to decide which textures to keep.
            textureNames.Clear();
            foreach (var t in texLoaders)
            {
                try
                {
                    Drawing.LoadImage(t);
                    textureNames.Add(t.FilePath);
                    loadedItems++;
                }
                catch { continue; }
            }
            CurLoadingCode ^= LoadingCode.Graphics;
        }

        internal void EndLoad()
        {
            if (loadGameState != null)
            {
                // The state must be assigned before the stage, because the CurrentStage setter
                // writes into CurrentGameState.
                _curState = loadGameState;
                loadGameState = null;
                _curState.BeginRun();
            }
            if (loadStage != null)
            {
                CurrentStage = loadStage;
                loadStage = null;
                CurrentStage.BeginRun();
            }
            if (loadLoadingScreen != null)
            {
                // Clearing the loading screen first removes the protection on its textures, so
                // this second pass disposes any that the state or stage do not also use.
                loadLoadingScreen = null;
                UnloadUnnecessary();
            }
            CurLoadingCode = LoadingCode.None;
        }

        private void UnloadUnnecessary()
        {
            // Iterates over a snapshot because entries are removed from _loadedTextures inside the
            // loop.
            var loaded = Drawing._loadedTextures.ToArray();
            foreach (var ld in loaded)
            {
                // must not be a system TextureImage, and not exist in either GameState or Stage TextureImage lists
                if (!Drawing.sysTextures.Contains(ld.Value) &&
                    (loadLoadingScreen == null || !texturesLoadingScreen.Contains(ld.Key)) &&
                    !texturesGameState.Contains(ld.Key) &&
                    !texturesStage.Contains(ld.Key))
                {
                    ld.Value.Dispose();
                    Drawing._loadedTextures.RemoveKey(ld.Key);
                }
            }
        }

        #endregion

        #region IDisposableCheck

        /// <summary>
        /// True, if this instance has been disposed; otherwise, false.
        /// </summary>
        public bool IsDisposed { get => _isDisposed; private set => _isDisposed = value; }

        protected sealed override void Dispose(bool disposing)
        {
            // Repeat calls return at once. Content is unloaded only when disposing, and IsDisposed
            // is set last, after base.Dispose.
            if (IsDisposed) return;
            base.Dispose(disposing);
            if (disposing)
            {
                UnloadContent();
            }
            IsDisposed = true;
        }

        #endregion
    }
}
