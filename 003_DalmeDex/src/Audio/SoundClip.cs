/*
 * Reads the whole data section of an audio stream into an in-memory byte list when constructed,
 * then serves byte ranges from that copy instead of from the stream. The base constructor runs
 * first and sets DataOffset and DataLength, which the read and every range check depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using UseFullness;

namespace DalmeDex.Audio
{
    public sealed class SoundClip : SoundFile
    {
        private ReadOnlyList<byte> _buffer;

        public SoundClip(AudioSystem sound, Stream stream, AudioProcessor processor = null, IDictionary<string, AudioSection> sections = null)
            : base(sound, stream, processor, sections)
        {
            stream.Position = DataOffset;
            stream.Seek(DataOffset, SeekOrigin.Begin);

            var dat = new byte[DataLength];
            stream.Read(dat, 0, DataLength);
            _buffer = new ReadOnlyList<byte>(dat);
        }
        public SoundClip(AudioSystem sound, Stream stream, IDictionary<string, AudioSection> sections)
            : this(sound, stream, null, sections)
        { }

        public override StreamCode GetStreamCode()
        {
            return StreamCode.Memory;
        }

        /// <summary>
        /// If on an overriden static stream, get the bytes from the stream at the specified location/length
        /// </summary>
        protected override byte[] GetBytes(int start, int length)
        {
            // Rejects any range that starts before the data or runs past its end. With DataLength
            // 100, start 90 and length 20 reach 110, so the call logs a message and returns null
            // instead of throwing.
            if (start < 0 || length < 0 || start + length > DataLength)
            {
                Debug.WriteLine("Invalid buffer size.");
                return null;
            }
            var buffer = new byte[length];
            _buffer.CopyTo(start, buffer, 0, length);

            return buffer;
        }

        protected override void Dispose(bool disposing)
        {
            _buffer = null;
        }
    }
}
