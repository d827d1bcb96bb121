using System;
using System.Collections.Generic;
using DalmeDex;
using Microsoft.Xna.Framework;
using UseFullness;

namespace DalmeDex
{
	/// <summary>
	/// Special implementation of a UseFullness.RandomMWC which changes for every step.
	/// </summary>
	public class RandomUpdate : RandomMWC, Foundation.IGameElement
	{
		/// <summary>
		/// lastStep is the last step seen. curStep is the state handed to Generate by reference, so
		/// within one step each sample continues from whatever Generate left in it.
		/// </summary>
		uint lastStep; uint curStep;

		ZenroRoGame _game; Stage _stage;

		/// <summary>
		/// Gets the ZenroRoGame that this RandomUpdate is attached to.
		/// </summary>
		public ZenroRoGame Game { get { return _game; } private set { _game = value; } }
		/// <summary>
		/// Gets the ZenroRoGame.GameState that this RandomUpdate is attached to.
		/// </summary>
		public GameState GameState
		{
			get
			{
				// This is null when the instance was built from a game alone.
				if (Stage == null)
					return null;
				return Stage.GameState;
            }
		}
		/// <summary>
		/// Gets the Stage that this RandomUpdate is attached to.
		/// </summary>
		public Stage Stage { get { return _stage; } private set { _stage = value; } }

		/// <summary>
		/// When implemented in an inheriting class, gets the value for the randomness that occurs in addition to the generator's base seed.
		/// </summary>
		protected virtual int GetStep { get { if (Stage != null) return Stage.Step; return Game.Step; } }

		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the DalmeDex.ZenroRoGame.Step as the randomness added to the initial seed.
		/// </summary>
		/// <param name="game">The game to link for steps.</param>
		public RandomUpdate(ZenroRoGame game) { set(game); }
		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the DalmeDex.Stage.Step as the randomness added to the initial seed.
		/// </summary>
		/// <param name="stage">The stage to link for steps and the input to be linked with the random object.</param>
		public RandomUpdate(Stage stage) { set(stage); }

		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the specified seed with a default super-cycle length and the DalmeDex.ZenroRoGame.Step as the randomness added to the initial seed.
		/// </summary>
		/// <param name="game">The game to link for steps.</param>
		/// <param name="baseSeed">The unsigned seed used to generate a sequence of uniform pseudorandom numbers.</param>
		/// <param name="cycleSize">The size of the seed array.</param>
		public RandomUpdate(ZenroRoGame game, uint baseSeed, int cycleSize = DefaultCycleSize) : base(baseSeed, cycleSize) { set(game); }
		/// <summary>
		/// Constructs a new instance of the UseFullness.Random using the specified seed with a default super-cycle length.
		/// </summary>
		/// <param name="stage">The stage to link for steps and the input to be linked with the random object.</param>
		/// <param name="baseSeed">The unsigned seed used to generate a sequence of uniform pseudorandom numbers.</param>
		/// <param name="cycleSize">The size of the seed array.</param>
		public RandomUpdate(Stage stage, uint baseSeed, int cycleSize = DefaultCycleSize) : base(baseSeed, cycleSize) { set(stage); }

		/// <summary>
		/// Constructs a new instance of the UseFullness.Random with the specified collection of seeds using the DalmeDex.ZenroRoGame.Step as the randomness added to the initial seed.
		/// </summary>
		/// <param name="game">The game to link for steps.</param>
		/// <param name="seeds">A collection of 32-bit seed values to initialize this random number generator.</param>
		public RandomUpdate(ZenroRoGame game, IEnumerable<uint> seeds) : base(seeds) { set(game); }
		/// <summary>
		/// Constructs a new instance of the UseFullness.Random with the specified collection of seeds using the DalmeDex.Stage.Step as the randomness added to the initial seed.
		/// </summary>
		/// <param name="stage">The stage to link for steps and the input to be linked with the random object.</param>
		/// <param name="seeds">A collection of 32-bit seed values to initialize this random number generator.</param>
		public RandomUpdate(Stage stage, IEnumerable<uint> seeds) : base(seeds) { set(stage); }

		void set(ZenroRoGame game)
		{
			Game = Foundation.ExceptionHelper.CheckNullDisposed(game);
		}
		void set(Stage stage)
		{
			Stage = Foundation.ExceptionHelper.CheckNullDisposed(stage);
			// Game is taken from the stage, so Game is set in both the stage and the game
			// constructors.
			Game = stage.Game;
		}

		/// <summary>
		/// Gets whether or not the sequence of numbers returned by this instance of the UseFullness.RandomMWC is deterministic.
		/// </summary>
		public override bool IsSeedDeterministic
		{
			// The output depends on the step as well as the seeds, so the same seed does not
			// reproduce the same sequence.
			get { return false; }
		}

		/// <summary>
		/// Returns a uniform random 32-bit unsigned value.
		/// </summary>
		/// <returns>A uniform random 32-bit unsigned integer.</returns>
		protected sealed override uint Sample()
		{
			// The last seed is taken out, and its updated value is put back at the front.
			// Successive samples therefore rotate through the seed queue.
			var baseSeed = Seeds.DequeueLast();
			// The cast keeps the bits, so a step of -1 becomes 0xFFFFFFFF.
			var step = (uint)GetStep;
			// curStep is reset only when the step changes. Otherwise it continues from the
			// previous sample.
			if (step != lastStep)
				curStep = lastStep = step;
			var rand = Generate(ref curStep, ref baseSeed); Seeds.EnqueueFirst(baseSeed);
			return rand;
		}
	}
}
