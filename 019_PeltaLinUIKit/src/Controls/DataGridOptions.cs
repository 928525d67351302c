/*
 * Declares attached dependency properties that let XAML or code hang DataGrid appearance settings
 * on any DependencyObject. They cover a style for the top-left corner button, a style for each
 * scroll bar orientation, a display and an editing style for each of several column kinds, a
 * minimum row height, a selected-style switch and a row-enabled binding. Each property is
 * registered once in a static readonly field. It is read and written only through its paired
 * static Get and Set methods, which forward to GetValue and SetValue on the target, so every value
 * lives in the target object's own property store. The class itself keeps no instance state.
 */
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Every member declared here is static, so nothing in this class needs an instance; the type
    /// serves as the owner passed to each RegisterAttached call.
    /// </summary>
    public class DataGridOptions : ControlOptions
    {
        /// <summary>
        /// Registered with a null default and no inheritance flag, so reading it from an object
        /// where it was never set yields null rather than a value from a parent element. The
        /// registered name matches the Get/Set method suffix, so the XAML attribute name and the
        /// registered name agree.
        /// </summary>
        public static readonly DependencyProperty TopLeftButtonStyleProperty = DependencyProperty.RegisterAttached("TopLeftButtonStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        /// <summary>
        /// GetValue returns object; the cast to Style succeeds for the null default as well, so
        /// callers must handle a null result rather than an exception.
        /// </summary>
        public static Style GetTopLeftButtonStyle(DependencyObject obj) {
            return (Style)obj.GetValue(TopLeftButtonStyleProperty);
        }
        /// <summary>
        /// Passing null stores a local null value, which is not the same as never setting it: a
        /// local value outranks style setters, so only ClearValue returns the target to the default
        /// or styled value.
        /// </summary>
        public static void SetTopLeftButtonStyle(DependencyObject obj, Style value) {
            obj.SetValue(TopLeftButtonStyleProperty, value);
        }

        /// <summary>
        /// Same null-default pattern as the corner button style, kept apart from the horizontal
        /// scroll bar style so the two orientations are set independently.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarStyleProperty = DependencyProperty.RegisterAttached("VerticalScrollBarStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetVerticalScrollBarStyle(DependencyObject obj) {
            return (Style)obj.GetValue(VerticalScrollBarStyleProperty);
        }
        public static void SetVerticalScrollBarStyle(DependencyObject obj, Style value) {
            obj.SetValue(VerticalScrollBarStyleProperty, value);
        }

        /// <summary>
        /// Independent of the vertical scroll bar style; setting one leaves the other at null.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarStyleProperty = DependencyProperty.RegisterAttached("HorizontalScrollBarStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetHorizontalScrollBarStyle(DependencyObject obj) {
            return (Style)obj.GetValue(HorizontalScrollBarStyleProperty);
        }
        public static void SetHorizontalScrollBarStyle(DependencyObject obj, Style value) {
            obj.SetValue(HorizontalScrollBarStyleProperty, value);
        }

        /// <summary>
        /// From here on each column kind has a pair of properties, one for the editing element and
        /// one for the normal element; both default to null, and setting one never fills in the
        /// other.
        /// </summary>
        public static readonly DependencyProperty DefaultComboBoxColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultComboBoxColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultComboBoxColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultComboBoxColumnEditingElementStyleProperty);
        }
        public static void SetDefaultComboBoxColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultComboBoxColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Non-editing counterpart of the combo box editing style above; reading it on an unset
        /// target gives null even if the editing style was set.
        /// </summary>
        public static readonly DependencyProperty DefaultComboBoxColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultComboBoxColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultComboBoxColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultComboBoxColumnElementStyleProperty);
        }
        public static void SetDefaultComboBoxColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultComboBoxColumnElementStyleProperty, value);
        }

        /// <summary>
        /// Editing-element style for checkbox columns, null until set on the target.
        /// </summary>
        public static readonly DependencyProperty DefaultCheckBoxColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultCheckBoxColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultCheckBoxColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultCheckBoxColumnEditingElementStyleProperty);
        }
        public static void SetDefaultCheckBoxColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultCheckBoxColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Non-editing checkbox column style; independent of its editing partner above.
        /// </summary>
        public static readonly DependencyProperty DefaultCheckBoxColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultCheckBoxColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultCheckBoxColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultCheckBoxColumnElementStyleProperty);
        }
        public static void SetDefaultCheckBoxColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultCheckBoxColumnElementStyleProperty, value);
        }

        /// <summary>
        /// Editing-element style for text columns; separate from the TextBox column pair declared
        /// further down, which has its own two properties.
        /// </summary>
        public static readonly DependencyProperty DefaultTextColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultTextColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultTextColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultTextColumnEditingElementStyleProperty);
        }
        public static void SetDefaultTextColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultTextColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Non-editing text column style, null by default.
        /// </summary>
        public static readonly DependencyProperty DefaultTextColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultTextColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultTextColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultTextColumnElementStyleProperty);
        }
        public static void SetDefaultTextColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultTextColumnElementStyleProperty, value);
        }

        /// <summary>
        /// Editing-element style for hyperlink columns, null until set.
        /// </summary>
        public static readonly DependencyProperty DefaultHyperlinkColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultHyperlinkColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultHyperlinkColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultHyperlinkColumnEditingElementStyleProperty);
        }
        public static void SetDefaultHyperlinkColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultHyperlinkColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Non-editing hyperlink column style; independent of the editing style above.
        /// </summary>
        public static readonly DependencyProperty DefaultHyperlinkColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultHyperlinkColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultHyperlinkColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultHyperlinkColumnElementStyleProperty);
        }
        public static void SetDefaultHyperlinkColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultHyperlinkColumnElementStyleProperty, value);
        }

        /// <summary>
        /// Editing-element style for NumericUpDown columns, null by default.
        /// </summary>
        public static readonly DependencyProperty DefaultNumericUpDownColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultNumericUpDownColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultNumericUpDownColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultNumericUpDownColumnEditingElementStyleProperty);
        }
        public static void SetDefaultNumericUpDownColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultNumericUpDownColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Non-editing NumericUpDown column style, null until set.
        /// </summary>
        public static readonly DependencyProperty DefaultNumericUpDownColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultNumericUpDownColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultNumericUpDownColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultNumericUpDownColumnElementStyleProperty);
        }
        public static void SetDefaultNumericUpDownColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultNumericUpDownColumnElementStyleProperty, value);
        }

        /// <summary>
        /// Editing-element style for DateTimePickerTextBox columns, null by default.
        /// </summary>
        public static readonly DependencyProperty DefaultDateTimePickerTextBoxColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultDateTimePickerTextBoxColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultDateTimePickerTextBoxColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultDateTimePickerTextBoxColumnEditingElementStyleProperty);
        }
        public static void SetDefaultDateTimePickerTextBoxColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultDateTimePickerTextBoxColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Non-editing DateTimePickerTextBox column style; independent of its editing partner.
        /// </summary>
        public static readonly DependencyProperty DefaultDateTimePickerTextBoxColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultDateTimePickerTextBoxColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultDateTimePickerTextBoxColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultDateTimePickerTextBoxColumnElementStyleProperty);
        }
        public static void SetDefaultDateTimePickerTextBoxColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultDateTimePickerTextBoxColumnElementStyleProperty, value);
        }

        /// <summary>
        /// The TextBox column pair is declared element-first, the reverse of the pairs above; the
        /// order of declaration has no effect on behavior.
        /// </summary>
        public static readonly DependencyProperty DefaultTextBoxColumnElementStyleProperty = DependencyProperty.RegisterAttached("DefaultTextBoxColumnElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultTextBoxColumnElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultTextBoxColumnElementStyleProperty);
        }
        public static void SetDefaultTextBoxColumnElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultTextBoxColumnElementStyleProperty, value);
        }

        /// <summary>
        /// Editing-element style for TextBox columns, distinct from the text column editing style
        /// above.
        /// </summary>
        public static readonly DependencyProperty DefaultTextBoxColumnEditingElementStyleProperty = DependencyProperty.RegisterAttached("DefaultTextBoxColumnEditingElementStyle", typeof(Style), typeof(DataGridOptions), new PropertyMetadata(null));
        public static Style GetDefaultTextBoxColumnEditingElementStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DefaultTextBoxColumnEditingElementStyleProperty);
        }
        public static void SetDefaultTextBoxColumnEditingElementStyle(DependencyObject obj, Style value) {
            obj.SetValue(DefaultTextBoxColumnEditingElementStyleProperty, value);
        }

        /// <summary>
        /// Defaults to double.NaN rather than zero. Because NaN compares unequal to every value,
        /// itself included, any check for the unset case must use double.IsNaN instead of ==.
        /// </summary>
        public static readonly DependencyProperty RowMinHeightProperty = DependencyProperty.RegisterAttached("RowMinHeight", typeof(double), typeof(DataGridOptions), new PropertyMetadata(double.NaN));
        /// <summary>
        /// The unboxing cast to double cannot fail on stored values, because SetValue throws
        /// ArgumentException for a value that is not a double, and the default is itself a double.
        /// </summary>
        public static double GetRowMinHeight(DependencyObject obj) {
            return (double)obj.GetValue(RowMinHeightProperty);
        }
        /// <summary>
        /// The registration supplies no ValidateValueCallback, so any double, including negative
        /// values, NaN or infinity, is stored as given.
        /// </summary>
        public static void SetRowMinHeight(DependencyObject obj, double value) {
            obj.SetValue(RowMinHeightProperty, value);
        }

        /// <summary>
        /// Default is true, so reading it on a target where it was never set reports enabled; only
        /// an explicit false turns it off.
        /// </summary>
        public static readonly DependencyProperty IsSelectedStyleEnabledProperty = DependencyProperty.RegisterAttached("IsSelectedStyleEnabled", typeof(bool), typeof(DataGridOptions), new PropertyMetadata(true));
        /// <summary>
        /// Unboxes to bool; the registered type guarantees a stored bool, and the default is true
        /// rather than false.
        /// </summary>
        public static bool GetIsSelectedStyleEnabled(DependencyObject obj) {
            return (bool)obj.GetValue(IsSelectedStyleEnabledProperty);
        }
        public static void SetIsSelectedStyleEnabled(DependencyObject obj, bool value) {
            obj.SetValue(IsSelectedStyleEnabledProperty, value);
        }


        /// <summary>
        /// Specify a row binding to determine whether or not the row is enabled
        /// </summary>
        public static readonly DependencyProperty IsRowEnabledBindingProperty = DependencyProperty.RegisterAttached("IsRowEnabledBinding", typeof(BindingExpression), typeof(DataGridOptions), new PropertyMetadata(null));
        /// <summary>
        /// Returns null when no expression has been set on the target, matching the null default.
        /// </summary>
        public static BindingExpression GetIsRowEnabledBinding(DependencyObject obj) {
            return (BindingExpression)obj.GetValue(IsRowEnabledBindingProperty);
        }
        /// <summary>
        /// Stores the given BindingExpression object as the property's value on the target.
        /// </summary>
        public static void SetIsRowEnabledBinding(DependencyObject obj, BindingExpression value) {
            obj.SetValue(IsRowEnabledBindingProperty, value);
        }
    }
}
