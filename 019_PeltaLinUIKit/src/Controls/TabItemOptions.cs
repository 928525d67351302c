/*
 * Defines attached properties for a tab item's look while selected: icon, icon brush, background,
 * border brush and thickness, opacity, foreground and font weight. It also defines four read-only
 * position properties: an index and first, last and middle flags. The appearance properties have
 * public Get and Set accessors. The position properties are registered with
 * RegisterAttachedReadOnly, so outside this assembly they can only be read, and writing them
 * requires the internal DependencyPropertyKey. The class derives from ControlOptions, so static
 * members declared on that base can also be reached through this type name.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Every appearance default is a fixed brush or a neutral value, so reads on an unset element
    /// never return null except for the icon string.
    /// </summary>
    public class TabItemOptions : ControlOptions
    {
        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED ICON BRUSH  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedIconBrushProperty =
            DependencyProperty.RegisterAttached("SelectedIconBrush", typeof(Brush), typeof(TabItemOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetSelectedIconBrush(DependencyObject obj)
        {
            // Defaults to Brushes.Black, a shared frozen brush. Callers must assign their own
            // brush rather than modify the default they read back, because changing a frozen brush
            // throws InvalidOperationException.
            return (Brush)obj.GetValue(SelectedIconBrushProperty);
        }

        public static void SetSelectedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedIconBrushProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED ICON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedIconProperty =
            DependencyProperty.RegisterAttached("SelectedIcon", typeof(string), typeof(TabItemOptions), new PropertyMetadata(null));

        public static string GetSelectedIcon(DependencyObject obj)
        {
            // The icon is a plain string, null by default; nothing here checks its contents. A
            // bare null in the metadata binds to the callback overload, and the default is still
            // null for a string.
            return (string)obj.GetValue(SelectedIconProperty);
        }

        public static void SetSelectedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(SelectedIconProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED BACKGROUND  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedBackground", typeof(Brush), typeof(TabItemOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetSelectedBackground(DependencyObject obj)
        {
            // Using Transparent rather than null as the default means a reader always gets a brush
            // object, even when nothing was set.
            return (Brush)obj.GetValue(SelectedBackgroundProperty);
        }

        public static void SetSelectedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBackgroundProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED BORDER BRUSH  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.RegisterAttached("SelectedBorderBrush", typeof(Brush), typeof(TabItemOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetSelectedBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedBorderBrushProperty);
        }

        public static void SetSelectedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBorderBrushProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED OPACITY  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedOpacityProperty =
            DependencyProperty.RegisterAttached("SelectedOpacity", typeof(double), typeof(TabItemOptions), new PropertyMetadata(1d));

        public static double GetSelectedOpacity(DependencyObject obj)
        {
            // Defaults to 1d, fully opaque; the d suffix keeps the default a double so
            // registration succeeds. Values outside 0 to 1 are not rejected.
            return (double)obj.GetValue(SelectedOpacityProperty);
        }

        public static void SetSelectedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(SelectedOpacityProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED FOREGROUND  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedForeground", typeof(Brush), typeof(TabItemOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetSelectedForeground(DependencyObject obj)
        {
            // Black by default, like the icon brush, so both read Black until either one is set.
            return (Brush)obj.GetValue(SelectedForegroundProperty);
        }

        public static void SetSelectedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedForegroundProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED BORDER THICKNESS  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedBorderThicknessProperty =
            DependencyProperty.RegisterAttached("SelectedBorderThickness", typeof(Thickness), typeof(TabItemOptions), new PropertyMetadata(new Thickness()));

        public static Thickness GetSelectedBorderThickness(DependencyObject obj)
        {
            // The default is zero on every side.
            return (Thickness)obj.GetValue(SelectedBorderThicknessProperty);
        }

        public static void SetSelectedBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(SelectedBorderThicknessProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  SELECTED FONT WEIGHT  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SelectedFontWeightProperty =
            DependencyProperty.RegisterAttached("SelectedFontWeight", typeof(FontWeight), typeof(TabItemOptions), new PropertyMetadata(new FontWeight()));

        public static FontWeight GetSelectedFontWeight(DependencyObject obj)
        {
            // The default is new FontWeight(), the struct's parameterless value, not a named
            // FontWeights member, so an unset element reads back that value.
            return (FontWeight)obj.GetValue(SelectedFontWeightProperty);
        }

        public static void SetSelectedFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(SelectedFontWeightProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  INDEX  //////////////////////////
        //////////////////////////////////////////////////////////////////
        internal static readonly DependencyPropertyKey IndexPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("Index", typeof(int), typeof(TabItemOptions), new PropertyMetadata(0));

        /// <summary>
        /// Exposes the public identifier taken from the internal key. GetValue works with this
        /// identifier, but SetValue with it throws InvalidOperationException because the property
        /// is read-only, so writers must use IndexPropertyKey.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = IndexPropertyKey.DependencyProperty;

        /// <summary>
        ///     Returns the value of Index
        /// </summary>
        public static int GetIndex(DependencyObject obj)
        {
            // Returns 0 until set through the key, so an unset item and an item at index 0 read
            // the same.
            return (int)obj.GetValue(IndexProperty);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  IS FIRST ITEM  //////////////////////////
        //////////////////////////////////////////////////////////////////
        internal static readonly DependencyPropertyKey IsFirstItemPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsFirstItem", typeof(bool), typeof(TabItemOptions), new PropertyMetadata(false));

        /// <summary>
        /// Follows the same read-only pattern as Index: the key stays internal while this public
        /// field serves GetValue and bindings.
        /// </summary>
        public static readonly DependencyProperty IsFirstItemProperty = IsFirstItemPropertyKey.DependencyProperty;

        /// <summary>
        ///     Returns the value of IsFirstItem
        /// </summary>
        public static bool GetIsFirstItem(DependencyObject obj)
        {
            // Returns false by default, so an element that was never given a position reads as not
            // first, not last and not middle.
            return (bool)obj.GetValue(IsFirstItemProperty);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  IS LAST ITEM  //////////////////////////
        //////////////////////////////////////////////////////////////////
        internal static readonly DependencyPropertyKey IsLastItemPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsLastItem", typeof(bool), typeof(TabItemOptions), new PropertyMetadata(false));

        public static readonly DependencyProperty IsLastItemProperty = IsLastItemPropertyKey.DependencyProperty;

        /// <summary>
        ///     Returns the value of IsLastItem
        /// </summary>
        public static bool GetIsLastItem(DependencyObject obj)
        {
            // Defaults to false independently of the other flags; nothing here ties first, last
            // and middle to each other or to Index.
            return (bool)obj.GetValue(IsLastItemProperty);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  IS MIDDLE ITEM  //////////////////////////
        //////////////////////////////////////////////////////////////////
        internal static readonly DependencyPropertyKey IsMiddleItemPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsMiddleItem", typeof(bool), typeof(TabItemOptions), new PropertyMetadata(false));

        public static readonly DependencyProperty IsMiddleItemProperty = IsMiddleItemPropertyKey.DependencyProperty;

        /// <summary>
        ///     Returns the value of IsMiddleItem
        /// </summary>
        public static bool GetIsMiddleItem(DependencyObject obj)
        {
            // None of the four position properties has a Set accessor, so XAML cannot assign them.
            // A Style Setter targeting them also fails because they are read-only.
            return (bool)obj.GetValue(IsMiddleItemProperty);
        }
    }
}
