/*
 * Byte enum with two distinct values; Default, Simple and Uninclusive alias Bits32.
 */
namespace UseFullness
{
    public enum RandomDoubleVar : byte
    {
        Bits32      = 0,
        BitsFull    = 1,
        Default     = Bits32,
        Simple      = Bits32,
        Uninclusive = Bits32
    }
}
