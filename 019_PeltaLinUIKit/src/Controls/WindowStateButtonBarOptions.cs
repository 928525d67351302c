/*
 * Declares attached properties that each carry one Style, for the maximize, minimize, restore and
 * close buttons of a window-state button bar. Unlike the other option classes it derives from no
 * options class. Its four properties are registered with WindowStateButtonBarOptions as owner,
 * default to null and do not inherit, so each applies only to the element where it is set.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 窗口状态按钮栏可选属性
    /// </summary>
    public class WindowStateButtonBarOptions
    {
        /// <summary>
        /// 最大化按钮样式
        /// </summary>
        public static readonly DependencyProperty MaximizeButtonStyleProperty =
            DependencyProperty.RegisterAttached("MaximizeButtonStyle",typeof(Style),typeof(WindowStateButtonBarOptions),new PropertyMetadata(null));
        /// <summary>
        /// Returns null when unset; the cast to Style passes null through unchanged.
        /// </summary>
        public static Style GetMaximizeButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(MaximizeButtonStyleProperty); }
        public static void SetMaximizeButtonStyle(DependencyObject obj,Style value) { obj.SetValue(MaximizeButtonStyleProperty,value); }

        /// <summary>
        /// 最小化按钮样式
        /// </summary>
        public static readonly DependencyProperty MinimizeButtonStyleProperty =
            DependencyProperty.RegisterAttached("MinimizeButtonStyle",typeof(Style),typeof(WindowStateButtonBarOptions),new PropertyMetadata(null));
        /// <summary>
        /// Reads null unless set, with no fallback to the maximize style.
        /// </summary>
        public static Style GetMinimizeButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(MinimizeButtonStyleProperty); }
        public static void SetMinimizeButtonStyle(DependencyObject obj,Style value) { obj.SetValue(MinimizeButtonStyleProperty,value); }

        /// <summary>
        /// 恢复窗口按钮样式
        /// </summary>
        public static readonly DependencyProperty RestoreButtonStyleProperty =
            DependencyProperty.RegisterAttached("RestoreButtonStyle",typeof(Style),typeof(WindowStateButtonBarOptions),new PropertyMetadata(null));
        public static Style GetRestoreButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(RestoreButtonStyleProperty); }
        public static void SetRestoreButtonStyle(DependencyObject obj,Style value) { obj.SetValue(RestoreButtonStyleProperty,value); }

        /// <summary>
        /// 关闭按钮样式
        /// </summary>
        public static readonly DependencyProperty CloseButtonStyleProperty =
            DependencyProperty.RegisterAttached("CloseButtonStyle",typeof(Style),typeof(WindowStateButtonBarOptions),new PropertyMetadata(null));
        /// <summary>
        /// Has the same null default as the other three, and each button's style is read and
        /// written independently of the others.
        /// </summary>
        public static Style GetCloseButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(CloseButtonStyleProperty); }
        public static void SetCloseButtonStyle(DependencyObject obj,Style value) { obj.SetValue(CloseButtonStyleProperty,value); }
    }
}
