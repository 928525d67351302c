/*
 * Lets a left-button press on the attached element drag its host window. For windows that
 * implement IWindow, only presses inside the title bar band, measured from the window's top edge,
 * start the drag.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 使用该行为的对象点击的时候可以拖动Window
    /// </summary>
    internal class DragMoveWindowBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing the handler before adding it keeps a single subscription if OnAttached runs
            // again for the same element.
            AssociatedObject.MouseLeftButtonDown -= AssociatedObjectMouseLeftButtonDownHandler;
            AssociatedObject.MouseLeftButtonDown += AssociatedObjectMouseLeftButtonDownHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseLeftButtonDown -= AssociatedObjectMouseLeftButtonDownHandler;
        }

        private void AssociatedObjectMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow(AssociatedObject);
            if (window != null)
            {
                if (window is Controls.IWindow)
                {
                    double barHeight = (window as Controls.IWindow).TitleBarHeight;
                    // With a TitleBarHeight of 32, a press at Y 20 drags and a press at Y 40 is
                    // ignored. Y exactly 32 still drags.
                    if (e.GetPosition(window).Y > barHeight)
                        return;
                }
                //当前鼠标是否按下
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                    window.DragMove();
            }
        }
    }
}
