/*
 * Lays children out left to right in a uniform grid where each child covers a whole number of
 * columns, and paints the spacing between cells with a brush. MeasureOverride picks the column
 * count from the available width. It gives every visible child a span from its desired width,
 * stores the span in a private attached property, then counts rows by packing the spans in order.
 * ArrangeOverride reads those spans back, places each child, wraps to a new row when the next span
 * does not fit, and records the covered cells in a geometry group. OnRender fills everything
 * outside that group with GridlineBrush, so the gaps and other uncovered space are what gets
 * painted.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ColumnSpanDynamicUniformGrid : DynamicUniformGrid
    {
        #region Dependency Properties

        /// <summary>
        /// Brush for the gridlines. Null and the shared Brushes.Transparent instance (the default)
        /// both make OnRender skip drawing, and AffectsRender repaints when it changes.
        /// </summary>
        public static readonly DependencyProperty GridlineBrushProperty =
            DependencyProperty.Register("GridlineBrush",
                typeof(Brush),
                typeof(ColumnSpanDynamicUniformGrid),
                new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender));

        #region Attached Properties
        /// <summary>
        /// Per-child span, written by MeasureOverride and read by ArrangeOverride, so arrange
        /// relies on a measure pass having run first. A value of 0 marks a collapsed child; visible
        /// children get 1 up to the column count.
        /// </summary>
        private static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(ColumnSpanDynamicUniformGrid), new PropertyMetadata(0));
        #endregion
        #endregion

        #region Private Field
        /// <summary>
        /// Holds the rectangles covered by arranged cells, plus empty row tails at least one cell
        /// wide. It is rebuilt on every arrange and subtracted from the bounds in OnRender.
        /// </summary>
        private GeometryGroup geometryGroup;
        #endregion

        public ColumnSpanDynamicUniformGrid()
        {
            // Makes WPF round child positions and sizes to whole device pixels.
            this.UseLayoutRounding = true;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // A fresh group is built each pass and InvalidateVisual requests a repaint, so
            // OnRender does not draw gridlines from an older layout.
            geometryGroup = new GeometryGroup();
            InvalidateVisual();

            // The cell width shares the arranged width equally after the column gaps, but never
            // drops below ItemMinWidth: width 470, spacing 10 and 4 columns give (470 - 30) / 4 =
            // 110.
            double itemW = (arrangeBounds.Width - ColumnSpacing * (_columns - 1)) / _columns;
            itemW = itemW > ItemMinWidth ? itemW : ItemMinWidth;

            // The row height follows the same rule over _rows rows and RowSpacing.
            double itemH = (arrangeBounds.Height - RowSpacing * (_rows - 1)) / _rows;
            itemH = itemH > ItemMinHeight ? itemH : ItemMinHeight;
            if (Children.Count > 0)
            {
                UIElement child = Children[0];
                int columnSpan = GetColumnSpan(child);
                // A span of n covers n columns plus the n - 1 gaps between them; with itemW 117.5
                // and spacing 10, span 2 gives 245. A collapsed first child (span 0) takes no
                // width and starts one gap to the left, so the next child still starts at 0.
                double itemWidth = Math.Max(0, (itemW + ColumnSpacing) * (columnSpan - 1) + itemW);
                var rect = new Rect(new Point(itemWidth > 0 ? 0 : -ColumnSpacing, 0), new Size(itemWidth, itemH));
                for (int i = 0; i < Children.Count; i++)
                {
                    child = Children[i];

                    child.Arrange(rect);
                    if (itemWidth > 0) geometryGroup.Children.Add(new RectangleGeometry(rect));

                    // X now sits at this child's right edge; the gap is added only after the next
                    // child's fit has been checked.
                    rect.X += itemWidth;
                    int j = i + 1;
                    if (j < Children.Count)
                    {
                        UIElement next = Children[j];
                        columnSpan = GetColumnSpan(next);
                        itemWidth = (itemW + ColumnSpacing) * (columnSpan - 1) + itemW;
                        // A collapsed next child (span 0) gives -ColumnSpacing. It gets zero width
                        // and no gap, and X stays put, so the child after it starts where it
                        // otherwise would have.
                        if (itemWidth < 0) { itemWidth = 0; continue; }
                        rect.Width = itemWidth;

                        // The next child needs its width plus one gap. If only the gap is missing,
                        // it is pulled flush to the right edge; otherwise the row wraps. With
                        // width 470, X 350 and a span-2 width of 230, both tests fail and the
                        // child wraps.
                        if (rect.X + itemWidth + ColumnSpacing > arrangeBounds.Width)
                        {
                            if (rect.X + itemWidth <= arrangeBounds.Width)
                            {
                                rect.X = arrangeBounds.Width - itemWidth;
                            }
                            else
                            {
                                // Before wrapping, the rest of the row after the gap counts as
                                // covered when one cell width still fits before the edge, so it
                                // stays unpainted; narrower remainders are left to the gridline
                                // fill.
                                if (rect.X + itemW + ColumnSpacing <= arrangeBounds.Width)
                                {
                                    geometryGroup.Children.Add(new RectangleGeometry(new Rect(rect.X + ColumnSpacing, rect.Y, arrangeBounds.Width - rect.X - ColumnSpacing, rect.Height)));
                                }
                                else
                                {
                                    if (rect.X + itemW <= arrangeBounds.Width)
                                    {
                                        geometryGroup.Children.Add(new RectangleGeometry(new Rect(rect.X + ColumnSpacing, rect.Y, arrangeBounds.Width - rect.X - ColumnSpacing, rect.Height)));
                                    }
                                }
                                // The next row starts at the left edge, one row height plus
                                // RowSpacing lower.
                                rect.X = 0;
                                rect.Y = rect.Y + itemH + RowSpacing;
                            }
                        }
                        else
                        {
                            rect.X += ColumnSpacing;
                        }
                    }
                }
                // After the last child, the same tail rule covers the unused remainder of the
                // final row.
                if (rect.X + itemW + ColumnSpacing <= arrangeBounds.Width)
                {
                    geometryGroup.Children.Add(new RectangleGeometry(new Rect(rect.X + ColumnSpacing, rect.Y, arrangeBounds.Width - rect.X - ColumnSpacing, rect.Height)));
                }
                else
                {
                    if (rect.X + itemW <= arrangeBounds.Width)
                    {
                        geometryGroup.Children.Add(new RectangleGeometry(new Rect(rect.X + ColumnSpacing, rect.Y, arrangeBounds.Width - rect.X - ColumnSpacing, rect.Height)));
                    }
                }
            }
            // Reports the whole arranged size, however many rows were filled.
            return arrangeBounds;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double itemWidth = 0;
            double itemHeight = 0;
            _rows = 1;
            _columns = 1;
            if (double.IsInfinity(constraint.Width))
            {
                itemWidth = ItemMinWidth;
                _columns = 1;
            }
            else
            {
                // Counts the columns that fit at minimum width. n cells need n*min +
                // (n-1)*spacing, so adding one spacing to both sides gives floor((W + s) / (min +
                // s)); width 470, min 100 and spacing 10 give 480 / 110 = 4. A result of zero or
                // less falls back to one column.
                int widthCount = (int)((constraint.Width + ColumnSpacing) / (ItemMinWidth + ColumnSpacing));
                _columns = widthCount > 0 ? widthCount : 1;
            }

            // The desired width is exactly the column count at minimum width, not the constraint
            // width.
            itemWidth = ItemMinWidth * _columns + ColumnSpacing * (_columns - 1);
            int lastColumnUsedSpace = 0;
            int childrenCount = Children.Count;
            int columnSpanCount = childrenCount - 1;
            for (int i = 0; i < childrenCount; i++)
            {
                UIElement child = Children[i];
                // Children are measured at the full width but at the minimum row height.
                child.Measure(new Size(constraint.Width, ItemMinHeight));
                if (child.Visibility == Visibility.Collapsed) { SetColumnSpan(child, 0); continue; }
                double childWidth = child.DesiredSize.Width;
                // The span is the desired width in ItemMinWidth units, rounded up and then clamped
                // to 1.._columns: width 150 with minimum 100 gives 1 plus a remainder, so 2.
                int columnSpan = (int)(childWidth / ItemMinWidth);
                if (childWidth % ItemMinWidth > 0 && columnSpan < _columns)
                {
                    columnSpan++;
                }
                if (columnSpan > _columns) columnSpan = _columns;
                if (columnSpan == 0) columnSpan = 1;
                SetColumnSpan(child, columnSpan);

                // Spans are packed greedily in order. A span larger than what is left of the row
                // opens a new row holding it. One that fills the row exactly closes it. Anything
                // smaller joins the row; with 4 columns, spans 3 then 2 give 2 rows.
                int remainingSpace = _columns - lastColumnUsedSpace;

                if (remainingSpace < columnSpan)
                {
                    _rows++;
                    lastColumnUsedSpace = columnSpan;
                }
                else if (remainingSpace == columnSpan)
                {
                    // Comparing with the last index keeps an exactly full final row from adding an
                    // empty row below it.
                    if (i != columnSpanCount) _rows = _rows + 1;
                    lastColumnUsedSpace = 0;
                }
                else
                {
                    lastColumnUsedSpace = lastColumnUsedSpace + columnSpan;
                }
            }
            // Publishes the grid on the base properties; the desired height is _rows rows at
            // minimum height plus the gaps between them.
            PageSize = _rows * _columns;
            Rows = _rows;
            Columns = _columns;
            itemHeight = ItemMinHeight * _rows + RowSpacing * (_rows - 1);
            return new Size(itemWidth, itemHeight);
        }

        #region Dependency Properties
        public Brush GridlineBrush
        {
            get { return (Brush)GetValue(GridlineBrushProperty); }
            set { SetValue(GridlineBrushProperty, value); }
        }
        #endregion

        private static int GetColumnSpan(DependencyObject obj)
        {
            return (int)(obj.GetValue(ColumnSpanProperty));
        }

        private static void SetColumnSpan(DependencyObject obj, int value)
        {
            obj.SetValue(ColumnSpanProperty, value);
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (GridlineBrush == null || GridlineBrush == Brushes.Transparent) return;
            if (ColumnSpacing == 0 && RowSpacing == 0) return;

            var boundRect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            var boundRectGeometry = new RectangleGeometry(boundRect);

            // Exclude subtracts the covered cells from the control bounds, leaving only the
            // uncovered area to be filled with GridlineBrush.
            var combineGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, boundRectGeometry, geometryGroup);
            dc.DrawGeometry(GridlineBrush, null, combineGeometry);
        }
    }
}
