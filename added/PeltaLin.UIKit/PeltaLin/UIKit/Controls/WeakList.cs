/*
 * Keeps items through weak references, so the list does not keep them alive. Enumeration first
 * prunes dead references, then yields live targets from a snapshot, so adding items during a loop
 * is allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// List that holds its items weakly; enumeration skips collected items and drops their slots.
    /// </summary>
    internal class WeakList<T> : IEnumerable<T> where T : class
    {
        private readonly List<WeakReference<T>> _items = new List<WeakReference<T>>();

        public void Add(T item)
        {
            _items.Add(new WeakReference<T>(item));
        }

        public IEnumerator<T> GetEnumerator()
        {
            _items.RemoveAll(r => !r.TryGetTarget(out _));
            foreach (var reference in _items.ToArray())
            {
                // A target may be collected after the prune, so it is checked again.
                if (reference.TryGetTarget(out var item))
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
