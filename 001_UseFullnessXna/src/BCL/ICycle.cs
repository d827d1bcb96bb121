using System.Collections.Generic;

namespace UseFullness {
    /// <summary>A collection that rotates through its items.</summary>
    public interface ICycle<T> : ICollection<T> {
        /// <summary>Indicates whether the number of items is fixed.</summary>
        bool IsFixedSize { get; }
    }
}
