/*
 * Random selector that also counts changes, exposing an exclusion maximum, a removal amount, and
 * separate used and unused element collections.
 */
using System.Collections.Generic;

namespace UseFullness
{
    public interface IRandExcluder<T> : IRandomSelect<T>, IChangeCounter
    {
        int ExclusionMax
        {
            get;
        }

        int RemoveAmount
        {
            get;
        }

        ICollection<T> UnusedElements
        {
            get;
        }

        ICollection<T> UsedElements
        {
            get;
        }
    }
}
