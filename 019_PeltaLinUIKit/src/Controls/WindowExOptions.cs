/*
 * Declares attached properties for window chrome: title-bar border thickness and brush, title-bar
 * foreground and background for the active and the deactivated window, styles for the maximize,
 * restore, minimize and close buttons, window border brushes for each activation state, and a
 * subtitle. Values that depend on activation come in Normal/Deactivated pairs with equal defaults,
 * so a change of focus changes none of these values until a caller sets one member of a pair
 * differently. Each property is owned by WindowExOptions and is read or written on a given
 * DependencyObject through its static Get/Set pair, with no inheritance to child elements.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// WindowEx可选属性
    /// </summary>
    public class WindowExOptions: WindowOptions
    {
        /// <summary>
        /// 标题栏边框粗细
        /// </summary>
        public static readonly DependencyProperty TitleBarBorderThicknessProperty =
            DependencyProperty.RegisterAttached("TitleBarBorderThickness",typeof(Thickness),typeof(WindowExOptions),
                                                new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Defaults to new Thickness(0), which is zero on every side, so the title bar has no
        /// border width unless one is given.
        /// </summary>
        public static Thickness GetTitleBarBorderThickness(DependencyObject obj) { return (Thickness)obj.GetValue(TitleBarBorderThicknessProperty); }
        public static void SetTitleBarBorderThickness(DependencyObject obj,Thickness value) { obj.SetValue(TitleBarBorderThicknessProperty,value); }

        /// <summary>
        /// 标题栏边框笔触
        /// </summary>
        public static readonly DependencyProperty TitleBarBorderBrushProperty =
            DependencyProperty.RegisterAttached("TitleBarBorderBrush",typeof(Brush),typeof(WindowExOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        public static Brush GetTitleBarBorderBrush(DependencyObject obj) { return (Brush)obj.GetValue(TitleBarBorderBrushProperty); }
        public static void SetTitleBarBorderBrush(DependencyObject obj,Brush value) { obj.SetValue(TitleBarBorderBrushProperty,value); }

        /// <summary>
        /// 窗口处于激活状态时标题的前景
        /// </summary>
        //activated = kind of opposite of deactivate
        public static readonly DependencyProperty TitleBarNormalForegroundProperty =
            DependencyProperty.RegisterAttached("TitleBarNormalForeground",typeof(Brush),typeof(WindowExOptions),
                                                new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// This defaults to Black, and so does the deactivated brush below. A window that sets only
        /// TitleBarNormalForeground to white reads white for this property and black for the
        /// deactivated one.
        /// </summary>
        public static Brush GetTitleBarNormalForeground(DependencyObject obj) { return (Brush)obj.GetValue(TitleBarNormalForegroundProperty); }
        public static void SetTitleBarNormalForeground(DependencyObject obj,Brush value) { obj.SetValue(TitleBarNormalForegroundProperty,value); }

        /// <summary>
        /// 窗口处于失焦时标题的前景
        /// </summary>
        public static readonly DependencyProperty TitleBarDeactivatedForegroundProperty =
            DependencyProperty.RegisterAttached("TitleBarDeactivatedForeground",typeof(Brush),typeof(WindowExOptions),
                                                new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Unset reads return the frozen, shared Brushes.Black instance, the same object every
        /// element gets by default.
        /// </summary>
        public static Brush GetTitleBarDeactivatedForeground(DependencyObject obj) { return (Brush)obj.GetValue(TitleBarDeactivatedForegroundProperty); }

        public static void SetTitleBarDeactivatedForeground(DependencyObject obj,Brush value) { obj.SetValue(TitleBarDeactivatedForegroundProperty,value); }

        /// <summary>
        /// 窗口处于激活状态时标题栏的背景
        /// </summary>
        //activated = kind of opposite of deactivated
        public static readonly DependencyProperty TitleBarNormalBackgroundProperty =
            DependencyProperty.RegisterAttached("TitleBarNormalBackground",typeof(Brush),typeof(WindowExOptions),
                                                new PropertyMetadata(Brushes.White));
        /// <summary>
        /// Both title-bar backgrounds default to Brushes.White. As with the foregrounds, the equal
        /// defaults give no difference between the active and deactivated values until one is set.
        /// </summary>
        public static Brush GetTitleBarNormalBackground(DependencyObject obj) { return (Brush)obj.GetValue(TitleBarNormalBackgroundProperty); }
        public static void SetTitleBarNormalBackground(DependencyObject obj,Brush value) { obj.SetValue(TitleBarNormalBackgroundProperty,value); }

        /// <summary>
        /// 窗口处于失焦时标题栏的背景
        /// </summary>
        public static readonly DependencyProperty TitleBarDeactivatedBackgroundProperty =
            DependencyProperty.RegisterAttached("TitleBarDeactivatedBackground",typeof(Brush),typeof(WindowExOptions),
                                                new PropertyMetadata(Brushes.White));
        public static Brush GetTitleBarDeactivatedBackground(DependencyObject obj) { return (Brush)obj.GetValue(TitleBarDeactivatedBackgroundProperty); }
        public static void SetTitleBarDeactivatedBackground(DependencyObject obj,Brush value) { obj.SetValue(TitleBarDeactivatedBackgroundProperty,value); }

        /// <summary>
        /// 窗口状态按钮栏最大化按钮样式
        /// </summary>
        //window state button group
        public static readonly DependencyProperty MaximizeButtonStyleProperty =
            DependencyProperty.RegisterAttached("MaximizeButtonStyle",typeof(Style),typeof(WindowExOptions),new PropertyMetadata(null));
        /// <summary>
        /// The four button styles default to null. They are separate properties from the ones with
        /// the same names on WindowStateButtonBarOptions. WPF keys attached properties by owner
        /// type as well as by name, so the shared name causes no clash, and a value set through one
        /// class is not seen through the other.
        /// </summary>
        public static Style GetMaximizeButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(MaximizeButtonStyleProperty); }
        public static void SetMaximizeButtonStyle(DependencyObject obj,Style value) { obj.SetValue(MaximizeButtonStyleProperty,value); }

        /// <summary>
        /// 窗口状态按钮栏关闭按钮样式
        /// </summary>
        public static readonly DependencyProperty CloseButtonStyleProperty =
            DependencyProperty.RegisterAttached("CloseButtonStyle",typeof(Style),typeof(WindowExOptions),new PropertyMetadata(null));
        public static Style GetCloseButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(CloseButtonStyleProperty); }
        public static void SetCloseButtonStyle(DependencyObject obj,Style value) { obj.SetValue(CloseButtonStyleProperty,value); }

        /// <summary>
        /// 窗口状态按钮栏恢复按钮样式
        /// </summary>
        public static readonly DependencyProperty RestoreButtonStyleProperty =
            DependencyProperty.RegisterAttached("RestoreButtonStyle",typeof(Style),typeof(WindowExOptions),new PropertyMetadata(null));
        /// <summary>
        /// Restore and maximize styles are independent properties, so setting one leaves the other
        /// at null.
        /// </summary>
        public static Style GetRestoreButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(RestoreButtonStyleProperty); }
        public static void SetRestoreButtonStyle(DependencyObject obj,Style value) { obj.SetValue(RestoreButtonStyleProperty,value); }

        /// <summary>
        /// 窗口状态按钮栏最小化按钮样式
        /// </summary>
        public static readonly DependencyProperty MinimizeButtonStyleProperty =
            DependencyProperty.RegisterAttached("MinimizeButtonStyle",typeof(Style),typeof(WindowExOptions),new PropertyMetadata(null));
        public static Style GetMinimizeButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(MinimizeButtonStyleProperty); }
        public static void SetMinimizeButtonStyle(DependencyObject obj,Style value) { obj.SetValue(MinimizeButtonStyleProperty,value); }

        /// <summary>
        /// 窗口处于激活状态时边框画笔
        /// </summary>
        //activated = kind of opposite of deactivated
        public static readonly DependencyProperty NormalBorderBrushProperty
            = DependencyProperty.RegisterAttached("NormalBorderBrush",typeof(Brush),typeof(WindowExOptions),
                                                  new PropertyMetadata(Brushes.Transparent));
        /// <summary>
        /// Both window border brushes default to Transparent, so no border colour appears in either
        /// activation state until one is set.
        /// </summary>
        public static Brush GetNormalBorderBrush(DependencyObject obj) { return (Brush)obj.GetValue(NormalBorderBrushProperty); }
        public static void SetNormalBorderBrush(DependencyObject obj,Brush value) { obj.SetValue(NormalBorderBrushProperty,value); }

        /// <summary>
        /// 窗口处于失焦状态时边框画笔
        /// </summary>
        public static readonly DependencyProperty DeactivatedBorderBrushProperty
            = DependencyProperty.RegisterAttached("DeactivatedBorderBrush",typeof(Brush),typeof(WindowExOptions),
                                                  new PropertyMetadata(Brushes.Transparent));
        /// <summary>
        /// For example, setting only NormalBorderBrush to a colour leaves this one at Transparent.
        /// </summary>
        public static Brush GetDeactivatedBorderBrush(DependencyObject obj) { return (Brush)obj.GetValue(DeactivatedBorderBrushProperty); }
        public static void SetDeactivatedBorderBrush(DependencyObject obj,Brush value) { obj.SetValue(DeactivatedBorderBrushProperty,value); }

        /// <summary>
        /// 窗口副标题
        /// </summary>
        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.RegisterAttached("Subtitle",typeof(string),typeof(WindowExOptions),new PropertyMetadata(string.Empty));
        /// <summary>
        /// Registered under the name Subtitle like the property on TitleBarOptions, but owned by
        /// WindowExOptions, so the two hold independent values; unset reads give string.Empty.
        /// </summary>
        public static string GetSubtitle(DependencyObject obj) { return (string)obj.GetValue(SubtitleProperty); }
        public static void SetSubtitle(DependencyObject obj,string value) { obj.SetValue(SubtitleProperty,value); }
    }
}
