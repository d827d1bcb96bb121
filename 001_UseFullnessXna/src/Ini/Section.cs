namespace UseFullness.Ini
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// For internal use only, this represents an Ini section with it's
    /// respective properties.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof(UseFullness_INISectionDebugView))]
    public class INISection : IDictionary<string, INIProperty>,
        INotifyPropertyChanged, IChangeCounter
    {
        #region Variables
        /// <summary>
        /// Occurs whenever a property is changed in this section.
        /// </summary>
        public event
            PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// changes counts mutations, not distinct values. Add, RemoveKey, RemoveProperty, Clear,
        /// Reset and the string indexer setter each add one, whether or not the stored data
        /// actually differs.
        /// </summary>
        private int changes;
        private KeyCollection keys;
        private PropertyCollection properties;
        private bool locked;
        /// <summary>
        /// Keys are matched with INIKeyComparer, so lookups, duplicate checks and removals all
        /// follow that comparer.
        /// </summary>
        private DoubleDictionary<string, INIProperty> _properties =
            new DoubleDictionary<string, INIProperty>(new INIKeyComparer(), null);
        #endregion

        #region Contructors
        /// <summary>
        /// Keys and Properties are live views over this section, created once here. Their setters
        /// are private and used only in this constructor, so the views are never replaced.
        /// </summary>
        public INISection()
        {
            Keys = new KeyCollection(this);
            Properties = new PropertyCollection(this);
        }
        /// <summary>
        /// Copies each source entry into a fresh INIProperty built from its value and NoSaving
        /// flag. Entries go straight into the store, so Changes stays at zero and no
        /// PropertyChanged is raised. Any rejected key aborts construction with an
        /// ArgumentException.
        /// </summary>
        public INISection(IDictionary<string, INISavable<string>> dictionary)
            : this()
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            foreach (var pair in dictionary)
            {
                ExceptionHelper.KeyDictionaryCheck(
                    _properties, pair.Key, "dictionary", "dictionary");

                if (INIKeyComparer.Equals(pair.Key, String.Empty))
                {
                    throw new ArgumentException("The specified " +
                        "dictionary contained a key which was null, " +
                        "empty, or contained only whitespace.",
                        "dictionary");
                }

                // Duplicates are judged by this section's comparer against the keys already
                // copied. Keys that are distinct in the source dictionary can still collide here.
                if (_properties.ContainsKey(pair.Key))
                {
                    throw new ArgumentException("The specified " +
                        "dictionary contained duplicate keys.",
                        "dictionary");
                }

                _properties.Add(pair.Key,
                    new INIProperty(pair.Value.Value, pair.Value.NoSaving));
            }
        }

        /// <summary>
        /// Stores the given INIProperty values as they are, with the same key checks as the other
        /// constructor. Changes also stays at zero.
        /// </summary>
        public INISection(IDictionary<string, INIProperty> dictionary)
            : this()
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            foreach (var pair in dictionary)
            {
                ExceptionHelper.KeyDictionaryCheck(
                    _properties, pair.Key, "dictionary", "dictionary");

                if (INIKeyComparer.Equals(pair.Key, String.Empty))
                {
                    throw new ArgumentException("The specified " +
                        "dictionary contained a key which was null, " +
                        "empty, or contained only whitespace.",
                        "dictionary");
                }

                if (_properties.ContainsKey(pair.Key))
                {
                    throw new ArgumentException("The specified " +
                        "dictionary contained duplicate keys.",
                        "dictionary");
                }

                _properties.Add(pair.Key, pair.Value);
            }
        }
        #endregion

        #region Indexer
        /// <summary>
        /// Gets or sets the current value of the property stored.  
        /// Setting a value causes the value to immediately take 
        /// effect upon the next save.
        /// </summary>
        /// <param name="propertyKey">The value of the property
        /// to get or set.</param>
        /// <returns>The value of the property.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when ANY of the indexes are null.</exception>
        /// <exception cref="KeyNotFoundException">
        /// Thrown if the property key you are trying to access
        /// was not found in the current section.
        /// </exception>
        public string this[string propertyKey]
        {
            // Both accessors throw ArgumentNullException for a null key and KeyNotFoundException
            // for a missing one. The setter never adds a key.
            get
            {
                checkGetKey(propertyKey);
                return _properties[propertyKey].Value;
            }
            set
            {
                checkGetKey(propertyKey);
                // The property is read out, changed and stored back, so the new value is kept even
                // if INIProperty is copied on read.
                var prop = _properties[propertyKey];
                prop.Value = value;
                _properties[propertyKey] = prop;
                // Every assignment counts as a change and notifies with the key as the property
                // name, even when the new value equals the old one.
                Changes++;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    propertyKey));
            }
        }

        INIProperty IDictionary<string, INIProperty>.this[string key]
        {
            get { return GetProperty(key); }
            set
            {
                checkLocked();

                // Replacing an existing key writes straight to the store without counting a change
                // or raising PropertyChanged. Only a new key goes through Add, which does both.
                if (ContainsKey(key))
                    _properties[key] = value;
                else
                    Add(key, value);
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the current amount of properties stored in this section.
        /// </summary>
        /// <value>The number of properties in the current section.</value>
        public int Count
        {
            get { return _properties.Count; }
        }

        /// <summary>
        /// Gets the amount times this section has changed since
        /// execution began.
        /// </summary>
        public int Changes
        {
            get { return changes; }
            private set { changes = value; }
        }

        /// <summary>
        /// Gets a <see cref="KeyCollection"/> containing all the keys
        /// used to store properties, in no particular order.
        /// </summary>
        public KeyCollection Keys
        {
            get { return keys; }
            private set { keys = value; }
        }

        ICollection<string> IDictionary<string, INIProperty>.Keys
        {
            get { return Keys; }
        }

        /// <summary>
        /// Gets a <see cref="PropertyCollection"/> containing all the 
        /// properties stored in this section.
        /// </summary>
        public PropertyCollection Properties
        {
            get { return properties; }
            private set { properties = value; }
        }

        ICollection<INIProperty> IDictionary<string, INIProperty>.Values
        {
            get { return Properties; }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// A null key reaches ContainsKey and surfaces as ArgumentNullException. Only a non-null
        /// missing key gives KeyNotFoundException.
        /// </summary>
        private void checkGetKey(string propertyKey)
        {
            if (!ContainsKey(propertyKey))
            {
                throw new KeyNotFoundException("The specified key does " +
                    "not exist in the INI section.");
            }
        }

        /// <summary>
        /// Wraps the default value in a new INIProperty and runs the full Add checks, starting with
        /// the lock.
        /// </summary>
        public void Add(string propertyKey, string defaultValue, bool noSaving = false)
        {
            Add(propertyKey, new INIProperty(defaultValue, noSaving));
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Adds a new property to the current section.
        /// </summary>
        /// <param name="propertyKey">The property that will be set..</param>
        /// <param name="property">The property.</param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the lenght of the key is 0 or contains only white space,        
        /// or when the key already exists in the section.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when ANY of the indexes are null.
        /// </exception>
        public void Add(string propertyKey, INIProperty property)
        {
            // Checks run in this order: lock, null, blank, duplicate. Null is tested separately so
            // that it yields ArgumentNullException rather than the ArgumentException used for
            // blank keys.
            checkLocked();

            if (propertyKey == null)
                throw new ArgumentNullException("Key");

            if (string.IsNullOrWhiteSpace(propertyKey))
            {
                throw new
                    ArgumentException("The specified key is an empty " +
                    "string or contains only whitespace.", "Key");
            }

            if (ContainsKey(propertyKey))
            {
                throw new ArgumentException("A property with the " +
                    "specified key already exists in the INI section.",
                    "Key");
            }

            _properties.Add(propertyKey, property);
            Changes++;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyKey));
        }

        /// <summary>
        /// Removes the specified key from the list.
        /// </summary>
        /// <param name="propertyKey">The key.</param>
        /// <returns><c>true</c> if the key was removed
        /// successfully; <c>false</c> otherwise.</returns>
        public bool RemoveKey(string propertyKey)
        {
            checkLocked();

            // Null or blank keys return false instead of throwing, unlike ContainsKey. Add rejects
            // such keys in any case.
            if (string.IsNullOrWhiteSpace(propertyKey))
                return false;
            else if (_properties.RemoveKey(propertyKey))
            {
                // A removal counts a change but raises no PropertyChanged.
                Changes++;
                return true;
            }
            else
                return false;
        }

        bool IDictionary<string, INIProperty>.Remove(string key)
        {
            return RemoveKey(key);
        }

        public bool RemoveProperty(INIProperty property)
        {
            checkLocked();

            // Removes by value through DoubleDictionary.RemoveValue, so the key need not be known.
            // Like RemoveKey, it counts a change and raises no event.
            if (_properties.RemoveValue(property))
            {
                Changes++;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Determines whether the current section contains the 
        /// specified propertyKey. 
        /// </summary>
        /// <param name="propertyKey">The key</param>
        /// <returns><c>true</c> if the current section contains 
        /// the specified property key; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when ANY of the indexes are null.
        /// </exception>
        public bool ContainsKey(string propertyKey)
        {
            // Null throws here, whereas TryGetProperty treats a null key as absent and RemoveKey
            // returns false for it.
            if (propertyKey == null)
                throw new ArgumentNullException("propertyKey");

            return _properties.ContainsKey(propertyKey);
        }

        public bool ContainsProperty(INIProperty property)
        {
            return _properties.ContainsValue(property);
        }

        /// <summary>
        /// Clears all properties.
        /// </summary>
        public void Clear()
        {
            checkLocked();

            _properties.Clear();
            // Counts one change even when the section was already empty, and raises no per-key
            // events.
            Changes++;
        }
        public INIProperty GetProperty(string propertyKey)
        {
            checkGetKey(propertyKey);
            return _properties[propertyKey];
        }
        public string GetValue(string propertyKey)
        {
            return GetProperty(propertyKey).Value;

        }
        public string GetDefault(string propertyKey)
        {
            return GetProperty(propertyKey).Default;
        }
        /// <summary>
        /// Attempts to get value the specified propertyKey.
        /// </summary>
        /// <param name="propertyKey">The key</param>
        /// <param name="value">Contains the value if
        /// the key was located; <c>null</c> otherwise.</param>
        /// <returns><c>true</c> if the propertyKey was located;
        /// <c>false</c> otherwise.</returns>
        public bool TryGetPropertyValue(string propertyKey,
            out  string value)
        {
            // A miss sets value to null, but a stored null value does too, for example after
            // Reset. Callers should rely on the return value.
            INIProperty p;
            if (!TryGetProperty(propertyKey, out p))
            {
                value = null;
                return false;
            }
            else
            {
                value = p.Value;
                return true;
            }
        }
        public bool TryGetDefault(string propertyKey, out string Default)
        {
            INIProperty p;
            if (!TryGetProperty(propertyKey, out p))
            {
                Default = null;
                return false;
            }
            else
            {
                Default = p.Default;
                return true;
            }
        }
        public bool TryGetProperty(string propertyKey,
            out INIProperty property)
        {
            // The out parameter is assigned before the null check, so the early false path still
            // leaves it defined.
            property = default(INIProperty);
            if (propertyKey == null || !_properties.TryGetValue(
                propertyKey, out property))
            {
                return false;
            }
            else
                return true;
        }

        bool IDictionary<string, INIProperty>.TryGetValue(string key,
            out INIProperty value)
        {
            return TryGetProperty(key, out value);
        }
        #endregion

        #region GetEnumerator
        /// <summary>
        /// Returning the struct enumerator lets foreach on an INISection avoid a heap allocation.
        /// The interface versions below box it.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator<KeyValuePair<string, INIProperty>>
            IEnumerable<KeyValuePair<string, INIProperty>>.
            GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Secondary interfaces public properties
        /// <summary>
        /// Gets a value indicating whether this instance 
        /// is locked for editing
        /// </summary>
        public bool IsLocked
        {
            get { return locked; }
            private set { locked = value; }
        }
        #endregion

        #region Secondary interfaces public methods

        /// <summary>
        /// Locks the current instance from editing, preventing any
        /// future calls to any methods that could cause the 
        /// list to change.
        /// </summary>
        public void Lock()
        {
            // Locking is one-way: nothing in this class sets IsLocked back to false. Afterwards,
            // the mutators that call checkLocked throw InvalidOperationException.
            IsLocked = true;
        }
        #endregion

        #region Internal methods
        private void checkLocked()
        {
            if (IsLocked)
            {
                throw new InvalidOperationException(
                    "The current INI section is locked.");
            }
        }

        public void Reset()
        {
            // The keys are copied to an array first, so the loop does not enumerate the store
            // while writing entries back into it.
            var strs = Keys.ToArray();
            foreach (var s in strs)
            {
                var val = _properties[s];
                // NoSaving entries keep their value. All others have Value set to null and raise
                // PropertyChanged for their key.
                if (val.NoSaving)
                    continue;

                val.Value = null;
                _properties[s] = val;
                OnPropertyChanged(new PropertyChangedEventArgs(s));
            }

            // The whole reset counts as one change, even if every entry was skipped.
            Changes++;
        }

        void ICollection<KeyValuePair<string, INIProperty>>.Add(
            KeyValuePair<string, INIProperty> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<string, INIProperty>>.Remove(
            KeyValuePair<string, INIProperty> item)
        {
            checkLocked();

            // A pair is removed only if its key currently maps to that exact value. A null key or
            // a mismatch returns false without throwing.
            if (item.Key == null ||
                !_properties.KeyValueMatch(item.Key, item.Value))
                return false;

            // RemoveProperty checks the lock again and removes by value.
            return RemoveProperty(item.Value);
        }

        bool ICollection<KeyValuePair<string,
            INIProperty>>.Contains(
            KeyValuePair<string, INIProperty> item)
        {
            return ((ICollection<KeyValuePair<string,
                INIProperty>>)_properties).Contains(item);
        }

        void ICollection<KeyValuePair<string, INIProperty>>.CopyTo(
            KeyValuePair<string, INIProperty>[] array,
            int arrayIndex)
        {
            ((ICollection<KeyValuePair<string,
                INIProperty>>)_properties).CopyTo(array, arrayIndex);
        }
        bool ICollection<KeyValuePair<
            string, INIProperty>>.IsReadOnly
        {
            // Read-only tracks the lock, so this becomes true once Lock is called.
            get { return IsLocked; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="e">The event's data.</param>
        protected virtual void
            OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        #endregion

        #region Other types
        /// <summary>
        /// A lightweight and efficient enumerator for the section.
        /// </summary>
        public struct Enumerator : IEnumerator<KeyValuePair
            <string, INIProperty>>,
            System.Collections.IEnumerator, IDisposableCheck
        {
            DoubleDictionary<string, INIProperty>.
                Enumerator _enum;

            internal Enumerator(INISection dict)
            {
                _enum = dict._properties.GetEnumerator();
            }

            /// <summary>
            /// Gets a value indicating whether this
            /// <see cref="Enumerator"/> is disposed.
            /// </summary>
            public bool IsDisposed
            {
                get { return _enum.IsDisposed; }
            }

            /// <summary>
            /// Disposes this <see cref="Enumerator"/>.
            /// </summary>
            public void Dispose()
            {
                // Repeated Dispose calls are ignored once the inner enumerator reports that it is
                // disposed.
                if (IsDisposed) return;
                _enum.Dispose();
            }

            /// <summary>
            /// Gets the current value of the enumerator
            /// </summary>
            public KeyValuePair<string, INIProperty> Current
            {
                get { return _enum.Current; }
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Moves to the next value in the enumerator, if
            /// a next value is available.
            /// </summary>
            /// <returns>True, if the enumerator moved to the 
            /// next Current; false, otherwise. </returns>
            public bool MoveNext()
            {
                return _enum.MoveNext();
            }

            void System.Collections.IEnumerator.Reset()
            {
                ExceptionHelper.EnumReset();
            }
        }

        /// <summary>
        /// Represents a collection of keys in a section.
        /// </summary>
        public class KeyCollection : DictionaryKeyCollection
            <string, INIProperty>
        {
            internal KeyCollection(INISection section)
                : base(section)
            {
            }
        }

        /// <summary>
        /// Represents a collection of values in a section.
        /// </summary>
        public class PropertyCollection : DictionaryValueCollection
            <string, INIProperty>
        {
            private INISection section;

            internal PropertyCollection(INISection section)
                : base(section)
            {
                this.section = section;
            }

            /// <inheritdoc/>
            public override bool Contains(INIProperty Property)
            {
                // Delegates to the section, so the check uses the store's value lookup.
                return section.ContainsProperty(Property);
            }
        }

        /// <summary>
        /// Represents a read-only collection of key/value pairs to
        /// hold <see cref="INISection"/> data.
        /// </summary>
        /// <remarks>
        /// This is a non-virtual version of ReadOnlyCollection;
        /// in some cases, this may improve performance.
        /// </remarks>
        public sealed class Immutable : IDictionary<string, INIProperty>,
            INotifyPropertyChanged, IChangeCounter, IEquatable<Immutable>
        {
            /// <summary>
            /// The wrapper holds the live section, not a copy, so later changes to the section show
            /// through it.
            /// </summary>
            internal readonly INISection Section;

            internal Immutable(INISection section)
            {
                this.Section = section;
                // Section events are re-raised with the wrapper as sender. This subscription keeps
                // the wrapper reachable for as long as the section is.
                section.PropertyChanged += Section_PropertyChanged;
            }

            #region Indexer
            /// <summary>
            /// Gets or sets the value stored in the given key.
            /// </summary>
            public string this[string propertyKey]
            {
                get
                {
                    return Section[propertyKey];
                }
                set
                {
                    // This setter writes through to the section and follows its rules. Only the
                    // IDictionary mutators below throw.
                    Section[propertyKey] = value;
                }
            }

            INIProperty IDictionary<string, INIProperty>.this[string key]
            {
                get
                {
                    return Section.GetProperty(key);
                }
                set
                {
                    // Replacing an INIProperty through the dictionary interface is refused.
                    throw ExceptionHelper.CollectReadOnly();
                }
            }
            #endregion

            #region Public properties
            /// <summary>
            /// Gets a value representing the amount of pairs
            /// stored in this collection.
            /// </summary>
            public int Count
            {
                get { return Section.Count; }
            }

            public int Changes
            {
                get { return Section.Changes; }
            }
            /// <summary>
            /// Gets a <see cref="KeyCollection"/> representing all the keys
            /// in this collection, in no particular order.
            /// </summary>
            public KeyCollection Keys
            {
                get { return Section.Keys; }
            }

            ICollection<string> IDictionary<string, INIProperty>.Keys
            {
                get { return Keys; }
            }

            /// <summary>
            /// Gets a <see cref="PropertyCollection"/> representing all the
            /// properties in the collection,
            /// in no particular order.
            /// </summary>
            public PropertyCollection Properties
            {
                get { return Section.Properties; }
            }

            ICollection<INIProperty> IDictionary<string, INIProperty>.
                Values
            {
                get { return Properties; }
            }
            #endregion

            #region Methods
            /// <summary>
            /// Determines whether the current section contains the 
            /// specified key. 
            /// </summary>
            /// <param name="propertyKey">The key</param>
            /// <returns><c>true</c> if the current section contains 
            /// the specified key; 
            /// otherwise, <c>false</c>.</returns>
            /// <exception cref="ArgumentNullException">
            /// Thrown when ANY of the indexes are null.
            /// </exception>
            public bool ContainsKey(string propertyKey)
            {
                return Section.ContainsKey(propertyKey);
            }

            public bool ContainsProperty(INIProperty property)
            {
                return Section.ContainsProperty(property);
            }

            public INIProperty GetProperty(string propertyKey)
            {
                return Section.GetProperty(propertyKey);
            }

            public string GetValue(string propertyKey)
            {
                return Section.GetValue(propertyKey);
            }
            public string GetDefault(string propertyKey)
            {
                return Section.GetDefault(propertyKey);
            }
            /// <summary>
            /// Attempts to get value the specified propertyKey.
            /// </summary>
            /// <param name="propertyKey">The key</param>
            /// <param name="value">Contains the value if
            /// the key was located; <c>null</c> otherwise.</param>
            /// <returns><c>true</c> if the propertyKey was located;
            /// <c>false</c> otherwise.</returns>
            public bool TryGetPropertyValue(string propertyKey,
                    out string value)
            {
                return Section.TryGetPropertyValue(propertyKey, out value);
            }

            public bool TryGetDefault(string propertyKey, out string Default)
            {
                return Section.TryGetDefault(propertyKey, out Default);
            }

            public bool TryGetProperty(string propertyKey,
                out INIProperty property)
            {
                return Section.TryGetProperty(propertyKey, out property);
            }

            bool IDictionary<string, INIProperty>.TryGetValue(string key,
                out INIProperty value)
            {
                return TryGetProperty(key, out value);
            }
            #endregion

            #region GetEnumerator
            public Enumerator GetEnumerator()
            {
                // Enumerates the wrapped section directly, so it sees that section's current
                // entries.
                return Section.GetEnumerator();
            }

            IEnumerator<KeyValuePair<string, INIProperty>>
                IEnumerable<KeyValuePair<string, INIProperty>>.
                GetEnumerator()
            {
                return GetEnumerator();
            }

            System.Collections.IEnumerator
                System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion

            #region Throw methods
            void IDictionary<string, INIProperty>.Add(string key,
                INIProperty value)
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            bool IDictionary<string, INIProperty>.Remove(string key)
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            void ICollection<KeyValuePair<string,
                INIProperty>>.Add(
                KeyValuePair<string, INIProperty> item)
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            void ICollection<KeyValuePair<string,
                INIProperty>>.Clear()
            {
                throw ExceptionHelper.CollectReadOnly();
            }

            bool ICollection<KeyValuePair<string,
                INIProperty>>.Remove(
                KeyValuePair<string, INIProperty> item)
            {
                throw ExceptionHelper.CollectReadOnly();
            }
            #endregion

            #region Collection members
            bool ICollection<KeyValuePair<
                string, INIProperty>>.Contains(
                KeyValuePair<string, INIProperty> item)
            {
                return ((ICollection<KeyValuePair<string,
                    INIProperty>>)Section).Contains(item);
            }

            void ICollection<KeyValuePair<string, INIProperty>>.CopyTo(
                KeyValuePair<string, INIProperty>[] array,
                int arrayIndex)
            {
                // Copies by enumerating this wrapper through ExceptionHelper.DoCopyToArray, rather
                // than going to the section's store.
                ExceptionHelper.DoCopyToArray(this, array, arrayIndex);
            }
            bool ICollection<KeyValuePair<
                string, INIProperty>>.IsReadOnly
            {
                get { return true; }
            }

            #endregion

            /// <summary>
            /// Hash and equality follow the wrapped section. INISection does not override Equals,
            /// so two wrappers are equal only when they wrap the same section instance.
            /// </summary>
            public override int GetHashCode()
            {
                return Section.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                // Objects that are not Immutable fall back to reference equality.
                if (obj is Immutable)
                {
                    return Equals((Immutable)obj);
                }
                else
                    return base.Equals(obj);
            }

            public bool Equals(Immutable other)
            {
                // This uses the overloaded ==, which settles a null operand by reference checks
                // and never calls back into Equals, so there is no recursion.
                if (other == (Immutable)null)
                    return false;

                return this.Section.Equals(other.Section);
            }

            public static bool operator ==(Immutable i1, Immutable i2)
            {
                if ((object)i1 == (object)i2) return true;
                // Exactly one null operand means unequal. Both being null was already caught by
                // the reference check.
                if (((object)i1 == null) ^ ((object)i2 == null))
                    return false;
                return i1.Equals(i2);
            }

            public static bool operator !=(Immutable i1, Immutable i2)
            {
                return !(i1 == i2);
            }

            private void Section_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, e);
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
        #endregion
    }
}
