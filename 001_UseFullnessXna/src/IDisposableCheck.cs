/*
 * Adds to IDisposable a read-only IsDisposed flag for querying disposal state.
 */
using System;

namespace UseFullness
{
    public interface IDisposableCheck : IDisposable
    {
        bool IsDisposed { get; }
    }
}
