/*
 * Lazily filters a sequence of items down to those whose Owend flag is set.
 */
using System.Collections.Generic;
using System.Linq;

public static class ItemDataExtensions
{
    public static IEnumerable<T> Owned<T>(this IEnumerable<T> items) where T : ItemData
    {
        return items.Where(i => i.Owend);
    }
}
