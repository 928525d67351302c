/*
 * Makes the window that hosts an element take keyboard focus when it is activated and focus lies
 * elsewhere. Once the element is loaded, its host window is found and its Activated event is
 * handled; the handler posts a focus check to the dispatcher. The host is kept in _window so a
 * later load or OnDetaching can unhook it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 依赖对象绑定事件在无焦点情况下第一次响应的时候会被屏蔽，本事件是为了解决AN-2491。
    /// 目的是让窗体获得键盘焦点以后对象能正常响应对应操作。
    /// </summary>
    public class WindowGetKeyboardFocusOnActivatedBehavior:FrameworkElementBehavior<FrameworkElement>
    {
        private Window _window;

        protected override void OnAttached()
        {
            base.OnAttached();
            // An element that is already loaded gets no Loaded event, so the handler runs directly
            // here.
            if (AssociatedObject.IsLoaded)
            {
                AssociatedObjectLoadedHandler(null, null);
            }
            else
            {
                AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
                AssociatedObject.Loaded += AssociatedObjectLoadedHandler;
            }
        }

        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Unhooking the old host first matters when the handler runs again after a reload,
            // possibly under another window.
            if (_window != null)
            {
                _window.Activated -= WindowActivatedHandler;
            }
            _window = Window.GetWindow(AssociatedObject);
            if (_window != null)
            {
                _window.Activated -= WindowActivatedHandler;
                _window.Activated += WindowActivatedHandler;
            }
            else
            {
                // The element has no host window, so there is nothing to subscribe to.
                return;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (_window != null)
            {
                _window.Activated -= WindowActivatedHandler;
                _window = null;
            }
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void WindowActivatedHandler(object sender, EventArgs e)
        {
            // Posting at Input priority runs the check after the Activated event returns, not
            // inside it. If the behavior has no Dispatcher, nothing is posted.
            Dispatcher?.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                var focusElement = Keyboard.FocusedElement as UIElement;
                if (focusElement != null)
                {
                    var window = Window.GetWindow(focusElement);
                    // Focus is pulled back only when it sits in another window or nowhere. Note
                    // that the comparison is against _window, the host of the element.
                    if (window != null && window != _window)
                    {
                        Keyboard.Focus(_window);
                    }
                }
                else
                {
                    Keyboard.Focus(_window);
                }
            }));
        }

    }
}
