using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bots.TestBench.MVVM.Core.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A new collection holding the items' own clones where they are ICloneable, else the same
        /// items.
        /// </summary>
        public static ObservableCollection<T> Clone<T>(this ObservableCollection<T> source)
        {
            return new ObservableCollection<T>(source.Select(item => item is ICloneable ? (T)((ICloneable)item).Clone() : item));
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
