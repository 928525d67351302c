/*
 * Stacks items vertically as full-width rows of fixed height, taken from an inherited ItemRowSize.
 * Measure counts how many whole rows fit and stores the result in _rows. After a size change
 * settles, that count is reported as the page size. Arrange places each visible child one row
 * height below the one before.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class ListPanel : ItemsPanel
    {
        /// <summary>
        /// Number of rows that fit, at least 1. It is set during Measure and used as the page size.
        /// </summary>
        private int _rows;

        /// <summary>
        /// Attached and inherited like the grid version, so padding and row height can be set on an
        /// ancestor; changes re-measure the panel.
        /// </summary>
        public static readonly DependencyProperty ItemSizeProperty
            = DependencyProperty.RegisterAttached("ItemSize", typeof(ItemRowSize), typeof(ListPanel),
                                                 new FrameworkPropertyMetadata(new ItemRowSize(),
                                                                               FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                               FrameworkPropertyMetadataOptions.Inherits));
        public ItemRowSize ItemSize
        {
            get { return GetItemSize(this); }
            set { SetItemSize(this, value); }
        }

        public static ItemRowSize GetItemSize(DependencyObject obj)
        {
            return (ItemRowSize)obj.GetValue(ItemSizeProperty);
        }
        public static void SetItemSize(DependencyObject obj, ItemRowSize value)
        {
            obj.SetValue(ItemSizeProperty, value);
        }

        /// <summary>
        /// Passes _rows as both the old and new size. The base forwards only the new value, and the
        /// owner ignores it if nothing changed.
        /// </summary>
        protected override void OnLazySizeChanged()
        {
            int oldPageSize = this._rows;
            this.OnPageSizeChanged(oldPageSize, this._rows);
        }

        private void UpdateComputedValues(Size constraint)
        {
            double paddingHeight = this.ItemSize.PanelPadding.Top + this.ItemSize.PanelPadding.Bottom;
            double contentHeight = constraint.Height - paddingHeight;

            double itemHeight = this.ItemSize.ItemHeight;
            // Truncation counts only whole rows: a content height of 290 with rows of 60 gives 4.
            this._rows = (int)(contentHeight / itemHeight);

            // A floor of 1 keeps the division in MeasureOverride defined and the page non-empty.
            if (this._rows <= 0)
            {
                this._rows = 1;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            UpdateComputedValues(constraint);

            // Children get the full width and an equal share of the height, for example 300 / 5 =
            // 60, which may differ from ItemHeight.
            Size availableSize = new Size(constraint.Width, constraint.Height / this._rows);

            double maxdesiredWidth = 0;
            double maxdesiredHeight = 0;
            int num = this.InternalChildren.Count;
            for (int i = 0; i < num; ++i)
            {
                UIElement child = this.InternalChildren[i];

                child.Measure(availableSize);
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

            // The desired height is the tallest child multiplied by the row count.
            return new Size(maxdesiredWidth, maxdesiredHeight * this._rows);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double paddingWidth = this.ItemSize.PanelPadding.Left + this.ItemSize.PanelPadding.Right;
            double contentWidth = arrangeSize.Width - paddingWidth;

            double itemHeight = this.ItemSize.ItemHeight;

            double left = this.ItemSize.PanelPadding.Left;
            double top = this.ItemSize.PanelPadding.Top;
            double offsety = itemHeight;

            // Each row spans the content width inside the left and right padding and is ItemHeight
            // tall, with no gap between rows.
            Rect rect = new Rect(left, top, contentWidth, itemHeight);
            foreach (UIElement child in this.InternalChildren)
            {
                child.Arrange(rect);

                // Collapsed children are arranged but leave no gap; each visible child pushes the
                // next row down by ItemHeight.
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }
                rect.Y += offsety;
            }

            return arrangeSize;
        }
    }
}
