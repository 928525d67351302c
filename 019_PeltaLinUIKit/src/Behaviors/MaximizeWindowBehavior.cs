/*
 * Caps a window's MaxHeight at the height of the LogicalWorkingArea of the Screen that
 * Screen.FromControl returns for it. The cap is computed when the window loads and again whenever
 * it moves, so moving onto a screen of another size updates it.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    internal class MaximizeWindowBehavior : FrameworkElementBehavior<Window>, IBehaviorCreator
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
            // LocationChanged fires as the window moves, which is how a move onto another screen
            // is picked up.
            AssociatedObject.Loaded += AssociatedObjectLoadedHandler;
            AssociatedObject.LocationChanged -= AssociatedObjectLocationChangedHandler;
            AssociatedObject.LocationChanged += AssociatedObjectLocationChangedHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LocationChanged -= AssociatedObjectLocationChangedHandler;
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void AssociatedObjectLocationChangedHandler(object sender, System.EventArgs e)
        {
            UpdateWindowMaxHeight();
        }

        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            UpdateWindowMaxHeight();
        }

        private void UpdateWindowMaxHeight()
        {
            var screen = Screen.FromControl(AssociatedObject);
            // If no screen is returned, the previous MaxHeight stays.
            if (screen != null)
            {
                AssociatedObject.MaxHeight = screen.LogicalWorkingArea.Height;
            }
        }

        
        #region IBehaviorCreator Members

        public Behavior Create()
        {
            return new MaximizeWindowBehavior();
        }

        #endregion
    }
}
