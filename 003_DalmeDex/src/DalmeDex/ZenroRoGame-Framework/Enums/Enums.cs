namespace DalmeDex
{
	/// <summary>
	/// An Enum to specify type of emitting for burstfire
	/// </summary>
	public enum BurstType 
	{
	    Random,  // Particles are emitted randomly
	    Even,    // Particles are evenly spaced in the Region (rectangle or circle)
	    JaggedEven,// Same as Even, but particles alternate outward-inward at every other point
	    JaggedOffset // Same as JaggerEven but particles are randomly and separately offset
	}
	
	/// <summary>
	/// How intersections are detected
	/// </summary>
	public enum IntersectType
	{
	    /// <summary>
	    /// The values are explicit, so they can be compared by size to order the checks from
	    /// cheapest to most exact.
	    /// </summary>
	    Disjoint=0, // There is no intersection even if bounds intersect
	    Coarse=1,   // Tests bounds intersections
	    Intersect=2 // Tests that actual pixels intersect
	}
	
	[System.Flags]
	public enum LoadingCode : int
	{
		/// <summary>
		/// This is a flags enum, so a value tests bits rather than equality. Each "thing" and
		/// "stage" bit is distinct, so the + in the combinations below gives the same result as |.
		/// </summary>
		None = 0x0,
		
		FinishedLoading = 0x40000000,
		/// <summary>
		/// 0x60000000 is FinishedLoading (0x40000000) plus 0x20000000, so HasFlag(FinishedLoading)
		/// is also true for FinishedCleanup.
		/// </summary>
		FinishedCleanup = 0x60000000,

		// Things being loaded
		Graphics = 0x1,
		Audio = 0x2,
		
		// Initialization States
		EndingOld = 0x10,
		Initializing = 0x20,

		// Loadable Things By a GameState
		GameState = 0x100,
		Stage = 0x200,
        LoadingScreen = 0x400,

        // Confirmed Combinations
        LoadingScreenGraphics = LoadingScreen + Graphics,
		
		// Confirmed GameState Things
		GameStateEndingOld = GameState + EndingOld,
		GameStateInitializing = GameState + Initializing,
	    /// <summary>
	    /// Worked value: GameState 0x100 + Graphics 0x1 = 0x101. Stage + Graphics gives 0x201, so
	    /// the owner stays readable from the high bits.
	    /// </summary>
	    GameStateGraphics = GameState + Graphics,
		GameStateAudio = GameState + Audio,
		
		// Confirmed Stage Things
		StageEndingOld = Stage + EndingOld,
		StageInitializing = Stage + Initializing,
	    StageGraphics = Stage + Graphics,
		StageAudio = Stage + Audio,
	}
	
	/// <summary>
	/// Description of PlatformCode.
	/// </summary>
	public enum PlatformCode
	{
		// Windows, Linux, MacOs (Microsoft, Linux, Apple)
		Windows,
		// XBox360 (Microsoft)
		Xbox,
        // Linux
        Linux,
		// Mobile (Apple and Variants)
		iOS,
		OSX,
		// Mobile (Google and Variants)
		OUYA,
		// Mobile (Sony and Variants, PS Vita)
		PlaystationMobile,
		Playstation
	}
}
