namespace UseFullness.Ini
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Represents an INI file of named <see cref="INISection"/>s, saved as
    /// NAME.ini. Lines hold <c>[Section]</c> or <c>key = value</c>;
    /// keys and values are escaped as <see cref="INIKeyComparer.Escape"/>
    /// does, and an unescaped <c>;</c> or <c>#</c> starts a comment.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof(UseFullness_INIFileDebugView))]
    public class INIFile : IDictionary<string, INISection>
    {
        #region Variables
        private Dictionary<string, INISection> sections =
            new Dictionary<string, INISection>(new INIKeyComparer());
        private KeyCollection names;
        #endregion

        #region Contructors
        /// <summary>
        /// Creates an empty INI file.
        /// </summary>
        /// <param name="name">The name of the file, without its extension.</param>
        public INIFile(string name)
        {
            Name = name;
            names = new KeyCollection(this);
        }
        #endregion

        #region Indexer
        /// <summary>
        /// Gets the section of the specified name.
        /// </summary>
        /// <exception cref="KeyNotFoundException">
        /// Thrown if the section does not exist in the file.
        /// </exception>
        public INISection this[string name]
        {
            get { return sections[name]; }
        }

        INISection IDictionary<string, INISection>.this[string key]
        {
            get { return this[key]; }
            set { sections[key] = value; }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the name of the file, without its extension.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the number of sections in the file.
        /// </summary>
        public int Count
        {
            get { return sections.Count; }
        }

        /// <summary>
        /// Gets the names of the sections.
        /// </summary>
        public KeyCollection Names
        {
            get { return names; }
        }

        ICollection<string> IDictionary<string, INISection>.Keys
        {
            get { return Names; }
        }

        ICollection<INISection> IDictionary<string, INISection>.Values
        {
            get { return sections.Values; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Adds a new empty section.
        /// </summary>
        public void Add(string section)
        {
            Add(section, new INISection());
        }

        public void Add(string name, INISection section)
        {
            sections.Add(name, section);
        }

        public bool ContainsName(string name)
        {
            return sections.ContainsKey(name);
        }

        /// <summary>
        /// Gets the path of the file in the specified directory.
        /// </summary>
        public string GetPath(string directory)
        {
            return Path.Combine(directory, Name + ".ini");
        }

        /// <summary>
        /// Writes every section and every property that is not
        /// <see cref="INIProperty.NoSaving"/> to NAME.ini in the
        /// specified directory.
        /// </summary>
        /// <param name="directory">The directory of the file.</param>
        /// <param name="allUnicode">Whether to escape every character
        /// past ASCII as well.</param>
        public void Save(string directory, bool allUnicode)
        {
            using (var writer = new StreamWriter(GetPath(directory)))
            {
                foreach (var section in sections)
                {
                    writer.WriteLine("[" + INIKeyComparer.Escape(section.Key, allUnicode) + "]");
                    foreach (var property in section.Value)
                    {
                        if (property.Value.NoSaving)
                            continue;
                        writer.WriteLine(INIKeyComparer.Escape(property.Key, allUnicode) + " = " +
                            INIKeyComparer.Escape(property.Value.Value, allUnicode));
                    }
                    writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// Resets every property to its default, then reads the values
        /// of the known sections and properties from NAME.ini in the
        /// specified directory, if it exists.
        /// </summary>
        /// <param name="directory">The directory of the file.</param>
        /// <param name="exception">Whether a malformed line throws a
        /// <see cref="FormatException"/>, rather than being skipped.</param>
        public void Load(string directory, bool exception)
        {
            Reset();
            string path = GetPath(directory);
            if (!File.Exists(path))
                return;

            Dictionary<string, Dictionary<string, string>> file;
            using (var stream = File.OpenRead(path))
                file = RawLoad(stream, exception);

            foreach (var pair in file)
            {
                INISection section;
                if (!sections.TryGetValue(pair.Key, out section))
                    continue;
                foreach (var property in pair.Value)
                {
                    INIProperty current;
                    if (section.TryGetProperty(property.Key, out current) && !current.NoSaving)
                        section[property.Key] = property.Value;
                }
            }
        }

        /// <summary>
        /// Resets every property of every section to its default.
        /// </summary>
        public void Reset()
        {
            foreach (var section in sections.Values)
                section.Reset();
        }

        /// <summary>
        /// Reads an INI file into dictionaries of its sections, all
        /// comparing keys by <see cref="INIKeyComparer"/>; the key
        /// <see cref="String.Empty"/> holds the lines before the first
        /// section.
        /// </summary>
        /// <param name="stream">The stream to read; it is left open.</param>
        /// <param name="exception">Whether a malformed line throws a
        /// <see cref="FormatException"/>, rather than being skipped.</param>
        public static Dictionary<string, Dictionary<string, string>> RawLoad(
            Stream stream, bool exception)
        {
            IEqualityComparer<string> comparer = new INIKeyComparer();
            var file = new Dictionary<string, Dictionary<string, string>>(comparer);
            var section = new Dictionary<string, string>(comparer);
            file.Add(String.Empty, section);

            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = stripComment(line).Trim();
                int split = line.IndexOf('=');
                if (line.Length == 0)
                    continue;
                else if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string name = INIKeyComparer.Unescape(line.Substring(1, line.Length - 2).Trim());
                    if (!file.TryGetValue(name, out section))
                        file.Add(name, section = new Dictionary<string, string>(comparer));
                }
                else if (!ExceptionHelper.ParseStringFormat(split <= 0, exception))
                {
                    section[INIKeyComparer.Unescape(line.Substring(0, split).Trim())] =
                        INIKeyComparer.Unescape(line.Substring(split + 1).Trim());
                }
            }

            return file;
        }
        #endregion

        #region Internal methods
        private static string stripComment(string line)
        {
            for (int i = 0; i < line.Length; ++i)
            {
                if (line[i] == '\\')
                    ++i;
                else if (line[i] == ';' || line[i] == '#')
                    return line.Substring(0, i);
            }
            return line;
        }
        #endregion

        #region Secondary interfaces
        bool IDictionary<string, INISection>.ContainsKey(string key)
        {
            return ContainsName(key);
        }

        bool IDictionary<string, INISection>.Remove(string key)
        {
            return sections.Remove(key);
        }

        bool IDictionary<string, INISection>.TryGetValue(string key,
            out INISection value)
        {
            return sections.TryGetValue(key, out value);
        }

        void ICollection<KeyValuePair<string, INISection>>.Add(
            KeyValuePair<string, INISection> item)
        {
            Add(item.Key, item.Value);
        }

        void ICollection<KeyValuePair<string, INISection>>.Clear()
        {
            sections.Clear();
        }

        bool ICollection<KeyValuePair<string, INISection>>.Contains(
            KeyValuePair<string, INISection> item)
        {
            return ((ICollection<KeyValuePair<string, INISection>>)sections).Contains(item);
        }

        void ICollection<KeyValuePair<string, INISection>>.CopyTo(
            KeyValuePair<string, INISection>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, INISection>>)sections).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, INISection>>.Remove(
            KeyValuePair<string, INISection> item)
        {
            return ((ICollection<KeyValuePair<string, INISection>>)sections).Remove(item);
        }

        bool ICollection<KeyValuePair<string, INISection>>.IsReadOnly
        {
            get { return false; }
        }
        #endregion

        #region GetEnumerator
        public Dictionary<string, INISection>.Enumerator GetEnumerator()
        {
            return sections.GetEnumerator();
        }

        IEnumerator<KeyValuePair<string, INISection>>
            IEnumerable<KeyValuePair<string, INISection>>.GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Other types
        /// <summary>
        /// Represents the collection of section names in a file.
        /// </summary>
        public class KeyCollection : DictionaryKeyCollection<string, INISection>
        {
            internal KeyCollection(INIFile file)
                : base(file)
            {
            }
        }
        #endregion
    }
}
