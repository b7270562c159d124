/*
 * Extension methods that add items to a collection only when no existing element is equal to them,
 * so the collection holds no duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Extensions
{
    public static class CollectionExtensionMethods
    {
        public static void AddDistinct<T>(this ICollection<T> collection, T obj)
        {
            // Scans every element with Equals, so each add takes time that grows with the size of
            // the collection.
            if (collection.Any(x => x.Equals(obj)))
            {
                return;
            }

            collection.Add(obj);
        }

        public static void AddRangeDistinct<T>(this ICollection<T> collection, IEnumerable<T> objList)
        {
            foreach (var obj in objList)
            {
                collection.AddDistinct(obj);
            }
        }
    }
}
