/*
 * Scrolls the nearest ScrollViewer ancestor so that the attached element, when it is a checked
 * ToggleButton, sits at the start of the viewport. It does this on each Loaded and again whenever
 * the ScrollToSelectedItem routed event reaches a chosen ancestor. That ancestor is the one
 * FindParent returns among elements marked with the attached ManualScrollToSelectedItemEnabled
 * property. The handler is registered there on Loaded and removed on Unloaded or detach, and
 * calling ScrollToSelectedItemManually on that ancestor triggers a re-scroll.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Behaviors
{
    public class ScrollToSelectedItemBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        /// <summary>
        /// A tunneling event travels from the root down to the element it is raised on, so it
        /// reaches the marked ancestor whether it is raised there or on anything inside it. Every
        /// behavior registered there handles the same raise, but only those whose element is
        /// checked move.
        /// </summary>
        public static readonly RoutedEvent ScrollToSelectedItemEvent =
            EventManager.RegisterRoutedEvent("ScrollToSelectedItem", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(ScrollToSelectedItemBehavior));

        public static readonly DependencyProperty ManualScrollToSelectedItemEnabledProperty =
            DependencyProperty.RegisterAttached("ManualScrollToSelectedItemEnabled", typeof(bool), typeof(ScrollToSelectedItemBehavior), new PropertyMetadata(false));

        public static bool GetManualScrollToSelectedItemEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(ManualScrollToSelectedItemEnabledProperty);
        }

        public static void SetManualScrollToSelectedItemEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(ManualScrollToSelectedItemEnabledProperty, value);
        }

        /// <summary>
        /// This is a plain CLR property, not a dependency property, so it can be set in XAML but
        /// not bound.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Vertical;
        /// <summary>
        /// Found on the first scroll and then reused for the behavior's lifetime.
        /// </summary>
        private ScrollViewer _scrollviewer;
        private FrameworkElement _controlOnlogicalTree;
        public static void ScrollToSelectedItemManually(UIElement target)
        {
            target.RaiseEvent(new RoutedEventArgs(ScrollToSelectedItemEvent));
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
            AssociatedObject.Loaded += AssociatedObjectLoadedHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
            if (_controlOnlogicalTree != null)
            {
                _controlOnlogicalTree.RemoveHandler(ScrollToSelectedItemEvent, new RoutedEventHandler(ScrollToSelectedItemHandler));
            }
        }

        protected bool IsSelected(FrameworkElement associatedObject)
        {
            // Only ToggleButton is supported; for any other element type the NotSupportedException
            // surfaces from Loaded or from the routed event handler.
            if(associatedObject is ToggleButton)
            {
                return (associatedObject as ToggleButton).IsChecked==true;
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        private void ScrollToSelectedItem()
        {
            if (IsSelected(AssociatedObject))
            {
                if (_scrollviewer == null)
                {
                    _scrollviewer = AssociatedObject.FindParent<ScrollViewer>();
                    if (_scrollviewer == null)
                    {
                        return;
                    }
                }

                // TranslatePoint gives the element's position relative to the viewport, so adding
                // the current offset yields its position in the scrolled content. An element 40
                // units below the viewport top with VerticalOffset 200 scrolls to 240, which puts
                // its top edge at the top of the viewport.
                var location = AssociatedObject.TranslatePoint(new Point(0, 0), _scrollviewer);
                if (Orientation == Orientation.Vertical)
                {
                    _scrollviewer.ScrollToVerticalOffset(location.Y + _scrollviewer.VerticalOffset);
                }
                else
                {
                    _scrollviewer.ScrollToHorizontalOffset(location.X + _scrollviewer.HorizontalOffset);
                }
            }
        }


        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again after the element re-enters the tree, so any handler on the
            // previous ancestor is removed first. RemoveHandler matches by delegate equality,
            // which a new delegate for the same method and instance satisfies.
            if (_controlOnlogicalTree != null)
            {
                _controlOnlogicalTree.RemoveHandler(ScrollToSelectedItemEvent, new RoutedEventHandler(ScrollToSelectedItemHandler));
            }
            _controlOnlogicalTree = AssociatedObject.FindParent<FrameworkElement>(target => (bool)target.GetValue(ManualScrollToSelectedItemEnabledProperty));
            if (_controlOnlogicalTree != null)
            {
                _controlOnlogicalTree.AddHandler(ScrollToSelectedItemEvent, new RoutedEventHandler(ScrollToSelectedItemHandler));
            }
            ScrollToSelectedItem();
        }

        protected override void OnFrameworkElementUnloaded()
        {
            base.OnFrameworkElementUnloaded();
            if (_controlOnlogicalTree != null)
            {
                _controlOnlogicalTree.RemoveHandler(ScrollToSelectedItemEvent, new RoutedEventHandler(ScrollToSelectedItemHandler));
            }
        }

        private void ScrollToSelectedItemHandler(object sender, RoutedEventArgs e)
        {
            ScrollToSelectedItem();
        }
    }
}
