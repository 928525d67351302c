/*
 * A Grid whose ContentPresenter children place themselves from their data, and whose column and
 * row counts come from two dependency properties. When a ContentPresenter is added, its
 * Grid.Column, Row, RowSpan and ColumnSpan are bound to the same-named properties of its data
 * context. Changing Columns or Rows rebuilds the matching definitions and resizes the grid. Width
 * grows to at least 120 per column, and height is fixed at 96 per row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    public class AppointmentGrid : System.Windows.Controls.Grid
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // These bindings give only a path, so they resolve against the presenter's data
            // context. A data object without these properties leaves the presenter at row 0,
            // column 0, span 1.
            if (visualAdded is System.Windows.Controls.ContentPresenter)
            {
                ((System.Windows.Controls.ContentPresenter)visualAdded).SetBinding(System.Windows.Controls.Grid.ColumnProperty, "Column");
                ((System.Windows.Controls.ContentPresenter)visualAdded).SetBinding(System.Windows.Controls.Grid.RowProperty, "Row");
                ((System.Windows.Controls.ContentPresenter)visualAdded).SetBinding(System.Windows.Controls.Grid.RowSpanProperty, "RowSpan");
                ((System.Windows.Controls.ContentPresenter)visualAdded).SetBinding(System.Windows.Controls.Grid.ColumnSpanProperty, "ColumnSpan");
            }

            // The base call still runs for every change, so Grid keeps its own handling of added
            // and removed children.
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        /// <summary>
        /// The callback does not run for the default of 1. Until Columns is set, the grid has no
        /// explicit definitions and acts as one column.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(
                "Columns",
                typeof(int),
                typeof(AppointmentGrid),
                new FrameworkPropertyMetadata(1, new PropertyChangedCallback(AppointmentGrid.OnColumnsChanged))
            );

        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // COLUMN DEFINITION.

            if (d is System.Windows.Controls.Grid)
            {
                System.Windows.Controls.Grid _target = d as System.Windows.Controls.Grid;

                // Clearing first keeps the count equal to the new value instead of adding to the
                // old one. New definitions are star-sized and share the width equally.
                _target.ColumnDefinitions.Clear();

                for (int i = 0; i < (int)e.NewValue; i++)
                {
                    _target.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                }

                // The parent is null before the grid is in the visual tree; the null-conditional
                // then yields a width of 0.
                FrameworkElement parent = (FrameworkElement)VisualTreeHelper.GetParent(d);
                double parentWidth = parent?.ActualWidth ?? 0;
                // The parent is not yet laid out or not attached, so the definitions are rebuilt
                // but the width is left unchanged.
                if (parentWidth == 0)
                    return;

                // With a parent width of 500 and 3 columns, 500 >= 360, so the grid fills 500.
                // With 5 columns, 500 < 600, so the width becomes 600 and exceeds the parent.
                if (parentWidth >= (int)e.NewValue * 120)
                    _target.Width = parentWidth;
                else
                    _target.Width = (int)e.NewValue * 120;
                _target.UpdateLayout();
            }
        }
        public int Columns
        {
            get
            {
                return (int)GetValue(ColumnsProperty);
            }
            set
            {
                SetValue(ColumnsProperty, value);
            }
        }

        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register(
                "Rows",
                typeof(int),
                typeof(AppointmentGrid),
                new FrameworkPropertyMetadata(1, new PropertyChangedCallback(AppointmentGrid.OnRowsChanged))
            );

        private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // ROW DEFINITION.

            if (d is System.Windows.Controls.Grid)
            {
                System.Windows.Controls.Grid _target = d as System.Windows.Controls.Grid;

                _target.RowDefinitions.Clear();

                for (int i = 0; i < (int)e.NewValue; i++)
                {
                    _target.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
                }

                // Unlike the columns, height ignores the parent: 5 rows give 480.
                _target.Height = (int)e.NewValue * 96;
                _target.UpdateLayout();
            }
        }

        public int Rows
        {
            get
            {
                return (int)GetValue(RowsProperty);
            }
            set
            {
                SetValue(RowsProperty, value);
            }
        }

        /// <summary>
        /// Adds nothing to Grid's handling of size changes.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }
    }
}
