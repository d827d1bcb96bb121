namespace DalmeDex.Audio
{
    /// <summary>
    /// The state of an XactCue, representing whether or not it is actively
    /// producing any sound or not.
    /// </summary>
    public enum AudioState
    {
        /// <summary>
        /// Playing, Paused and Stopped are 0, 1 and 2; LostFocus is 3 and is a separate state from
        /// Paused.
        /// </summary>
        Playing,
        Paused,
        Stopped,
        LostFocus
    }
    
    /// <summary>
    /// How to determine how enqueued streams are played during the playback of a stream.
    /// </summary>
    public enum EnqueueMode
    {
        /// <summary>
        /// The enqueued stream interrupts the current stream immediately.
        /// </summary>
        Interrupt,
        /// <summary>
        /// The enqueued stream is queued, but the changeover occures after the current
        /// stream has completed its current lookup marker.
        /// </summary>
        NextSection,
        /// <summary>
        /// The enqueued stream is queued, and changeover occures when the current stream completes.
        /// </summary>
        EndOfQueue,
        /// <summary>
        /// These aliases share the numeric values of the members above, so ToString, parsing and a
        /// switch cannot tell an alias from its target; a switch listing both names is a
        /// duplicate-case compile error.
        /// </summary>
        NextImmediateLooping = NextSection,
        QueueLooping = EndOfQueue,
        InterruptLooping = Interrupt
    }
    
    /// <summary>
    /// How the stream is loaded from file.
    /// </summary>
    public enum StreamCode
    {
        /// <summary>
        /// The stream is completely loaded into memory.
        /// </summary>
        Memory,
        /// <summary>
        /// A stream class is used to stream the samples from disk.
        /// </summary>
        FileStream
    }
}
