using System;

using Microsoft.Xna.Framework.Audio;

namespace DalmeDex.Audio
{
    /// <summary>
    /// Gets a reasonable default sound format: stereo 16-bit 44.1kHz PCM.
    /// </summary>
    public struct SoundFormat
    {
        /// <summary>
        /// Worked values: 44100 samples × 2 channels × 2 bytes = 176400 bytes per second, with a
        /// BlockAlign of 4 and 16 bits per sample.
        /// </summary>
        public static readonly SoundFormat Default = new SoundFormat(AudioChannels.Stereo, 2, 44100);

        public readonly AudioChannels Channels;
        public readonly short BytesPerSample;
        public readonly int SamplesPerSecond;

        public SoundFormat(AudioChannels channels, short bytesPerSample, int sampleFreq)
        {
            if (channels != AudioChannels.Mono && channels != AudioChannels.Stereo)
                throw new ArgumentOutOfRangeException("channels");
            // Only negative values are rejected; 0 bytes per sample or 0 Hz passes the check.
            if (bytesPerSample < 0)
                throw new ArgumentOutOfRangeException("bytesPerSample");
            if (sampleFreq < 0)
                throw new ArgumentOutOfRangeException("sampleRate");

            Channels = channels;
            BytesPerSample = bytesPerSample;
            SamplesPerSecond = sampleFreq;
        }

        /// <summary>
        /// This uses AudioChannels as the channel count (Mono 1, Stereo 2).
        /// </summary>
        public int BytesPerSecond { get { return SamplesPerSecond * (int)Channels * BytesPerSample; } }

        /// <summary>
        /// Gets the BitsPerSample value for this sound type.
        /// </summary>
        public short BitsPerSample { get { return (short)(BytesPerSample << 3); } }

        /// <summary>
        /// Gets the balign value for this sound type.
        /// </summary>
        public short BlockAlign { get { return (short)(((short)Channels) * BytesPerSample); } }
    }
}
