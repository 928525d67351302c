/*
 * Extends `ObservableCollection` with `AddRange`, which adds items straight into the underlying
 * list and then raises one set of change notifications, instead of one per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PeltaLin.Core
{
    /// <summary>
    /// An observable collection that adds many items with a single Reset notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            // Throws if a `CollectionChanged` handler tries to change the collection while other
            // handlers are listening.
            CheckReentrancy();
            foreach (var item in collection)
            {
                // `Items.Add` skips the per-item events; a null sequence throws here before any
                // notification is raised.
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // `Reset` is raised even when the sequence was empty, so views refresh anyway.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
