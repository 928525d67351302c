/*
 * Lays items out as a grid of equal cells whose size, gaps and padding come from an inherited
 * ItemCellSize. Measure works out the column and row counts from the available size, stores them
 * in _columns and _rows, and sizes each child to one cell. Arrange reuses those counts, so it
 * needs a Measure first. FirstColumn leaves empty cells at the start of the first row, and
 * LastColumn reserves cells at the end of the last row. Both lower the page size that is sent to
 * the owning control once a size change settles.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class GridPanel : ItemsPanel
    {
        /// <summary>
        /// Attached and inherited, so a value set on an ancestor reaches the panel, and changing it
        /// re-measures the panel. The default is a single ItemCellSize whose values are all zero.
        /// </summary>
        public static readonly DependencyProperty ItemSizeProperty
            = DependencyProperty.RegisterAttached("ItemSize", typeof(ItemCellSize), typeof(GridPanel),
                                                  new FrameworkPropertyMetadata(new ItemCellSize(),
                                                                                FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                FrameworkPropertyMetadataOptions.Inherits));
        public ItemCellSize ItemSize
        {
            get { return GetItemSize(this); }
            set { SetItemSize(this, value); }
        }

        public static ItemCellSize GetItemSize(DependencyObject obj)
        {
            return (ItemCellSize)obj.GetValue(ItemSizeProperty);
        }
        public static void SetItemSize(DependencyObject obj, ItemCellSize value)
        {
            obj.SetValue(ItemSizeProperty, value);
        }

        /// <summary>
        /// Number of empty cells skipped before the first child on the first row. Validation
        /// rejects negative values, so setting one throws.
        /// </summary>
        public static readonly DependencyProperty FirstColumnProperty
            = DependencyProperty.Register("FirstColumn", typeof(int), typeof(GridPanel),
                                          new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure),
                                          ValidateFirstColumn);
        public int FirstColumn
        {
            get { return (int)GetValue(FirstColumnProperty); }
            set { SetValue(FirstColumnProperty, value); }
        }

        private static bool ValidateFirstColumn(object o)
        {
            int value = (int)o;
            return (value >= 0);
        }

        /// <summary>
        /// Number of cells kept free at the end of the last row. Their bounds are handed to an
        /// owning ProductItemsControl during arrange. Negative values are rejected.
        /// </summary>
        public static readonly DependencyProperty LastColumnProperty
            = DependencyProperty.Register("LastColumn", typeof(int), typeof(ProductGridPanel),
                                          new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure),
                                          ValidateLastColumn);
        public int LastColumn
        {
            get { return (int)GetValue(LastColumnProperty); }
            set { SetValue(LastColumnProperty, value); }
        }

        private static bool ValidateLastColumn(object o)
        {
            int value = (int)o;
            return (value >= 0);
        }


        /// <summary>
        /// _rows and _columns are written by UpdateComputedValues during Measure and read by
        /// arrange and the page-size step. UpdateComputedValues keeps both at 1 or more.
        /// </summary>
        protected int _rows;
        protected int _columns;
        protected int _pageSize;

        /// <summary>
        /// Runs once resizing settles. Example: 4 columns, 3 rows, FirstColumn 1 and LastColumn 1
        /// give 4*3-1-1 = 10 items per page. Only the new value reaches the owner.
        /// </summary>
        protected override void OnLazySizeChanged()
        {
            int oldPageSize = _pageSize;
            _pageSize = this._columns * this._rows - this.FirstColumn - this.LastColumn;

            OnPageSizeChanged(oldPageSize, this._pageSize);
        }

        /// <summary>
        /// Virtual so subclasses can adjust the counts after this base calculation.
        /// </summary>
        protected virtual void UpdateComputedValues(Size constraint)
        {
            ItemCellSize cellSize = ItemSize as ItemCellSize;

            double paddingWidth = cellSize.PanelPadding.Left + cellSize.PanelPadding.Right;
            double paddingHeight = cellSize.PanelPadding.Top + cellSize.PanelPadding.Bottom;
            double contentWidth = constraint.Width - paddingWidth;
            double contentHeight = constraint.Height - paddingHeight;

            double itemWidth = cellSize.ItemWidth + cellSize.Left;
            double itemHeight = cellSize.ItemHeight + cellSize.Top;
            // Columns are rounded to the nearest whole number, so cells later stretch or shrink to
            // fill the width: 470 / (100 + 20) = 3.92, which gives 4 columns. Rows are truncated,
            // so only whole rows count: 290 / 100 gives 2.
            _columns = (int)Math.Round(contentWidth / itemWidth);
            _rows = (int)(contentHeight / itemHeight);

            // A floor of 1 keeps the later division by _columns defined and keeps at least one
            // cell per page.
            if (_columns <= 0)
            {
                _columns = 1;
            }
            if (_rows <= 0)
            {
                _rows = 1;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            UpdateComputedValues(constraint);

            ItemCellSize cellSize = ItemSize as ItemCellSize;

            double paddingWidth = cellSize.PanelPadding.Left + cellSize.PanelPadding.Right;
            double contentWidth = constraint.Width - paddingWidth;

            // The real cell width spreads the content width over the columns, minus the per-cell
            // gap: 480 / 4 - 20 = 100. It is clamped at 0 for very narrow panels.
            double itemWidth = contentWidth / _columns - cellSize.Left;
            double itemHeight = cellSize.ItemHeight;
            if (itemWidth < 0)
            {
                itemWidth = 0;
            }

            Size availableItemSize = new Size(itemWidth, itemHeight);
            double maxdesiredWidth = 0;
            double maxdesiredHeight = 0;
            int num = this.InternalChildren.Count;
            for (int i = 0; i < num; ++i)
            {
                UIElement child = this.InternalChildren[i];

                child.Measure(availableItemSize);
                Size childDesiredSize = child.DesiredSize;
                if (maxdesiredWidth < childDesiredSize.Width)
                {
                    maxdesiredWidth = childDesiredSize.Width;
                }
                if (maxdesiredHeight < childDesiredSize.Height)
                {
                    maxdesiredHeight = childDesiredSize.Height;
                }
            }

            // The desired size is the largest child multiplied by the grid counts, not the sum of
            // the children.
            return new Size(maxdesiredWidth * this._columns, maxdesiredHeight * this._rows);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            ItemCellSize cellSize = ItemSize as ItemCellSize;

            double paddingWidth = cellSize.PanelPadding.Left + cellSize.PanelPadding.Right;
            double contentWidth = arrangeSize.Width - paddingWidth;

            double itemWidth = contentWidth / _columns - cellSize.Left;
            double itemHeight = cellSize.ItemHeight;
            if (itemWidth < 0)
            {
                itemWidth = 0;
            }

            // The first cell starts after the panel padding plus the per-cell gap. Each step moves
            // by one cell plus its gap.
            double left = cellSize.PanelPadding.Left + cellSize.Left;
            double top = cellSize.PanelPadding.Top + cellSize.Top;
            double offsetx = itemWidth + cellSize.Left;
            double offsety = itemHeight + cellSize.Top;
            double max = contentWidth - 1;

            Rect rect = new Rect(left, top, itemWidth, itemHeight);
            // Shifts only the first row by FirstColumn cells, because wrapping resets X to left.
            rect.X += offsetx * FirstColumn;
            foreach (UIElement child in this.InternalChildren)
            {
                child.Arrange(rect);

                // Collapsed children are still arranged but do not use up a cell.
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                rect.X += offsetx;
                // Wraps once X reaches the content width minus 1. With left 30, step 120 and
                // content 480, cells sit at 30, 150, 270 and 390, and the next position, 510,
                // wraps.
                if (rect.X >= max)
                {
                    rect.Y += offsety;
                    rect.X = left;
                }
            }


            // Needs a reserved trailing area and more than one row. The rect covers the first
            // reserved cell on the last row; for example, 4 columns with LastColumn 1 gives column
            // 3, so x = 30 + 3*120 = 390.
            if (LastColumn > 0 && _rows > 1)
            {
                ProductItemsControl parent = ItemsControl.GetItemsOwner(this) as ProductItemsControl;
                if (parent != null)
                {
                    int column = this._columns - LastColumn;
                    double x = left + column * offsetx;
                    double y = top + (_rows - 1) * offsety;
                    rect = new Rect(x, y, itemWidth, itemHeight);
                    parent.LastColumnBounds = rect;
                }
            }
            return arrangeSize;
        }
    }
}
