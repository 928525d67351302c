/*
 * Lays out children on a uniform grid. Fixed elements from Items go in the last column at their
 * attached Row and RowSpan, and one ContentPresenter per ItemsSource entry fills the other cells
 * in row-major order. ItemsCollectionChanged mirrors Items into Children, while RegenerateItems
 * rebuilds the presenters, tracked in _generated, whenever ItemsSource, its contents or
 * ItemTemplate change. MeasureOverride raises ActualPositionStart unless layout is suspended, then
 * measures each child against its cell height times its span. ArrangeOverride marks the cells the
 * fixed elements take before placing presenters in the free ones, and GetCellSize and CellRect
 * share the same spacing arithmetic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Grid of RowCount x ColumnCount equal cells (with RowSpacing / ColumnSpacing between them).
    /// Items (the elements written inside it) sit in the last column, at their attached Row and
    /// RowSpan; the entries of ItemsSource, shown through ItemTemplate, fill the free cells row by
    /// row. ActualPositionStart is raised before each layout so the owner can place the items;
    /// SuspendLayout / ResumeLayout hold layout during batch changes.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class GridLayoutControl : Panel
    {
        /// <summary>
        /// The presenters built from ItemsSource, kept apart so they can be removed without
        /// touching the fixed Items and so layout can tell the two kinds apart.
        /// </summary>
        private readonly List<UIElement> _generated = new List<UIElement>();
        /// <summary>
        /// Depth of nested SuspendLayout calls; ActualPositionStart is raised only while it is
        /// zero.
        /// </summary>
        private int _suspendCount;

        public GridLayoutControl()
        {
            // Items changes are copied into Children, so elements must be added through Items to
            // be laid out as fixed elements.
            Items.CollectionChanged += ItemsCollectionChanged;
        }

        /// <summary>
        /// The fixed elements of the grid.
        /// </summary>
        public ObservableCollection<UIElement> Items { get; } = new ObservableCollection<UIElement>();

        /// <summary>
        /// Raised at the start of each measure pass while layout is not suspended, before any child
        /// is measured.
        /// </summary>
        public event EventHandler ActualPositionStart;

        #region properties

        /// <summary>
        /// Values below 1 are treated as 1 by layout, for both RowCount and ColumnCount.
        /// </summary>
        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(GridLayoutControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }

        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register("ColumnCount", typeof(int), typeof(GridLayoutControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        public static readonly DependencyProperty RowSpacingProperty =
            DependencyProperty.Register("RowSpacing", typeof(double), typeof(GridLayoutControl),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double RowSpacing
        {
            get { return (double)GetValue(RowSpacingProperty); }
            set { SetValue(RowSpacingProperty, value); }
        }

        public static readonly DependencyProperty ColumnSpacingProperty =
            DependencyProperty.Register("ColumnSpacing", typeof(double), typeof(GridLayoutControl),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double ColumnSpacing
        {
            get { return (double)GetValue(ColumnSpacingProperty); }
            set { SetValue(ColumnSpacingProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GridLayoutControl),
                new PropertyMetadata(null, ItemsSourcePropertyChangedCallback));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(GridLayoutControl),
                new PropertyMetadata(null, (d, e) => ((GridLayoutControl)d).RegenerateItems()));

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Read only for Items elements; presenters ignore it and take free cells. A negative Row
        /// counts as 0.
        /// </summary>
        public static readonly DependencyProperty RowProperty =
            DependencyProperty.RegisterAttached("Row", typeof(int), typeof(GridLayoutControl),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static int GetRow(DependencyObject obj) => (int)obj.GetValue(RowProperty);

        public static void SetRow(DependencyObject obj, int value) => obj.SetValue(RowProperty, value);

        /// <summary>
        /// Values below 1 count as 1, and a span running past the last row is cut off there.
        /// </summary>
        public static readonly DependencyProperty RowSpanProperty =
            DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(GridLayoutControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static int GetRowSpan(DependencyObject obj) => (int)obj.GetValue(RowSpanProperty);

        public static void SetRowSpan(DependencyObject obj, int value) => obj.SetValue(RowSpanProperty, value);

        #endregion

        /// <summary>
        /// Calls nest, so each SuspendLayout needs a matching ResumeLayout.
        /// </summary>
        public void SuspendLayout()
        {
            _suspendCount++;
        }

        public void ResumeLayout()
        {
            // Extra calls at zero are ignored; the last matching call requests a new measure,
            // which raises ActualPositionStart again.
            if (_suspendCount > 0 && --_suspendCount == 0)
            {
                InvalidateMeasure();
            }
        }

        private static void ItemsSourcePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (GridLayoutControl)d;
            // Only collections that report changes are followed; a plain IEnumerable is read again
            // only when something else triggers regeneration.
            if (e.OldValue is INotifyCollectionChanged oldSource)
            {
                oldSource.CollectionChanged -= control.ItemsSourceCollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newSource)
            {
                newSource.CollectionChanged += control.ItemsSourceCollectionChanged;
            }
            control.RegenerateItems();
        }

        private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change rebuilds every presenter; existing presenters are not reused.
            RegenerateItems();
        }

        private void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (UIElement element in e.OldItems)
                {
                    Children.Remove(element);
                }
            }
            // A Reset carries no OldItems, so every child that is not a generated presenter is
            // removed instead.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var element in Children.OfType<UIElement>().Except(_generated).ToList())
                {
                    Children.Remove(element);
                }
            }
            // Added elements go to the end of Children; their grid position comes from Row, not
            // from this order.
            if (e.NewItems != null)
            {
                foreach (UIElement element in e.NewItems)
                {
                    Children.Add(element);
                }
            }
        }

        private void RegenerateItems()
        {
            // Old presenters are removed first, so a null ItemsSource leaves only the fixed
            // elements.
            foreach (var element in _generated)
            {
                Children.Remove(element);
            }
            _generated.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // Each entry gets its own presenter, which shows the entry through the current
                // ItemTemplate.
                var presenter = new ContentPresenter { Content = item, ContentTemplate = ItemTemplate };
                _generated.Add(presenter);
                Children.Add(presenter);
            }
        }

        private Size GetCellSize(Size size)
        {
            // Splits what is left after the gaps evenly: width 300, 3 columns and spacing 10 give
            // (300 - 2 * 10) / 3 = 93.33 per cell. Unbounded space stays infinite, and too little
            // space gives 0, never a negative size.
            var columns = Math.Max(1, ColumnCount);
            var rows = Math.Max(1, RowCount);
            var width = double.IsInfinity(size.Width) ? double.PositiveInfinity : Math.Max(0, (size.Width - ColumnSpacing * (columns - 1)) / columns);
            var height = double.IsInfinity(size.Height) ? double.PositiveInfinity : Math.Max(0, (size.Height - RowSpacing * (rows - 1)) / rows);
            return new Size(width, height);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (_suspendCount == 0)
            {
                ActualPositionStart?.Invoke(this, EventArgs.Empty);
            }
            var cell = GetCellSize(availableSize);
            var maxCell = new Size();
            foreach (UIElement child in InternalChildren)
            {
                // Presenters always measure as one row; fixed elements get their span's height,
                // including the gaps between the spanned rows.
                var span = _generated.Contains(child) ? 1 : Math.Max(1, GetRowSpan(child));
                var height = double.IsInfinity(cell.Height) ? cell.Height : cell.Height * span + RowSpacing * (span - 1);
                child.Measure(new Size(cell.Width, height));
                maxCell.Width = Math.Max(maxCell.Width, child.DesiredSize.Width);
                // Dividing by the span makes a spanned element ask only for its share of each row.
                maxCell.Height = Math.Max(maxCell.Height, child.DesiredSize.Height / span);
            }
            var columns = Math.Max(1, ColumnCount);
            var rows = Math.Max(1, RowCount);
            // An unbounded direction asks for the largest cell times the count plus the gaps; a
            // bounded one takes all the space offered.
            return new Size(
                double.IsInfinity(availableSize.Width) ? maxCell.Width * columns + ColumnSpacing * (columns - 1) : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? maxCell.Height * rows + RowSpacing * (rows - 1) : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var columns = Math.Max(1, ColumnCount);
            var rows = Math.Max(1, RowCount);
            var cell = GetCellSize(finalSize);
            // Cells already taken; only the last column is ever marked, by fixed elements.
            var occupied = new bool[rows, columns];

            foreach (var element in Items)
            {
                // A collapsed element takes no cell and is not arranged here.
                if (element.Visibility == Visibility.Collapsed)
                {
                    continue;
                }
                var row = Math.Max(0, GetRow(element));
                var span = Math.Max(1, GetRowSpan(element));
                // A Row past the last row gets an empty rectangle and so takes no space.
                if (row >= rows)
                {
                    element.Arrange(new Rect());
                    continue;
                }
                // Cuts the span at the bottom, e.g. row 2 with span 3 in 4 rows becomes span 2.
                span = Math.Min(span, rows - row);
                for (var r = row; r < row + span; r++)
                {
                    occupied[r, columns - 1] = true;
                }
                element.Arrange(CellRect(row, columns - 1, span, cell));
            }

            // Row-major index of the next cell to try; its row is index / columns and its column
            // index % columns.
            var index = 0;
            foreach (var element in _generated)
            {
                if (element.Visibility == Visibility.Collapsed)
                {
                    continue;
                }
                // Skips taken cells: with 2 rows, 3 columns and a fixed element at row 0 spanning
                // 2, presenters land at indexes 0, 1, 3 and 4, and a fifth gets an empty
                // rectangle.
                while (index < rows * columns && occupied[index / columns, index % columns])
                {
                    index++;
                }
                if (index >= rows * columns)
                {
                    element.Arrange(new Rect());
                    continue;
                }
                element.Arrange(CellRect(index / columns, index % columns, 1, cell));
                index++;
            }
            return finalSize;
        }

        /// <summary>
        /// The origin steps by one cell plus one gap per column and row, e.g. column 2 with cell
        /// width 93.33 and spacing 10 starts at 206.67 and ends at 300.
        /// </summary>
        private Rect CellRect(int row, int column, int rowSpan, Size cell)
        {
            return new Rect(
                column * (cell.Width + ColumnSpacing),
                row * (cell.Height + RowSpacing),
                cell.Width,
                cell.Height * rowSpan + RowSpacing * (rowSpan - 1));
        }
    }
}
