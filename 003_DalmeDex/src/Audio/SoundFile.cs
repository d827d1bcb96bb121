using System;
using System.Collections.Generic;
using System.IO;
using UseFullness;
using UseFullness.Ini;
using DalmeDex.Foundation;

namespace DalmeDex.Audio
{
    /// <summary>
    /// A loaded sound: its format, the bounds of its data and its named <see cref="AudioSection"/>s.
    /// Sections are measured in samples; <see cref="GetBytes"/> works in bytes of the data.
    /// </summary>
    public abstract class SoundFile : IGameElement, IDisposableCheck
    {
        private readonly AudioProcessor _processor;

        /// <summary>
        /// Reads the format and the data bounds of the stream, through <paramref name="processor"/> if there is one, else as a WAV file.
        /// </summary>
        protected SoundFile(AudioSystem sound, Stream stream, AudioProcessor processor, IDictionary<string, AudioSection> sections)
        {
            Sound = sound;
            _processor = processor;
            int dataOffset, dataLength;
            Format = processor != null ? processor.GetFormat(stream, out dataOffset, out dataLength)
                : AudioProcessor.GetWaveFormat(stream, out dataOffset, out dataLength);
            DataOffset = dataOffset;
            DataLength = dataLength;
            Full = new AudioSection(0, dataLength / Format.BlockAlign);

            var all = new OrderedDictionary<string, AudioSection>(new INIKeyComparer());
            all.Add(string.Empty, Full);
            if (sections != null)
                foreach (var kvp in sections)
                    all.Add(kvp.Key, kvp.Value);
            Sections = new OrderedDictionary<string, AudioSection>.ReadOnly(all);
        }

        internal int loadedID = -1;

        public event EventHandler Disposed;

        public AudioSystem Sound { get; private set; }

        public ZenroRoGame Game { get { return Sound.Game; } }

        public SoundFormat Format { get; private set; }

        /// <summary>
        /// The position of the sound data in the stream, in bytes.
        /// </summary>
        protected int DataOffset { get; private set; }

        /// <summary>
        /// The length of the sound data, in bytes.
        /// </summary>
        protected int DataLength { get; private set; }

        /// <summary>
        /// The whole sound, also found in <see cref="Sections"/> under the empty name.
        /// </summary>
        public AudioSection Full { get; private set; }

        public OrderedDictionary<string, AudioSection>.ReadOnly Sections { get; private set; }

        public abstract StreamCode GetStreamCode();

        protected abstract byte[] GetBytes(int start, int length);

        /// <summary>
        /// Gets the PCM data of the section, or null if the section lies outside the data.
        /// </summary>
        public byte[] ProcessBytes(AudioSection section)
        {
            var buffer = GetBytes(section.Position * Format.BlockAlign, section.Length * Format.BlockAlign);
            if (buffer == null || _processor == null)
                return buffer;
            return _processor.ConvertBuffer(buffer, Format);
        }

        /// <summary>
        /// Plays the whole sound once.
        /// </summary>
        public void Play(float volume, float pitch, float pan)
        {
            var instance = Sound.GetInstance(this);
            instance.Volume = volume;
            instance.Pitch = pitch;
            instance.Pan = pan;
            instance.Play();
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
