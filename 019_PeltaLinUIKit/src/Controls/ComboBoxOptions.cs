/*
 * Declares attached properties that configure a combo box's drop-down and editable text: popup
 * size limits, placement and offsets, styles for the toggle button, scroll viewer and popup
 * content, a split line for the list, caret and selection brushes, and alignment and margin of the
 * input text. Each follows one pattern: a static DependencyProperty registered as attached with
 * ComboBoxOptions as owner, plus a static Get/Set pair forwarding to GetValue and SetValue on the
 * object given. No registration adds a change callback, coercion or validation, so every value is
 * stored as given and matters only where a template or style binds to it. The properties are
 * independent; none reads another and no call order is needed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Holds only static members; each Get/Set name must stay in step with its registered name for
    /// XAML attribute syntax such as ComboBoxOptions.PopupWidth to resolve.
    /// </summary>
    public class ComboBoxOptions : ControlOptions
    {
        #region PopupWidth

        /// <summary>
        /// NaN is the value WPF uses for an automatic Width or Height; nothing here rejects
        /// negative or infinite values, so any double passes through unchanged.
        /// </summary>
        public static readonly DependencyProperty PopupWidthProperty =
            DependencyProperty.RegisterAttached("PopupWidth", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(double.NaN)); 
        public static double GetPopupWidth(DependencyObject obj)
        {
            // Returns NaN when no value source sets the property, since that is the registered
            // default.
            return (double)obj.GetValue(PopupWidthProperty);
        }

        public static void SetPopupWidth(DependencyObject obj, double value)
        {
            // Setting NaN explicitly reads back the same as never setting it, so a reader cannot
            // tell the two apart.
            obj.SetValue(PopupWidthProperty, value);
        }

        #endregion
        #region PopupMinWidth

        /// <summary>
        /// The minimum and maximum also default to NaN rather than 0 or infinity, so any reader has
        /// to tell NaN apart from a real limit.
        /// </summary>
        public static readonly DependencyProperty PopupMinWidthProperty =
            DependencyProperty.RegisterAttached("PopupMinWidth", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(double.NaN));
        public static double GetPopupMinWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupMinWidthProperty);
        }

        public static void SetPopupMinWidth(DependencyObject obj, double value)
        {
            obj.SetValue(PopupMinWidthProperty, value);
        }

        #endregion
        #region PopupMaxWidth

        public static readonly DependencyProperty PopupMaxWidthProperty =
            DependencyProperty.RegisterAttached("PopupMaxWidth", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(double.NaN));
        public static double GetPopupMaxWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupMaxWidthProperty);
        }

        public static void SetPopupMaxWidth(DependencyObject obj, double value)
        {
            obj.SetValue(PopupMaxWidthProperty, value);
        }

        #endregion

        #region PopupHeight

        /// <summary>
        /// The height trio mirrors the width trio with the same NaN defaults and the same lack of
        /// checks; for example a PopupMinHeight of 300 with a PopupMaxHeight of 200 is stored
        /// without complaint, since neither property reads the other.
        /// </summary>
        public static readonly DependencyProperty PopupHeightProperty =
            DependencyProperty.RegisterAttached("PopupHeight", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(double.NaN)); 
        public static double GetPopupHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupHeightProperty);
        }

        public static void SetPopupHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PopupHeightProperty, value);
        }

        #endregion
        #region PopupMinHeight

        public static readonly DependencyProperty PopupMinHeightProperty =
            DependencyProperty.RegisterAttached("PopupMinHeight", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(double.NaN));
        public static double GetPopupMinHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupMinHeightProperty);
        }

        public static void SetPopupMinHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PopupMinHeightProperty, value);
        }

        #endregion
        #region PopupMaxHeight

        public static readonly DependencyProperty PopupMaxHeightProperty =
            DependencyProperty.RegisterAttached("PopupMaxHeight", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(double.NaN));
        public static double GetPopupMaxHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupMaxHeightProperty);
        }

        public static void SetPopupMaxHeight(DependencyObject obj, double value)
        {
            obj.SetValue(PopupMaxHeightProperty, value);
        }

        #endregion
        #region DropDownToggleButtonStyle

        /// <summary>
        /// default(Style) is null because Style is a class, so when unset the choice of style stays
        /// with whatever reads this property.
        /// </summary>
        public static readonly DependencyProperty DropDownToggleButtonStyleProperty =
            DependencyProperty.RegisterAttached("DropDownToggleButtonStyle", typeof(Style), typeof(ComboBoxOptions),
                                                new PropertyMetadata(default(Style)));
        public static Style GetDropDownToggleButtonStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(DropDownToggleButtonStyleProperty);
        }

        public static void SetDropDownToggleButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(DropDownToggleButtonStyleProperty, value);
        }

        #endregion

        #region PopupVerticalOffset

        /// <summary>
        /// The default is 0d, meaning no shift from the placement position; the d suffix matters
        /// because an int default would make registration fail when the class is first used.
        /// </summary>
        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DependencyProperty.RegisterAttached("PopupVerticalOffset", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(0d)); 
        public static double GetPopupVerticalOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupVerticalOffsetProperty);
        }

        public static void SetPopupVerticalOffset(DependencyObject obj, double value)
        {
            obj.SetValue(PopupVerticalOffsetProperty, value);
        }

        #endregion
        #region PopupHorizontalOffset

        /// <summary>
        /// Stored independently of PopupVerticalOffset, so setting one leaves the other at 0 unless
        /// set too.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("PopupHorizontalOffset", typeof(double), typeof(ComboBoxOptions),
                                                new PropertyMetadata(0d));
        public static double GetPopupHorizontalOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(PopupHorizontalOffsetProperty);
        }

        public static void SetPopupHorizontalOffset(DependencyObject obj, double value)
        {
            obj.SetValue(PopupHorizontalOffsetProperty, value);
        }

        #endregion
        #region ScrollViewerStyle

        /// <summary>
        /// Null by default, like the other Style properties here; a set style is kept as the same
        /// object, not copied per element.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerStyleProperty =
            DependencyProperty.RegisterAttached("ScrollViewerStyle", typeof(Style), typeof(ComboBoxOptions),
                                                new PropertyMetadata(default(Style)));
        public static Style GetScrollViewerStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(ScrollViewerStyleProperty);
        }

        public static void SetScrollViewerStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(ScrollViewerStyleProperty, value);
        }

        #endregion
        #region DropDownListSplitLine

        /// <summary>
        /// Registered with default(SplitLineInfo) as its default; the getter returns whatever that
        /// yields until a value is set.
        /// </summary>
        public static readonly DependencyProperty DropDownListSplitLineProperty =
            DependencyProperty.RegisterAttached("DropDownListSplitLine", typeof(SplitLineInfo), typeof(ComboBoxOptions),
                                                new PropertyMetadata(default(SplitLineInfo)));        
        public static SplitLineInfo GetDropDownListSplitLine(DependencyObject obj)
        {
            return (SplitLineInfo)obj.GetValue(DropDownListSplitLineProperty);
        }

        public static void SetDropDownListSplitLine(DependencyObject obj, SplitLineInfo value)
        {
            obj.SetValue(DropDownListSplitLineProperty, value);
        }

        #endregion

        #region CaretBrush

        /// <summary>
        /// Black is a frozen brush from Brushes, so the single default instance is shared by every
        /// element.
        /// </summary>
        public static readonly DependencyProperty CaretBrushProperty =
            DependencyProperty.RegisterAttached("CaretBrush", typeof(Brush), typeof(ComboBoxOptions),
                                                new PropertyMetadata(Brushes.Black)); 
        public static Brush GetCaretBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(CaretBrushProperty);
        }

        public static void SetCaretBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(CaretBrushProperty, value);
        }

        #endregion
        #region SelectionBrush

        /// <summary>
        /// SystemColors.HighlightBrush is read once, when the class registers its properties, so
        /// the default is the brush object returned at that moment.
        /// </summary>
        public static readonly DependencyProperty SelectionBrushProperty =
            DependencyProperty.RegisterAttached("SelectionBrush", typeof(Brush), typeof(ComboBoxOptions),
                                                new PropertyMetadata(SystemColors.HighlightBrush));
        public static Brush GetSelectionBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectionBrushProperty);
        }

        public static void SetSelectionBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectionBrushProperty, value);
        }

        #endregion

        #region PopupContentStyle

        /// <summary>
        /// Null by default, so unless set the popup content's style is left to whatever reads this
        /// property.
        /// </summary>
        public static readonly DependencyProperty PopupContentStyleProperty =
            DependencyProperty.RegisterAttached("PopupContentStyle", typeof(Style), typeof(ComboBoxOptions),
                                                new PropertyMetadata(default(Style)));
        public static Style GetPopupContentStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(PopupContentStyleProperty);
        }

        public static void SetPopupContentStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(PopupContentStyleProperty, value);
        }

        #endregion
        #region PopupPlacement

        /// <summary>
        /// PlacementMode.Bottom puts the popup below its placement target, the usual position for a
        /// drop-down list.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.RegisterAttached("PopupPlacement", typeof(PlacementMode), typeof(ComboBoxOptions),
                                                new PropertyMetadata(PlacementMode.Bottom)); 
        /// <summary>
        /// The enum cast holds because only PlacementMode values can be stored in a property
        /// registered with that type.
        /// </summary>
        public static PlacementMode GetPopupPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(PopupPlacementProperty);
        }

        public static void SetPopupPlacement(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(PopupPlacementProperty, value);
        }

        #endregion
        #region HorizontalInputTextAlignment

        /// <summary>
        /// Together with VerticalInputTextAlignment, the defaults Left and Top anchor the input
        /// text to the top-left of its area.
        /// </summary>
        public static readonly DependencyProperty HorizontalInputTextAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalInputTextAlignment", typeof(HorizontalAlignment), typeof(ComboBoxOptions),
                                                new PropertyMetadata(HorizontalAlignment.Left));
        public static HorizontalAlignment GetHorizontalInputTextAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HorizontalInputTextAlignmentProperty);
        }

        public static void SetHorizontalInputTextAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalInputTextAlignmentProperty, value);
        }

        #endregion
        #region VerticalInputTextAlignment

        public static readonly DependencyProperty VerticalInputTextAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalInputTextAlignment", typeof(VerticalAlignment), typeof(ComboBoxOptions),
                                                new PropertyMetadata(VerticalAlignment.Top));
        public static VerticalAlignment GetVerticalInputTextAlignment(DependencyObject obj)
        {
            return (VerticalAlignment)obj.GetValue(VerticalInputTextAlignmentProperty);
        }

        public static void SetVerticalInputTextAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalInputTextAlignmentProperty, value);
        }

        #endregion
        #region InputTextMargin

        /// <summary>
        /// default(Thickness) gives a zero margin on all four sides, so the input text gets no
        /// extra spacing until this is set.
        /// </summary>
        public static readonly DependencyProperty InputTextMarginProperty =
            DependencyProperty.RegisterAttached("InputTextMargin", typeof(Thickness), typeof(ComboBoxOptions),
                                                new PropertyMetadata(default(Thickness)));
        public static Thickness GetInputTextMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(InputTextMarginProperty);
        }

        public static void SetInputTextMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(InputTextMarginProperty, value);
        }

        #endregion
    }
}
