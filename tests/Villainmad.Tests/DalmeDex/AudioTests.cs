/*
 * Exercises the audio layer end to end with a one-second tone written to the content folder by
 * Start: loading .amad descriptions as clips and streams, WAV header parsing, processor
 * conversion, timed playback, queue modes and disposal. Each playback test builds a TestGame whose
 * first frame loads TestState's sound list, then drives it with Run for real milliseconds and
 * checks instance state and QueueIndex at points chosen around the 500 ms section boundary.
 * Negative doubles as the registered "Negative" format and as the reference used to compute
 * expected converted bytes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DalmeDex;
using DalmeDex.Audio;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using UseFullness;
using UseFullness.Ini;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// Sounds described by .amad files: a one-second 8 kHz mono 16-bit WAV whose two halves are the
    /// "LoopIntro" and "loop" sections. Played through OpenAL (ALSOFT_DRIVERS=null), one game at a time.
    /// </summary>
    [Collection("MonoGame")]
    public class AudioTests
    {
        /// <summary>
        /// Rate is samples per second and Half a count of samples, so Half lasts 500 ms and 2 *
        /// Half is the whole tone; section bounds below are in samples, byte offsets are twice
        /// these.
        /// </summary>
        const int Rate = 8000, Half = 4000;

        /// <summary>
        /// No fixed time step, so each Tick in Run advances by real elapsed time; the single
        /// processor key "Negative" is what the Format line of audioNegative.amad selects.
        /// </summary>
        class TestGame : ZenroRoGame
        {
            public TestGame() { IsFixedTimeStep = false; }
            protected override string GameName { get { return "AudioTests"; } }
            protected override IDictionary<Buttons, INISavable<Keys>> DefaultButtons { get { return new Dictionary<Buttons, INISavable<Keys>>(); } }
            protected override GameState InitialGameState(out Stage stage)
            {
                stage = null;
                return new TestState(this);
            }
            protected override DoubleDictionary<string, AudioProcessor> AudioProcessors
            {
                get
                {
                    var processors = new DoubleDictionary<string, AudioProcessor>(new INIKeyComparer(), null);
                    processors.Add("Negative", new Negative());
                    return processors;
                }
            }
        }

        class TestState : GameState
        {
            public TestState(ZenroRoGame game) : base(game) { }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
            /// <summary>
            /// Start writes no audioMissing.amad, so this entry checks that a sound that cannot be
            /// found is left out of LoadedSounds instead of stopping the load.
            /// </summary>
            public override AudioLoader[] SoundFileList { get { return new AudioLoader[] { "audioClip", "audioStream", "audioNegative", "audioMissing" }; } }
            public override void BeginRun() { }
        }

        /// <summary>
        /// Reads WAV files and turns each sample over.
        /// </summary>
        class Negative : AudioProcessor
        {
            public override SoundFormat GetFormat(Stream stream, out int dataOffset, out int dataLength)
            {
                return GetWaveFormat(stream, out dataOffset, out dataLength);
            }
            public override byte[] ConvertBuffer(byte[] buffer, SoundFormat format)
            {
                var result = new byte[buffer.Length];
                // Works in whole 16-bit little-endian samples, two bytes at a time; for example a
                // sample of 300 becomes -300, and since Data never exceeds 29700 the negation
                // stays within short.
                for (int i = 0; i < buffer.Length; i += 2)
                    BitConverter.GetBytes((short)-BitConverter.ToInt16(buffer, i)).CopyTo(result, i);
                return result;
            }
        }

        /// <summary>
        /// 8000 samples, 16000 bytes; sample i is i % 100 * 300, so i = 101 gives 300 and the
        /// values climb from 0 to 29700 every 100 samples, meaning negated data differ from the
        /// original everywhere but at zeros.
        /// </summary>
        static readonly byte[] Data = Enumerable.Range(0, 2 * Half).SelectMany(i => BitConverter.GetBytes((short)(i % 100 * 300))).ToArray();

        /// <summary>
        /// The test WAV, with optional chunks between "fmt " and "data", and its byte rate.
        /// </summary>
        static byte[] Wav(byte[] between = null, int byteRate = Rate * 2)
        {
            var mem = new MemoryStream();
            var w = new BinaryWriter(mem);
            between = between ?? new byte[0];
            // The RIFF size 36 counts "WAVE" (4), the fmt chunk header (8) and body (16) and the
            // data chunk header (8), plus any extra chunks and the data; with nothing between, the
            // data begins at byte 44.
            w.Write("RIFF".ToCharArray()); w.Write(36 + between.Length + Data.Length); w.Write("WAVE".ToCharArray());
            // PCM tag 1 and one channel; the default byte rate 16000 is 8000 samples times 2
            // bytes, and the rejection test passes 8000 instead to make the header disagree with
            // itself.
            w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(Rate); w.Write(byteRate);
            // Block align 2 and 16 bits per sample, which is why section lengths in samples map to
            // twice as many bytes.
            w.Write((short)2); w.Write((short)16);
            w.Write(between);
            w.Write("data".ToCharArray()); w.Write(Data.Length); w.Write(Data);
            return mem.ToArray();
        }

        static byte[] Negated(byte[] data)
        {
            // Negative.ConvertBuffer ignores the format, so a default one is enough to get the
            // expected bytes.
            return new Negative().ConvertBuffer(data, default(SoundFormat));
        }

        static TestGame Start()
        {
            var sfx = Path.Combine(ZenroRoGame.ContentPath, "sfx");
            Directory.CreateDirectory(sfx);
            File.WriteAllBytes(Path.Combine(sfx, "audioTone.wav"), Wav());
            // In samples: loop is the second half (4000 to 7999), LoopIntro the first half, and
            // Blip the first 400 samples, 50 ms at 8 kHz.
            const string sections = "loop = {4000,4000}\n[Sections]\nLoopIntro = {0,4000}\nBlip = {0,400}\n";
            // The same tone is described twice, differing only in StreamCode, so the first test
            // can compare a Memory clip with a FileStream stream.
            File.WriteAllText(Path.Combine(sfx, "audioClip.amad"), "File = audioTone.wav\nStreamCode = Memory\n" + sections);
            File.WriteAllText(Path.Combine(sfx, "audioStream.amad"), "File = audioTone.wav\nStreamCode = FileStream\n" + sections);
            File.WriteAllText(Path.Combine(sfx, "audioNegative.amad"), "File = audioTone.wav\nFormat = Negative\n");
            MonoGameTests.RestartAudio();
            var game = new TestGame();
            // The first frame loads the initial state and with it the sound files, so LoadedSounds
            // is filled by the time Start returns.
            game.RunOneFrame();
            return game;
        }

        static void Run(TestGame game, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            // Waits on the stopwatch rather than counting ticks, so the durations below can be set
            // against the 500 ms halves of the tone.
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                game.Tick();
                Thread.Sleep(5);
            }
        }

        static AudioInstance Instance(TestGame game, string name)
        {
            AudioInstance instance;
            Assert.True(game.Sound.GetInstance(name, out instance));
            return instance;
        }

        // Loading from .amad

        [Fact]
        public void AmadFilesLoadAsClipAndStreamWithTheirSectionsInSamples()
        {
            using (var game = Start())
            {
                var clip = game.Sound.LoadedSounds["audioClip"];
                // Looked up with its .amad extension, which is asserted to find the same kind of
                // entry as the bare name used for the clip.
                var stream = game.Sound.LoadedSounds["audioStream.amad"];
                Assert.IsType<SoundClip>(clip);
                Assert.Equal(StreamCode.Memory, clip.GetStreamCode());
                Assert.IsType<SoundStream>(stream);
                Assert.Equal(StreamCode.FileStream, stream.GetStreamCode());
                foreach (var file in new[] { clip, stream })
                {
                    // 16000 data bytes divided by BlockAlign 2 give 8000 samples.
                    Assert.Equal(new AudioSection(0, 2 * Half), file.Full);
                    Assert.Equal(file.Full, file.Sections[""]);
                    Assert.Equal(new AudioSection(0, Half), file.Sections["LoopIntro"]);
                    // loop maps to bytes 8000 to 15999, the second half of Data.
                    Assert.Equal(Data.Skip(2 * Half).ToArray(), file.ProcessBytes(file.Sections["loop"]));
                    // Samples 4000 to 11999 are bytes 8000 to 23999, past the 16000 bytes of data,
                    // so ProcessBytes returns null.
                    Assert.Null(file.ProcessBytes(new AudioSection(Half, 2 * Half)));
                }
            }
        }

        [Fact]
        public void AFormatNamedInTheAmadFileConvertsThroughItsProcessorAndMissingFilesAreSkipped()
        {
            using (var game = Start())
            {
                var file = game.Sound.LoadedSounds["audioNegative"];
                Assert.Equal(Negated(Data), file.ProcessBytes(file.Full));
                Assert.False(game.Sound.LoadedSounds.ContainsKey("audioMissing"));
                // Playing a name that never loaded must return without throwing.
                game.Sound.Play("audioMissing");
            }
        }

        // WAV parsing and AudioProcessor.ConvertFile

        [Fact]
        public void TheWaveReaderFindsTheFormatAndTheData()
        {
            int offset, length;
            var format = AudioProcessor.GetWaveFormat(new MemoryStream(Wav()), out offset, out length);
            Assert.Equal(AudioChannels.Mono, format.Channels);
            Assert.Equal(2, format.BytesPerSample);
            Assert.Equal(Rate, format.SamplesPerSecond);
            Assert.Equal(44, offset);
            Assert.Equal(Data.Length, length);

            // chunks before "data" are skipped whatever their length
            var list = "LIST".Select(c => (byte)c).Concat(BitConverter.GetBytes(26)).Concat(new byte[26]).ToArray();
            AudioProcessor.GetWaveFormat(new MemoryStream(Wav(list)), out offset, out length);
            // The LIST chunk adds its 8-byte header and 26-byte body, 34 bytes, to the data
            // offset.
            Assert.Equal(44 + list.Length, offset);
            // and an odd-sized one with the pad byte after it
            var odd = "LIST".Select(c => (byte)c).Concat(BitConverter.GetBytes(3)).Concat(new byte[4]).ToArray();
            // A chunk of size 3 takes 4 bytes with its pad byte, so the reader must skip 8 + 4 =
            // 12 bytes to land on data.
            AudioProcessor.GetWaveFormat(new MemoryStream(Wav(odd)), out offset, out length);
            Assert.Equal(44 + odd.Length, offset);
            Assert.Equal(Data.Length, length);
        }

        [Theory]
        [InlineData("not RIFF")]
        [InlineData("wrong byte rate")]
        [InlineData("no data chunk")]
        public void TheWaveReaderRejectsBrokenFiles(string fault)
        {
            var wav = fault == "wrong byte rate" ? Wav(byteRate: Rate) : Wav();
            if (fault == "not RIFF") wav[0] = (byte)'X';
            // Keeps only the 36 bytes of RIFF header (12) and fmt chunk (24), so the reader runs
            // out before any data chunk.
            if (fault == "no data chunk") wav = wav.Take(44 - 8).ToArray();
            int offset, length;
            Assert.Throws<InvalidDataException>(() => AudioProcessor.GetWaveFormat(new MemoryStream(wav), out offset, out length));
        }

        [Fact]
        public void ConvertFileWritesTheConvertedDataAsAWave()
        {
            int newLength, offset, length;
            var converted = new Negative().ConvertFile(new MemoryStream(Wav()), out newLength);
            // The converted stream is read back as a WAV to find where its data starts before
            // comparing the bytes after it.
            var format = AudioProcessor.GetWaveFormat(converted, out offset, out length);
            Assert.Equal(Rate, format.SamplesPerSecond);
            Assert.Equal(Data.Length, newLength);
            Assert.Equal(Negated(Data), converted.ToArray().Skip(offset).ToArray());
        }

        // Playing

        [Fact]
        public void PlayByNameSoundsTheFileOnce()
        {
            using (var game = Start())
            {
                game.Sound.Play("audioStream");
                // a stream has one instance, the one Play started
                var instance = Instance(game, "audioStream");
                // A stream yields the same instance on each request while a clip yields a new one
                // each time.
                Assert.Same(instance, Instance(game, "audioStream"));
                Assert.NotSame(Instance(game, "audioClip"), Instance(game, "audioClip"));
                Assert.Equal(AudioState.Playing, instance.State);
                // 1500 ms is well past the 1000 ms tone, so the one-shot play has ended.
                Run(game, 1500);
                Assert.Equal(AudioState.Stopped, instance.State);
            }
        }

        [Fact]
        public void AnInstancePlaysTheIntroThenLoopsPausesResumesAndStops()
        {
            using (var game = Start())
            {
                foreach (var name in new[] { "audioClip", "audioStream" })
                {
                    var music = Instance(game, name);
                    music.PlayLooping();
                    Assert.Equal(AudioState.Playing, music.State);
                    // Index 0 is LoopIntro; 1200 ms later the 500 ms intro is over and the
                    // instance sits in the loop at index 1.
                    Assert.Equal(0, music.QueueIndex);
                    Run(game, 1200);
                    Assert.Equal(AudioState.Playing, music.State);
                    Assert.Equal(1, music.QueueIndex);

                    music.Pause();
                    Assert.Equal(AudioState.Paused, music.State);
                    Assert.False(music.IsStopped);
                    music.Resume();
                    Assert.Equal(AudioState.Playing, music.State);
                    music.Stop();
                    Assert.Equal(AudioState.Stopped, music.State);
                    Assert.Equal(-1, music.QueueIndex);
                    Assert.True(music.IsStopped);
                }
            }
        }

        [Fact]
        public void ASectionShorterThanTwoBuffersLoopsOn()
        {
            using (var game = Start())
            {
                var music = Instance(game, "audioClip");
                // Blip lasts only 50 ms, the case where one section is shorter than two buffers.
                music.Enqueue(new[] { "Blip" }, 0);
                music.Play();
                // 300 ms is six passes of Blip, yet the instance must still be playing at the
                // first queue entry.
                Run(game, 300);
                Assert.Equal(AudioState.Playing, music.State);
                Assert.Equal(0, music.QueueIndex);
            }
        }

        [Fact]
        public void AStopAfterTheSectionOrTheQueueEndsTheInstanceThenItPlaysAgain()
        {
            using (var game = Start())
            {
                AudioInstance section = Instance(game, "audioClip"), queue = Instance(game, "audioClip");
                section.PlayLooping();
                queue.PlayLooping();
                // NextSection ends once the 500 ms intro finishes, so at 700 ms it is stopped;
                // EndOfQueue lets the loop play out first.
                section.Stop(EnqueueMode.NextSection);
                queue.Stop(EnqueueMode.EndOfQueue);
                Run(game, 700);
                Assert.Equal(AudioState.Stopped, section.State);
                Assert.Equal(AudioState.Playing, queue.State);
                // At 1500 ms in all, the queue instance has played past the 1000 ms tone and
                // stopped.
                Run(game, 800);
                Assert.Equal(AudioState.Stopped, queue.State);

                // Playing the stopped instance again keeps its queue: after 700 ms it has passed
                // the intro into index 1.
                section.Play();
                Run(game, 700);
                Assert.Equal(AudioState.Playing, section.State);
                Assert.Equal(1, section.QueueIndex);
            }
        }

        [Fact]
        public void TheThreeModesRequeueTheMusic()
        {
            using (var game = Start())
            {
                AudioInstance queue = Instance(game, "audioClip"), next = Instance(game, "audioClip"), interrupt = Instance(game, "audioClip");
                foreach (var music in new[] { queue, next, interrupt })
                    music.PlayLooping();
                // At 700 ms, 200 ms past the intro, QueueLooping has left its instance advancing
                // to index 1 while NextImmediateLooping has brought its instance back to index 0.
                queue.PlayLooping(EnqueueMode.QueueLooping);
                next.PlayLooping(EnqueueMode.NextImmediateLooping);
                // after the intro: the queued music waits for the end of the queue, the next one starts again
                Run(game, 700);
                Assert.Equal(1, queue.QueueIndex);
                Assert.Equal(0, next.QueueIndex);
                Assert.Equal(1, interrupt.QueueIndex);
                // InterruptLooping resets to index 0 at once, with no tick between the call and
                // the checks.
                interrupt.PlayLooping(EnqueueMode.InterruptLooping);
                Assert.Equal(0, interrupt.QueueIndex);
                Assert.Equal(AudioState.Playing, interrupt.State);
            }
        }

        // Sections and disposal

        [Fact]
        public void ASectionListCutsASectionAtTheEndOfTheDataAndDropsOneBeyondIt()
        {
            using (var game = Start())
            {
                // (5000, 4000) would end at sample 9000, past 8000, so it is cut to 3000 samples;
                // (12000, 1) starts past the data and is dropped.
                var list = new SectionList(game.Sound.LoadedSounds["audioClip"], new[] { new AudioSection(Half + Half / 4, Half), new AudioSection(3 * Half, 1) });
                Assert.Equal(new[] { new AudioSection(Half + Half / 4, Half * 3 / 4) }, list);
            }
        }

        [Fact]
        public void DisposingAFileClosesItsStreamAndEndsItsInstancesAndLists()
        {
            using (var game = Start())
            {
                var music = Instance(game, "audioStream");
                music.PlayLooping();
                var file = game.Sound.LoadedSounds["audioStream"];
                var list = new SectionList(file, new[] { "loop" });
                // Disposing the file must also dispose the playing instance and empty the list
                // built over it.
                file.Dispose();
                Assert.True(file.IsDisposed);
                Assert.True(music.IsDisposed);
                Assert.Empty(list);

                var wav = File.OpenRead(Path.Combine(ZenroRoGame.ContentPath, "sfx", "audioTone.wav"));
                // A SoundStream closes the stream it was given when disposed, which is why CanRead
                // turns false.
                new SoundStream(game.Sound, wav).Dispose();
                Assert.False(wav.CanRead);
            }
        }
    }
}
