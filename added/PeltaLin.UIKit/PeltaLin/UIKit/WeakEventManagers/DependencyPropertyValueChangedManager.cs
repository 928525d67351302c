using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PeltaLin.UIKit.WeakEventManagers
{
    /// <summary>
    /// An element whose value of the manager's property is watched, and the handler told of each
    /// change.
    /// </summary>
    public class DependencyPropertyValueChangedListener
    {
        public DependencyPropertyValueChangedListener(DependencyObject element, EventHandler handler)
        {
            Element = element ?? throw new ArgumentNullException(nameof(element));
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        public DependencyObject Element { get; }

        public EventHandler Handler { get; }
    }

    /// <summary>
    /// Watches one dependency property on a set of elements; Reset replaces the whole set, so
    /// elements no longer listed stop reporting.
    /// </summary>
    public class DependencyPropertyValueChangedManager
    {
        private readonly DependencyProperty _property;
        private readonly List<DependencyPropertyValueChangedListener> _listeners = new List<DependencyPropertyValueChangedListener>();

        public DependencyPropertyValueChangedManager(DependencyProperty property)
        {
            _property = property ?? throw new ArgumentNullException(nameof(property));
        }

        public void AddListener(DependencyPropertyValueChangedListener listener)
        {
            if (listener == null)
            {
                return;
            }
            var descriptor = DependencyPropertyDescriptor.FromProperty(_property, listener.Element.GetType());
            if (descriptor == null)
            {
                return;
            }
            descriptor.AddValueChanged(listener.Element, listener.Handler);
            _listeners.Add(listener);
        }

        private void RemoveAll()
        {
            foreach (var listener in _listeners)
            {
                DependencyPropertyDescriptor.FromProperty(_property, listener.Element.GetType())?
                    .RemoveValueChanged(listener.Element, listener.Handler);
            }
            _listeners.Clear();
        }

        public void Reset(IEnumerable<DependencyPropertyValueChangedListener> listeners)
        {
            RemoveAll();
            if (listeners == null)
            {
                return;
            }
            foreach (var listener in listeners)
            {
                AddListener(listener);
            }
        }
    }
}
