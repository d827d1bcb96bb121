using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;

namespace UseFullness.Linq
{
	/// <summary>
	/// Extensions for various types of collections (Including wrappers around collections to make them read-only)
	/// </summary>
	public static class CollectionExtensions
	{
		#region Read-only wrappers
		/// <summary>
		/// Wraps the collection in a read-only wrapper
		/// </summary>
		/// <typeparam name="T">The type of element in the collection</typeparam>
		/// <param name="collection">The collection to wrap</param>
		public static ReadOnlyCollection<T> AsReadOnly<T>(this System.Collections.Generic.ICollection<T> collection)
		{
			return new ReadOnlyCollection<T>(collection);
		}

		/// <summary>
		/// Wraps the collection in a read-only collection wrapper
		/// </summary>
		/// <typeparam name="T">The type of element in the collection</typeparam>
		/// <param name="collection">The collection to wrap</param>
		/// <returns>The read-only collection wrapper</returns>
		public static ReadOnlyEnumerable<T> AsReadOnly<T>(this IEnumerable<T> collection)
		{
			// Chosen only when the static type matches no more specific overload in this class.
			return new ReadOnlyEnumerable<T>(collection);
		}

		/// <summary>
		/// Wraps the dictioanry in a read-only wrapper
		/// </summary>
		/// <typeparam name="TKey">Dictionary key type</typeparam>
		/// <typeparam name="TValue">Dictionary value type</typeparam>
		/// <param name="dict">The dictionary to wrap</param>
		/// <returns>The dictionary wrapper</returns>
		public static ReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dict)
		{
			return new ReadOnlyDictionary<TKey, TValue>(dict);
		}

		/// <summary>
		/// Wraps the list in a read-only wrapper
		/// </summary>
		/// <typeparam name="T">The inner type of the list</typeparam>
		/// <param name="list">The list to wrap</param>
		/// <returns>The read-only list</returns>
		public static ReadOnlyList<T> AsReadOnly<T>(this System.Collections.Generic.IList<T> list)
		{
			return new ReadOnlyList<T>(list);
		}

		/// <summary>
		/// Wraps the queue in a read-only wrapper
		/// </summary>
		/// <typeparam name="T">The element type of the queue</typeparam>
		/// <param name="queue">The queue to wrap</param>
		/// <returns>The read-only queue</returns>
		public static ReadOnlyQueue<T> AsReadOnly<T>(this IQueue<T> queue)
		{
			return new ReadOnlyQueue<T>(queue);
		}

		/// <summary>
		/// Wraps the queue in a read-only wrapper
		/// </summary>
		/// <typeparam name="T">The element type of the queue</typeparam>
		/// <param name="queue">The queue to wrap</param>
		/// <returns>The read-only queue</returns>
		public static ReadOnlyQueue<T> AsReadOnly<T>(this Queue<T> queue)
		{
			return new ReadOnlyQueue<T>(queue);
		}

		/// <summary>
		/// Wraps the deque in a read-only wrapper
		/// </summary>
		/// <typeparam name="T">The element type of the deque</typeparam>
		/// <param name="deque">The deque to wrap</param>
		/// <returns>The read-only deque</returns>
		public static ReadOnlyDeque<T> AsReadOnly<T>(this IDeque<T> deque)
		{
			return new ReadOnlyDeque<T>(deque);
		}

		/// <summary>
		/// Wraps the set in a read-only wrapper
		/// </summary>
		/// <typeparam name="T">The element type of the set</typeparam>
		/// <param name="set">The set to wrap</param>
		/// <returns>The read-only set</returns>
		public static ReadOnlySet<T> AsReadOnly<T>(this System.Collections.Generic.ISet<T> set)
		{
			return new ReadOnlySet<T>(set);
		}
		#endregion

		#region ListLike
		public static T Find<T>(this IEnumerable<T> collection, Predicate<T> match) 
		{
			if (collection == null) 
				throw new ArgumentNullException("collection");

			// Only collection is checked here. match is passed on as given.
			return ExceptionHelper.Find<T>(collection, match);
		}

		public static bool Exists<T>(this IEnumerable<T> collection, Predicate<T> match)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			return ExceptionHelper.Exists<T>(collection, match);
		}

		public static bool TrueForAll<T>(this IEnumerable<T> collection, Predicate<T> match)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			return ExceptionHelper.TrueForAll<T>(collection, match);
		}
		#endregion

		#region Dictionary
		public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			// A read-only dictionary throws instead of returning false, so false means only that
			// the key was present or Add failed.
			if (dictionary == null)
				throw new ArgumentNullException("dictionary");
			else if (key == null)
				throw new ArgumentNullException("key");
			else if (dictionary.IsReadOnly)
				throw ExceptionHelper.CollectReadOnly();
			else if (dictionary.ContainsKey(key))
				return false;
			else
			{
				try
				{
					// Any exception from Add is swallowed and reported as false.
					dictionary.Add(key, value);
					return true;
				}
				catch { return false; }
			}
		}
		#endregion

		/// <summary>
		/// Checks to see if the collection is empty
		/// </summary>
		/// <typeparam name="T">The element type of the collection</typeparam>
		/// <param name="collection">The collection to check for emptyness</param>
		/// <returns>True, if there are no elements in the collection, else false</returns>
		public static bool IsEmpty<T>(this IEnumerable<T> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			// One MoveNext is enough to decide, and the using block disposes the enumerator.
			using (IEnumerator<T> e = collection.GetEnumerator())
				return !e.MoveNext();
		}

		/// <summary>
		/// Removes all elements of the linked list that match the condition.
		/// </summary>
		/// <remarks>Faster version of RemoveAll for linked lists.</remarks>
		/// <typeparam name="T">Element type</typeparam>
		public static int RemoveAll<T>(this LinkedList<T> linkedList, Predicate<T> match)
		{
			if (linkedList == null)
				throw new ArgumentNullException("linkedList");
			else if (match == null)
				throw new ArgumentNullException("match");
			
			int counter = 0;
			// The current node may be removed inside the callback because ForEach has already
			// stepped to the next node.
			linkedList.ForEach((ref LinkedListNode<T> curNode) => {
				if (match(curNode.Value)) // Match!
				{
					linkedList.Remove(curNode);
					counter++;
				}
			});
			return counter;
		}

		/// <summary>
		/// Removes all elements that match the condition.
		/// </summary>
		/// <remarks>Collections that do not have a fast index-to-element response should not use this method.</remarks>
		/// <param name="collection">The collection to remove elements from</param>
		/// <param name="match">The match predicate, which determines if an element will be removed or not</param>
		/// <returns>The number of elements removed.</returns>
		public static int RemoveAll<T>(this ICollection<T> collection, Predicate<T> match)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			else if (match == null)
				throw new ArgumentNullException("match");
			else if (collection.IsReadOnly)
				throw ExceptionHelper.CollectReadOnly();
			
			int counter = 0;
			// This works on a snapshot so that Remove never changes the sequence being iterated.
			// Each Remove call takes out one occurrence, so matching duplicates are removed once
			// per copy.
			var arrColl = new T[collection.Count];
			collection.CopyTo(arrColl, 0);

			foreach (T elem in arrColl)
			{
				if (match(elem))
				{
					collection.Remove(elem);
					counter++;
				}
			}
			return counter;
		}

		/// <summary>
		/// Removes all elements from the list that match the condition.
		/// </summary>
		/// <remarks>List types should use the RemoveAll method defined on List, it's more efficient</remarks>
		/// <param name="list">The list to be cleared of all matches</param>
		/// <param name="match">The match predicate, which determines if an element should be removed or not.</param>
		/// <returns>The number of elements removed</returns>
		public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			else if (match == null)
				throw new ArgumentNullException("match");
			else if (list.IsReadOnly)
				throw ExceptionHelper.CollectReadOnly();
			
			// A first pass only collects the matching indices, in ascending order, without
			// changing the list.
			var elemList = new List<int>(list.Count);
			for(int i = 0; i < list.Count; i++)
				if (match(list[i]))
					elemList.Add(i);

			// Removing from the highest index down keeps the pending indices valid. Example: with
			// matches at 1 and 3, removing 3 first leaves index 1 pointing at the same element.
			for (int i = elemList.Count - 1; i >= 0; i--)
				list.RemoveAt(elemList[i]);

			return elemList.Count;
		}

		/// <summary>
		/// Performs the provided action for each element in the linked-list
		/// </summary>
		/// <typeparam name="T">Type of element in linked list</typeparam>
		/// <param name="linkedList">The linked list to iterate over</param>
		/// <param name="action">Method to perform for each element in the linked list</param>
		/// <exception cref="ArgumentNullException">Either parameter is null</exception>
		/// <exception cref="InvalidOperationException">List was modified during iteration</exception>
		public static void ForEach<T>(this LinkedList<T> linkedList, RefAction<LinkedListNode<T>> action)
		{
			if (linkedList == null)
				throw new ArgumentNullException("linkedList");
			else if (action == null)
				throw new ArgumentNullException("action");
			
			LinkedListNode<T> curNode = linkedList.First;
			while (curNode != null)
			{
				// Next is read before the action runs, so the action may remove the current node.
				// The action gets a local copy, so reassigning the ref cannot redirect traversal.
				var lastNode = curNode;
				curNode = curNode.Next;
				action(ref lastNode);
			}
		}

		public static void ForEach<T>(this LinkedList<T> linkedList, Action<LinkedListNode<T>> action)
		{
			if (linkedList == null)
				throw new ArgumentNullException("linkedList");
			else if (action == null)
				throw new ArgumentNullException("action");

			LinkedListNode<T> curNode = linkedList.First;
			while (curNode != null)
			{
				var lastNode = curNode;
				curNode = curNode.Next;
				action(lastNode);
			}
		}

		/// <summary>
		/// Performs the action for each element in the linked-list (by reference)
		/// </summary>
		/// <typeparam name="T">Element type</typeparam>
		/// <param name="action">The method to perform on each element in the linked list</param>
		/// <exception cref="ArgumentNullException">Either parameter is null</exception>
		/// <exception cref="InvalidOperationException">List was modified during iteration</exception>
		public static void ForEach<T>(LinkedList<T> linkedList, RefAction<T> action)
		{
			// A null action stays null so that the inner overload raises ArgumentNullException.
			// The value is copied out, passed by reference and written back, so assignments in the
			// action update the node.
			ForEach<T>(linkedList, action == null ? null : (ref LinkedListNode<T> curNode) => {
				var curValue = curNode.Value;
				action(ref curValue);
				curNode.Value = curValue;
			});
		}

		public static void ForEach<T>(this LinkedList<T> linkedList, Action<T> action)
		{
			// A null action stays null so that the inner overload raises ArgumentNullException.
			ForEach<T>(linkedList, action == null ? null : (LinkedListNode<T> curNode) => {
				action(curNode.Value);
			});
		}

		public static void ForEach<T>(IEnumerable<T> collection, Action<T> action)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			else if (action == null)
				throw new ArgumentNullException("action");
			foreach (T elem in collection)
				action(elem);
		}

		/// <summary>
		/// Gets a random element of the collection
		/// </summary>
		/// <typeparam name="T">The type of element being selected from the collection</typeparam>
		/// <param name="collection">The collection to select a random element from</param>
		/// <param name="generator">The random generator to use when selecting the element</param>
		/// <returns>A random element of the input collection</returns>
		public static T RandomElement<T>(this IEnumerable<T> collection, RandomGen generator)
		{
			if (generator == null)
				throw new ArgumentNullException("generator");
			return generator.RandomElement<T>(collection);
		}

		/// <summary>
		/// Gets a random element of the collection
		/// </summary>
		/// <typeparam name="T">The type of element being selected from the collection</typeparam>
		/// <param name="collection">The collection to select a random element from</param>
		/// <param name="generator">The random number generator to use when generating random numbers</param>
		/// <returns>A random element of the input collection</returns>
		public static T RandomElement<T>(this IEnumerable<T> collection, Random generator)
		{
			if (generator == null)
				throw new ArgumentNullException("generator");
			// Collections with their own random selection, such as CircleBuffer, are asked
			// directly. Others go through the generic path, where Next's exclusive bound gives an
			// index from 0 to max - 1.
			var iteratorSelect = collection as IRandomSelect<T>;
			if (iteratorSelect != null)
				return iteratorSelect.RandomElement(generator);
			else
				return RandomGen.RandomElement<T>((max) => generator.Next(max), collection);
		}

		/// <summary>
		/// Gets a random element of the collection
		/// </summary>
		/// <typeparam name="T">The type of element being selected from the collection</typeparam>
		/// <param name="collection">The collection to select a random element from</param>
		/// <param name="generator">The cryptographic random number generator to use when generating random numbers</param>
		/// <returns>A random element of the input collection</returns>
		public static T RandomElement<T>(this IEnumerable<T> collection, System.Security.Cryptography.RandomNumberGenerator generator)
		{
			return RandomCrypt.RandomElement<T>(generator, collection);
		}
	}
}
