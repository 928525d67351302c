/*
 * Provides a borderless, transparent, topmost window that covers the work area and hosts a
 * notification layout's panel, without a taskbar entry and without taking focus. Notify calls pass
 * straight through to the layout, whose grid variants fill the panel and call CloseWindow when
 * nothing is left. A close started through CloseWindow always goes through. Any other close is
 * cancelled until the layout reports IsCompleted. The default layout is NotificationGridLayout2,
 * replaced when a layout is passed to the second constructor.
 */
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Util;
using System;
using System.ComponentModel;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class NotificationHostWindow : Window
    {
        private readonly NoActivateWindowHelper _noActivateWindowHelper = new NoActivateWindowHelper();
        private bool _isClosing = false;
        /// <summary>
        /// Created with the field, so the parameterless constructor always has a layout to take its
        /// panel from.
        /// </summary>
        protected NotificationLayout _notificationLayout = new NotificationGridLayout2();

        public NotificationHostWindow()
        {
            AllowsTransparency = true;
            Background = System.Windows.Media.Brushes.Transparent;
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Normal;
            Left = 0;
            Top = 0;
            // Sized to the work area so the layout's panel spans the whole usable screen.
            Width = System.Windows.SystemParameters.WorkArea.Width;
            Height = System.Windows.SystemParameters.WorkArea.Height;
            Topmost = true;
            ShowInTaskbar = false;
            Content = _notificationLayout.HostContainer;
            Focusable = false;
            ShowInTaskbar = false;
            ShowActivated = false;
        }

        public void ShowOnTop()
        {
            _noActivateWindowHelper.ShowOnTop(this);
        }

        /// <summary>
        /// OnSourceInitialized runs once the native window handle exists, so the helper is given a
        /// window that already has one.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            _noActivateWindowHelper.OnWindowInitialized(this);
        }

        /// <summary>
        /// A null layout keeps the default one; otherwise the content is replaced with the new
        /// layout's panel.
        /// </summary>
        public NotificationHostWindow(NotificationLayout notificationLayout) : this()
        {
            if (notificationLayout != null)
            {
                _notificationLayout = notificationLayout;
                Content = _notificationLayout.HostContainer;
            }
        }

        public void Notify(NotificationService notificationService)
        {
            _notificationLayout.Notify(notificationService);
        }

        public void Notify(Notification notification)
        {
            _notificationLayout.Notify(notification);
        }

        public void CloseWindow()
        {
            InternalCloseWindow();
        }

        bool _internalCloseWindow = false;
        /// <summary>
        /// _isClosing ignores a nested call made while Close is running, and _internalCloseWindow
        /// tells OnClosing to let this close through. Both flags are reset once Close returns.
        /// </summary>
        internal void InternalCloseWindow()
        {
            if (_isClosing)
            {
                return;
            }
            _isClosing = true;
            _internalCloseWindow = true;
            Close();
            _internalCloseWindow = false;
            _isClosing = false;
        }

        /// <summary>
        /// Only closes not started by InternalCloseWindow are checked, and they are cancelled while
        /// the layout is not completed.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!_internalCloseWindow)
            {
                if (!_notificationLayout.IsCompleted)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
