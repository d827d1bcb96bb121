using System;

namespace UseFullness
{
    /// <summary>
    /// A interface for a counter that determines how many times an object has changed or been altered.
    /// </summary>
    public interface IChangeCounter
    {
        /// <summary>
        /// The number of times the object has changed.
        /// </summary>
        int Changes { get; }
    }

    /// <summary>
    /// A delegate that represents an event that a change has been executed on an object.
    /// </summary>
    public delegate void ChangeNotifyEventHandler(object sender, ChangeEventArgs e);

    /// <summary>
    /// Passes information about a change notification event.
    /// </summary>
    public class ChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeEventArgs"/> class.
        /// </summary>
        /// <param name="newChanges">The new value of <see cref="IChangeCounter.Changes"/>.</param>
        public ChangeEventArgs(int newChanges)
        {
            // Holds the value Changes had once this change was made, not the number of changes
            // made by this one event.
            NewChanges = newChanges;
        }

        public int NewChanges { get; private set; }
    }

    /// <summary>
    /// An interface for a <see cref="IChangeCounter"/>, that calls a event when a change has taken place, supplying information of the change.
    /// </summary>
    public interface IChangeNotify
    {
        /// <summary>
        /// Handlers receive the sender and the new Changes value through ChangeEventArgs.
        /// </summary>
        event ChangeNotifyEventHandler CollectionChanged;
    }
}
