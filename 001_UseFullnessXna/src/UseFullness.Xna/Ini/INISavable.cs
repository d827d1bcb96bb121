/*
 * Pairs a value with a read-only NoSaving flag; a plain T converts implicitly with the flag false,
 * while casting back to T must be explicit and drops the flag.
 */
namespace UseFullness.Ini
{
    public struct INISavable<T>
    {
        public readonly bool NoSaving;
        public readonly T Value;

        public INISavable(T value, bool noSaving = false)
        {
            NoSaving = noSaving;
            Value = value;
        }

        public static implicit operator INISavable<T>(T value)
        {
            return new INISavable<T>(value, false);
        }

        public static explicit operator T(INISavable<T> value)
        {
            return value.Value;
        }
    }
}
