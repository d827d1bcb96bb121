namespace UseFullness
{
    public enum RandomDoubleVar : byte
    {
        Bits32      = 0,
        BitsFull    = 1
    }
}
