/*
 * Declares attached properties that a DataGrid column can carry for three areas: its header
 * content (foreground and alignment), its cell content (alignment, width, height and text
 * alignment), and its cells (background, border brush, border thickness and padding). The class
 * declares no base class, and every default is null. The value types are nullable
 * (HorizontalAlignment?, double?, Thickness?), so an unset property reads back as null rather than
 * as a real alignment, size or thickness. Each value is stored on the object handed to the
 * accessor, and this class applies none of them itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class DataGridColumnOptions
    {
        /// <summary>
        /// With a null default, GetHeaderContentForeground returns null until a brush is assigned
        /// to the column.
        /// </summary>
        public static readonly DependencyProperty HeaderContentForegroundProperty =
            DependencyProperty.RegisterAttached("HeaderContentForeground",
                                                typeof(Brush),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Because the parameter is typed as DataGridColumn, C# callers can read or write this
        /// value only on a column.
        /// </summary>
        public static Brush GetHeaderContentForeground(DataGridColumn obj)
        {
            return (Brush)obj.GetValue(HeaderContentForegroundProperty);
        }

        public static void SetHeaderContentForeground(DataGridColumn obj, Brush value)
        {
            obj.SetValue(HeaderContentForegroundProperty, value);
        }

        /// <summary>
        /// This is a nullable enum with a null default, so an unset column reads back null. That
        /// stays distinct from HorizontalAlignment.Left, the enum's zero value, which a
        /// non-nullable default would have produced.
        /// </summary>
        public static readonly DependencyProperty HorizontalHeaderContentAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalHeaderContentAlignment",
                                                typeof(HorizontalAlignment?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static HorizontalAlignment? GetHorizontalHeaderContentAlignment(DataGridColumn obj)
        {
            // The cast to HorizontalAlignment? unboxes either null or a boxed HorizontalAlignment.
            // Both succeed, so an unset value yields null instead of throwing.
            return (HorizontalAlignment?)obj.GetValue(HorizontalHeaderContentAlignmentProperty);
        }

        public static void SetHorizontalHeaderContentAlignment(DataGridColumn obj, HorizontalAlignment? value)
        {
            obj.SetValue(HorizontalHeaderContentAlignmentProperty, value);
        }

        /// <summary>
        /// This is the vertical counterpart, null when unset. A non-nullable default would instead
        /// have been Top, VerticalAlignment's zero value.
        /// </summary>
        public static readonly DependencyProperty VerticalHeaderContentAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalHeaderContentAlignment",
                                                typeof(VerticalAlignment?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static VerticalAlignment? GetVerticalHeaderContentAlignment(DataGridColumn obj)
        {
            return (VerticalAlignment?)obj.GetValue(VerticalHeaderContentAlignmentProperty);
        }

        public static void SetVerticalHeaderContentAlignment(DataGridColumn obj, VerticalAlignment? value)
        {
            obj.SetValue(VerticalHeaderContentAlignmentProperty, value);
        }


        /// <summary>
        /// Uses the same null-when-unset scheme, but for the content inside each cell of the column
        /// rather than the header.
        /// </summary>
        public static readonly DependencyProperty HorizontalCellContentAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalCellContentAlignment",
                                                typeof(HorizontalAlignment?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static HorizontalAlignment? GetHorizontalCellContentAlignment(DataGridColumn obj)
        {
            return (HorizontalAlignment?)obj.GetValue(HorizontalCellContentAlignmentProperty);
        }

        public static void SetHorizontalCellContentAlignment(DataGridColumn obj, HorizontalAlignment? value)
        {
            obj.SetValue(HorizontalCellContentAlignmentProperty, value);
        }

        public static readonly DependencyProperty VerticalCellContentAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalCellContentAlignment",
                                                typeof(VerticalAlignment?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static VerticalAlignment? GetVerticalCellContentAlignment(DataGridColumn obj)
        {
            return (VerticalAlignment?)obj.GetValue(VerticalCellContentAlignmentProperty);
        }

        public static void SetVerticalCellContentAlignment(DataGridColumn obj, VerticalAlignment? value)
        {
            obj.SetValue(VerticalCellContentAlignmentProperty, value);
        }

        /// <summary>
        /// A double? with a null default separates "no width given" from any number. A set value
        /// has no range check, so 0, negative values or NaN are stored as passed.
        /// </summary>
        public static readonly DependencyProperty CellContentWidthProperty =
            DependencyProperty.RegisterAttached("CellContentWidth",
                                                typeof(double?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static double? GetCellContentWidth(DataGridColumn obj)
        {
            return (double?)obj.GetValue(CellContentWidthProperty);
        }

        public static void SetCellContentWidth(DataGridColumn obj, double? value)
        {
            obj.SetValue(CellContentWidthProperty, value);
        }

        /// <summary>
        /// Height partner of CellContentWidth, with the same null-when-unset rule and no range
        /// check.
        /// </summary>
        public static readonly DependencyProperty CellContentHeightProperty =
            DependencyProperty.RegisterAttached("CellContentHeight",
                                                typeof(double?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static double? GetCellContentHeight(DataGridColumn obj)
        {
            return (double?)obj.GetValue(CellContentHeightProperty);
        }

        public static void SetCellContentHeight(DataGridColumn obj, double? value)
        {
            obj.SetValue(CellContentHeightProperty, value);
        }

        /// <summary>
        /// Text alignment is a separate property from cell content alignment. Setting one leaves
        /// the other unchanged, and each can be null on its own.
        /// </summary>
        public static readonly DependencyProperty HorizontalTextAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalTextAlignment",
                                                typeof(HorizontalAlignment?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static HorizontalAlignment? GetHorizontalTextAlignment(DataGridColumn obj)
        {
            return (HorizontalAlignment?)obj.GetValue(HorizontalTextAlignmentProperty);
        }

        public static void SetHorizontalTextAlignment(DataGridColumn obj, HorizontalAlignment? value)
        {
            obj.SetValue(HorizontalTextAlignmentProperty, value);
        }

        public static readonly DependencyProperty VerticalTextAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalTextAlignment",
                                                typeof(VerticalAlignment?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static VerticalAlignment? GetVerticalTextAlignment(DataGridColumn obj)
        {
            return (VerticalAlignment?)obj.GetValue(VerticalTextAlignmentProperty);
        }

        public static void SetVerticalTextAlignment(DataGridColumn obj, VerticalAlignment? value)
        {
            obj.SetValue(VerticalTextAlignmentProperty, value);
        }

        /// <summary>
        /// Brush with a null default, so GetColumnBackground returns null for a column that was
        /// never given a background.
        /// </summary>
        public static readonly DependencyProperty ColumnBackgroundProperty =
            DependencyProperty.RegisterAttached("ColumnBackground",
                                                typeof(Brush),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        /// <summary>
        /// The setter comes before the getter here. The order has no effect, because each is a
        /// separate static method found by its Get or Set name.
        /// </summary>
        public static void SetColumnBackground(DataGridColumn obj, Brush value)
        {
            obj.SetValue(ColumnBackgroundProperty, value);
        }
        public static Brush GetColumnBackground(DataGridColumn obj)
        {
            return (Brush)obj.GetValue(ColumnBackgroundProperty);
        }

        /// <summary>
        /// From here on the accessors take DependencyObject instead of DataGridColumn. These values
        /// can therefore be stored on any dependency object, not only on a column.
        /// </summary>
        public static readonly DependencyProperty CellBorderBrushProperty =
            DependencyProperty.RegisterAttached("CellBorderBrush",
                                                typeof(Brush),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));
        public static void SetCellBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(CellBorderBrushProperty, value);
        }

        public static Brush GetCellBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(CellBorderBrushProperty);
        }

        /// <summary>
        /// Thickness? with a null default means an unset value is null, not a zero Thickness. A
        /// reader can therefore tell "no border thickness given" apart from an explicit 0,0,0,0.
        /// </summary>
        public static readonly DependencyProperty CellBorderThicknessProperty =
            DependencyProperty.RegisterAttached("CellBorderThickness",
                                                typeof(Thickness?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));

        public static void SetCellBorderThickness(DependencyObject obj, Thickness? value)
        {
            obj.SetValue(CellBorderThicknessProperty, value);
        }

        public static Thickness? GetCellBorderThickness(DependencyObject obj)
        {
            return (Thickness?)obj.GetValue(CellBorderThicknessProperty);
        }

        /// <summary>
        /// Padding follows the same rule. A set Thickness such as 4,2,4,2 is stored unchanged and
        /// read back as that same value, while an unset one reads back null.
        /// </summary>
        public static readonly DependencyProperty CellPaddingProperty =
            DependencyProperty.RegisterAttached("CellPadding",
                                                typeof(Thickness?),
                                                typeof(DataGridColumnOptions),
                                                new PropertyMetadata(null));

        public static void SetCellPadding(DependencyObject obj, Thickness? value)
        {
            obj.SetValue(CellPaddingProperty, value);
        }

        public static Thickness? GetCellPadding(DependencyObject obj)
        {
            return (Thickness?)obj.GetValue(CellPaddingProperty);
        }
    }
}
