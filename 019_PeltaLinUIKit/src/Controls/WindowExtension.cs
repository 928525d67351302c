/*
 * Stores a Window's previous WindowState, null by default, as a read-only attached property that
 * only this assembly can read or write.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 窗口扩展
    /// </summary>
    public static class WindowExtension
    {
        /// <summary>
        /// The key is private, so SetPreviousWindowState is the only way the value is written.
        /// </summary>
        private static readonly DependencyPropertyKey PreviousWindowStatePropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("PreviousWindowState",
                typeof(WindowState?), typeof(WindowExtension),
                new PropertyMetadata(null));

        internal static readonly DependencyProperty PreviousWindowStateProperty = PreviousWindowStatePropertyKey.DependencyProperty;

        internal static WindowState? GetPreviousWindowState(Window obj)
        {
            return (WindowState?)obj.GetValue(PreviousWindowStateProperty);
        }

        internal static void SetPreviousWindowState(Window obj, WindowState? value)
        {
            obj.SetValue(PreviousWindowStatePropertyKey, value);
        }
    }
}
