/*
 * Describes a range of equatable values by its bounds, average, length and a singular flag, plus a
 * membership test.
 */
using System;

namespace UseFullness
{
    public interface IRange<T> where T : IEquatable<T>
    {
        T Max
        {
            get;
        }

        T Min
        {
            get;
        }

        bool Singular
        {
            get;
        }

        T Average
        {
            get;
        }

        T Length
        {
            get;
        }

        bool IsInRange(T value);
    }
}
