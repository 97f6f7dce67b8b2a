using System;
using System.Collections.Generic;
using System.Linq;

namespace MideRel.Extensions
{
	public static class CollectionExtensions
	{
		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
		{
			return enumerable == null || !enumerable.Any();
		}

		/// <summary>
		/// A random element, or default for an empty list.
		/// </summary>
		public static T GetRandom<T>(this IList<T> list)
		{
			return list.IsNullOrEmpty() ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// Removes and returns a random element, or default for an empty list.
		/// </summary>
		public static T PopRandom<T>(this IList<T> list)
		{
			return list.IsNullOrEmpty() ? default(T) : PopAt(list, UnityEngine.Random.Range(0, list.Count));
		}

		public static T PopFirst<T>(this IList<T> list)
		{
			return list.IsNullOrEmpty() ? default(T) : PopAt(list, 0);
		}

		private static T PopAt<T>(IList<T> list, int index)
		{
			T item = list[index];
			list.RemoveAt(index);
			return item;
		}

		public static T GetFirst<T>(this IEnumerable<T> enumerable)
		{
			return enumerable == null ? default(T) : enumerable.FirstOrDefault();
		}

		public static T GetLast<T>(this IEnumerable<T> enumerable)
		{
			return enumerable == null ? default(T) : enumerable.LastOrDefault();
		}

		public static T GetElementAt<T>(this IEnumerable<T> enumerable, int index)
		{
			return enumerable == null ? default(T) : enumerable.ElementAtOrDefault(index);
		}

		public static bool Contains<T>(this T[] array, T item)
		{
			return array != null && Array.IndexOf(array, item) >= 0;
		}

		/// <summary>
		/// Index of the first equal element, or -1.
		/// </summary>
		public static int GetIndexOf<T>(this IEnumerable<T> enumerable, T item)
		{
			if (enumerable == null) return -1;
			var comparer = EqualityComparer<T>.Default;
			int index = 0;
			foreach (var element in enumerable)
			{
				if (comparer.Equals(element, item)) return index;
				index++;
			}
			return -1;
		}

		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
		{
			foreach (var item in enumerable)
			{
				action(item);
			}
		}

		/// <summary>
		/// Calls the action with each element and its index.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<int, T> action)
		{
			int index = 0;
			foreach (var item in enumerable)
			{
				action(index++, item);
			}
		}

		/// <summary>
		/// Index of the first element that matches, or -1.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			int index = 0;
			foreach (var item in enumerable)
			{
				if (predicate(item)) return index;
				index++;
			}
			return -1;
		}

		public static IEnumerable<T> ConcatItems<T>(this IEnumerable<T> enumerable, params T[] items)
		{
			return (enumerable ?? Enumerable.Empty<T>()).Concat(items ?? new T[0]);
		}

		/// <summary>
		/// A shuffled copy (Fisher-Yates); the source is left as it was.
		/// </summary>
		public static IEnumerable<T> RandomShuffle<T>(this IEnumerable<T> enumerable)
		{
			var list = enumerable == null ? new List<T>() : enumerable.ToList();
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
			return list;
		}
	}
}
