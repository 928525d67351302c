/*
 * Declares the dependency properties a MultiComboBox template can bind to: drop-down state and
 * height, corner radius, spacing between selected items, and the text, brush, font, alignment and
 * margin of a hint. It also supplies MultiComboBoxItem containers for items that are not already
 * one. The static constructor points the default style key at this type, so the theme style for
 * MultiComboBox is applied. Selection itself is held in SelectedItems, inherited from
 * MultiSelector.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class MultiComboBox : MultiSelector
    {
        public static readonly DependencyProperty SelectedItemSpacingProperty =
            DependencyProperty.Register("SelectedItemSpacing", typeof(double), typeof(MultiComboBox), new PropertyMetadata(0.0));

        /// <summary>
        /// Defaults to double.NaN rather than a size, so there is no limit value until one is set.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownHeightProperty =
            DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(MultiComboBox), new PropertyMetadata(double.NaN));

        /// <summary>
        /// A plain stored flag. Nothing in this class opens or closes the drop-down, so the
        /// template or callers must set it.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(MultiComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(MultiComboBox), new PropertyMetadata(new CornerRadius()));

        public static readonly DependencyProperty HintProperty =
            DependencyProperty.Register("Hint", typeof(string), typeof(MultiComboBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Brushes.Black is a shared frozen brush, so a different colour needs a new brush rather
        /// than a change to this one.
        /// </summary>
        public static readonly DependencyProperty HintForegroundProperty =
            DependencyProperty.Register("HintForeground", typeof(Brush), typeof(MultiComboBox), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Defaults to null, so no hint font family is set unless one is assigned.
        /// </summary>
        public static readonly DependencyProperty HintFontFamilyProperty =
            DependencyProperty.Register("HintFontFamily", typeof(FontFamily), typeof(MultiComboBox), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to 10 device-independent units.
        /// </summary>
        public static readonly DependencyProperty HintFontSizeProperty =
            DependencyProperty.Register("HintFontSize", typeof(double), typeof(MultiComboBox), new PropertyMetadata(10.0));

        public static readonly DependencyProperty HintFontWeightProperty =
            DependencyProperty.Register("HintFontWeight", typeof(FontWeight), typeof(MultiComboBox), new PropertyMetadata(FontWeights.Regular));

        public static readonly DependencyProperty HorizontalHintAlignmentProperty =
            DependencyProperty.Register("HorizontalHintAlignment", typeof(HorizontalAlignment), typeof(MultiComboBox), new PropertyMetadata(HorizontalAlignment.Left));

        public static readonly DependencyProperty VerticalHintAlignmentProperty =
            DependencyProperty.Register("VerticalHintAlignment", typeof(VerticalAlignment), typeof(MultiComboBox), new PropertyMetadata(VerticalAlignment.Top));

        public static readonly DependencyProperty HintMarginProperty =
            DependencyProperty.Register("HintMargin", typeof(Thickness), typeof(MultiComboBox), new PropertyMetadata(new Thickness()));

        static MultiComboBox()
        {
            // Without this override the control would look up the style of its base type instead
            // of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiComboBox), new FrameworkPropertyMetadata(typeof(MultiComboBox)));
        }

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. XAML, bindings and styles set the
        /// dependency property directly, so logic added to a setter would be bypassed.
        /// </summary>
        public double SelectedItemSpacing
        {
            get { return (double)GetValue(SelectedItemSpacingProperty); }
            set { SetValue(SelectedItemSpacingProperty, value); }
        }

        public double MaxDropDownHeight
        {
            get { return (double)GetValue(MaxDropDownHeightProperty); }
            set { SetValue(MaxDropDownHeightProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        public Brush HintForeground
        {
            get { return (Brush)GetValue(HintForegroundProperty); }
            set { SetValue(HintForegroundProperty, value); }
        }

        public FontFamily HintFontFamily
        {
            get { return (FontFamily)GetValue(HintFontFamilyProperty); }
            set { SetValue(HintFontFamilyProperty, value); }
        }

        public double HintFontSize
        {
            get { return (double)GetValue(HintFontSizeProperty); }
            set { SetValue(HintFontSizeProperty, value); }
        }

        public FontWeight HintFontWeight
        {
            get { return (FontWeight)GetValue(HintFontWeightProperty); }
            set { SetValue(HintFontWeightProperty, value); }
        }

        public HorizontalAlignment HorizontalHintAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalHintAlignmentProperty); }
            set { SetValue(HorizontalHintAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalHintAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalHintAlignmentProperty); }
            set { SetValue(VerticalHintAlignmentProperty, value); }
        }

        public Thickness HintMargin
        {
            get { return (Thickness)GetValue(HintMarginProperty); }
            set { SetValue(HintMarginProperty, value); }
        }

        /// <summary>
        /// An item that is already a MultiComboBoxItem serves as its own container; any other item
        /// gets a container from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiComboBoxItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated container is at least 50 high (the touch row height its caller
            // relies on); taller content or a taller item container style is not clipped.
            return new MultiComboBoxItem { MinHeight = 50 };
        }
    }
}
