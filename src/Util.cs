// Util.cs
using System.Linq;

namespace SlightlyFasterInteractables
{
    public static class Util
    {

        // adds items to the end of the array ^_^
        public static T[] Add<T>(this T[] array, params T[] items)
        {
            // A null array counts as empty; null items throws. Duplicates are kept, e.g.
            // [1,2].Add(2) gives [1,2,2].
            return (array ?? Enumerable.Empty<T>()).Concat(items).ToArray();
        }

        // removes items from the array
        public static T[] Remove<T>(this T[] array, params T[] items)
        {
            // Each item drops one matching entry; the rest stay, duplicates included:
            // [1,1,2,3].Remove(3) gives [1,1,2].
            var list = (array ?? Enumerable.Empty<T>()).ToList();
            foreach (T item in items) list.Remove(item);
            return list.ToArray();
        }

    }
}
