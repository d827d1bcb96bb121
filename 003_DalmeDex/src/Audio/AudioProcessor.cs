/*
 * Turns a sound stream into an in-memory PCM WAV. A subclass's GetFormat finds the sample data and
 * its format. The stream overload of ConvertBuffer reads that slice and hands it to the subclass's
 * byte converter. ConvertFile writes the result under a fresh RIFF header. GetWaveFormat is a
 * ready-made parser for RIFF/WAVE input that a GetFormat override can call.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace DalmeDex.Audio
{
    public abstract class AudioProcessor
    {
        #region Abstract members

        /// <summary>
        /// Receives exactly the bytes of the data section and the format GetFormat reported;
        /// ConvertFile writes the returned bytes as the data chunk under that same format.
        /// </summary>
        public abstract byte[] ConvertBuffer(byte[] buffer, SoundFormat format);
        /// <summary>
        /// Must report where the sample data starts and how many bytes it spans; ConvertFile passes
        /// both straight to the stream overload of ConvertBuffer.
        /// </summary>
        public abstract SoundFormat GetFormat(Stream stream, out int dataOffset, out int dataLength);

        #endregion Abstract members
        #region Public methods

        /// <summary>
        /// Seeks to the section's absolute position, so where the stream stood before the call does
        /// not matter.
        /// </summary>
        public byte[] ConvertBuffer(Stream stream, AudioSection section, SoundFormat format)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            stream.Position = section.Position;
            stream.Seek(section.Position, SeekOrigin.Begin);
            byte[] buffer = new byte[section.Length];
            int read = stream.Read(buffer, 0, section.Length);
            return this.ConvertBuffer(buffer, format);
        }

        /// <summary>
        /// Walks the RIFF chunks, skipping any chunk before "fmt " and between "fmt " and "data";
        /// the returned offset points at the first sample byte, just after the data chunk's size
        /// field.
        /// </summary>
        public static SoundFormat GetWaveFormat(Stream stream, out int dataOffset, out int dataLength)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            stream.Position = 0;
            stream.Seek(0, SeekOrigin.Begin);
            try
            {
                BinaryReader reader = new BinaryReader(stream, Encoding.ASCII);
                string header = new string(reader.ReadChars(4));
                if (header != "RIFF")
                    throw new InvalidDataException("The specified stream contains invalid data.");
                int chunkSize = reader.ReadInt32();
                string format = new string(reader.ReadChars(4));
                if (format != "WAVE")
                    throw new InvalidDataException("The specified stream contains invalid data.");
                string subChunkID = new string(reader.ReadChars(4));
                while (subChunkID != "fmt ")
                {
                    // RIFF chunks are padded to an even length, so an odd size is rounded up: a
                    // size of 7 skips 8 bytes.
                    reader.ReadBytes((reader.ReadInt32() + 1) & ~1);
                    subChunkID = new string(reader.ReadChars(4));
                }
                int subChunkSize = reader.ReadInt32();
                // The fields read below fill the first 16 bytes of the chunk; any extra bytes are
                // skipped after them.
                if (subChunkSize < 16)
                    throw new InvalidDataException("The specified stream contains invalid data.");
                int audioFormat = reader.ReadInt16();
                int _channels = reader.ReadInt16();
                AudioChannels channels = (AudioChannels)_channels;
                // Only one- and two-channel audio is accepted.
                if (channels != AudioChannels.Mono && channels != AudioChannels.Stereo)
                    throw new InvalidDataException("The specified stream contains invalid data.");
                int sampleRate = reader.ReadInt32();
                int byteRate = reader.ReadInt32();
                int _blockAlign = reader.ReadInt16();
                short _bitsPerSample = reader.ReadInt16();
                if (subChunkSize > 16)
                    reader.ReadBytes(subChunkSize - 16);
                string dataChunk = new string(reader.ReadChars(4));
                while (!dataChunk.Equals("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    reader.ReadBytes((reader.ReadInt32() + 1) & ~1);
                    dataChunk = new string(reader.ReadChars(4));
                }
                if (dataChunk != "data")
                {
                    throw new InvalidDataException("The specified stream contains invalid data.");
                }
                dataLength = reader.ReadInt32();
                dataOffset = (int)stream.Position;
                // Rewinds so the caller gets the stream back at its start; dataOffset keeps the
                // data position.
                stream.Position = 0;
                stream.Seek(0, SeekOrigin.Begin);
                // Bits per sample become bytes per sample (16 >> 3 = 2), and the block alignment,
                // byte rate and bit depth the format then reports must agree with the header's
                // values.
                SoundFormat fmt = new SoundFormat(channels, (short)(_bitsPerSample >> 3), sampleRate);
                if (fmt.BitsPerSample != _bitsPerSample
                    || fmt.BlockAlign != _blockAlign || fmt.BytesPerSecond != byteRate)
                    throw new InvalidDataException("The specified stream contains invalid data.");
                return fmt;
            }
            catch (EndOfStreamException ex)
            {
                // A truncated file fails like every other parse error, with the end-of-stream
                // exception kept as the inner exception.
                throw new InvalidDataException("The specified stream ended prematurely.", ex);
            }
        }

        public MemoryStream ConvertFile(Stream stream, out int newLength)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            int dataOffset, dataLength;
            SoundFormat format = this.GetFormat(stream, out dataOffset, out dataLength);
            byte[] rawData = this.ConvertBuffer(stream, new AudioSection(dataOffset, dataLength), format);
            MemoryStream newStream = new MemoryStream(rawData.Length + 44);

            BinaryWriter writer = new BinaryWriter(newStream);

            writer.Write("RIFF".ToCharArray());
            // The RIFF size counts everything after this field: 4 for "WAVE", 24 for the fmt
            // chunk, 8 for the data header, plus the samples, so 1000 data bytes give 1036.
            writer.Write(36 + rawData.Length);
            writer.Write("WAVE".ToCharArray());
            writer.Write("fmt ".ToCharArray());
            writer.Write(16);
            // Format tag 1 marks uncompressed PCM, matching the 16-byte fmt chunk size written
            // above.
            writer.Write((short)1);
            writer.Write((short)format.Channels);
            writer.Write(format.SamplesPerSecond);
            writer.Write(format.BytesPerSecond);
            writer.Write(format.BlockAlign);
            writer.Write(format.BitsPerSample);
            writer.Write("data".ToCharArray());
            writer.Write(rawData.Length);

            writer.Write(rawData);
            // Holds the sample byte count only, not the returned stream's length, which also
            // includes the header.
            newLength = rawData.Length;

            // Rewound so the caller can read the WAV from its first byte.
            newStream.Position = 0;
            newStream.Seek(0, SeekOrigin.Begin);
            return newStream;
        }

        #endregion Public methods
    }
}
