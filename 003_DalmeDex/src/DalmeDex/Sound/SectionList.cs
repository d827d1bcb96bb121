using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DalmeDex.Foundation;
using UseFullness;
using UseFullness.Linq;

namespace DalmeDex.Audio
{
    /// <summary>
    /// Represents an enumerable list of <see cref="AudioSection"/>s which may optionally loop in a particular sequence.
    /// </summary>
    [DebuggerDisplay("Count = {Count}"), DebuggerTypeProxy(typeof(DalmeDex_CollectionDebugView<>))]
    public sealed class SectionList : IList<AudioSection>, IGameElement, IArrayConvertible<AudioSection>, ICloneable<SectionList>, ICloneable
    {
        /// <summary>
        /// Holds the sections in playback order. The file they belong to is kept in File.
        /// </summary>
        List<AudioSection> _items;

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="file">The file to associate with this sequence.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> is <c>null</c>.</exception>
        public SectionList(SoundFile file)
        {
            _items = new List<AudioSection>();
            // checkFile stores the file and subscribes to its Disposed event, which clears this
            // list.
            checkFile(file);
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="sound">The sound system from which to load the file specified by <paramref name="fileName"/>.</param>
        /// <param name="fileName">The name of an already loaded file in <paramref name="sound"/> to associate with this sequence.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sound"/> or <paramref name="fileName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> did not represent a loaded file in <paramref name="sound"/>.</exception>
        public SectionList(AudioSystem sound, string fileName)
        {
            _items = new List<AudioSection>();
            checkFile(sound, fileName);
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="file">The file to associate with this sequence.</param>
        /// <param name="capacity">The preliminary capacity of sections to initialize this instance with.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is less than 0.</exception>
        public SectionList(SoundFile file, int capacity)
        {
            _items = new List<AudioSection>(capacity);
            checkFile(file);
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="sound">The sound system from which to load the file specified by <paramref name="fileName"/>.</param>
        /// <param name="fileName">The name of an already loaded file in <paramref name="sound"/> to associate with this sequence.</param>
        /// <param name="capacity">The preliminary capacity of sections to initialize this instance with.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sound"/> or <paramref name="fileName"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> did not represent a loaded file in <paramref name="sound"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is less than 0.</exception>
        public SectionList(AudioSystem sound, string fileName, int capacity)
        {
            _items = new List<AudioSection>(capacity);
            checkFile(sound, fileName);
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="file">The file to associate with this sequence.</param>
        /// <param name="collection">A collection of sections to initialize this instance with.</param>
        /// <param name="loopIndex">The index of elements in the resulting linked list to loop around to when the end is reached.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> or <paramref name="collection"/> is <c>null</c>.</exception>
        public SectionList(SoundFile file, IEnumerable<AudioSection> collection, int loopIndex = -1)
            : this(file, checkFile(collection).Count())
        {
            // checkFile(collection) in the constructor initializer throws for null before the
            // chained constructor runs, and its Count presizes the list. The collection is
            // therefore enumerated twice, once to count it and once here.
            AddRange(collection);
            // LoopIndex is assigned after the items are added because its setter clamps to Count -
            // 1. Assigning it first would clamp every index to -1 on the empty list.
            LoopIndex = loopIndex;
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="sound">The sound system from which to load the file specified by <paramref name="fileName"/>.</param>
        /// <param name="fileName">The name of an already loaded file in <paramref name="sound"/> to associate with this sequence.</param>
        /// <param name="collection">A collection of sections to initialize this instance with.</param>
        /// <param name="loopIndex">The index of elements in the resulting linked list to loop around to when the end is reached.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sound"/>, <paramref name="fileName"/>, or <paramref name="collection"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> did not represent a loaded file in <paramref name="sound"/>.</exception>
        public SectionList(AudioSystem sound, string fileName, IEnumerable<AudioSection> collection, int loopIndex = -1)
            : this(sound, fileName, checkFile(collection).Count())
        {
            AddRange(collection);
            LoopIndex = loopIndex;
        }
        
        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="file">The file to associate with this sequence.</param>
        /// <param name="sectionNames">A collection of section names to initialize this instance with.  
        /// Names which do not correspond to any section in the file containing this linked list
        /// are not added.</param>
        /// <param name="loopIndex">The index of elements in the resulting linked list to loop around to when the end is reached.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> or <paramref name="sectionNames"/> is <c>null</c>.</exception>
        public SectionList(SoundFile file, IEnumerable<string> sectionNames, int loopIndex = -1)
            : this(file, checkFile(sectionNames).Count())
        {
            // Names without a matching section are skipped. Count may end below the presized
            // capacity, and LoopIndex is clamped to what was actually added.
            AddRange(sectionNames);
            LoopIndex = loopIndex;
        }

        /// <summary>
        /// Initialzes a new instance of the <see cref="SectionList"/> class.
        /// </summary>
        /// <param name="sound">The sound system from which to load the file specified by <paramref name="fileName"/>.</param>
        /// <param name="fileName">The name of an already loaded file in <paramref name="sound"/> to associate with this sequence.</param>
        /// <param name="sectionNames">A collection of section names to initialize this instance with.  
        /// Names which do not correspond to any section in the file containing this linked list
        /// are not added.</param>
        /// <param name="loopIndex">The index of elements in the resulting linked list to loop around to when the end is reached.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sound"/>, <paramref name="fileName"/>, or <paramref name="sectionNames"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> did not represent a loaded file in <paramref name="sound"/>.</exception>
        public SectionList(AudioSystem sound, string fileName, IEnumerable<string> sectionNames, int loopIndex = -1)
            : this(sound, fileName, checkFile(sectionNames).Count())
        {
            AddRange(sectionNames);
            LoopIndex = loopIndex;
        }

        #region Init helpers

        void checkFile(SoundFile file)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            File = file;
            checkFile();
        }

        void checkFile(AudioSystem sound, string fileName)
        {
            if (sound == null)
                throw new ArgumentNullException("sound");
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            File = sound._loadedSounds[fileName];
            checkFile();
        }

        void checkFile()
        {
            // Each instance subscribes once, clones included, so the file's event holds a
            // reference to every list built from it.
            File.Disposed += File_Disposed;
        }

        /// <summary>
        /// Null checks written as pass-through methods so they can be called inside constructor
        /// initializers.
        /// </summary>
        static IEnumerable<AudioSection> checkFile(IEnumerable<AudioSection> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            return collection;
        }

        static IEnumerable<string> checkFile(IEnumerable<string> sectionNames)
        {
            if (sectionNames == null)
                throw new ArgumentNullException("sectionNames");
            return sectionNames;
        }

        void File_Disposed(object sender, EventArgs e)
        {
            // Once the file is disposed its sections are dropped. Add, AddRange and Insert then
            // refuse new items through IsDisposed.
            Clear();
        }

        #endregion

        #region Item access

        /// <summary>
        /// Gets or sets the <see cref="AudioSection"/> at the specified index in this collection.
        /// </summary>
        public AudioSection this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        /// <summary>
        /// Gets the file associated with this linked list.
        /// </summary>
        internal SoundFile File { get; private set; }

        /// <summary>
        /// Gets the game to which the file used to compile this linked list is associated with.
        /// </summary>
        public ZenroRoGame Game { get { return File.Game; } }

        /// <summary>
        /// Gets the sound system to which the file used to compile this linked list is associated with.
        /// </summary>
        public AudioSystem Sound { get { return File.Sound; } }

        /// <summary>
        /// Gets or sets the index of the section in this instance associated with the section which
        /// initiates a loop when it completes.  May be set to less than 0 to stop this behavior.
        /// </summary>
        public int LoopIndex 
        {
            get { return _loopIndex; }
            // Values above the last index are clamped to it; Count 5 and value 9 give 4. Negative
            // values pass through unchanged and disable looping. On an empty list every value
            // becomes -1 or lower.
            set { _loopIndex = Math.Min(Count - 1, value); }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _loopIndex = -1;

        /// <summary>
        /// Gets whether the file associated with this collection has been disposed.
        /// </summary>
        public bool IsDisposed { get { return File.IsDisposed; } }

        /// <summary>
        /// Gets the number of items in this instance.
        /// </summary>
        public int Count { get { return _items.Count; } }

        /// <summary>
        /// Attempts to add <paramref name="item"/> to this instance.
        /// </summary>
        /// <param name="item">The item to add to this linked list.</param>
        /// <returns><c>true</c> if <paramref name="item"/> was successfully added to this instance, or <c>false</c> if the file
        /// associated with this instance is disposed, or <paramref name="item"/> was not within the range of the file's full data.</returns>
        public bool Add(AudioSection item)
        {
            // Appending goes through Insert, so the same disposal and range checks apply.
            return Insert(Count, item);
        }

        /// <summary>
        /// Loads a section with the name <paramref name="sectionName"/> into this collection.
        /// </summary>
        /// <param name="sectionName">The name of the section to load.</param>
        /// <returns><c>true</c> if the file associated with this instance is not disposed and a section with the 
        /// name <paramref name="sectionName"/> was successfully loaded, or <c>false</c> if
        /// the file was disposed, <paramref name="sectionName"/> is <c>null</c>, or the file did not contain a section 
        /// with the name specified by <paramref name="sectionName"/>.</returns>
        public bool Add(string sectionName)
        {
            // Sections taken from the file by name are added directly, without Insert's range
            // checks.
            if (IsDisposed || sectionName == null || !File.Sections.ContainsKey(sectionName))
                return false;
            _items.Add(File.Sections[sectionName]);
            return true;
        }

        void ICollection<AudioSection>.Add(AudioSection item)
        {
            // The interface Add returns void, so a rejected item is dropped without notice.
            Add(item);
        }

        /// <summary>
        /// Adds the elements of the specified collection to this list.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to this list.
        /// The elements may not all be added, if <paramref name="collection"/> contains elements
        /// which are invalid to this collection.  In this case, do not use the return value to
        /// index any elements added from <paramref name="collection"/>.</param>
        /// <returns>The number of elements from <paramref name="collection"/> successfully added to this list, 
        /// or 0 if the file associated with this instance is disposed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <c>null</c>.</exception>
        public int AddRange(IEnumerable<AudioSection> collection)
        {
            // The disposal check comes first, so on a disposed file a null collection returns 0
            // instead of throwing.
            if (IsDisposed)
                return 0;
            if (collection == null)
                throw new ArgumentNullException("collection");

            var count = 0;
            foreach (var item in collection)
                if (Add(item)) count++;
            return count;
        }

        /// <summary>
        /// Loads the list of section names specified by <paramref name="sectionNames"/> into this collection.
        /// </summary>
        /// <param name="sectionNames">The collection of section names to load.</param>
        /// <returns>The number of sections which were able to be loaded, or 0 if the file associated with this instance is disposed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="sectionNames"/> is <c>null</c>.</exception>
        public int AddRange(IEnumerable<string> sectionNames)
        {
            if (IsDisposed)
                return 0;
            if (sectionNames == null)
                throw new ArgumentNullException("sectionNames");

            var count = 0;
            foreach (var item in sectionNames)
                if (Add(item)) count++;
            return count;
        }

        /// <summary>
        /// Inserts an item to this collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the item should be inserted.</param>
        /// <param name="item">The object to insert into this collection.</param>
        /// <returns><c>true</c> if <paramref name="item"/> was successfully inserted to this instance, or <c>false</c> if the file
        /// associated with this instance is disposed, or <paramref name="item"/> was not within the range of the file's full data.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in this instance.</exception>
        public bool Insert(int index, AudioSection item)
        {
            if (IsDisposed)
                return false;
            // An index equal to Count is allowed and appends.
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            // A section is rejected for a negative position or length, or a start beyond
            // File.Full.Length. A section starting exactly at that length is still accepted.
            if (item.Position < 0 || item.Length < 0 || item.Position > File.Full.Length)
                return false;
            // A section running past the end of the file's full data is shortened to end at
            // File.Full.End. With Position 80 and File.Full.End 100, its length becomes 20.
            if (item.End > File.Full.End)
                item = new AudioSection(item.Position, File.Full.End - item.Position);

            // The shortened copy is stored, not the argument.
            _items.Insert(index, item);
            return true;
        }

        void IList<AudioSection>.Insert(int index, AudioSection item)
        {
            Insert(index, item);
        }

        /// <summary>
        /// Removes the item at the specified index in this collection.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        /// <summary>
        /// Removes the range of items starting at the specified index in this collection.
        /// </summary>
        /// <param name="index">The zero-based starting index of the range of items to remove.</param>
        /// <param name="count">The number for elements to remove.</param>
        public void RemoveRange(int index, int count)
        {
            _items.RemoveRange(index, count);
        }

        /// <summary>
        /// Removes all items from this instance.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Determines whether the specified item is in this instance.
        /// </summary>
        /// <param name="item">The object to locate in this instance.</param>
        /// <returns><c>true</c> if <paramref name="item"/> is found in this instance; otherwise, <c>false</c>.</returns>
        public bool Contains(AudioSection item)
        {
            return _items.Contains(item);
        }

        /// <summary>
        /// Determines the index of a specific item in this instance.
        /// </summary>
        /// <param name="item">The object to locate in this instance.</param>
        /// <returns> The index of <paramref name="item"/> if found in the list; otherwise, -1.</returns>
        public int IndexOf(AudioSection item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// Copies the items of this instance to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the
        /// elements copied from this instance. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex"> The zero-based index in array at which copying begins.</param>
        public void CopyTo(AudioSection[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the this collection.
        /// </summary>
        /// <param name="item">The object to remove from this instance.</param>
        /// <returns><c>true</c> if <paramref name="item"/> was successfully removed from the this instance; 
        /// otherwise, <c>false</c>, or if <paramref name="item"/> was not found in this instance.</returns>
        public bool Remove(AudioSection item)
        {
            return _items.Remove(item);
        }

        /// <summary>
        /// Returns an array containing the items of this collection.
        /// </summary>
        /// <returns>A one-dimensional array containing the items of this collection.</returns>
        public AudioSection[] ToArray()
        {
            return _items.ToArray();
        }

        /// <summary>
        /// Returns an enumerator that iterates through this collection.
        /// </summary>
        /// <returns>An enumerator for the items of this collection.</returns>
        public List<AudioSection>.Enumerator GetEnumerator()
        {
            // Returns List's struct enumerator, so a foreach over a SectionList needs no
            // allocation. The interface versions box it.
            return _items.GetEnumerator();
        }

        IEnumerator<AudioSection> IEnumerable<AudioSection>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        bool ICollection<AudioSection>.IsReadOnly { get { return false; } }

        #endregion

        #region Clone

        internal SectionList Clone()
        {
            // The copy shares File and subscribes to its Disposed event on its own. Every section
            // passes Insert's checks again, and LoopIndex is clamped anew.
            return new SectionList(File, this, LoopIndex);
        }

        SectionList ICloneable<SectionList>.Clone()
        {
            return Clone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }


        #endregion
    }
}
