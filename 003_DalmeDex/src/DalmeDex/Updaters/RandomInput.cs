using System.Collections.Generic;
using DalmeDex.Foundation;

namespace DalmeDex
{
	/// <summary>
	/// Special implementation of a UseFullness.RandomMWC which changes for every time the input changes.
	/// </summary>
	public sealed class RandomInput : RandomUpdate
	{
		/// <summary>
		/// When implemented in an inheriting class, gets the value for the randomness that occurs in addition to the generator's base seed.
		/// </summary>
		protected override int GetStep
		{
			// The step is the input's ChangedHash, so the sequence restarts only when the input
			// changes, not on every step. A stage's input is used when one is attached, and the
			// game's input otherwise.
			get { if (Stage != null) return Stage.Input.ChangedHash; return Game.Input.ChangedHash; }
		}

		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the DalmeDex.Input.ChangedHash as the randomness added to the initial seed.
		/// </summary>
		/// <param name="game">The game to link for steps and the input to be linked with the random object.</param>
		public RandomInput(ZenroRoGame game) : base(game) { }
		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the DalmeDex.Input.ChangedHash as the randomness added to the initial seed.
		/// </summary>
		/// <param name="stage">The stage to link for steps and the input to be linked with the random object.</param>
		public RandomInput(Stage stage) : base(stage) { }

		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the specified seed with a default super-cycle length and the DalmeDex.Input.ChangedHash as the randomness added to the initial seed.
		/// </summary>
		/// <param name="game">The game to link for steps and the input to be linked with the random object.</param>
		/// <param name="baseSeed">The unsigned seed used to generate a sequence of uniform pseudorandom numbers.</param>
		/// <param name="cycleSize">The size of the seed array.</param>
		public RandomInput(ZenroRoGame game, uint baseSeed, int cycleSize = DefaultCycleSize) : base(game, baseSeed, cycleSize) { }
		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the specified seed with a default super-cycle length.
		/// </summary>
		/// <param name="stage">The stage to link for steps and the input to be linked with the random object.</param>
		/// <param name="baseSeed">The unsigned seed used to generate a sequence of uniform pseudorandom numbers.</param>
		/// <param name="cycleSize">The size of the seed array.</param>
		public RandomInput(Stage stage, uint baseSeed, int cycleSize = DefaultCycleSize) : base(stage, baseSeed, cycleSize) { }

		/// <summary>
		/// Constructs a new instance of the UseFullness.Random with the specified collection of seeds using the DalmeDex.Input.ChangedHash as the randomness added to the initial seed.
		/// </summary>
		/// <param name="game">The game to link for steps and the input to be linked with the random object.</param>
		/// <param name="seeds">A collection of 32-bit seed values to initialize this random number generator.</param>
		public RandomInput(ZenroRoGame game, IEnumerable<uint> seeds) : base(game, seeds) { }
		/// <summary>
		/// Constructs a new instance of the UseFullness.Random with the specified collection of seeds using the DalmeDex.Input.ChangedHash as the randomness added to the initial seed.
		/// </summary>
		/// <param name="stage">The stage to link for steps and the input to be linked with the random object.</param>
		/// <param name="seeds">A collection of 32-bit seed values to initialize this random number generator.</param>
		public RandomInput(Stage stage, IEnumerable<uint> seeds) : base(stage, seeds) { }
	}
}
