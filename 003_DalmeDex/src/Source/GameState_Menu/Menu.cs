namespace DalmeDex
{
	using UseFullness;
	using DalmeDex.Foundation;
	
	/// <summary>
	/// Menus share the current stage's random generator when a stage exists; otherwise each menu
	/// gets its own RandomMWC.
	/// </summary>
	public abstract class Menu : CommandUser
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private RandomGen _rand;
		
		public Menu(GameState gameState) : base(gameState)
		{
			// gameState is dereferenced here, so it must not be null.
			if (gameState.CurrentStage != null)
				_rand = gameState.CurrentStage.RandomGenerator;
			else _rand = new RandomMWC();
		}
		
		public sealed override RandomGen RandomGenerator { get { return _rand; } }
		
		public sealed override bool IsCurrent
		{
			// Reference equality: only the exact instance held in CurrentMenu counts as current.
			get { return object.ReferenceEquals(this, GameState.CurrentMenu); }
		}
		/// <summary>
		/// Values of True indicate that this Menu wants the Layer to pause its
		/// processing behind the current Menu.
		/// </summary>
		public virtual bool PauseBehindCurrent { get { return false; } }
		/// <summary>
		/// Values of True indicate that this Menu doesn't want the Layer to render
		/// for this Menu.  This can be useful for menus which wish to bring up
		/// other menus.
		/// </summary>
		public virtual bool HideBehindCurrent { get { return false; } }
	}
	
	public abstract class Menu<TState> : Menu
		where TState : GameState
	{
		private TState _state;
		
		public Menu(TState gameState) : base(gameState)
		{
			// The typed state is set once here and cannot be changed from outside.
			this.GameState = gameState;
		}
		
		public TState GameState
		{
			get { return _state; }
			private set { _state = value; }
		}
	}
}
