/*
 * Extension helpers for lists: a set-style difference, in-place null removal, selection by
 * indices, and index lookups that either return default or wrap around.
 */
using System.Collections.Generic;
using System.Linq;

public static class ListHelper {
    /// <summary>
    /// Keeps order and duplicates of one; each Contains is a linear scan, so cost grows as
    /// one.Count times other.Count.
    /// </summary>
    public static List<TValue> Subtract<TValue>(this List<TValue> one, List<TValue> other)
    {
        var result = new List<TValue>();

        for (int i = 0; i < one.Count; i++) {
            if (!other.Contains(one[i])) {
                result.Add(one[i]);
            }
        }

        return result;
    }

    public static void ClearNullValues<T>(this List<T> list)
    {
        // Walks backward so RemoveAt never shifts an element that is still to be visited.
        for (int i = list.Count - 1; i >= 0; --i)
        {
            T value = list[i];
            // The Equals(null) test also drops objects whose Equals override reports equality with
            // null, such as destroyed Unity objects.
            if (value == null || value.Equals(null))
            {
                list.RemoveAt(i);
            }
        }
    }

    public static List<T> GetElementsByIds<T>(this List<T> list, int[] ids)
    {
        return ids.Select(id => list[id]).ToList();
    }

    public static T GetValueSave<T>(this IList<T> list, int index)
    {
        // Returns default for a null list, a negative index or one past the end instead of
        // throwing.
        if (list == null || list.Count <= index || index < 0) {
            return default(T);
        }
        return list[index];
    }

    public static T GetElementCircleIndex<T>(this IList<T> list, int index)
    {
        // Only indices at or past Count wrap, e.g. 7 with Count 3 gives 1; negative indices pass
        // through unchanged.
        if (index >= list.Count)
        {
            index = index % list.Count;
        }
        return list[index];
    }
}
