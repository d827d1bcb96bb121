/*
 * Wraps a value type in a class so several holders can share and change one value by reference. T
 * converts to a new wrapper, and a wrapper converts back to T by reading Value. Equality, hashing
 * and text all follow the wrapped value rather than the wrapper's identity.
 */
namespace UseFullness
{
    using System;
    using System.Diagnostics;

    [DebuggerDisplay("{Value}")]
    public class StructRef<T> : IEquatable<T> where T : struct
    {
        public virtual T Value { get; set; }

        public StructRef() { }

        public StructRef(T value)
        {
            Value = value;
        }

        public static explicit operator StructRef<T>(T value)
        {
            return new StructRef<T>(value);
        }

        public static implicit operator T(StructRef<T> referencer)
        {
            // A null wrapper converts to default(T), so a null StructRef<int> reads as 0.
            if (referencer == (StructRef<T>)null)
                return default(T);

            return referencer.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public bool Equals(T other)
        {
            return Value.Equals(other);
        }

        public override bool Equals(object obj)
        {
            var other = obj as StructRef<T>;
            if ((object)other != null)
                return Value.Equals(other.Value);
            // A bare T passed as object is boxed and matched by Value.Equals; anything else falls
            // back to object equality.
            return Value.Equals(obj) || base.Equals(obj);
        }

        public static bool operator ==(StructRef<T> s1, StructRef<T> s2)
        {
            if ((object)s1 == (object)s2) return true;
            if (((object)s1 == null) ^ (object)s2 == null)
                return false;
            return s1.Equals((T)s2);
        }

        public static bool operator !=(StructRef<T> s1, StructRef<T> s2)
        {
            return !(s1 == s2);
        }
    }
}
