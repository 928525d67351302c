/*
 * Borderless, transparent, non-resizable window owned by another window, kept out of the taskbar,
 * which lays itself exactly over its owner when it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 遮罩窗体
    /// </summary>
    internal class MaskWindow : NavigationWindowEx
    {
        /// <summary>
        /// 遮罩窗体的构造方法
        /// </summary>
        /// <param name="owner"></param>
        public MaskWindow(Window owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException();
            }

            WindowStartupLocation = WindowStartupLocation.Manual;

            SizeToContent = SizeToContent.Manual;

            // WPF accepts AllowsTransparency only together with WindowStyle None, which is set a
            // few steps below, before the window can be shown.
            AllowsTransparency = true;

            Background = Brushes.Transparent;

            ResizeMode = ResizeMode.NoResize;

            ShowInTaskbar = false;

            WindowStyle = WindowStyle.None;

            Owner = owner;

            Loaded += MaskWindowLoadedHandler;
        }

        /// <summary>
        /// 遮罩窗体的Loaded事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaskWindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            UpdateLocationAndSize();
        }

        /// <summary>
        /// 更新当前窗体的位置和大小
        /// </summary>
        internal void UpdateLocationAndSize()
        {
            if (Owner == null)
            {
                return;
            }

            // The owner's position and rendered size are copied only here and at Loaded, so the
            // mask follows later moves only if this is called again. A maximized owner maximizes
            // the mask, and any other owner state, minimized included, gives Normal.
            Top = Owner.Top;
            Left = Owner.Left;
            Width = Owner.ActualWidth;
            Height = Owner.ActualHeight;
            WindowState = Owner.WindowState == WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
        }
    }
}
