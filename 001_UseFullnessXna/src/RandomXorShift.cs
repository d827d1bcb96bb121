/*
 * Implements an xorshift generator over a rotating ring of seeds held in the inherited deque, 32
 * by default. Each Sample removes the oldest seed, combines it with the newest through Generate,
 * appends the result and returns it, so the ring length stays the same. Integer seeds are expanded
 * by CreateSeeds, and the parameterless constructor seeds from the clock through GetDefaultSeed.
 */
using System;
using System.Collections.Generic;

namespace UseFullness
{
    public class RandomXorShift : RandomCollect, ICloneable<RandomXorShift>
    {
        static readonly uint[] defSeedArray = new uint[] { 
            0x75BCD15,
            0x159A55E5,
            0x1F123BB5,
            0x5491333,
            0x583F19,
            0x64F0C9
        };
        static readonly ReadOnlyList<uint> _defSeeds = new ReadOnlyList<uint>(defSeedArray);

        protected const int DefaultCycleSize = 32;

        public static ReadOnlyList<uint> DefaultSeeds
        {
            get { return _defSeeds; }
        }

        public RandomXorShift(uint BaseSeed, int CycleSize = DefaultCycleSize)
            : this(CreateSeeds(BaseSeed, CycleSize))
        {
        }


        /// <summary>
        /// int seeds are reinterpreted as uint bit patterns, so -1 seeds the same as uint.MaxValue.
        /// </summary>
        public RandomXorShift(int BaseSeed, int CycleSize = DefaultCycleSize)
            : this((uint)BaseSeed, CycleSize)
        {
        }

        public RandomXorShift(uint Seed)
            : this(Seed, DefaultCycleSize)
        {
        }


        public RandomXorShift(int Seed)
            : this((uint)Seed)
        {
        }
        public RandomXorShift()
            : this(GetDefaultSeed())
        {
        }
        public RandomXorShift(IEnumerable<uint> seeds)
            : base(seeds)
        {
        }

        public override bool IsSeedDeterministic
        {
            get { return true; }
        }

        /// <summary>
        /// PeekLast leaves the newest seed in place; Generate updates the local copy, which is then
        /// appended as the new newest seed.
        /// </summary>
        protected override uint Sample()
        {
            uint first = Seeds.DequeueFirst();
            uint last = Seeds.PeekLast();
            uint val = Generate(first, ref last);
            Seeds.EnqueueLast(last);
            return val;
        }

        /// <summary>
        /// The clone is constructed from the current contents of Seeds rather than from the seed
        /// this generator was created with.
        /// </summary>
        public RandomXorShift Clone()
        {
            RandomXorShift newRand = new RandomXorShift(Seeds);
            return newRand;
        }
        object System.ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// One xorshift step: mixes seedA with shifts left 11 and right 8, mixes seedB with a right
        /// shift of 19, stores the result into seedB and returns it.
        /// </summary>
        protected static uint Generate(uint seedA, ref uint seedB)
        {
            var temp = seedA ^ (seedA << 11);
            return seedB = (seedB ^ (seedB >> 19)) ^ (temp ^ (temp >> 8));
        }


        /// <summary>
        /// CycleSize below 2 throws, matching the base constructor's minimum; CycleSize 2 gives
        /// BaseSeed followed by DefaultSeeds[0].
        /// </summary>
        public static uint[] CreateSeeds(uint BaseSeed, int CycleSize = DefaultCycleSize)
        {
            if (CycleSize < 2)
                throw new ArgumentOutOfRangeException("CycleSize");
            uint[] x = new uint[CycleSize];
            x[0] = BaseSeed;
            uint temp = 0;
            for (int i = 1; i < CycleSize; i++)
            {
                uint tempSeed;
                // Indexes 1 to 6 copy the default seeds in order. Index 7 is BaseSeed ^ D0 ^ D1,
                // except when BaseSeed equals D0 ^ D1, where that would be zero and ~(D2 ^ D3) is
                // used instead.
                if (i <= 6)
                    tempSeed = DefaultSeeds[i - 1];
                else if (i == 7)
                    tempSeed = BaseSeed == (DefaultSeeds[0] ^ DefaultSeeds[1])
                             ? ~(DefaultSeeds[2] ^ DefaultSeeds[3])
                             :BaseSeed ^ DefaultSeeds[0] ^ DefaultSeeds[1];
                else
                {
                    switch (i - 1)
                    {
                        case 1:
                        tempSeed = temp;
                        break;
                        case 2:
                        tempSeed = x[i - 1] ^ x[i - 2];
                        break;
                        default:
                        // From index 8 on, each seed is Generate applied to the two seeds before
                        // it; for example, x[8] comes from x[6] and x[7].
                        temp = x[i - 1];
                        tempSeed = Generate(x[i - 2], ref temp);
                        break;
                    }
                }
                x[i] = tempSeed;
            }

            return x;
        }

        public static uint[] CreateSeeds(int BaseSeed, int CycleSize = DefaultCycleSize)
        {
            return CreateSeeds((uint)BaseSeed, CycleSize);
        }
        public static uint[] CreateSeeds(int CycleSize = DefaultCycleSize)
        {
            return CreateSeeds(GetDefaultSeed(), CycleSize);
        }
    }
}
