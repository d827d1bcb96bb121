/*
 * Keeps a generator's state as a deque of uint seeds that subclasses change while sampling. The
 * constructor copies the given sequence into a new deque, throws on null or on fewer than two
 * seeds, and publishes Seeds.AsReadOnly() as SeedCollection for outside readers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UseFullness
{
    public abstract class RandomCollect : RandomGen
    {

        public RandomCollect(IEnumerable<uint> seeds)
        {
            if (seeds == null)
                throw new ArgumentNullException("seeds");
            Seeds = new Deque<uint>(seeds);
            if (Seeds.Count < 2)
                throw new ArgumentOutOfRangeException("seeds");
            SeedCollection = Seeds.AsReadOnly();
        }

        Deque<uint> _seeds;
        protected Deque<uint> Seeds
        {
            get { return _seeds; }
            private set { _seeds = value; }
        }

        ReadOnlyDeque<uint> _seedCol;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ReadOnlyDeque<uint> SeedCollection
        {
            get { return _seedCol; }
            private set { _seedCol = value; }
        }
    }
}
