/*
 * Uniform grid panel that fits as many minimum-size cells as the available space allows and
 * reports that number as the page size. MeasureOverride turns the constraint into _rows and
 * _columns, measures each child at ItemMinWidth by ItemMinHeight, and writes PageSize, Rows and
 * Columns. ArrangeOverride reads the same _rows and _columns to stretch the cells and place
 * children left to right, wrapping onto new rows. Because arrange depends on those fields, it
 * relies on a measure pass having run first, and subclasses that override MeasureOverride must set
 * them too.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 动态适配包括宽度计算的容器 ,继承使用带分页功能的容器,
    /// </summary>
    public class DynamicUniformGrid : PaginationPanel
    {
        public static readonly DependencyProperty ItemMinWidthProperty =
            DependencyProperty.Register("ItemMinWidth", typeof(double), typeof(DynamicUniformGrid),
                new PropertyMetadata((double)100));

        public static readonly DependencyProperty ItemMinHeightProperty =
            DependencyProperty.Register("ItemMinHeight", typeof(double), typeof(DynamicUniformGrid),
                new PropertyMetadata((double)100));

        /// <summary>
        /// Changing a spacing value invalidates both measure and arrange; the validator rejects NaN
        /// but accepts negative and infinite values.
        /// </summary>
        public static readonly DependencyProperty ColumnSpacingProperty =
            DependencyProperty.Register("ColumnSpacing", typeof(double), typeof(DynamicUniformGrid),
                new FrameworkPropertyMetadata((double)0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange),
                SpacingValidateValueCallback);

        public static readonly DependencyProperty RowSpacingProperty =
            DependencyProperty.Register("RowSpacing", typeof(double), typeof(DynamicUniformGrid),
                new FrameworkPropertyMetadata((double)0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange),
                SpacingValidateValueCallback);

        /// <summary>
        /// The grid shape from the last MeasureOverride, read by ArrangeOverride; it is protected
        /// so that subclasses can set it in their own measure pass.
        /// </summary>
        protected int _rows;
        protected int _columns;

        public double ItemMinWidth
        {
            get { return (double)GetValue(ItemMinWidthProperty); }
            set { SetValue(ItemMinWidthProperty, value); }
        }

        public double ItemMinHeight
        {
            get { return (double)GetValue(ItemMinHeightProperty); }
            set { SetValue(ItemMinHeightProperty, value); }
        }

        public double ColumnSpacing
        {
            get { return (double)GetValue(ColumnSpacingProperty); }
            set { SetValue(ColumnSpacingProperty, value); }
        }

        public double RowSpacing
        {
            get { return (double)GetValue(RowSpacingProperty); }
            set { SetValue(RowSpacingProperty, value); }
        }

        private static bool SpacingValidateValueCallback(object value)
        {
            double val = (double)value;
            if (double.IsNaN(val))
                return false;

            return true;
        }


        protected override Size MeasureOverride(Size constraint)
        {
            double width = 0;
            double height = 0;
            _rows = 1;
            _columns = 1;

            //测量，计算列，行的值
            if (double.IsInfinity(constraint.Width))//如果是无限宽，固定限制为一列
            {
                width = ItemMinWidth;
                _rows = 1;
            }
            else
            {
                // E.g. width 530, spacing 10 and minimum width 100 give (530+10)/(100+10) = 4.9,
                // truncated to 4 columns; a width narrower than one cell still gives 1.
                var predictColumn = (int)((constraint.Width + ColumnSpacing) / (ItemMinWidth + ColumnSpacing));
                _columns = predictColumn > 0 ? predictColumn : 1;
            }

            if (double.IsInfinity(constraint.Height))//如果是无限高
            {
                height = ItemMinHeight;
                _columns = 1;
            }
            else
            {
                var predictRows = (int)((constraint.Height + RowSpacing) / (ItemMinHeight + RowSpacing));
                _rows = predictRows > 0 ? predictRows : 1;
            }

            //上面计算出的值为当前windows需要的大小，设置为desiredSize,并且将行列值设置到属性中
            width = ItemMinWidth * _columns + ColumnSpacing * (_columns - 1);
            height = ItemMinHeight * _rows + RowSpacing * (_rows - 1);

            foreach (UIElement child in Children.OfType<UIElement>())
            {
                child.Measure(new Size(ItemMinWidth, ItemMinHeight));
            }

            // The page size is the full capacity of the grid, not the child count, so it can be
            // larger or smaller than the number of children.
            PageSize = _rows * _columns;
            Rows = _rows;
            Columns = _columns;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            //w 最后一个加上宽度不超过需要的总宽度时，或者超过总宽度时，变换起始点
            double width = (arrangeBounds.Width - ColumnSpacing * (_columns - 1)) / _columns;
            // The cells share the arranged width evenly after the gaps but never shrink below the
            // minimum, e.g. a width of 430 with 4 columns and spacing 10 gives 100.
            width = width > ItemMinWidth ? width : ItemMinWidth;
            double height = (arrangeBounds.Height - RowSpacing * (_rows - 1)) / _rows;
            height = height > ItemMinHeight ? height : ItemMinHeight;
            //取出当前的所有元素
            var children = Children.OfType<UIElement>();
            var enumerable = children as UIElement[] ?? children.ToArray();
            // Worked run with width 430, cell 100 and spacing 10: children land at X 0, 110, 220
            // and 330; after the fourth, X is 430, the next cell cannot fit, so X resets to 0 and
            // Y moves down by the height plus the spacing.
            Rect rect = new Rect(new Point(0, 0), new Size(width, height));
            //开始arrange
            foreach (UIElement child in enumerable)
            {
                child.Arrange(rect);
                rect.X = rect.X + width;
                if (rect.X + width + ColumnSpacing > arrangeBounds.Width)//如果当前的宽度加width加上间距超过了总宽度
                {
                    //如果当前的宽度加上width不超过总宽度，说明能放下一个完整的
                    if (rect.X + width <= arrangeBounds.Width)
                    {
                        // The next cell fits only without its gap, so it is placed flush against
                        // the right edge instead of wrapping.
                        rect.X = arrangeBounds.Width - width;
                    }
                    else
                    {
                        rect.X = 0;
                        //如果child不是最后一个才增加一行
                        if (child != enumerable.Last())
                        {
                            // The last child skips the row advance, so no empty trailing row is
                            // started; the check compares references with the final array element.
                            rect.Y = rect.Y + height + RowSpacing;
                        }
                    }
                }
                else
                {
                    rect.X += ColumnSpacing;
                }

            }

            // The returned size comes from the measured grid shape, not from how many children
            // were placed, so it does not grow for children placed past Rows times Columns.
            double actualWidth = width * _columns + ColumnSpacing * (_columns - 1);
            double actualHeight = height * _rows + RowSpacing * (_rows - 1);
            return new Size(actualWidth, actualHeight);
        }
    }
}
