using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace DalmeDex.Audio
{
    public sealed class SoundStream : SoundFile
    {
        private Stream _stream;

        /// <summary>
        /// Keeps <paramref name="stream"/> open and reads the sound from it as it plays; the stream is closed on dispose.
        /// </summary>
        public SoundStream(AudioSystem sound, Stream stream, AudioProcessor processor = null, IDictionary<string, AudioSection> sections = null)
            : base(sound, stream, processor, sections)
        {
            _stream = stream;
        }

        public override StreamCode GetStreamCode()
        {
            return StreamCode.FileStream;
        }

        /// <summary>
        /// Gets the bytes from the stream at the specified location/length of the data
        /// </summary>
        protected override byte[] GetBytes(int start, int length)
        {
            if (start < 0 || length < 0 || start + length > DataLength)
            {
                Debug.WriteLine("Invalid buffer size.");
                return null;
            }
            var buffer = new byte[length];
            _stream.Seek(DataOffset + start, SeekOrigin.Begin);
            _stream.Read(buffer, 0, length);

            return buffer;
        }

        protected override void Dispose(bool disposing)
        {
            _stream.Close();
            _stream = null;
        }
    }
}
