/*
 * Collects shared argument checks, exception factories and generic collection fallbacks for
 * collection and parsing code. Some members only build an exception for the caller to throw, such
 * as CollectEmpty or DictionaryKeyExists. Others, like EnumReset and the Serial methods, throw it
 * themselves. The copy helpers validate the source range with IndexRange and the destination with
 * CopyToArray before writing any element, so a failed check leaves the array untouched. The
 * enumerable helpers try arrays, IList or ICollection first and fall back to a full enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UseFullness
{
  internal static class ExceptionHelper
  {
    /// <summary>
    /// Format string whose collection kind and key problem are filled in by the two key checks
    /// below.
    /// </summary>
    private const string dictKeyMessage = "The specified {0} contains one or more {1} keys.";

    #region Generic Collection Exceptions
    #region Enumerator

    /// <summary>
    /// Returned rather than thrown, so the caller writes throw ExceptionHelper.EnumColModified().
    /// </summary>
    public static InvalidOperationException EnumColModified()
    {
      return new InvalidOperationException("The collection was modified after the enumerator was created.");
    }

    /// <summary>
    /// Throws by itself, unlike the other enumerator helper.
    /// </summary>
    public static void EnumReset()
    {
      throw new NotSupportedException("The enumerator cannot be reset.");
    }
    #endregion

    #region ICollection

    public static NotSupportedException CollectReadOnly()
    {
      return new NotSupportedException("The specified collection is read-only.");
    }

    public static NotSupportedException CollectFixedSize()
    {
      return new NotSupportedException("The collection was of a fixed size.");
    }
    #endregion

    #region IQueue

    /// <summary>
    /// Removes item only if it sits at an end the queue can take from: the front or back for a
    /// deque, otherwise just the head. An item in the middle is never searched for, and false is
    /// returned.
    /// </summary>
    public static bool QueueRemove<T>(IQueue<T> queue, T item)
    {
      EqualityComparer<T> comp = EqualityComparer<T>.Default;
      // An empty queue returns false before any Peek call is made.
      if (queue.Count == 0) return false;

      if (queue is IDeque<T>)
      {
        IDeque<T> deq = (IDeque<T>)queue;

        if (comp.Equals(item, deq.PeekFirst()))
        {
          deq.DequeueFirst();
          return true;
        }
        else if (comp.Equals(item, deq.PeekLast()))
        {
          deq.DequeueLast();
          return true;
        }
      }

      // Reached for plain queues and for deques whose ends did not match.
      if (comp.Equals(item, queue.Peek()))
      {
        queue.Dequeue();
        return true;
      }
      return false;
    }

    public static InvalidOperationException CollectEmpty()
    {
      return new InvalidOperationException("The specified collection is empty.");
    }

    /// <summary>
    /// Only validates the destination and copies nothing. For count 5 into an array of length 7 at
    /// index 3, 3 + 5 = 8 exceeds 7, so an ArgumentException is thrown.
    /// </summary>
    public static void CopyToArray(int count, Array array, int arrayIndex)
    {
      if (array == null) throw new ArgumentNullException("array");
      if (arrayIndex < 0) throw new ArgumentOutOfRangeException("arrayIndex");
      if (arrayIndex + count > array.Length)
        throw new ArgumentException("The specified array has insufficient room for the number of elements copied.", "array");
    }

    public static void DoCopyToArray<T>(ICollection<T> copy, T[] array, int arrayIndex)
    {
      CopyToArray(copy.Count, array, arrayIndex);

      foreach (T item in copy)
      {
        array[arrayIndex] = item;
        arrayIndex++;
      }
    }

    public static void DoCopyToArray<T>(IList<T> list, int startIndex, T[] array, int arrayIndex, int count)
    {
      // Checks the source slice against list.Count first, then the destination, and only then
      // copies list[startIndex + i] to array[arrayIndex + i].
      IndexRange(startIndex, count, list.Count, "startIndex", "count");

      CopyToArray(count, array, arrayIndex);

      for (int i = 0; i < count; ++i) array[i + arrayIndex] = list[i + startIndex];
    }

    /// <summary>
    /// Copies the first count items in the collection's enumeration order; count may range from 0
    /// to copy.Count.
    /// </summary>
    public static void DoCopyToArray<T>(ICollection<T> copy, T[] array, int arrayIndex, int count)
    {
      if (count < 0 || count > copy.Count)
        throw new ArgumentOutOfRangeException("count");

      CopyToArray(count, array, arrayIndex);

      int i = 0;
      foreach (T item in copy)
      {
        if (i >= count) break;

        array[arrayIndex + i] = item;
        ++i;
      }
    }
    #endregion

    #region Common
    /// <summary>
    /// Arrays and lists are indexed directly, so an out-of-range index surfaces as the indexer's
    /// own exception. count is used only for other enumerables, where a negative value means
    /// unknown and is computed by a full enumeration.
    /// </summary>
    public static T ElementAtCheckAll<T>(IEnumerable<T> collection, int index, int count)
    {
      if (collection is T[])
      {
        T[] arr = (T[])collection;
        if (arr.Length == 0) throw CollectEmpty();
        return arr[index];
      }
      else if (collection is IList<T>)
      {
        IList<T> arr = (IList<T>)collection;
        if (arr.Count == 0) throw CollectEmpty();
        return arr[index];
      }
      else if (collection is IList)
      {
        IList arr = (IList)collection;
        if (arr.Count == 0) throw CollectEmpty();
        return (T)arr[index]; // returns explicit cast to T
      }
      else
      {
        if (count < 0) count = GetLength(collection);
        if (count == 0) throw CollectEmpty();
        return ElementAt<T>(collection, index);
      }
    }

    /// <summary>
    /// Walks the sequence up to position index. If the sequence is shorter or index is negative, it
    /// returns default(T) instead of throwing.
    /// </summary>
    public static T ElementAt<T>(IEnumerable<T> collection, int index)
    {
      T toReturn = default(T);
      int i = 0;

      foreach (T item in collection)
      {
        if (i == index)
        {
          toReturn = item;
          break;
        }
        ++i;
      }
      return toReturn;
    }

    // The contract for IDictionary indexers is that they throw the same exceptions as
    // IDictionary.Add(Key, Value). This method is intended to check the key as such.
    public static void KeyDictionaryCheckNull<TKey>(TKey key, string paramName, string paramType = "dictionary")
    {
      // For a non-nullable value-type TKey the comparison with null is always false, so nothing is
      // thrown.
      if (key == null)
      {
        throw new ArgumentException(
          string.Format(dictKeyMessage, paramType, "one or more null"), paramName);
      }
    }

    public static void KeyDictionaryCheck<TKey, TValue>(IDictionary<TKey, TValue> dict, TKey key, string paramName,
      string paramType = "dictionary")
    {
      KeyDictionaryCheckNull(key, paramName, paramType);
      // Runs after the null check, so ContainsKey is never handed a null key.
      if (dict.ContainsKey(key))
      {
        throw new ArgumentException(string.Format(dictKeyMessage, paramType, "duplicate"), paramName);
      }
    }

    /// <summary>
    /// Forward mode treats start as the first index and needs start + length &lt;= TotalCount. Back
    /// mode treats start as the last index of a backward run and needs start &lt;= TotalCount and
    /// start - length + 1 &gt;= 0. With TotalCount 10, start 7 and length 4, forward fails (11 &gt;
    /// 10) while back passes (7 - 4 + 1 = 4). The long parameters keep start + length from
    /// overflowing for int arguments.
    /// </summary>
    public static void IndexRange(long start, long length, long TotalCount, string startName, string lengthName,
      bool back, string collectName = null)
    {
      if (start < 0) throw new ArgumentOutOfRangeException(startName);
      if (length < 0) throw new ArgumentOutOfRangeException(lengthName);

      if ((!back && ((start + length) > TotalCount)) || (back && (start > TotalCount || (start - length + 1 < 0))))
      {
        if (collectName == null) collectName = "collection";

        string m = string.Format("The specified arguments {0} and {1} do not specify a valid range of elements for the specified {2}.",
           startName, lengthName, collectName);
        // The range error names lengthName as the offending parameter.
        throw new ArgumentException(m, lengthName);
      }
    }

    public static void IndexRange(long start, long length, long TotalCount, string startName = "startIndex", string lengthName = "count",
       string collectName = null)
    {
      IndexRange(start, length, TotalCount, startName, lengthName, false, collectName);
    }

    public static void IndexRange(long start, long length, long TotalCount, bool back)
    {
      IndexRange(start, length, TotalCount, "startIndex", "count", back);
    }

    // Does an IList<Tdest>.CopyTo(IList<Tsrc>, int) and returns
    // a helpful message if the arrays are not compatible
    public static void CopyCast<T>(Array array, ICollection<T> collection, int index)
    {
      // Null is rejected here so that doCopyCast can call array.GetType() for its message.
      if (array == null) throw new ArgumentNullException("array");

      doCopyCast(array, collection, index);
    }

    public static void CopyCast<TKey, TValue>(Array array, IDictionary<TKey, TValue> dictionary, int index)
    {
      // A dictionary is an ICollection of its key/value pairs, so the array must be a
      // KeyValuePair<TKey, TValue> array.
      CopyCast(array, (ICollection<KeyValuePair<TKey, TValue>>)dictionary, index);
    }

    /// <summary>
    /// For collections that expose both raw values and PriorityNode wrappers. A TValue[] receives
    /// the values; any other array must be a PriorityNode&lt;TValue&gt;[], or doCopyCast throws its
    /// type-mismatch ArgumentException.
    /// </summary>
    public static void CopyCast<TValue, TCol>(Array array, TCol nodes, int index)
      where TCol : ICollection<TValue>, ICollection<PriorityNode<TValue>>
    {
      if (array == null) throw new ArgumentNullException("array");

      if (array is TValue[])
      {
        nodes.CopyTo((TValue[])array, index);
      }
      else doCopyCast(array, (ICollection<PriorityNode<TValue>>)nodes, index);
    }

    private static void doCopyCast<T>(Array array, ICollection<T> collection, int index)
    {
      // Replaces the cast failure with an ArgumentException that names both element types.
      if (!(array is T[]))
      {
        throw new ArgumentException(string.Format("Could not cast the elements of the collection of type {0} to the specified array of type {1}.",
          typeof(T), array.GetType()), "array");
      }

      collection.CopyTo((T[])array, index);
    }
    #endregion

    #region UnaryPredicate Conversions
    public static Predicate<KeyValuePair<TKey, TValue>> PredicateConvert<TKey, TValue>(Predicate<TKey> match)
    {
      // A null predicate stays null, so the caller's own null check still applies. Otherwise the
      // wrapper tests only the key.
      if (match == null) return null;
      else return delegate(KeyValuePair<TKey, TValue> kvp) { return match(kvp.Key); };
    }

    public static Predicate<KeyValuePair<TKey, TValue>> PredicateConvert<TKey, TValue>(Predicate<TValue> match)
    {
      // Same as the key overload, but the wrapper tests only the value.
      if (match == null) return null;
      else return delegate(KeyValuePair<TKey, TValue> kvp) { return match(kvp.Value); };
    }
    #endregion

    #region Dictionary

    public static ArgumentException DictionaryKeyExists(string keyName)
    {
      return new ArgumentException("An element with the specified key already exists in the dictionary.", keyName);
    }
    #endregion
    #endregion

    #region IEnumerable

    /// <summary>
    /// Tries, in order, the collection's own ToArray, ICollection&lt;T&gt;.CopyTo, non-generic
    /// ICollection.CopyTo and finally a growing buffer; a null argument throws with the given name.
    /// </summary>
    public static T[] ToArrayCheckNull<T>(IEnumerable<T> enumerable, string name = "collection")
    {
      if (enumerable == null) throw new ArgumentNullException(name);

      if (enumerable is IArrayConvertible<T>)
      {
        return ((IArrayConvertible<T>)enumerable).ToArray();
      }
      else if (enumerable is ICollection<T>)
      {
        ICollection<T> collec = (ICollection<T>)enumerable;

        return ToArray(collec);
      }
      else if (enumerable is ICollection)
      {
        T[] tmp = new T[((ICollection)enumerable).Count];
        ((ICollection)enumerable).CopyTo(tmp, 0);

        return tmp;
      }
      else
      {
        // Starts with four slots and doubles each time the buffer fills. Five items grow it from 4
        // to 8 at the fifth item, and it is then trimmed to 5. An empty sequence is trimmed to a
        // zero-length array.
        T[] arr = new T[4];
        int i = 0;

        foreach (T item in enumerable)
        {
          if (arr.Length <= i) Array.Resize(ref arr, i << 1);
          arr[i] = item;
          ++i;
        }

        if (arr.Length > i) Array.Resize(ref arr, i);

        return arr;
      }
    }

    public static T[] ToArray<T>(ICollection<T> collection)
    {
      T[] arr = new T[collection.Count];
      collection.CopyTo(arr, 0);

      return arr;
    }

    /// <summary>
    /// Extension method that returns the element count, enumerating only when no Length or Count is
    /// available.
    /// </summary>
    public static int GetLengthCheckNull<T>(this IEnumerable<T> enumerable, string name = "collection")
    {
      if (enumerable == null) throw new ArgumentNullException(name);

      if (enumerable is T[])
      {
        return ((T[])enumerable).Length;
      }
      else if (enumerable is ICollection<T>)
      {
        return ((ICollection<T>)enumerable).Count;
      }
      else if (enumerable is ICollection)
      {
        return ((ICollection)enumerable).Count;
      }
      else
      {
        // A string is an IEnumerable<char> but not an ICollection, so its Length is read here
        // instead of walking every character.
        if (typeof(T).Equals(typeof(char)))
        {
          string val = enumerable as string;

          if (val != null) return val.Length;
        }

        if (enumerable is ICollection) return ((ICollection)enumerable).Count;

        return GetLength(enumerable);
      }
    }

    /// <summary>
    /// Counts by enumerating to the end; the using block disposes the enumerator even if MoveNext
    /// throws.
    /// </summary>
    public static int GetLength<T>(IEnumerable<T> enumerable)
    {
      int count = 0;

      using (var enu = enumerable.GetEnumerator())
      {
        while (enu.MoveNext()) ++count;
      }
      return count;
    }
    #endregion

    #region Thinning OrDefault
    public static bool Exists<T>(IEnumerable<T> collection, Predicate<T> match)
    {
      if (match == null) throw new ArgumentNullException("match");

      foreach (T item in collection) if (match(item)) return true;

      return false;
    }

    /// <summary>
    /// An empty collection gives true, and enumeration stops at the first item that fails.
    /// </summary>
    public static bool TrueForAll<T>(IEnumerable<T> collection, Predicate<T> match)
    {
      if (match == null) throw new ArgumentNullException("match");

      int count = 0;
      foreach (T item in collection)
      {
        ++count;
        if (!match(item)) return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the first match, or default(T) when nothing matches, so a matched default value
    /// cannot be told apart from no match.
    /// </summary>
    public static T Find<T>(IEnumerable<T> collection, Predicate<T> match)
    {
      if (match == null) throw new ArgumentNullException("match");

      foreach (T item in collection) if (match(item)) return item;

      return default(T);
    }
    #endregion

    #region ConvertAll
    public static TColOut ConvertAll<TColIn, TColOut, TIn, TOut>(TColIn collection, Converter<TIn, TOut> converter)
      where TColIn : ICollection<TIn>
      where TColOut : ICollection<TOut>, new()
    {
      if (converter == null) throw new ArgumentNullException("converter");

      // For a value-type TColOut the default instance is non-null and is used. For a reference
      // type the default is null, so a new instance is created.
      TColOut returner = default(TColOut) != null ? default(TColOut) : new TColOut();

      return ConvertAll(collection, returner, converter);
    }

    /// <summary>
    /// Appends the converted items to returner in the input's enumeration order, without clearing
    /// it first.
    /// </summary>
    public static TColOut ConvertAll<TColIn, TColOut, TIn, TOut>(TColIn collection, TColOut returner, Converter<TIn, TOut> converter)
      where TColIn : ICollection<TIn> where TColOut : ICollection<TOut>
    {
      foreach (TIn item in collection)
        returner.Add(converter(item));

      return returner;
    }
    #endregion

    #region Misc

    /// <summary>
    /// Returns the failure condition unchanged, so a caller can write if (ParseStringFormat(bad,
    /// throwing)) return false. When the throwing flag is set, a true condition throws
    /// FormatException instead.
    /// </summary>
    public static bool ParseStringFormat(bool value, bool exception)
    {
      if (value && exception)
      {
        throw new FormatException("The specified string was not in the correct format.");
      }

      return value;
    }

    public static IEqualityComparer<TOutput> DefaultEqComparer<TInput, TOutput>(IEqualityComparer<TInput> inComp)
    {
      // Reuses the input comparer when it also implements IEqualityComparer<TOutput>; otherwise,
      // including when inComp is null, it falls back to the default comparer.
      IEqualityComparer<TOutput> comp = inComp as IEqualityComparer<TOutput>;
      if (comp == null) return EqualityComparer<TOutput>.Default;
      return comp;
    }
    #endregion

    #region Serialization
    public static void SerialNull()
    {
      throw new SerializationException("Attempted to call deserialization method for an invalid object.");
    }

    public static void SerialMissingVals()
    {
      throw new SerializationException("The deserialized object was missing values.");
    }

    public static void SerialCountMismatch()
    {
      throw new SerializationException("Count mismatch in deserialized object.");
    }

    public static void SerialInvalidData()
    {
      throw new SerializationException("Deserialized object contained invalid data.");
    }
    #endregion

    #region Disposable
    // Used to determine whether the object was
    // disposed, and if so, throws an ObjectDisposedException
    public static void CheckDisposed(IDisposableCheck obj)
    {
      // The exception names the object's runtime type, not its declared type.
      if (obj.IsDisposed)
        throw new ObjectDisposedException(obj.GetType().FullName);
    }
    #endregion
  }
}
