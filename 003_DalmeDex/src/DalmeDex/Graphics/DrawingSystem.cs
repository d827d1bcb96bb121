using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UseFullness;
using UseFullness.Linq;
using DalmeDex.Configuration;
using DalmeDex.Foundation;
using DalmeDex.Linq;

namespace DalmeDex.Graphics
{
    /// <summary>
    /// Управляет системой рисования.
    /// </summary>
    public sealed class DrawingSystem : IGameElement, IDisposableCheck, IDisposable
    {

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DrawingSystem" />.
        /// </summary>
        /// <param name="game">Игра.</param>
        internal DrawingSystem(ZenroRoGame game)
        {
            Game = game;

            _loadedTextures = new DoubleDictionary<string, TextureImage>(new TextureFileKeyComparer());
            LoadedTextures = new DoubleDictionary<string, TextureImage>.ReadOnly(_loadedTextures);

            sysTextures = new HashSet<TextureImage>();

            var vals = Enum.GetValues(typeof(TextureAddressMode)) as TextureAddressMode[];
            // Builds one SamplerState for every pair of address modes. The outer key is AddressU
            // and the inner key is AddressV, so each U/V combination has exactly one shared
            // instance.
            var res1 = new Dictionary<TextureAddressMode, ReadOnlyDictionary<TextureAddressMode, SamplerState>>(vals.Length);
            foreach (var val in vals)
            {
                var res2 = new Dictionary<TextureAddressMode, SamplerState>(vals.Length);
                foreach (var value in vals)
                {
                    var state = new SamplerState
                    {
                        AddressU = val,
                        AddressV = value
                    };
                    res2.Add(value, state);
                }

                // Only read-only views of the tables are stored, so callers cannot add or replace
                // entries.
                res1.Add(val, UseFullness.Linq.CollectionExtensions.AsReadOnly(res2));
            }
            sampStates = UseFullness.Linq.CollectionExtensions.AsReadOnly(res1);
        }

        #region IGameElement

        ZenroRoGame IGameElement.Game { get { return Game; } }

        #endregion

        #region 2D

        /// <summary>
        /// Получает или устанавливает масштаб 2D-графики.
        /// </summary>
        public float Scale2D
        {
            get { return _scale; }
            internal set
            {
                _scale = value;
                scaleMatrix = Matrix.CreateScale(value);
            }
        }

        /// <summary>
        /// Получает или устанавливает текущую область вывода для рисования 2D-графики.
        /// </summary>
        public Viewport Viewport { get
        {
            return _port;
        }
            set
        {
            // Deferred batches draw only at End. Ending the batch here makes queued sprites render
            // into the old viewport before the device viewport changes.
            SpriteBatchEnd();
            var v = value;
            // The device viewport is the logical one scaled and then shifted by BaseViewport. For
            // example, with Scale2D 1.5, BaseViewport.X 10 and X 100, the device X is 160. Width
            // 200 becomes 300.
            v.X = (int)(Scale2D * v.X) + BaseViewport.X;
            v.Y = (int)(Scale2D * v.Y) + BaseViewport.Y;
            v.Width = (int)(Scale2D * v.Width);
            v.Height = (int)(Scale2D * v.Height);
            if (GraphicsDevice != null) GraphicsDevice.Viewport = v;
            // The unscaled value is stored, so the getter returns logical coordinates and not
            // device ones.
            _port = value;
        }
        }

        /// <summary>
        /// Получает область вывода по умолчанию для рисования 2D-графики.
        /// </summary>
        public Viewport DefaultViewport { get { return _defViewport; } }

        internal void Initialize()
        {
            initBroken();
            initGrad();
            // Layout of the gradient sheet, with size being its height. For size 64, the vertical
            // gradient is (0,0,32,64), the diagonal gradient is (64,0,64,64), and solid fills
            // sample only the top-left pixel.
            int size = GradientTexture.Bounds.Height;
            gradientVertical = new Rectangle(0, 0, size / 2, size);
            gradientDiagonal = new Rectangle(size, 0, size, size);
            gradientSolid = new Rectangle(0, 0, 1, 1);
            // The float cast avoids integer division. A configured width twice the default gives a
            // 2x sprite transform. _scale is not set here.
            scaleMatrix = Matrix.CreateScale((float)Game.Config.ScreenRes.Width / ScreenResolution.Default.Width);
            var rect = _brokenTexture.Bounds;
            var frame = new AnimationFrame(rect, SpriteEffects.None);
            // The four frames differ only in their angle offsets of 0, 45, 90 and 135 degrees.
            var frames = new AnimationFrame[] { frame, frame, frame, frame };
            frames[1].AngleOffsetDegrees = 45;
            frames[2].AngleOffsetDegrees = 90;
            frames[3].AngleOffsetDegrees = 135;
            brokenAnimation = new Animation(frames, _brokenTexture, 30);
            // Created last because it needs GraphicsDevice. Until this runs, SpriteBatchBegin or
            // Draw calls have no batch to use.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        private void initBroken()
        {
            // Removes the old instance from both collections before replacing it, so the "Broken"
            // key can be added again.
            if (_brokenTexture != null)
            {
                sysTextures.Remove(_brokenTexture);
                _loadedTextures.RemoveValue(_brokenTexture);
            }
            // Loads the embedded resource "DalmeDex.Resources.Broken.png".
            _brokenTexture = new TextureImage(this, texFromResource("Broken"));
            sysTextures.Add(_brokenTexture);
            _loadedTextures.Add("Broken", _brokenTexture);
        }

        private void initGrad()
        {
            // Same replacement rule as initBroken, for the "Gradient" key.
            if (_gradientTexture != null)
            {
                sysTextures.Remove(_gradientTexture);
                _loadedTextures.RemoveValue(_gradientTexture);
            }
            _gradientTexture = new TextureImage(this, texFromResource("Gradients"));
            sysTextures.Add(_gradientTexture);
            _loadedTextures.Add("Gradient", _gradientTexture);
        }

        private Texture2D texFromResource(string name)
        {
            // Resources are looked up in the assembly that calls this method. Every caller shown
            // is inside this class.
            var asm = Assembly.GetCallingAssembly();
            var stream = asm.GetManifestResourceStream($"DalmeDex.Resources.{name}.png");
            return Texture2D.FromStream(GraphicsDevice, stream);
        }

        internal TextureImage BrokenTexture
        {
            get
            {
                // Recreates the placeholder if it was never made or has been disposed. Reading
                // this property can therefore change sysTextures and _loadedTextures.
                if (_brokenTexture == null || _brokenTexture.IsDisposed)
                    initBroken();
                return _brokenTexture;
            }
        }
        internal TextureImage GradientTexture
        {
            get
            {
                // Recreated on demand, so Draw2DRectangle still has a sheet after the old one is
                // disposed.
                if (_gradientTexture == null || _gradientTexture.IsDisposed)
                    initGrad();
                return _gradientTexture;
            }
        }

        internal readonly ZenroRoGame Game;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _scale;
        internal Viewport BaseViewport;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Viewport _port;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private TextureImage _brokenTexture;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private TextureImage _gradientTexture;
        private Rectangle gradientVertical;
        private Rectangle gradientDiagonal;
        private Rectangle gradientSolid;
        private Animation brokenAnimation;
        private readonly ReadOnlyDictionary<TextureAddressMode, ReadOnlyDictionary<TextureAddressMode, SamplerState>> sampStates;
        /// <summary>
        /// Logical full-screen area at the internal resolution. DrawingFinish restores it after
        /// every frame.
        /// </summary>
        private static Viewport _defViewport = new Viewport(0, 0, ScreenResolution.InternalWidth, ScreenResolution.InternalHeight);

        /// <summary>
        /// Keys read from the unnamed section of a .tmad descriptor.
        /// </summary>
        internal const string kFile = "File";
        internal const string kCont = "Content";
        internal const string kPrem = "Premultiply";

        internal HashSet<TextureImage> sysTextures { get; private set; }

        internal DoubleDictionary<string, TextureImage> _loadedTextures { get; private set; }

        /// <summary>
        /// Converts straight alpha to premultiplied alpha in place. Only the File branch of
        /// LoadImage calls it, and only when Premultiply is "true". For example, (255,0,0,128)
        /// becomes (128,0,0,128).
        /// </summary>
        internal static void premultiply(Texture2D loadTex)
        {
            var pixels = new Color[loadTex.Width * loadTex.Height];
            loadTex.GetData(pixels);
            // y walks the flat pixel array, not rows.
            for (int y = 0; y < pixels.Length; y++)
            {
                var p = pixels[y];
                pixels[y] = Color.FromNonPremultiplied(p.R, p.G, p.B, p.A);
            }
            loadTex.SetData(pixels);
        }

        internal bool LoadImage(TextureLoader loader)
        {
            Stream stream = null;
            try
            {
                var path = loader.FilePath.Trim();
                // The extension check ignores case, and ".tmad" is appended only when it is
                // missing. The texture is still registered under the untrimmed FilePath without
                // the added extension.
                if (!path.EndsWith(".tmad", StringComparison.InvariantCultureIgnoreCase))
                {
                    path += ".tmad";
                }
                stream = loader.LoadStream(path);
                var ini = UseFullness.Ini.INIFile.RawLoad(stream, true);
                stream.Close();

                // Global keys live in the section with the empty name.
                var g = ini[string.Empty];
                var lang = Game.Config.Language;
                Texture2D loadTex;
                {
                    string name;
                    // Content wins over File when both are present. Without either key the
                    // descriptor is rejected.
                    if (g.ContainsKey(kCont))
                    {
                        name = g[kCont];
                        // Localized override: with Content=title and language "ru", a key
                        // "title.ru" supplies the asset name if present. Otherwise the plain value
                        // is used.
                        var key = string.Join(".", name, lang);
                        if (!g.TryGetValue(key, out name)) name = g[kCont];
                        loadTex = Game.Content.Load<Texture2D>(name);
                    }
                    else if (g.ContainsKey(kFile))
                    {
                        name = g[kFile];
                        var key = string.Join(".", name, lang);
                        if (!g.TryGetValue(key, out name)) name = g[kFile];
                        using (var str = loader.LoadStream(name))
                            loadTex = Texture2D.FromStream(GraphicsDevice, str);

                        // Premultiply applies only to File textures. Any value other than one
                        // bool.TryParse reads as true leaves the pixels unchanged.
                        if (g.TryGetValue(kPrem, out string sVal) && bool.TryParse(sVal, out bool bVal) && bVal)
                        {
                            premultiply(loadTex);
                        }
                    }
                    else return false;
                }

                // Lookup dictionaries use the INI comparer, so key matching follows the
                // descriptor's rules. Entries that fail to parse are skipped silently.
                Dictionary<string, int> consts = new Dictionary<string, int>(ini.Comparer);
                if (ini.TryGetValue("Integers", out Dictionary<string, string> v))
                {
                    foreach (var key in v.Keys)
                    {
                        string name = key;
                        if (int.TryParse(v[name], out int value))
                            consts.Add(name, value);
                    }
                }

                Dictionary<string, float> cFloat = new Dictionary<string, float>(ini.Comparer);
                if (ini.TryGetValue("Floats", out v))
                {
                    foreach (var key in v.Keys)
                    {
                        string name = key;
                        if (float.TryParse(v[name], out float value))
                            cFloat.Add(name, value);
                    }
                }

                Dictionary<string, Rectangle> rects = new Dictionary<string, Rectangle>(ini.Comparer);
                if (ini.TryGetValue("Rectangles", out v))
                {
                    foreach (var key in v.Keys)
                    {
                        string name = key;
                        // A rectangle needs exactly four comma-separated integers, x,y,w,h. Empty
                        // pieces are dropped, so "1,,2,3,4" still counts as four values.
                        var data = v[name].Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                        if (data.Length != 4) continue;
                        if (int.TryParse(data[0], out int x) && int.TryParse(data[1], out int y)
                            && int.TryParse(data[2], out int w) && int.TryParse(data[3], out int h))
                        {
                            rects.Add(name, new Rectangle(x, y, w, h));
                        }
                    }
                }

                Dictionary<string, Point2> points = new Dictionary<string, Point2>(ini.Comparer);
                if (ini.TryGetValue("Points", out v))
                {
                    foreach (var key in v.Keys)
                    {
                        string name = key;
                        var data = v[name].Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                        // A point needs exactly two integers, x,y. Other lengths are skipped.
                        if (data.Length != 2) continue;
                        if (int.TryParse(data[0], out int x) && int.TryParse(data[1], out int y))
                        {
                            points.Add(name, new Point2(x, y));
                        }
                    }
                }

                var glotex = new TextureImage(this, loadTex, consts, cFloat, rects, points);
                // Registered only after every section has been parsed. Any exception on the way
                // returns false and leaves nothing registered.
                _loadedTextures.Add(loader.FilePath, glotex);
                return true;
            }
            catch (Exception) { return false; }
            finally { if (stream != null) stream.Close(); }
        }

        private static readonly char[] splitChars = new[] { ',' };

        private bool drawing = false;

        internal void DrawingBegin()
        {
            // Disposed textures are purged once per frame, so their names fall through to the
            // broken placeholder in checkTexture.
            _loadedTextures.RemoveAll(kvp => kvp.Value.IsDisposed);
            drawing = true;
        }

        internal void DrawingEnd()
        {
            // Finish runs while drawing is still true, so the viewport reset and batch end happen
            // before drawing is switched off.
            DrawingFinish();
            drawing = false;
        }

        internal void DrawingFinish()
        {
            SpriteBatchEnd();
            // Every frame starts from the full logical screen, whatever viewport the last frame
            // set.
            Viewport = DefaultViewport;
        }

        private void textureStart(Rectangle bounds, bool broken, ref DrawSpriteOptions opts, out Vector2 origin, out Rectangle srcRect)
        {
            // opts is passed by ref so the caller sees the default object and can read Tint, Flip
            // and Resize from it afterwards.
            if (opts == null) opts = new DrawSpriteOptions();

            // A broken texture ignores the caller's source rectangle and origin. The whole
            // placeholder is drawn centred, because a rectangle meant for the real texture would
            // crop it arbitrarily.
            var src = broken || !opts.SourceRectangle.HasValue ? bounds : opts.SourceRectangle.Value;
            srcRect = src;
            // The default origin is the centre of the source. A 32x16 source rotates around
            // (16,8).
            origin = broken || !opts.Origin.HasValue ? new Vector2(src.Width * 0.5f, src.Height * 0.5f) : opts.Origin.Value;
            SpriteBatchBegin(opts.BlendState, opts.SamplerState, opts.DepthStencilState, opts.RasterizerState, opts.Effect);
        }

        internal TextureImage GetLoadedTexture(string textureName, string paramName = "textureName")
        {
            // Reports the caller's parameter name, so public wrappers can pass their own.
            if (textureName == null) throw new ArgumentNullException(paramName);
            return _loadedTextures[textureName];
        }

        private Texture2D checkTexture(Texture2D texture, out bool broken)
        {
            // A texture created on a different GraphicsDevice counts as broken, the same as null
            // or disposed.
            if (texture == null || texture.IsDisposed || texture.GraphicsDevice != GraphicsDevice)
            {
                broken = true;
                return BrokenTexture.Texture;
            }
            broken = false;
            return texture;
        }

        private TextureImage checkTexture(TextureImage texture, out bool broken)
        {
            if (texture == null || texture.IsDisposed || texture.GraphicsDevice != GraphicsDevice)
            {
                broken = true;
                return BrokenTexture;
            }
            broken = false;
            return texture;
        }

        private TextureImage checkTexture(string textureName, out bool broken)
        {
            // A null or unknown name gives the placeholder. Disposed entries only disappear at the
            // next DrawingBegin.
            if (textureName == null || !_loadedTextures.TryGetValue(textureName, out TextureImage result))
            {
                broken = true;
                return BrokenTexture;
            }

            broken = false;
            return result;
        }

        /// <summary>
        /// Получает словарь загружанных текстур.
        /// </summary>
        public DoubleDictionary<string, TextureImage>.ReadOnly LoadedTextures { get; private set; }

        /// <summary>
        /// Возвращает значение, показывающее загружена ли текстура с заданным именем.
        /// </summary>
        /// <param name="textureName">Имя текстуры в словаре <see cref="LoadedTextures" />.</param>
        /// <returns><see cref="true" />, если текстура с данным именем и в данный момент загружена и была загружена согласно правилам <see cref="LoadedTextures" />; иначе - <see cref="false" />.</returns>
        public bool IsLoaded(string textureName)
        {
            if (textureName == null) return false;
            return _loadedTextures.TryGetValue(textureName, out TextureImage x) && !x.IsDisposed;
        }

        /// <summary>
        /// Начинает пакетное рисовани через SpriteBatch.
        /// В противном случае, если в данный момент рисование не начато, ничего не делает. 
        /// </summary>
        /// <param name="blendState">Смешивание состояния.</param>
        /// <param name="samplerState">Состояние сэмплера.</param>
        /// <param name="depthStencilState">Состояние буфера глабины.</param>
        /// <param name="rasterizerState">Состояние растеризации.</param>
        /// <param name="effect">Эффект.</param>
        public void SpriteBatchBegin(BlendState blendState = null, SamplerState samplerState = null,
            DepthStencilState depthStencilState = null, RasterizerState rasterizerState = null, Effect effect = null)
        {
            // Outside DrawingBegin/DrawingEnd this is a no-op.
            if (!drawing) return;
            // States are compared by reference. The running batch is kept only when every argument
            // is the same object. Equal-valued but distinct state objects restart the batch.
            if (SpriteBatchRunning && blendState == curBlendState && samplerState == curSampState
                && depthStencilState == curDepthState && rasterizerState == curRastState && effect == curEffect)
                return;
            SpriteBatchEnd();
            curBlendState = blendState; curSampState = samplerState; curDepthState = depthStencilState; curRastState = rasterizerState; curEffect = effect;
            // Every batch uses Deferred sorting and scaleMatrix, so all positions and sizes are in
            // logical units scaled to the screen.
            spriteBatch.Begin(SpriteSortMode.Deferred, blendState, samplerState, depthStencilState, rasterizerState, effect, scaleMatrix);
            SpriteBatchRunning = true;
        }
        private BlendState curBlendState = null;
        private SamplerState curSampState = null;
        private DepthStencilState curDepthState = null;
        private RasterizerState curRastState = null;
        private Effect curEffect = null;

        /// <summary>
        /// Заканчивает пакетное рисовани через SpriteBatch. 
        /// В противном случае, если в данный момент рисование не начато, ничего не делает. 
        /// </summary>
        public void SpriteBatchEnd()
        {
            // Safe to call repeatedly. It ends the batch only if one is running.
            if (!SpriteBatchRunning) return;
            spriteBatch.End();
            SpriteBatchRunning = false;
        }

        /// <summary>
        /// Получает значение, показывающее, запущено ли рисование спрайтов.
        /// </summary>
        /// <value>
        /// Значение <see cref="true" /> если запущено; иначе - <see cref="false" />.
        /// </value>
        public bool SpriteBatchRunning { get; private set; }

        /// <summary>
        /// Рисует спрайт через SpriteBatch.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="sourceRectangle">Исходный прямоугольник.</param>
        /// <param name="tint">Оттенок.</param>
        /// <param name="resizer">Масштабирование.</param>
        /// <param name="angleRadians">Угол по часовой стрелке в радианах.</param>
        /// <param name="origin">Точка вращения. Если значение равно <see cref="null" />, то используется центр спрайта.</param>
        /// <param name="flip">Эффекты отображения.</param>
        public void SpriteBatchDraw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color tint, Resizer resizer = null, float angleRadians = 0, Vector2? origin = null, SpriteEffects flip = SpriteEffects.None)
        {
            // This overload does not start a batch. The caller must have a batch running through
            // SpriteBatchBegin.
            texture = checkTexture(texture, out bool broken);
            // The scale and the default origin use the source size, or the whole texture when
            // there is no source or the texture is broken.
            var src = !broken && sourceRectangle != null ? sourceRectangle.Value.Size() : texture.Size();
            var scale = resizer == null ? Vector2.One : resizer.GetScale(src);
            if (origin == null) origin = src.Center;
            spriteBatch.Draw(texture, position, sourceRectangle, tint, angleRadians, origin.Value, scale, flip, 0);
        }

        /// <summary>
        /// Рисует спрайт через SpriteBatch.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="tint">Оттенок.</param>
        /// <param name="frame">Кадр.</param>
        /// <param name="resizer">Масштабирование.</param>
        /// <param name="angleRadians">Угол по часовой стрелке в радианах.</param>
        public void SpriteBatchDraw(Texture2D texture, Vector2 position, Color tint, SpriteFrame frame = default(SpriteFrame), Resizer resizer = null, float angleRadians = 0)
        {
            SpriteBatchDraw(texture, position, frame.SourceRectangle, tint, resizer, angleRadians, frame.Origin, frame.Flip);
        }

        /// <summary>
        /// Рисует спрайт через SpriteBatch.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="sourceRectangle">Исходный прямоугольник.</param>
        /// <param name="tint">Оттенок.</param>
        /// <param name="resizer">Масштабирование.</param>
        /// <param name="angleRadians">Угол по часовой стрелке в радианах.</param>
        /// <param name="origin">Точка вращения. Если значение равно <see cref="null" />, то используется центр спрайта.</param>
        /// <param name="flip">Эффекты отображения.</param>
        public void SpriteBatchDraw(TextureImage texture, Vector2 position, Rectangle? sourceRectangle, Color tint, Resizer resizer = null, float angleRadians = 0, Vector2? origin = null, SpriteEffects flip = SpriteEffects.None)
        {
            texture = checkTexture(texture, out bool broken);
            // The caller's rectangle refers to the missing texture, so the placeholder is drawn
            // whole.
            if (broken) sourceRectangle = null;
            SpriteBatchDraw(texture.Texture, position, sourceRectangle, tint, resizer, angleRadians, origin, flip);
        }

        /// <summary>
        /// Рисует спрайт через SpriteBatch.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="tint">Оттенок.</param>
        /// <param name="frame">Кадр.</param>
        /// <param name="resizer">Масштабирование.</param>
        /// <param name="angleRadians">Угол по часовой стрелке в радианах.</param>
        public void SpriteBatchDraw(TextureImage texture, Vector2 position, Color tint, SpriteFrame frame = default(SpriteFrame), Resizer resizer = null, float angleRadians = 0)
        {
            SpriteBatchDraw(texture, position, frame.SourceRectangle, tint, resizer, angleRadians, frame.Origin, frame.Flip);
        }

        /// <summary>
        /// Рисует спрайт через SpriteBatch.
        /// </summary>
        /// <param name="textureName">Имя текстуры в словаре <see cref="LoadedTextures" />.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="sourceRectangle">Исходный прямоугольник.</param>
        /// <param name="tint">Оттенок.</param>
        /// <param name="resizer">Масштабирование.</param>
        /// <param name="angleRadians">Угол по часовой стрелке в радианах.</param>
        /// <param name="origin">Точка вращения. Если значение равно <see cref="null" />, то используется центр спрайта.</param>
        /// <param name="flip">Эффекты отображения.</param>
        public void SpriteBatchDraw(string textureName, Vector2 position, Rectangle? sourceRectangle, Color tint, Resizer resizer = null, float angleRadians = 0, Vector2? origin = null, SpriteEffects flip = SpriteEffects.None)
        {
            var texture = checkTexture(textureName, out bool broken);
            // Same rule: an unresolved name draws the whole placeholder.
            if (broken) sourceRectangle = null;
            SpriteBatchDraw(texture, position, sourceRectangle, tint, resizer, angleRadians, origin, flip);
        }

        /// <summary>
        /// Рисует спрайт через SpriteBatch.
        /// </summary>
        /// <param name="textureName">Имя текстуры в словаре <see cref="LoadedTextures" />.</param>
        /// <param name="position">Позиция.</param>
        /// <param name="tint">Оттенок.</param>
        /// <param name="frame">Кадр.</param>
        /// <param name="resizer">Масштабирование.</param>
        /// <param name="angleRadians">Угол по часовой стрелке в радианах.</param>
        public void SpriteBatchDraw(string textureName, Vector2 position, Color tint, SpriteFrame frame = default(SpriteFrame), Resizer resizer = null, float angleRadians = 0)
        {
            SpriteBatchDraw(textureName, position, frame.SourceRectangle, tint, resizer, angleRadians, frame.Origin, frame.Flip);
        }

        /// <summary>
        /// Рисует спрайт в двух измерениях.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="position">Позиция текстуры в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DSprite(TextureImage texture, Vector2 position, DrawSpriteOptions options)
        {
            // Skipped outside a frame. textureStart would not begin a batch then.
            if (!drawing) return;
            texture = checkTexture(texture, out bool broken);
            textureStart(texture.Bounds, broken, ref options, out Vector2 origin, out Rectangle srcRect);
            spriteBatch.Draw(texture.Texture, position, srcRect, options.Tint, options.AngleRadians, origin, options.Resize.GetScale(srcRect.Size()), options.Flip, 0);
        }

        /// <summary>
        /// Рисует спрайт в двух измерениях.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="point">Точка текстуры в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DSprite(TextureImage texture, Point point, DrawSpriteOptions options)
        {
            Draw2DSprite(texture, point.GetVector(), options);
        }

        /// <summary>
        /// Рисует спрайт в двух измерениях.
        /// </summary>
        /// <param name="textureName">Имя текстуры.</param>
        /// <param name="position">Позиция текстуры в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DSprite(string textureName, Vector2 position, DrawSpriteOptions options)
        {
            if (!drawing) return;
            TextureImage texture = checkTexture(textureName, out bool broken);
            textureStart(texture.Bounds, broken, ref options, out Vector2 origin, out Rectangle srcRect);
            spriteBatch.Draw(texture.Texture, position, srcRect, options.Tint, options.AngleRadians, origin, options.Resize.GetScale(srcRect.Size()), options.Flip, 0);
        }

        /// <summary>
        /// Рисует спрайт в двух измерениях.
        /// </summary>
        /// <param name="textureName">Имя текстуры.</param>
        /// <param name="point">Точка текстуры в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DSprite(string textureName, Point point, DrawSpriteOptions options)
        {
            Draw2DSprite(textureName, point.GetVector(), options);
        }

        /// <summary>
        /// Рисует спрайт в двух измерениях.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="position">Позиция текстуры в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DSprite(Texture2D texture, Vector2 position, DrawSpriteOptions options)
        {
            if (!drawing) return;
            texture = checkTexture(texture, out bool broken);
            textureStart(texture.Bounds, broken, ref options, out Vector2 origin, out Rectangle srcRect);
            spriteBatch.Draw(texture, position, srcRect, options.Tint, options.AngleRadians, origin, options.Resize.GetScale(srcRect.Size()), options.Flip, 0);
        }

        /// <summary>
        /// Рисует спрайт в двух измерениях.
        /// </summary>
        /// <param name="texture">Текстура.</param>
        /// <param name="point">Точка текстуры в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DSprite(Texture2D texture, Point point, DrawSpriteOptions options)
        {
            Draw2DSprite(texture, point.GetVector(), options);
        }

        /// <summary>
        /// Рисует произвольный 2D-прямоугольник с градиентом или без.
        /// </summary>
        /// <param name="rectangle">Координаты на игровом экране.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DRectangle(Rectangle rectangle, DrawRectangleOptions options)
        {
            // A null options object means a solid rectangle with default options.
            if (options == null) options = new DrawRectangleOptions();
            Rectangle texRect;
            SpriteEffects swap = SpriteEffects.None;
            float angle = 0;
            // Any gradient flag selects a gradient from the sheet. Without one, the single solid
            // pixel is stretched over the rectangle.
            if (options.RectangleMode.HasAnyFlags(RectangleMode.HorizontalRight | RectangleMode.HorizontalLeft | RectangleMode.VerticalTop | RectangleMode.VerticalBottom | RectangleMode.GradientDiagonal))
            {
                if (options.RectangleMode.HasAllFlags(RectangleMode.GradientVertical))
                {
                    texRect = gradientVertical;
                    if (options.RectangleMode.HasAllFlags(RectangleMode.HorizontalLeft))
                    {
                        // A left-facing gradient reuses the vertical strip turned -90 degrees
                        // about the top-left corner. Width and height are swapped and Y moves down
                        // by the new width. For example, (10,20,100,30) is drawn as (10,50,30,100)
                        // rotated, which covers x 10..110 and y 20..50 again.
                        MathFuncs.Swap(ref rectangle.Width, ref rectangle.Height);
                        angle = -MathHelper.PiOver2;
                        rectangle.Y += rectangle.Width;
                    }
                }
                else
                {
                    texRect = gradientDiagonal;
                    // The diagonal strip is mirrored horizontally to run towards the top right.
                    if (options.RectangleMode.HasAllFlags(RectangleMode.DiagonalTopRight)) swap |= SpriteEffects.FlipHorizontally;
                }
                if ((options.RectangleMode & (RectangleMode.VerticalBottom ^ RectangleMode.VerticalTop)) != 0)
                {
                    swap |= SpriteEffects.FlipVertically;
                }
            }
            else
            {
                texRect = gradientSolid;
            }

            // No sampler is passed, so the batch uses the default sampler state.
            SpriteBatchBegin(options.BlendState, effect: options.Effect, depthStencilState: options.DepthStencilState, rasterizerState: options.RasterizerState);
            // The origin is the top-left corner, which the rotation adjustment above relies on.
            spriteBatch.Draw(GradientTexture.Texture, rectangle, texRect, options.Tint, angle, Vector2.Zero, swap, 0);
            // Ended right away, so the rectangle is drawn before anything queued after it.
            SpriteBatchEnd();
        }

        private DrawSpriteOptions checkAnimation(ref Animation animation, int step, DrawAnimationOptions animOptions)
        {
            // A null animation is drawn as the rotating placeholder animation.
            if (animation == null) animation = brokenAnimation;
            if (animOptions == null) animOptions = new DrawAnimationOptions();
            return animOptions.ToSpriteOptions(animation, step);
        }

        /// <summary>
        /// Рисует анимацию в двух измерениях.
        /// </summary>
        /// <param name="animation">Анимация.</param>
        /// <param name="step">Шаг анимации. Если значение <paramref name="step" /> выходит за границы <paramref name="animation" />, то берется по модулю значения <see cref="Animation.FramesCount" />.</param>
        /// <param name="position">Позиция анимации в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DAnimation(Animation animation, int step, Vector2 position, DrawAnimationOptions options)
        {
            var opt = checkAnimation(ref animation, step, options);
            Draw2DSprite(animation.Texture, position, opt);
        }

        /// <summary>
        /// Рисует анимацию в двух измерениях.
        /// </summary>
        /// <param name="animation">Анимация.</param>
        /// <param name="step">Шаг анимации. Если значение <paramref name="step" /> выходит за границы <paramref name="animation" />, то берется по модулю значения <see cref="Animation.FramesCount" />.</param>
        /// <param name="point">Точка анимации в координатах игрового экрана.</param>
        /// <param name="options">Дополнительные параметры рисования.</param>
        public void Draw2DAnimation(Animation animation, int step, Point point, DrawAnimationOptions options)
        {
            Draw2DAnimation(animation, step, point.GetVector(), options);
        }

        /// <summary>
        /// Создает текстуру по данным из потока.
        /// </summary>
        /// <param name="stream">Поток данных.</param>
        public Texture2D Texture2DFromStream(Stream stream)
        {
            return Texture2D.FromStream(GraphicsDevice, stream);
        }


        /// <summary>
        /// Получает графическое устройство.
        /// </summary>
        public GraphicsDevice GraphicsDevice => Game.GraphicsDevice;

        private Matrix scaleMatrix;
        private SpriteBatch spriteBatch;

        #endregion

        #region IDisposableCheck

        /// <summary>
        /// Получает значение, показывающее, является ли текстура потокобезопасной.
        /// </summary>
        public bool ThreadSafeTextures => true;

        /// <summary>
        /// Возвращает значение, показывающее, находится ли данный объект в процессе удаления или уже удален.
        /// </summary>
        public bool IsDisposed { get { return Game.IsDisposed; } }

        /// <summary>
        /// Intentionally empty. Textures and the batch are not released here.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
