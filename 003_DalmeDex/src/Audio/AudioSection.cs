using System;
using System.ComponentModel;
using System.Diagnostics;

using Microsoft.Xna.Framework.Graphics;

using DalmeDex.Foundation;

namespace DalmeDex.Audio {
    /// <summary>
    /// Contains an internal start and length pair of memory for a <see cref="SoundFile"/>.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(AudioSectionConverter))]
    public struct AudioSection : IEquatable<AudioSection> {

        /// <summary>
        /// The start of the sound memory.<para/>
        /// Measurement is in samples; for example an offset of 44100 is the end of the first second of data.
        /// </summary>
        public readonly int Position;

        /// <summary>
        /// The length of the sound memory.<para/>
        /// </summary>
        public readonly int Length;

        /// <summary>
        /// End is one past the last sample: Position 44100 with Length 22050 gives 66150.
        /// </summary>
        public int End { get { return Position + Length; } }

        /// <summary>
        /// Zero length is allowed here, though parsing rejects it.
        /// </summary>
        public AudioSection(int position, int length) {
            if(position < 0) throw new ArgumentOutOfRangeException("position");
            if(length < 0) throw new ArgumentOutOfRangeException("length");
            this.Position = position;
            this.Length = length;
        }

        public bool Equals(AudioSection other) {
            return this.Length.Equals(other.Length) && this.Position.Equals(other.Position);
        }

        public override bool Equals(object obj) {
            if(obj is AudioSection) return Equals((AudioSection)obj);
            return false;
        }

        /// <summary>
        /// Length is rotated by 16 bits before the XOR, so {1,2} hashes to 131073 and {2,1} to
        /// 65538 instead of colliding.
        /// </summary>
        public override int GetHashCode() {
            var l = Length.GetHashCode();
            return Position.GetHashCode() ^ ((l << 16) | (l >> 16));
        }

        public static bool operator ==(AudioSection a1, AudioSection a2) {
            return a1.Equals(a2);
        }

        public static bool operator !=(AudioSection a1, AudioSection a2) {
            return !(a1 == a2);
        }

        /// <summary>
        /// Converts an AudioSection to a string in {position, length} format.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Doubled braces are literal. Position 0 with Length 44100 gives "{0,44100}", which
            // Parse reads back.
            return string.Format("{{{0},{1}}}", Position, Length);
        }

        static bool _parse(string s, bool exception, out AudioSection value) {
            // On failure, value stays the default section {0,0}.
            value = new AudioSection();
            if(s == null) {
                if(exception) throw new ArgumentNullException("s");
                Debug.WriteLine("s is null.");
                return false;
            }
            // Whitespace and any number of outer braces are removed. What remains must be exactly
            // two comma-separated non-negative integers, and the second must be nonzero.
            // int.TryParse also accepts spaces around each number.
            s = s.Trim();
            s = s.TrimStart('{').TrimEnd('}');
            var vals = s.Split(',');
            if(checkParse(vals.Length != 2, exception)) {
                Debug.WriteLine("Invalid number of values: {0}", s.Length);
                return false;
            }
            int[] result = new int[2];
            for(int i = 0; i < vals.Length; i++) {
                if(checkParse(!int.TryParse(vals[i], out result[i]) || result[i] < 0, exception)) {
                    Debug.WriteLine("Could not parse int: {0}", vals[i]);
                    return false;
                }
            }
            if(checkParse(result[1] == 0, exception)) {
                Debug.WriteLine("Second value is 0.");
                return false;
            }
            value = new AudioSection(result[0], result[1]);
            return true;
        }

        /// <summary>
        /// Returns true when the test marks a failure. In throwing mode the failure becomes a
        /// FormatException instead.
        /// </summary>
        static bool checkParse(bool test, bool exception) {
            if(test) {
                if(exception) {
                    throw new FormatException("The specified string is not in the correct format.");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts an in {position, length} format string to an instance of AudioSection.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="FormatException"/>
        public static AudioSection Parse(string s) {
            AudioSection result;
            // The return value is not checked because every failure throws in this mode.
            _parse(s, true, out result);
            return result;
        }

        /// <summary>
        /// Attempts to convert a in {position, length} format string to an instance of AudioSection.
        /// If the string is in an incorrect format, will return false with value set to default AudioSection.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool TryParse(string s, out AudioSection value) {
            return _parse(s, false, out value);
        }
    }
}
