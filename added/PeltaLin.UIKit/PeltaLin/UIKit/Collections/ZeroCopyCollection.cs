/*
 * Maps view index i to source index Offset + i and recomputes Count from the live source count on
 * every call, so the view shrinks as the source does. Reads go straight to the source, and every
 * write throws NotSupportedException. A source change, or a change of offset or size, raises
 * property changes for Count and the indexer, then a Reset, so bound views rebuild instead of
 * tracking single items.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PeltaLin.UIKit.Collections
{
    /// <summary>
    /// Read-only window onto a list without copying it: ViewSize items from Offset on (a ViewSize
    /// below zero reaches the end of the source). Changing Offset or ViewSize, or a change of an
    /// observable source, is reported as a Reset.
    /// </summary>
    public class ZeroCopyCollection : IList, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly IList _source;
        private int _offset;
        private int _viewSize;

        public ZeroCopyCollection(IList source, int offset, int viewSize)
        {
            // A null source throws here; a negative offset is raised to zero.
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _offset = Math.Max(0, offset);
            // Not clamped: any negative value means no limit.
            _viewSize = viewSize;
            if (source is INotifyCollectionChanged observable)
            {
                // Every source change, whatever its kind, becomes a Reset of this view.
                observable.CollectionChanged += (s, e) => RaiseReset();
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Index in the source of the first item shown.
        /// </summary>
        public int Offset
        {
            get { return _offset; }
            set
            {
                value = Math.Max(0, value);
                // Setting the current value raises nothing.
                if (_offset == value) return;
                _offset = value;
                RaiseReset();
            }
        }

        /// <summary>
        /// Most items shown; below zero shows all from Offset on.
        /// </summary>
        public int ViewSize
        {
            get { return _viewSize; }
            set
            {
                if (_viewSize == value) return;
                _viewSize = value;
                RaiseReset();
            }
        }

        public int SourceCount => _source.Count;

        public int Count
        {
            get
            {
                // Example: 10 source items, Offset 8, ViewSize 5 gives available 2 and Count 2.
                // Offset 12 gives available 0, not -2.
                var available = Math.Max(0, _source.Count - _offset);
                return _viewSize < 0 ? available : Math.Min(_viewSize, available);
            }
        }

        public object this[int index]
        {
            get
            {
                // The index is checked against the view's Count, not the source's, so items
                // outside the window cannot be read.
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index));
                return _source[_offset + index];
            }
            set { throw new NotSupportedException(); }
        }

        public bool IsReadOnly => true;

        public bool IsFixedSize => true;

        /// <summary>
        /// Shares the source's lock object, so locking the view locks the source.
        /// </summary>
        public object SyncRoot => _source.SyncRoot;

        public bool IsSynchronized => false;

        public int IndexOf(object value)
        {
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                // Returns the view index, not the source index. A match before Offset or past the
                // window is not found.
                if (Equals(_source[_offset + i], value)) return i;
            }
            return -1;
        }

        public bool Contains(object value) => IndexOf(value) >= 0;

        public void CopyTo(Array array, int index)
        {
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                // Writes to index + i of the target, so the target needs Count free slots from
                // index on.
                array.SetValue(_source[_offset + i], index + i);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Count is read once when enumeration begins; each item is read from the source as it
            // is yielded.
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                yield return _source[_offset + i];
            }
        }

        public int Add(object value) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        public void Insert(int index, object value) => throw new NotSupportedException();

        public void Remove(object value) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        private void RaiseReset()
        {
            // Item[] is the property name WPF bindings listen to for indexer changes.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
