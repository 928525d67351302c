/*
 * Holds one process-wide default icon, which SetDefaultIcon sets and ApplyDefaultIcon later copies
 * onto windows.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Interop;

namespace PeltaLin.UIKit
{
    /// <summary>
    /// 默认 Icon 静态类
    /// </summary>
    public static class SharedWindowAssets
    {
        public static ImageSource DefaultIcon { get; private set; }

        /// <summary>
        /// 设置默认Icon
        /// </summary>
        /// <param name="icon"></param>
        public static void SetDefaultIcon(ImageSource icon)
        {
            DefaultIcon = icon;
        }

        /// <summary>
        /// 为指定窗口应用默认Icon.
        /// </summary>
        /// <param name="window"></param>
        public static void ApplyDefaultIcon(Window window)
        {
            // A null window, a window that already has its own icon, or an unset default leaves
            // the window untouched, so an explicit icon is never overwritten.
            if (window == null || window.Icon != null)
                return;
            if (DefaultIcon == null)
                return;
            window.Icon = DefaultIcon;
        }
    }
}
