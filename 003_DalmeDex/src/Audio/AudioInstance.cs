using System;
using System.Diagnostics;
using System.Linq;

using Microsoft.Xna.Framework.Audio;

using UseFullness;
using DalmeDex.Foundation;

using System.Collections.Generic;

namespace DalmeDex.Audio {
    /// <summary>
    /// Plays contents of a SoundFile.
    /// </summary>
    public sealed class AudioInstance : IGameElement, IDisposableCheck {
        /// <summary>
        /// Recreated by createNewInstance whenever it is null or disposed, and discarded by an
        /// interrupting Stop.
        /// </summary>
        DynamicSoundEffectInstance _instance;

        /// <summary>
        /// About a sixteenth of a second of audio, rounded up to whole blocks. The tail of each
        /// long section is submitted as a separate buffer of this size.
        /// </summary>
        readonly int leewaySize;

        /// <summary>
        /// The source SoundFile used for this AudioInstance.
        /// </summary>
        SoundFile File { get { return _queue.File; } }

        /// <summary>
        /// _queue is the list being played. _nextQueue waits to replace it when its last section
        /// finishes (EndOfQueue).
        /// </summary>
        SectionList _queue = null, _nextQueue = null;

        /// <summary>
        /// Indicates the actual index to switch to the next SoundQueue; used when current queue should be finished first.
        /// </summary>
        int nextIndex = -1, _nextStart = 0;

        /// <summary>
        /// The unique ID assigned to this AudioInstance when it is played. Used for the spatial system.
        /// </summary>
        internal int PlayingID = -1;

        /// <summary>
        /// Gets the playback status of this AudioInstance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AudioState _state = AudioState.Stopped;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float _vol = 1f;

        float _pitch = 0f;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float _pan = 0f;

        /// <summary>
        /// Interrupt means no deferred stop is pending. NextSection or EndOfQueue makes getBuffers
        /// end the queue early.
        /// </summary>
        EnqueueMode _stopMode = EnqueueMode.Interrupt;

        /// <summary>
        /// Creates a new AudioInstance for the specified SoundFile.
        /// </summary>
        /// <param name="file"></param>
        internal AudioInstance(SoundFile file) {
            if(file == null) throw new ArgumentNullException("file");
            _queue = new SectionList(file);
            _queue.Add(file.Full);
            file.Disposed += this.file_Disposed;
            // Example: 44100 Hz stereo 16-bit gives 176400 bytes per second, so 11025 bytes. With
            // BlockAlign 4 the remainder 1 is padded by 3, giving 11028.
            leewaySize = File.Format.BytesPerSecond / 16;
            short block = File.Format.BlockAlign;
            int partial = leewaySize % block;
            if(partial != 0) {
                leewaySize += block - partial;
            }
        }

        /// <summary>
        /// Gets the source game that created the specified SoundFile.
        /// </summary>
        public ZenroRoGame Game {
            get { return File.Game; }
        }

        /// <summary>
        /// Gets the source AudioSystem that created the specified SoundFile.
        /// </summary>
        public AudioSystem Sound {
            get { return File.Sound; }
        }

        /// <summary>
        /// Gets the playback status of this AudioInstance.
        /// </summary>
        public AudioState State {
            get { return _state; }
            private set { _state = value; }
        }

        /// <summary>
        /// Gets or sets the volume of this AudioInstance.
        /// </summary>
        public float Volume {
            get { return _vol; }
            set {
                // Volume is clamped to 0..1 and stored even without an instance, so
                // createNewInstance can reapply it.
                _vol = value.Clamp(0, 1);
                if(_instance != null && !_instance.IsDisposed) _instance.Volume = _vol;
            }
        }

        /// <summary>
        /// Gets or sets the pitch of this AudioInstance.
        /// </summary>
        public float Pitch {
            get { return _pitch; }
            set {
                // Pitch and pan are clamped to -1..1 and applied now only if a live instance
                // exists.
                _pitch = value.Clamp(-1, 1);
                if(_instance != null && !_instance.IsDisposed) _instance.Pitch = _pitch;
            }
        }

        /// <summary>
        /// Gets or sets the pan (panning) of this AudioInstance.
        /// </summary>
        public float Pan {
            get { return _pan; }
            set {
                _pan = value.Clamp(-1, 1);
                if(_instance != null && !_instance.IsDisposed) _instance.Pan = _pan;
            }
        }

        /// <summary>
        /// Gets whether this AudioInstance is currently stopped.
        /// </summary>
        public bool IsStopped {
            // No instance counts as stopped and as not playing.
            get { if(_instance == null) return true; return _instance.State == SoundState.Stopped; }
        }

        /// <summary>
        /// Gets whether this AudioInstance is currently playing.
        /// </summary>
        public bool IsPlaying {
            get { if(_instance == null) return false; return _instance.State == SoundState.Playing; }
        }

        /// <summary>
        /// Gets a read-only version of the source SoundFile sections.
        /// The readonly dictionary is used to prevent section editing in the middle of a SoundFile's use.
        /// </summary>
        public OrderedDictionary<string, AudioSection>.ReadOnly Sections {
            get { return File.Sections; }
        }

        /// <summary>
        /// Gets the current playing index relative to the current queue of sections.
        /// If it is -1, the AudioInstance has ended.
        /// </summary>
        public int QueueIndex { get; private set; }

        /// <summary>
        /// Gets or sets the desired loop index to return to when the end of the queue is reached.
        /// If it is set to a negative number, the AudioInstance will stop at the end of the queue.
        /// </summary>
        public int LoopIndex { get { return _queue.LoopIndex; } set { _queue.LoopIndex = value; } }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the last test reads "no pending buffers and the
        /// queue has ended". Every case ends in an interrupting Stop, which also resets the
        /// deferred stop mode.
        /// </summary>
        internal void StopCheck() {
            if(this._instance == null
                || _instance.IsDisposed
                || _instance.State == SoundState.Stopped
                || _instance.PendingBufferCount == 0 && QueueIndex < 0
                ) {
                Debug.Write("Sound ended - ");
                this.Stop();
            }
        }

        /**
         * Generate a new EffectInstance.
         * */
        private void createNewInstance() {
            // The instance is fixed to the file's sample rate and channel count, which is why
            // checkFile rejects files that differ. The stored volume, pitch and pan carry over to
            // each new instance.
            _instance = new DynamicSoundEffectInstance(File.Format.SamplesPerSecond, File.Format.Channels);
            _instance.Volume = _vol;
            _instance.Pitch = _pitch;
            _instance.Pan = _pan;
            _instance.BufferNeeded += this._instance_BufferNeeded;
        }

        /// <summary>
        /// Refills only when at most one buffer is left. A long section goes in as two buffers, so
        /// when the main part ends the short tail is still playing while the next section is read.
        /// </summary>
        void _instance_BufferNeeded(object sender, EventArgs e) {
            if(_instance != null && !_instance.IsDisposed) {
                Debug.WriteLine("Buffer count is " + _instance.PendingBufferCount);
                if(_instance.PendingBufferCount <= 1) {
                    getBuffers();
                }
            }
        }

        /// <summary>
        /// advance false (from Play) resubmits the current QueueIndex. A negative QueueIndex still
        /// goes through selection, so a pending nextIndex is applied. Setting QueueIndex to -1 and
        /// returning submits nothing; StopCheck stops once the buffers run out.
        /// </summary>
        private void getBuffers(bool advance = true) {
            if(_instance == null || _instance.IsDisposed) createNewInstance();

            if(advance || this.QueueIndex < 0) {
                // A deferred stop ends after the section already submitted.
                if(_stopMode == EnqueueMode.NextSection) {
                    this.QueueIndex = -1;
                    return;
                }

                // A pending jump from _enqueue wins over both advancing and looping.
                if(nextIndex >= 0) {
                    Debug.WriteLine("Changing to index {0}.", nextIndex);
                    this.QueueIndex = nextIndex;
                    nextIndex = -1;
                } else if(this.QueueIndex >= _queue.Count - 1) {
                    Debug.Write("Queue index is " + this.QueueIndex + ": ");
                    if(_stopMode == EnqueueMode.EndOfQueue) {
                        this.QueueIndex = -1;
                        return;
                    }
                    // A queue enqueued with EndOfQueue takes over here, before any loop of the
                    // current queue, and starts at its requested index.
                    if(_nextQueue != null) {
                        Debug.WriteLine("Getting next queue.");
                        _queue = _nextQueue;
                        _nextQueue = null;
                        this.QueueIndex = _nextStart;
                    } else {
                        if(this.LoopIndex < 0) {
                            Debug.WriteLine("no loop - ending.");
                            this.QueueIndex = -1;
                            return;
                        } else {
                            Debug.WriteLine("looping back to index {0}.", this.LoopIndex);
                            this.QueueIndex = this.LoopIndex;
                        }
                    }
                } else {
                    // Reached with a negative index only when no jump is pending, so nothing is
                    // submitted.
                    if(QueueIndex < 0) {
                        Debug.WriteLine("Cancelling.");
                        return;
                    }
                    Debug.WriteLine("Advancing to next queue index.");
                    this.QueueIndex++;
                }
            }

            // A null result from ProcessBytes ends playback.
            var buffer = File.ProcessBytes(_queue[this.QueueIndex]);
            if(buffer == null) {
                this.Stop();
            } else {
                // A section shorter than twice leewaySize is submitted whole; if that leaves at
                // most one buffer pending, the next section is fetched at once. Otherwise the last
                // leewaySize bytes go in a second buffer. Example: 44100 bytes with leeway 11028
                // split into 33072 and 11028.
                int mainSize = (int)(buffer.LongLength - leewaySize);
                if(mainSize < leewaySize) {
                    _instance.SubmitBuffer(buffer);
                    if(_instance.PendingBufferCount <= 1) getBuffers();
                } else {
                    _instance.SubmitBuffer(buffer, 0, mainSize);
                    _instance.SubmitBuffer(buffer, mainSize, leewaySize);
                }
            }
        }

        /// <summary>
        /// Returns true to reject. The new file must be this file, or come from the same game with
        /// the same sample rate and channel count.
        /// </summary>
        private bool checkFile(SoundFile newFile) {
            if(IsDisposed || newFile == null || newFile.IsDisposed) return true;
            if(!(
                ReferenceEquals(newFile, File) ||
                ReferenceEquals(newFile.Game, File.Game) && newFile.Format.SamplesPerSecond == File.Format.SamplesPerSecond
                && newFile.Format.Channels == File.Format.Channels
                )) return true;
            return false;
        }

        /// <summary>
        /// When stopped, the list replaces the queue and starts at 0, ignoring startIfPlaying. An
        /// empty list stops playback and fails.
        /// </summary>
        private bool _enqueue(SectionList list, EnqueueMode mode, int startIfPlaying) {
            if(list.Count == 0) {
                Debug.WriteLine("Failed to enqueue new sound - no valid elements.");
                Stop();
                return false;
            }
            string output = "Enqueuing new list";
            switch(State) {
                case AudioState.Stopped:
                    Debug.WriteLine(output + " from the beginning.");
                    this._queue = list;
                    this.QueueIndex = 0;
                    return true;
                default:
                    if(mode == EnqueueMode.EndOfQueue) {
                        Debug.WriteLine(output + " after current queue.");
                        this._nextQueue = list;
                        this._nextStart = startIfPlaying;
                        return true;
                    } else {
                        // Read before Stop sets State to Stopped, so an interrupt only restarts
                        // sound that was playing. A paused instance is left stopped.
                        bool active = State == AudioState.Playing;
                        if(mode == EnqueueMode.Interrupt) {
                            Debug.Write(output + " and interrupting - ");
                            this.Stop();
                        } else {
                            Debug.WriteLine(output + " - after current section.");
                        }
                        // Assigned after Stop because Stop clears nextIndex. In NextSection mode
                        // the section already submitted finishes first, then getBuffers jumps to
                        // startIfPlaying in the new list.
                        this._queue = list;
                        this.nextIndex = startIfPlaying;
                        if(mode == EnqueueMode.Interrupt && active) {
                            Play();
                        }
                        return true;
                    }
            }
        }

        /// <summary>
        /// Enqueues the named sections of the current <see cref="SoundFile"/>.<para/>
        /// If the AudioInstance is stopped already, the sound will begin at the first section.<para/>
        /// If EnqueueMode is set to "EndOfQueue", the section will be enqueued to play when the current queue ends.<para/>
        /// If EnqueueMode is set to "NextSection", the section will be enqueued to play after the current section.<para/>
        /// If EnqueueMode is set to "Interrupt", the AudioInstance will be immediately stopped, and replaced by the new queue, beginning at startIfPlaying (default of zero.)<para/>
        /// </summary>
        /// <param name="sectionNames"></param>
        /// <param name="loopIndex"></param>
        /// <param name="mode"></param>
        /// <param name="startIfPlaying"></param>
        public bool Enqueue(IEnumerable<string> sectionNames, int loopIndex = -1, EnqueueMode mode = EnqueueMode.Interrupt, int startIfPlaying = 0) {
            return EnqueueNewFile(this.File, sectionNames, loopIndex, mode, startIfPlaying);
        }

        public void EnqueueLooping(EnqueueMode mode = EnqueueMode.Interrupt) {
            // Whether a section named "loop" exists decides which of the AudioSystem's two key
            // sets is used; both use its LoopIndex.
            if(this.File.Sections.ContainsKey("loop"))
                this.Enqueue(this.Sound.LoopKeys, this.Sound.LoopIndex, mode);
            else
                this.Enqueue(this.Sound.LoopAllKeys, this.Sound.LoopIndex, mode);
        }

        public bool EnqueueNewFile(SoundFile file, IEnumerable<string> sectionNames, int loopIndex = -1, EnqueueMode mode = EnqueueMode.Interrupt, int startIfPlaying = 0) {
            if(checkFile(file) || sectionNames == null) return false;
            SectionList list = new SectionList(file, sectionNames, loopIndex);
            return _enqueue(list, mode, startIfPlaying);
        }

        public bool EnqueueNewFile(string fileName, IEnumerable<string> sectionNames, int loopIndex = -1, EnqueueMode mode = EnqueueMode.Interrupt, int startIfPlaying = 0) {
            // The name must already be among the AudioSystem's loaded sounds.
            if(fileName == null || !Sound._loadedSounds.ContainsKey(fileName) || sectionNames == null) return false;
            SectionList list = new SectionList(Sound, fileName, sectionNames, loopIndex);
            return _enqueue(list, mode, startIfPlaying);
        }

        /// <summary>
        /// Plays this AudioInstance.
        /// If it is stopped, playback begins at the pending section, or at the beginning of the queue if none is set.
        /// </summary>
        public void Play() {
            // Play does nothing while already playing. A PlayingID is drawn once per run, and -1
            // from GetNextInt means the sound limit is reached.
            if(State == AudioState.Playing && PlayingID != -1) return;
            Debug.Write("Beginning play - ");
            if(this.PlayingID == -1) {
                Debug.Write("generating new ID - ");
                this.PlayingID = Sound.GetNextInt();
                if(this.PlayingID == -1) {

                    Debug.WriteLine("CANCELLING, already at max sounds.");
                    this.Stop();
                    return;
                }
                this.Sound.Playing.TryAdd(PlayingID, this);
            }
            Debug.WriteLine("PLAYING sound with ID {0}.", PlayingID);
            // Only a stopped instance submits data; a paused one continues with the buffers it
            // holds. With no position and no pending jump, playback starts at index 0.
            if(State == AudioState.Stopped) {
                if(QueueIndex < 0 && nextIndex < 0) this.QueueIndex = 0;
                getBuffers(false);
                // getBuffers can end in Stop, which discards the instance.
                if(_instance == null) return;
            }

            Debug.WriteLineIf(_instance == null, "Error generating buffers!");

            _instance.Play();
            State = AudioState.Playing;
        }

        public void PlayLooping(EnqueueMode mode = EnqueueMode.Interrupt) {
            this.EnqueueLooping(mode);
            this.Play();
        }

        /// <summary>
        /// Stops this AudioInstance.<para/>
        /// If EnqueueMode is set to "EndOfQueue", the stop will be enqueued to play when the current queue ends.<para/>
        /// If EnqueueMode is set to "NextSection", the section will be enqueued to play after the current section.<para/>
        /// If EnqueueMode is set to "Interrupt", the AudioInstance will stop immediately, and can be reset with the next Play call.<para/>
        /// </summary>
        /// <param name="mode"></param>
        public void Stop(EnqueueMode mode = EnqueueMode.Interrupt) {
            if(State == AudioState.Stopped && PlayingID == -1) return;
            // Modes other than Interrupt only record the request. getBuffers then ends the queue,
            // and StopCheck performs the interrupting stop.
            _stopMode = mode;
            switch(mode) {
                case EnqueueMode.Interrupt: {
                    Debug.WriteLine("Stopping sound with index {0}.", PlayingID);

                    if(_instance != null) {
                        if(!_instance.IsDisposed) {
                            _instance.Stop();
                            _instance.Dispose();
                        }
                        _instance = null;
                    } else {
                        Debug.WriteLine("Instance already disposed for some reason.");
                    }

                    // _queue itself is kept, so the next Play restarts it from index 0.
                    QueueIndex = -1;
                    nextIndex = -1;
                    _nextQueue = null;
                    _nextStart = 0;

                    // Unregister runs while PlayingID still holds this run's ID.
                    Sound.Unregister(this);
                    State = AudioState.Stopped;
                    PlayingID = -1;
                }
                break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pauses this AudioInstance.
        /// </summary>
        public void Pause() {
            if(doPause()) {
                Debug.WriteLine("PAUSING sound with ID {0}.", PlayingID);
                State = AudioState.Paused;
            }
        }

        /// <summary>
        /// Shared by Pause and FocusPause, which differ only in the state they record. Only a
        /// playing instance can pause.
        /// </summary>
        bool doPause() {
            if(State != AudioState.Playing) return false;
            _instance.Pause();
            return true;
        }

        /// <summary>
        /// Resumes this AudioInstance; the BufferNeeded event will continue to request new data.
        /// </summary>
        public void Resume() {
            // Play sees a state other than Stopped and resumes the existing instance without
            // resubmitting data.
            if(State == AudioState.Paused || State == AudioState.LostFocus) Play();
        }

        internal void FocusPause() {
            if(doPause()) {
                Debug.WriteLine("PAUSING sound with ID {0} due to lost focus.", PlayingID);
                State = AudioState.LostFocus;
            }
        }

        /// <summary>
        /// Only a focus pause is undone here, so a sound paused through Pause stays paused.
        /// </summary>
        internal void FocusResume() {
            if(State == AudioState.LostFocus)
                Play();
        }

        /// <summary>
        /// When the source file is disposed, this instance is disposed with it.
        /// </summary>
        private void file_Disposed(object sender, EventArgs e) {
            this.Dispose();
        }

        /// <summary>
        /// Gets whether this AudioInstance has been disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes this AudioInstance.
        /// </summary>
        public void Dispose() {
            // IsDisposed is set first, so repeated calls return at once.
            if(IsDisposed) return;
            IsDisposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing) {
            if(_instance != null) _instance.Dispose();
        }
    }
}
