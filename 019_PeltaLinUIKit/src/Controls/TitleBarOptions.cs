/*
 * Declares attached properties that let markup hand title-bar settings to any DependencyObject
 * without subclassing it: extra content, a subtitle with its font, size, brush, weight and margin,
 * the window-state button bar and back button, the back text and a cap on the title width. Each
 * property is registered once in a static field with TitleBarOptions as owner. A matching static
 * Get/Set pair reads or writes that value on the element passed in. SubContent and BackText
 * inherit down the element tree, so a value set on an outer element reaches nested title-bar
 * parts; the others apply only to the element where they are set.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class TitleBarOptions: ControlOptions
    {
        /// <summary>
        /// 子内容，内容会插入在标题栏最左侧<see cref="TitleBar.Icon"/>和窗口标题<see cref="TitleBar.Title"/>之间
        /// </summary>
        public static readonly DependencyProperty SubContentProperty =
            DependencyProperty.RegisterAttached("SubContent", typeof(object), typeof(TitleBarOptions),
                                                new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Reads the inherited value. When obj has no value of its own, the nearest ancestor's
        /// value is returned, and null if no element in the chain sets one. obj must not be null,
        /// since GetValue is called on it directly.
        /// </summary>
        public static object GetSubContent(DependencyObject obj) { return obj.GetValue(SubContentProperty); }
        /// <summary>
        /// Takes any object, so plain text and elements can both be supplied; the value then flows
        /// to the descendants of obj through inheritance.
        /// </summary>
        public static void SetSubContent(DependencyObject obj,object value) { obj.SetValue(SubContentProperty,value); }

        /// <summary>
        /// 副标题
        /// </summary>
        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.RegisterAttached("Subtitle",typeof(string),typeof(TitleBarOptions),
                                                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Returns string.Empty, not null, when unset, so a length check works without a null
        /// guard; null can still come back if it is set explicitly.
        /// </summary>
        public static string GetSubtitle(DependencyObject obj) { return (string)obj.GetValue(SubtitleProperty); }
        public static void SetSubtitle(DependencyObject obj,string value) { obj.SetValue(SubtitleProperty,value); }

        /// <summary>
        /// 副标题字号
        /// </summary>
        public static readonly DependencyProperty SubtitleFontSizeProperty =
            DependencyProperty.RegisterAttached("SubtitleFontSize",typeof(double),typeof(TitleBarOptions),
                                                new PropertyMetadata(10.0));

        /// <summary>
        /// The default is written as 10.0 because WPF requires a default value to match the
        /// registered type. An int literal 10 would make the registration throw when the class is
        /// first used.
        /// </summary>
        public static double GetSubtitleFontSize(DependencyObject obj) { return (double)obj.GetValue(SubtitleFontSizeProperty); }
        public static void SetSubtitleFontSize(DependencyObject obj,double value) { obj.SetValue(SubtitleFontSizeProperty,value); }

        /// <summary>
        /// 副标题前景
        /// </summary>
        public static readonly DependencyProperty SubtitleForegroundProperty =
            DependencyProperty.RegisterAttached("SubtitleForeground",typeof(Brush),typeof(TitleBarOptions),
                                                new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Unset elements get Brushes.Black, a single frozen brush, so every element receives the
        /// same default instance and none of them can modify it.
        /// </summary>
        public static Brush GetSubtitleForeground(DependencyObject obj) { return (Brush)obj.GetValue(SubtitleForegroundProperty); }
        public static void SetSubtitleForeground(DependencyObject obj,Brush value) { obj.SetValue(SubtitleForegroundProperty,value); }

        /// <summary>
        /// 副标题字重
        /// </summary>
        public static readonly DependencyProperty SubtitleFontWeightProperty =
            DependencyProperty.RegisterAttached("SubtitleFontWeight",typeof(FontWeight),typeof(TitleBarOptions),
                                                new PropertyMetadata(default(FontWeight)));

        public static FontWeight GetSubtitleFontWeight(DependencyObject obj) { return (FontWeight)obj.GetValue(SubtitleFontWeightProperty); }
        public static void SetSubtitleFontWeight(DependencyObject obj,FontWeight value) { obj.SetValue(SubtitleFontWeightProperty,value); }

        /// <summary>
        /// 副标题偏移
        /// </summary>
        public static readonly  DependencyProperty SubtitleMarginProperty =
            DependencyProperty.RegisterAttached("SubtitleMargin",typeof(Thickness),typeof(TitleBarOptions),
                                                new PropertyMetadata(default(Thickness)));

        /// <summary>
        /// Unset margins read as default(Thickness), which is zero on all four sides, so the
        /// subtitle gets no offset unless a value is given.
        /// </summary>
        public static Thickness GetSubtitleMargin(DependencyObject obj) { return (Thickness)obj.GetValue(SubtitleMarginProperty); }
        public static void SetSubtitleMargin(DependencyObject obj,Thickness value) { obj.SetValue(SubtitleMarginProperty,value); }

        /// <summary>
        /// 显示窗口状态按钮栏
        /// </summary>
        public static readonly DependencyProperty ShowWindowStateButtonBarProperty =
            DependencyProperty.RegisterAttached("ShowWindowStateButtonBar",typeof(bool),typeof(TitleBarOptions),
                                                new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true, so the button bar reads as shown on every element until false is set.
        /// The cast is safe because the registered type is bool.
        /// </summary>
        public static bool GetShowWindowStateButtonBar(DependencyObject obj) { return (bool)obj.GetValue(ShowWindowStateButtonBarProperty); }
        public static void SetShowWindowStateButtonBar(DependencyObject obj,bool value) { obj.SetValue(ShowWindowStateButtonBarProperty,value); }

        /// <summary>
        /// 副标题字体
        /// </summary>
        public static readonly DependencyProperty SubtitleFontFamilyProperty =
            DependencyProperty.RegisterAttached("SubtitleFontFamily",typeof(FontFamily),typeof(TitleBarOptions),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Returns null when unset; there is no fallback family here, so the reader has to handle
        /// null itself.
        /// </summary>
        public static FontFamily GetSubtitleFontFamily(DependencyObject obj) { return (FontFamily)obj.GetValue(SubtitleFontFamilyProperty); }
        public static void SetSubtitleFontFamily(DependencyObject obj,FontFamily value) { obj.SetValue(SubtitleFontFamilyProperty,value); }

        /// <summary>
        /// 窗口状态按钮栏样式
        /// </summary>
        public static readonly DependencyProperty WindowStateButtonBarStyleProperty =
            DependencyProperty.RegisterAttached("WindowStateButtonBarStyle",typeof(Style),typeof(TitleBarOptions),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Both style properties default to null, which means no style is supplied through this
        /// class unless markup sets one.
        /// </summary>
        public static Style GetWindowStateButtonBarStyle(DependencyObject obj) { return (Style)obj.GetValue(WindowStateButtonBarStyleProperty); }
        public static void SetWindowStateButtonBarStyle(DependencyObject obj,Style value) { obj.SetValue(WindowStateButtonBarStyleProperty,value); }

        /// <summary>
        /// 返回按钮样式
        /// </summary>
        public static readonly DependencyProperty BackButtonStyleProperty =
            DependencyProperty.RegisterAttached("BackButtonStyle",typeof(Style),typeof(TitleBarOptions),
                                                new PropertyMetadata(null));

        public static Style GetBackButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(BackButtonStyleProperty); }
        public static void SetBackButtonStyle(DependencyObject obj,Style value) { obj.SetValue(BackButtonStyleProperty,value); }

        /// <summary>
        /// 返回按钮文本
        /// </summary>
        public static readonly DependencyProperty BackTextProperty =
            DependencyProperty.RegisterAttached("BackText",typeof(string),typeof(TitleBarOptions),
                                                new FrameworkPropertyMetadata(string.Empty,FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Like SubContent, this value inherits, so setting it once on an outer element gives every
        /// nested element the same back text; the default is string.Empty.
        /// </summary>
        public static string GetBackText(DependencyObject obj) { return (string)obj.GetValue(BackTextProperty); }
        public static void SetBackText(DependencyObject obj,string value) { obj.SetValue(BackTextProperty,value); }

        /// <summary>
        /// 标题列的最大宽度，设置NaN不会更改
        /// </summary>
        public static readonly DependencyProperty TitleMaxWidthProperty =
            DependencyProperty.RegisterAttached("TitleMaxWidth",typeof(double),typeof(TitleBarOptions),
                                                new PropertyMetadata(double.NaN));

        /// <summary>
        /// NaN marks the unset case. NaN never equals itself, so readers must test it with
        /// double.IsNaN: GetTitleMaxWidth(w) == double.NaN is false even when nothing was set.
        /// </summary>
        public static double GetTitleMaxWidth(DependencyObject obj) { return (double)obj.GetValue(TitleMaxWidthProperty); }
        public static void SetTitleMaxWidth(DependencyObject obj,double value) { obj.SetValue(TitleMaxWidthProperty,value); }
    }
}
