/*
 * Base class that forwards the element's Loaded and Unloaded events to two virtual methods for
 * subclasses to override. It subscribes on attach and unsubscribes on detach, so a subclass that
 * overrides OnAttached or OnDetaching must call the base to keep the forwarding.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// Behavior base for framework elements: passes the element's Loaded and Unloaded to
    /// OnFrameworkElementLoaded / OnFrameworkElementUnloaded while attached.
    /// </summary>
    public abstract class FrameworkElementBehavior<T> : Behavior<T> where T : FrameworkElement
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Added after base.OnAttached, which sets AssociatedObject.
            AssociatedObject.Loaded += FrameworkElementLoaded;
            AssociatedObject.Unloaded += FrameworkElementUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= FrameworkElementLoaded;
            AssociatedObject.Unloaded -= FrameworkElementUnloaded;
            base.OnDetaching();
        }

        private void FrameworkElementLoaded(object sender, RoutedEventArgs e)
        {
            OnFrameworkElementLoaded();
        }

        private void FrameworkElementUnloaded(object sender, RoutedEventArgs e)
        {
            OnFrameworkElementUnloaded();
        }

        /// <summary>
        /// Empty by default. It is not called for an element that was already loaded when the
        /// behavior attached.
        /// </summary>
        protected virtual void OnFrameworkElementLoaded()
        {
        }

        protected virtual void OnFrameworkElementUnloaded()
        {
        }
    }
}
