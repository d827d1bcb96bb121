/*
 * Collection of PriorityNode items with random selection, adding values with priorities and
 * summing them.
 */
using System.Collections.Generic;

namespace UseFullness
{
    public interface IProbabilityCollection<T> : ICollection<PriorityNode<T>>, IRandomSelect<PriorityNode<T>>
    {
        void Add(T value, double priority);
        double PrioritySum();
    }
}
