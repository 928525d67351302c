/*
 * Declares attached properties that describe how a toggle button looks in its checked state and in
 * its indeterminate state. Each state gets a background, border brush, opacity, icon, icon brush,
 * foreground and font weight, and one more property holds a style for an inner button. The two
 * state groups mirror each other property for property and share the same defaults, so one state
 * can be restyled without touching the other. Every property is registered with
 * ToggleButtonOptions as owner and without inheritance, so a value affects only the element it is
 * set on and is read back through the matching static Get/Set pair.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 切换按钮可选属性
    /// </summary>
    public class ToggleButtonOptions: ButtonBaseOptions
    {
        /// <summary>
        /// 切换按钮选中时的背景
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty =
            DependencyProperty.RegisterAttached("CheckedBackground",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// With the default Brushes.Transparent, an element that never sets this has no visible
        /// checked fill. The brush is frozen and shared by all unset elements.
        /// </summary>
        public static Brush GetCheckedBackground(DependencyObject obj) { return (Brush)obj.GetValue(CheckedBackgroundProperty); }
        public static void SetCheckedBackground(DependencyObject obj,Brush value) { obj.SetValue(CheckedBackgroundProperty,value); }

        /// <summary>
        /// 切换按钮选中时的边框笔触
        /// </summary>
        public static readonly DependencyProperty CheckedBorderBrushProperty =
            DependencyProperty.RegisterAttached("CheckedBorderBrush",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Defaults to the same shared Transparent brush as the checked background, so neither the
        /// fill nor the border colour of the checked state shows until one is set.
        /// </summary>
        public static Brush GetCheckedBorderBrush(DependencyObject obj) { return (Brush)obj.GetValue(CheckedBorderBrushProperty); }
        public static void SetCheckedBorderBrush(DependencyObject obj,Brush value) { obj.SetValue(CheckedBorderBrushProperty,value); }

        /// <summary>
        /// 切换按钮选中时的不透明度
        /// </summary>
        public static readonly DependencyProperty CheckedOpacityProperty =
            DependencyProperty.RegisterAttached("CheckedOpacity",typeof(double),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(1.0));

        /// <summary>
        /// The default 1.0 is a double literal, as the registered type requires, so an unset
        /// element stays fully opaque when checked. No range check is registered, so values outside
        /// 0 to 1 pass through to whatever reads them.
        /// </summary>
        public static double GetCheckedOpacity(DependencyObject obj) { return (double)obj.GetValue(CheckedOpacityProperty); }
        public static void SetCheckedOpacity(DependencyObject obj,double value) { obj.SetValue(CheckedOpacityProperty,value); }

        /// <summary>
        /// 切换按钮选中时的图标
        /// </summary>
        public static readonly DependencyProperty CheckedIconProperty =
            DependencyProperty.RegisterAttached("CheckedIcon",typeof(string),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Icons are plain strings and default to null, so any reader must expect null for an
        /// element that has no checked icon set.
        /// </summary>
        public static string GetCheckedIcon(DependencyObject obj) { return (string)obj.GetValue(CheckedIconProperty); }
        public static void SetCheckedIcon(DependencyObject obj,string value) { obj.SetValue(CheckedIconProperty,value); }

        /// <summary>
        /// 切换按钮选中时的图标笔触
        /// </summary>
        public static readonly DependencyProperty CheckedIconBrushProperty =
            DependencyProperty.RegisterAttached("CheckedIconBrush",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Unlike the transparent background and border, the icon brush and foreground default to
        /// black, so unset icon and text still have a visible colour.
        /// </summary>
        public static Brush GetCheckedIconBrush(DependencyObject obj) { return (Brush)obj.GetValue(CheckedIconBrushProperty); }
        public static void SetCheckedIconBrush(DependencyObject obj,Brush value) { obj.SetValue(CheckedIconBrushProperty,value); }

        /// <summary>
        /// 切换按钮选中时的前景
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundProperty =
            DependencyProperty.RegisterAttached("CheckedForeground",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Black));

        public static Brush GetCheckedForeground(DependencyObject obj) { return (Brush)obj.GetValue(CheckedForegroundProperty); }
        public static void SetCheckedForeground(DependencyObject obj,Brush value) { obj.SetValue(CheckedForegroundProperty,value); }

        /// <summary>
        /// 切换按钮选中时的字重
        /// </summary>
        public static readonly DependencyProperty CheckedFontWeightProperty =
            DependencyProperty.RegisterAttached("CheckedFontWeight",typeof(FontWeight),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(default(FontWeight)));

        /// <summary>
        /// Returns default(FontWeight) when unset; the indeterminate weight below uses the same
        /// zero value.
        /// </summary>
        public static FontWeight GetCheckedFontWeight(DependencyObject obj) { return (FontWeight)obj.GetValue(CheckedFontWeightProperty); }
        public static void SetCheckedFontWeight(DependencyObject obj,FontWeight value) { obj.SetValue(CheckedFontWeightProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的背景
        /// </summary>
        public static readonly DependencyProperty IndeterminateBackgroundProperty =
            DependencyProperty.RegisterAttached("IndeterminateBackground",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Indeterminate counterpart of the checked background. The two are separate properties, so
        /// setting one leaves the other at Transparent.
        /// </summary>
        public static Brush GetIndeterminateBackground(DependencyObject obj) { return (Brush)obj.GetValue(IndeterminateBackgroundProperty); }
        public static void SetIndeterminateBackground(DependencyObject obj,Brush value) { obj.SetValue(IndeterminateBackgroundProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的边框
        /// </summary>
        public static readonly DependencyProperty IndeterminateBorderBrushProperty =
            DependencyProperty.RegisterAttached("IndeterminateBorderBrush",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        public static Brush GetIndeterminateBorderBrush(DependencyObject obj) { return (Brush)obj.GetValue(IndeterminateBorderBrushProperty); }
        public static void SetIndeterminateBorderBrush(DependencyObject obj,Brush value) { obj.SetValue(IndeterminateBorderBrushProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的不透明度
        /// </summary>
        public static readonly DependencyProperty IndeterminateOpacityProperty =
            DependencyProperty.RegisterAttached("IndeterminateOpacity",typeof(double),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(1.0));

        /// <summary>
        /// Defaults to 1.0 like the checked opacity. For example, an element with only
        /// CheckedOpacity set to 0.5 still reads 1.0 here.
        /// </summary>
        public static double GetIndeterminateOpacity(DependencyObject obj) { return (double)obj.GetValue(IndeterminateOpacityProperty); }
        public static void SetIndeterminateOpacity(DependencyObject obj,double value) { obj.SetValue(IndeterminateOpacityProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的图标
        /// </summary>
        public static readonly DependencyProperty IndeterminateIconProperty =
            DependencyProperty.RegisterAttached("IndeterminateIcon",typeof(string),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Null when unset, the same as the checked icon.
        /// </summary>
        public static string GetIndeterminateIcon(DependencyObject obj) { return (string)obj.GetValue(IndeterminateIconProperty); }
        public static void SetIndeterminateIcon(DependencyObject obj,string value) { obj.SetValue(IndeterminateIconProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的图标笔触
        /// </summary>
        public static readonly DependencyProperty IndeterminateIconBrushProperty =
            DependencyProperty.RegisterAttached("IndeterminateIconBrush",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// The icon brush and foreground for the indeterminate state default to black, matching the
        /// checked state.
        /// </summary>
        public static Brush GetIndeterminateIconBrush(DependencyObject obj) { return (Brush)obj.GetValue(IndeterminateIconBrushProperty); }
        public static void SetIndeterminateIconBrush(DependencyObject obj,Brush value) { obj.SetValue(IndeterminateIconBrushProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的前景
        /// </summary>
        public static readonly DependencyProperty IndeterminateForegroundProperty =
            DependencyProperty.RegisterAttached("IndeterminateForeground",typeof(Brush),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(Brushes.Black));

        public static Brush GetIndeterminateForeground(DependencyObject obj) { return (Brush)obj.GetValue(IndeterminateForegroundProperty); }
        public static void SetIndeterminateForeground(DependencyObject obj,Brush value) { obj.SetValue(IndeterminateForegroundProperty,value); }

        /// <summary>
        /// 切换按钮不确定时的字重
        /// </summary>
        public static readonly DependencyProperty IndeterminateFontWeightProperty =
            DependencyProperty.RegisterAttached("IndeterminateFontWeight",typeof(FontWeight),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(default(FontWeight)));

        /// <summary>
        /// An element that sets only CheckedFontWeight still reads default(FontWeight) here,
        /// because each state keeps its own property.
        /// </summary>
        public static FontWeight GetIndeterminateFontWeight(DependencyObject obj) { return (FontWeight)obj.GetValue(IndeterminateFontWeightProperty); }
        public static void SetIndeterminateFontWeight(DependencyObject obj,FontWeight value) { obj.SetValue(IndeterminateFontWeightProperty,value); }

        /// <summary>
        /// 切换按钮内部的按钮样式
        /// </summary>
        public static readonly DependencyProperty ToggleButtonStyleProperty =
            DependencyProperty.RegisterAttached("ToggleButtonStyle",typeof(Style),typeof(ToggleButtonOptions),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Holds a Style for a button inside the toggle button; null means no style is supplied
        /// through this property.
        /// </summary>
        public static Style GetToggleButtonStyle(DependencyObject obj) { return (Style)obj.GetValue(ToggleButtonStyleProperty); }
        public static void SetToggleButtonStyle(DependencyObject obj,Style value) { obj.SetValue(ToggleButtonStyleProperty,value); }
    }
}
