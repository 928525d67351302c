/*
 * Lays children out in a uniform grid like its base class, but with unbounded height it sets the
 * row count from the number of children rather than from the height. MeasureOverride works out the
 * columns from the width and the rows from the height or the child count. It can stretch a single
 * row across the width, then measures each child at the resulting cell size and publishes
 * PageSize, Rows and Columns. Arrangement is inherited.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 自动大小动态适配容器
    /// </summary>
    public class AutoSizeDynamicUniformGrid : DynamicUniformGrid
    {
        /// <summary>
        /// Defaults to false; when true and the layout comes out as one row, the children share the
        /// width equally instead of using ItemMinWidth.
        /// </summary>
        public static readonly DependencyProperty OneRowStretchProperty =
            DependencyProperty.Register("OneRowStretch", typeof(bool), typeof(AutoSizeDynamicUniformGrid),
                new PropertyMetadata(false));

        public bool OneRowStretch
        {
            get { return (bool)GetValue(OneRowStretchProperty); }
            set { SetValue(OneRowStretchProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double width = 0;
            double height = 0;
            _rows = 1;
            _columns = 1;

            double itemMinWidth = ItemMinWidth;
            //测量，计算列，行的值
            if (double.IsInfinity(constraint.Width))//如果是无限宽，固定限制为一列
            {
                width = itemMinWidth;
                _columns = 1;
            }
            else
            {
                // Spacing is added to the width because n cells need only n-1 gaps, e.g. width
                // 530, spacing 10, item 100 gives 540/110 = 4 columns.
                var predictColumn = (int)((constraint.Width + ColumnSpacing) / (itemMinWidth + ColumnSpacing));
                _columns = predictColumn > 0 ? predictColumn : 1;
            }

            if (double.IsInfinity(constraint.Height))//如果是无限高
            {
                // Ceiling division, e.g. 7 children in 3 columns gives 2, plus 1 for the remainder
                // = 3 rows; with no children it falls back to 1.
                _rows = Children.Count / _columns;

                if (Children.Count % _columns > 0)
                {
                    _rows++;
                }

                if (!(_rows > 0))
                {
                    _rows = 1;
                }
            }
            else
            {
                var predictRows = (int)((constraint.Height + RowSpacing) / (ItemMinHeight + RowSpacing));
                _rows = predictRows > 0 ? predictRows : 1;
            }

            if (OneRowStretch && _rows == 1 && Children.Count > 0)//如果说现实为一行,自动调整列
            {
                _columns = Children.Count;
                if (!double.IsInfinity(constraint.Width) && !double.IsNaN(constraint.Width))
                {
                    // Splits the bounded width evenly after the gaps, e.g. width 500, spacing 10
                    // and 4 children give (500-30)/4 = 117.5 each.
                    itemMinWidth = (constraint.Width - ColumnSpacing * (_columns - 1)) / _columns;
                }
            }

            width = itemMinWidth * _columns + ColumnSpacing * (_columns - 1);
            height = ItemMinHeight * _rows + RowSpacing * (_rows - 1);

            foreach (UIElement child in Children.OfType<UIElement>())
            {
                child.Measure(new Size(itemMinWidth, ItemMinHeight));
            }

            //上面计算出的值为当前windows需要的大小，设置为desiredSize,并且将行列值设置到属性中
            PageSize = _rows * _columns;
            Rows = _rows;
            Columns = _columns;
            return new Size(width, height);
        }
    }
}
