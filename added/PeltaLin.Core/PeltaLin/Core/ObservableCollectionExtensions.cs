using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PeltaLin.Core
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds each item in order (one change notification per item); null items are none.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
