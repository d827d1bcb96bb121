using UseFullness;
using DalmeDex.Foundation;

namespace DalmeDex
{
    /// <summary>
    /// The class used for actions passed to a <see cref="CommandUser"/>.
    /// </summary>
    public class Command : IDisposableCheck, System.IDisposable, IGameElement
    {
        #region Inner Used

        /// <summary>
        /// Cleared on Dispose, so the command drops its reference to the action once invoked or
        /// disposed.
        /// </summary>
        private System.Action _action;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the step at which the command will be invoked.
        /// </summary>
        public int BeginStep { get; internal set; }

        /// <summary>
        /// Gets the step in which the command will be removed if it wasn't invoked.
        /// </summary>
        public int EndStep { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor of <see cref="Command"/>. Used by <see cref="CommandUser"/>.
        /// </summary>
        /// <param name="user">The container that creates the command.</param>
        /// <param name="action">The action which will be invoked.</param>
        /// <param name="startFrame">The start step of the command to be invoked.</param>
        /// <param name="endFrame">The end step of the command.</param>
        /// <seealso cref="System.ArgumentNullException"/>
        /// <seealso cref="System.ArgumentOutOfRangeException"/>
        /// <exception cref="System.ArgumentNullException">action</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">endFrame</exception>
        internal Command(CommandUser user, System.Action action, int startFrame, int endFrame)
        {
            if (action == null) throw new System.ArgumentNullException("action");
            // A command may start and end on the same step. Only an end before the start is
            // rejected.
            if (endFrame < startFrame) throw new System.ArgumentOutOfRangeException("endFrame");

            _action = action;
            BeginStep = startFrame;
            EndStep = endFrame;
            Commander = user;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Invokes the action and disposes the command.
        /// </summary>
        public void Invoke()
        {
            // Invoking a disposed command does nothing, so the action runs at most once. If the
            // action throws, Dispose is not reached and the command stays undisposed.
            if (IsDisposed) return;
            _action.Invoke();
            Dispose();
        }

        #endregion

        #region Explicit IDisposableCheck Members

        /// <summary>
        /// Gets whether this object is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases services.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            _action = null;
        }

        #endregion

        #region Explicit IGameElement

        /// <summary>
        /// Gets current game.
        /// </summary>
        public ZenroRoGame Game
        {
            // Game and State both go through Commander, the container passed to the constructor.
            get { return Commander.Game; }
        }

        /// <summary>
        /// Gets current state of the game.
        /// </summary>
        public GameState State
        {
            get { return Commander.GameState; }
        }

        /// <summary>
        /// Gets the container over current command.
        /// </summary>
        public CommandUser Commander { get; private set; }

        #endregion
    }
}
