using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

using UseFullness;

namespace DalmeDex
{
    /// <summary>
    /// A value holder that stores its value obfuscated in memory.
    /// </summary>
    /// <typeparam name="T">Type of value to store. Cannot be <c>System.ValueType</c>.</typeparam>
    [DebuggerDisplay("{Value}")]
    public class StructRefObfuscate<T> : StructRef<T> where T : struct
    {
        /// <summary>
        /// Cached type of <typeparamref name="T"/>.
        /// </summary>
        static readonly Type type = typeof(T);

        private LinkedList<byte> _data;
        private LinkedList<byte> _obfuscation;
        private RandomGen _rng;

        /// <summary>
        /// Initializes with the default value.
        /// </summary>
        public StructRefObfuscate()
            : this(default(T), null)
        {

        }

        /// <summary>
        /// Initializes with the specified value.
        /// </summary>
        /// <param name="value">Value to set.</param>
        public StructRefObfuscate(T value)
            : this(value, null)
        {

        }

        /// <summary>
        /// Initializes with the specified random generator.
        /// </summary>
        /// <param name="randomGenerator">Random generator to use.</param>
        public StructRefObfuscate(RandomGen randomGenerator)
            : this(default(T), randomGenerator)
        {

        }

        /// <summary>
        /// Initializes with the specified value and random generator.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <param name="randomGenerator">Random generator to use.</param>
        public StructRefObfuscate(T value, RandomGen randomGenerator)
        {
            // A null generator is replaced with a RandomMWC, so _rng is never null when Value is
            // first set.
            if (randomGenerator == null) randomGenerator = new RandomMWC();
            this._rng = randomGenerator;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the value currently held in the object.
        /// </summary>
        public override T Value
        {
            // Each read XORs the two lists back into the original bytes. For a stored 0x7D with
            // mask 0x3C the result is 0x41. The value is then re-stored under a fresh mask.
            get
            {
                int size = _data.Count;
                IntPtr tmpPtr = Marshal.AllocHGlobal(size);
                byte[] clear = new byte[size];
                var lnData = _data.First;
                var lnObf = _obfuscation.First;
                for (int i = 0; i < size; i++)
                {
                    clear[i] = (byte)(lnData.Value ^ lnObf.Value);
                    lnData = lnData.Next;
                    lnObf = lnObf.Next;
                }

                Marshal.Copy(clear, 0, tmpPtr, size);
                T value = (T)Marshal.PtrToStructure(tmpPtr, type);
                Marshal.FreeHGlobal(tmpPtr);
                _setValue(value);
                return value;
            }
            set
            {
                _setValue(value);
            }
        }

        private void _setValue(T value)
        {
            // T must be marshalable, because its size and bytes come from Marshal rather than the
            // managed layout.
            int size = Marshal.SizeOf(value);

            byte[] clear = new byte[size];
            {
                IntPtr tmpPtr = Marshal.AllocHGlobal(size);

                Marshal.StructureToPtr(value, tmpPtr, false);
                Marshal.Copy(tmpPtr, clear, 0, size);
                Marshal.FreeHGlobal(tmpPtr);
            }

            // A new random mask is drawn on every store, so the stored bytes change even when the
            // value does not.
            var obf = _rng.GetBytes(size);

            for (int i = 0; i < size; i++)
            {
                clear[i] = (byte)(clear[i] ^ obf[i]);
            }

            _data = new LinkedList<byte>(clear);
            _obfuscation = new LinkedList<byte>(obf);
        }

        public static implicit operator StructRefObfuscate<T>(T value)
        {
            return new StructRefObfuscate<T>(value);
        }
    }
}
