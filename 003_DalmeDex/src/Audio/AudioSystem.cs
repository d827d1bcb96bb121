/*
 * Manages game audio. It keeps sounds loaded from descriptor files keyed by their requested path,
 * the audio processors copied from the game, a concurrent table of playing instances capped at
 * MaxSounds, and weakly held instances for streamed sounds. LoadSound parses the descriptor, picks
 * a processor, a language-specific data file and loop sections, then builds either an in-memory
 * clip or an open stream. Initialize should run before any LoadSound, because until it runs the
 * processor table is empty and every sound loads with a null processor. GetNextInt and Unregister
 * recycle playing IDs, and Update asks every playing instance whether to stop.
 */
namespace DalmeDex.Audio
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using System.Diagnostics;
    using System.IO;
    using UseFullness;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using DalmeDex.Foundation;
    using UseFullness.Ini;

    public class AudioSystem : DalmeDex.Foundation.IGameElement
    {
        /// <summary>
        /// LoopIndex is derived from this list as Count - 1, so with these two keys it is 1, the
        /// position of "loop".
        /// </summary>
        private static readonly ReadOnlyList<string> _loopKeys = new ReadOnlyList<string>(new List<string> { "LoopIntro", "loop" });
        private static readonly ReadOnlyList<string> _loopEnd = new ReadOnlyList<string>(new List<string> { "End" });
        private static readonly ReadOnlyList<string> _loopAllKeys = new ReadOnlyList<string>(new List<string> { string.Empty });
        internal readonly ZenroRoGame Game;
        /// <summary>
        /// Holds playing IDs freed by Unregister so that GetNextInt can hand them out again before
        /// issuing new ones.
        /// </summary>
        private ConcurrentStack<int> unusedPlayingIndices = new ConcurrentStack<int>();
        /// <summary>
        /// Maps a streamed sound's loadedID to a weak reference to its instance, so a streamed
        /// sound reuses one live instance and lets it be collected once nothing else holds it.
        /// </summary>
        private ConcurrentDictionary<int, WeakReference> StreamInstances = new ConcurrentDictionary<int, WeakReference>();
        private ConcurrentStack<int> unusedStreamIndices = new ConcurrentStack<int>();

        internal AudioSystem(ZenroRoGame game)
        {
            Game = game;
            this._loadedSounds = new DoubleDictionary<string, SoundFile>(new AudioFileKeyComparer(), null);
            this.LoadedSounds = new DoubleDictionary<string, SoundFile>.ReadOnly(this._loadedSounds);
            this._processors = new DoubleDictionary<string, AudioProcessor>(new INIKeyComparer(), null);
            this.Processors = new DoubleDictionary<string, AudioProcessor>.ReadOnly(this._processors);
            // The concurrency level scales with the core count (4 cores gives 20), and the initial
            // capacity is MaxSounds, so the table does not need to grow up to the cap.
            int physical = Environment.ProcessorCount * 5;
            Playing = new ConcurrentDictionary<int, AudioInstance>(physical, MaxSounds);
        }

        ZenroRoGame IGameElement.Game
        {
            get { return this.Game; }
        }

        public DoubleDictionary<string, SoundFile>.ReadOnly LoadedSounds { get; private set; }
        public DoubleDictionary<string, AudioProcessor>.ReadOnly Processors { get; private set; }

        internal void Initialize()
        {
            DoubleDictionary<string, AudioProcessor> dictionary = this.Game.AudioProcessors;
            foreach (KeyValuePair<string, AudioProcessor> kvp in dictionary)
            {
                // The "Wav" entry is compared with the INI key comparer and is never copied into
                // this system's processor table.
                if (this._processors.KeyComparer.Equals("Wav", kvp.Key))
                    continue;
                this._processors.Add(kvp.Key, kvp.Value);
            }

        }

        public int MaxSounds
        {
            get
            {
                return 300;
            }
        }

        public ReadOnlyList<string> LoopKeys
        {
            get { return AudioSystem._loopKeys; }
        }
        public ReadOnlyList<string> LoopEndKeys
        {
            get { return AudioSystem._loopEnd; }
        }
        public ReadOnlyList<string> LoopAllKeys
        {
            get { return AudioSystem._loopAllKeys; }
        }

        public int LoopIndex
        {
            get { return this.LoopKeys.Count - 1; }
        }
        public int LoopAllIndex
        {
            get { return this.LoopAllKeys.Count - 1; }
        }

        internal DoubleDictionary<string, SoundFile> _loadedSounds { get; private set; }
        internal DoubleDictionary<string, AudioProcessor> _processors { get; private set; }

        /// <summary>
        /// Stores all the currently playing instances.
        /// </summary>
        internal ConcurrentDictionary<int, AudioInstance> Playing { get; private set; }

        /// <summary>
        /// This immediatly loads in the file.
        /// </summary>
        /// <param name="loader">Holds the file path and opens the streams to read.</param>
        internal void LoadSound(AudioLoader loader)
        {
            Stream stream = null;
            SoundFile result = null;
            try
            {
                // The key stored on success is loader.FilePath as given, not this trimmed path
                // with the extension added; for example "sfx/jump" is opened as "sfx/jump.amad"
                // but registered as "sfx/jump".
                string actualpath = loader.FilePath.Trim();
                if (!actualpath.EndsWith(".amad", StringComparison.InvariantCultureIgnoreCase))
                {
                    actualpath += ".amad";
                }
                stream = loader.LoadStream(actualpath);
                Dictionary<string, Dictionary<string, string>> file = INIFile.RawLoad(stream, true);
                // Entries outside any named section form the general section; if it or the "File"
                // entry below is missing, the exception falls into the catch and the sound is not
                // registered.
                Dictionary<string, string> general = file[string.Empty];
                StreamCode streamCode = StreamCode.Memory;
                // StreamCode falls back to Memory when the key is missing or its value does not
                // parse.
                if (general.ContainsKey("StreamCode") && !Enum.TryParse(general["StreamCode"], out streamCode))
                {
                    streamCode = StreamCode.Memory;
                }
                AudioProcessor processor = null;
                // A missing or unknown Format leaves the processor null.
                if (general.ContainsKey("Format") && this._processors.ContainsKey(general["Format"]))
                {
                    processor = this._processors[general["Format"]];
                }
                // With Language "en" this looks for "File.en" and falls back to the plain "File"
                // entry.
                string langFileKey = string.Join(".", "File", Game.Config.Language);
                string fileToLoad = general.ContainsKey(langFileKey) ? general[langFileKey] : general["File"];
                // Entries in the Sections section that fail AudioSection.TryParse are skipped, and
                // a parsable general "loop" value is added after them.
                OrderedDictionary<string, AudioSection> loops = new OrderedDictionary<string, AudioSection>(new INIKeyComparer());
                if (file.ContainsKey("Sections"))
                {
                    Dictionary<string, string> loopSection = file["Sections"];
                    foreach (var key in loopSection)
                    {
                        AudioSection section;
                        if (AudioSection.TryParse(key.Value, out section))
                        {
                            loops.Add(key.Key, section);
                        }
                    }
                }
                if (general.ContainsKey("loop"))
                {
                    AudioSection section;
                    if (AudioSection.TryParse(general["loop"], out section))
                    {
                        loops.Add("loop", section);
                    }
                }
                stream = loader.LoadStream(fileToLoad);
                // A memory clip is built from the stream, so the stream is closed and nulled here;
                // nulling it keeps the catch from closing it a second time. A SoundStream keeps
                // its stream open.
                if (streamCode == StreamCode.Memory)
                {
                    result = new SoundClip(this, stream, processor, loops);
                    stream.Close();
                    stream = null;
                }
                else
                {
                    result = new SoundStream(this, stream, processor, loops);
                }
                this._loadedSounds.Add(loader.FilePath, result);
            }
            catch
            {
                // Any failure is only logged, and the half-built stream or sound is released;
                // later Play calls for this path then report that the sound could not be loaded.
                Debug.WriteLine("Failure to load file: {0}", new object[] { loader.FilePath });
                if (stream != null)
                    stream.Close();
                if (result != null)
                    result.Dispose();
            }
        }

        /// <summary>
        /// Returns -1 once MaxSounds instances are playing, otherwise a recycled ID or the current
        /// count; with IDs 0, 1 and 2 playing and none freed, it returns 3. It only picks the
        /// number and does not put anything into Playing.
        /// </summary>
        internal int GetNextInt()
        {
            if (this.Playing.Count >= this.MaxSounds)
                return -1;
            int val;
            if (this.unusedPlayingIndices.TryPop(out val))
                return val;
            return this.Playing.Count;
        }

        internal void Unregister(AudioInstance instance)
        {
            // -1 marks an instance that holds no playing slot.
            if (instance.PlayingID == -1)
                return;
            // The ID is saved first because TryRemove reuses the instance variable as its out
            // parameter.
            int val = instance.PlayingID;
            this.Playing.TryRemove(instance.PlayingID, out instance);
            // When nothing is playing, numbering restarts from Count 0, so the freed IDs are
            // dropped rather than reused.
            if (this.Playing.Count == 0)
                this.unusedPlayingIndices.Clear();
            else
                this.unusedPlayingIndices.Push(val);
        }

        /// <summary>
        /// It checks all the playing instances for whether or not they need to stop.
        /// </summary>
        internal void Update()
        {
            // Iterating over a snapshot of the keys lets StopCheck remove entries from Playing
            // without disturbing the loop.
            int[] index = this.Playing.Keys.ToArray();
            foreach (int id in index)
            {
                this.Playing[id].StopCheck();
            }
        }

        public void Play(string fileName, float volume, float pitch, float pan)
        {
            SoundFile file;
            // A null or unloaded name is logged and ignored, and nothing is thrown.
            if (fileName == null || !this._loadedSounds.TryGetValue(fileName, out file))
            {
                Debug.Write("Could not load sound: ");
                if (fileName == null)
                    Debug.WriteLine("(NULL value)");
                else
                    Debug.WriteLine(fileName);
                return;
            }
            file.Play(volume, pitch, pan);
        }

        public void Play(string fileName)
        {
            // Plays at full volume with neutral pitch and centered pan.
            this.Play(fileName, 1, 0, 0);
        }

        internal AudioInstance GetInstance(SoundFile soundFile)
        {
            // Each in-memory sound gets a fresh instance on every call.
            if (soundFile.GetStreamCode() == StreamCode.Memory)
            {
                return new AudioInstance(soundFile);
            }
            // A streamed sound is given its ID once, taken from the freed-ID stack or else from
            // the current count of tracked streams.
            if (soundFile.loadedID < 0)
            {
                int ID;
                if (!this.unusedStreamIndices.TryPop(out ID))
                    ID = this.StreamInstances.Count;
                soundFile.loadedID = ID;
            }
            // While the earlier instance is still alive, the same object is returned, so one
            // streamed sound never has two live instances from this method.
            if (this.StreamInstances.ContainsKey(soundFile.loadedID) && this.StreamInstances[soundFile.loadedID].IsAlive)
            {
                return (AudioInstance)this.StreamInstances[soundFile.loadedID].Target;
            }
            else
            {
                AudioInstance instance = new AudioInstance(soundFile);
                WeakReference weakRef = new WeakReference(instance);
                WeakReference weakD;
                // The dead reference is removed before the new one is added, because TryAdd does
                // not overwrite an existing key.
                this.StreamInstances.TryRemove(soundFile.loadedID, out weakD);
                this.StreamInstances.TryAdd(soundFile.loadedID, weakRef);
                return instance;
            }
        }

        public bool GetInstance(string fileName, out AudioInstance value)
        {
            value = null;
            SoundFile soundFile;
            // Returns false for names that are not loaded or are stored as null, leaving value
            // null.
            if (!this._loadedSounds.TryGetValue(fileName, out soundFile) || soundFile == null)
                return false;
            value = GetInstance(soundFile);
            return true;
        }
    }
}
