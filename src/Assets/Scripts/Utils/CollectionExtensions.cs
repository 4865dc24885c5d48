/*
 * Small list and dictionary helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CollectionExtensions
{
    public static T xGetRandomItem<T>(this IList<T> list)
    {
        // The upper bound is exclusive, so every index can come up; an empty list throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
            action(item);
    }

    public static int xGet(this Dictionary<int, int> table, int key)
    {
        // Gives the value of the largest key not above key. With {1:10, 5:50}, key 4 gives 10 and
        // key 0 gives 0.
        return table.Where(kvp => kvp.Key <= key).OrderByDescending(kvp => kvp.Key).Select(kvp => kvp.Value).FirstOrDefault();
    }
}
