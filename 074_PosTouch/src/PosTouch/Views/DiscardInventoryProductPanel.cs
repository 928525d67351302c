/*
 * Lays out children as a uniform grid and reports how many cells fit on one page. MeasureOverride
 * picks one of three sizing profiles (small, normal or large) from the ProductSize setting, or
 * small when the height is unbounded. That profile computes columns, rows, one cell size and the
 * spacing, and sets PageCount to rows times columns. ArrangeOverride then places the children row
 * by row, left to right, using the fields the measure pass left. Arrange therefore relies on a
 * prior measure, and before one it places nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.ComponentModel;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views
{
    public class DiscardInventoryProductPanel : Panel
    {
        /// <summary>
        /// Written by MeasureChild through its out parameter. Every child is measured with it and
        /// arranged at it.
        /// </summary>
        private Size childSize; //panel中子项的大小
        /// <summary>
        /// Set at the end of each profile method. Arrange uses panelPaddingLeft as the starting x
        /// and panelPaddingRight (derived from the profile's top) as part of the starting y.
        /// childMarginLeft is the horizontal gap and childMarginRight the vertical gap.
        /// </summary>
        private double panelPaddingLeft;
        private double panelPaddingRight;
        private double childMarginLeft;
        private double childMarginRight;

        #region override function

        protected override Size MeasureOverride(Size availableSize)
        {
            string productSize = string.Empty;
            // An unbounded height forces the small profile, which alone turns an infinite row
            // count into its cap. The normal and large profiles therefore only see finite heights
            // from here.
            if (double.IsInfinity(availableSize.Height))
            {
                productSize = "0";
            }

            if (double.IsInfinity(availableSize.Height))
            {
                productSize = "0";
            }
            // 检查是否可以较大的可用大小来进行度量 子项 来保持商品显示大小一致（因为商品字体大了之后，间距也大了，所以需要）
            if (MeasureChild(availableSize, out childSize, productSize))
            {
                foreach (UIElement element in InternalChildren)
                {
                    element.Measure(childSize);
                }
            }

            if (double.IsInfinity(availableSize.Height))
            {
                // With unbounded height, the reported height is one row of childSize height plus
                // margin per ColumnCount children, as arrange places them, plus the padding and
                // one extra margin.
                int rows = ColumnCount > 0 ? (InternalChildren.Count + ColumnCount - 1) / ColumnCount : InternalChildren.Count;
                availableSize.Height = rows * (childSize.Height + childMarginRight) + panelPaddingRight + childMarginRight;
            }

            // An unbounded width is reported as 250 per child.
            if (double.IsInfinity(availableSize.Width))
            {
                availableSize.Width = InternalChildren.Count * 250;
            }

            // A finite size is returned unchanged, so the panel takes all the space it is offered.
            return availableSize;
        }

        //添加依赖属性
        public static readonly DependencyProperty PageCountProperty = DependencyProperty.RegisterAttached(
            "PageCount",
            typeof(int),
            typeof(DiscardInventoryProductPanel),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        private int RowCount { get; set; }//产品表格行数

        /// <summary>
        /// Set by each profile. Arrange wraps after every ColumnCount children, and the
        /// unbounded-height case in measure uses it to count rows.
        /// </summary>
        private int ColumnCount { get; set; }//产品表格列数

        /// <summary>
        /// 根据上下文宽高计算子元素宽高
        /// </summary>
        /// <param name="panelSize"></param>
        /// <param name="childSize"></param>
        /// <param name="productSize"></param>
        public bool MeasureChild(Size panelSize, out Size childSize, string productSize)
        {
            double width = panelSize.Width;
            double height = panelSize.Height;

            if (width <= 0 || height <= 0)
            {
                childSize = new Size(80 * 1.25, 64 * 1.25);
                return false;
            }

            return MeasureChild(width, height, out childSize, productSize);
        }

        private bool MeasureChild(double width, double height, out Size childSize, string productSize)
        {
            // In the designer the repository is never read; children are measured with Size.Empty.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                childSize = Size.Empty;
                return true;
            }

            // With no size given, the stored ProductSize setting is read, defaulting to "1". "0"
            // selects small, "2" large, and any other value normal.
            if (string.IsNullOrEmpty(productSize))
            {
                ISystemSettingRepository setRp = ObjectsContainer.GetObject<ISystemSettingRepository>();
                productSize = setRp.GetValue(SystemSettingKey.ProductSize, "1");
            }

            switch (productSize)
            {
                case "0":
                    return MeasureChildSmallSize(width, height, out childSize);
                case "2":
                    return MeasureChildLargeSize(width, height, out childSize);
                default:
                    return MeasureChildNormalSize(width, height, out childSize);
            }
        }

        /// <summary>
        /// 测量 大尺寸时 item 宽高
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="childSize"></param>
        /// <returns></returns>
        private bool MeasureChildLargeSize(double width, double height, out Size childSize)
        {
            double left = 4;
            double right = 16;
            double top = 4;
            double bottom = 14;
            double blank = 12;
            double childWidth = 168;
            // Above 1400 wide the gap grows to 16 and the left and top padding drop to 0.
            if (width > 1400)
            {
                blank = 16;
                left = 0;
                right = 16;
                top = 0;
                bottom = 14;
            }
            double board = left + right;
            double topBottom = top + bottom;
            double childw = childWidth + blank;
            double innerWidth = width - board;
            double innerHeight = height - topBottom;
            int columnCount = (int)Math.Truncate(innerWidth / childw);
            childw = innerWidth / columnCount;
            childWidth = childw - blank;
            // 除3是为了控制 商品项目不要拉伸太长
            double childh = (childWidth * 2 / 3) + 82 - 6 + blank;
            int rowCount = (int)Math.Truncate(innerHeight / childh);
            childh = innerHeight / rowCount;
            // The stretched height, less the gap, is capped at the width plus 76 so cells do not
            // grow too tall.
            if (childh - blank > childWidth + 82 - 6)
            {
                childh = childWidth + 82 - 6;
            }
            int pageCount = rowCount * columnCount;

            var childrenWidth = innerWidth / columnCount - blank;
            if (childrenWidth < 0)
            {
                childSize = default(Size);
                return false;
            }
            childSize = new Size(childrenWidth + 6, childh - blank);
            bottom = bottom + innerHeight - rowCount * childh;
            if (PageCount != pageCount)
            {
                PageCount = pageCount;
                _pageCountChanged = true;
            }

            RowCount = rowCount;
            ColumnCount = columnCount;

            panelPaddingLeft = left + 3;
            panelPaddingRight = top + 3;
            childMarginLeft = blank - 6;
            childMarginRight = blank - 6;
            return true;
        }

        /// <summary>
        /// 测量 小尺寸时 item 宽高
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="childSize"></param>
        /// <returns></returns>
        private bool MeasureChildSmallSize(double width, double height, out Size childSize)
        {
            double left = 6;
            double right = 14;
            double top = 6;
            double bottom = 12;
            double blank = 8;
            double childWidth = 172;
            double childHeight = 74;
            // An unbounded height yields the row cap below.

            if (width >= 1090 && width < 1400)
            {
                blank = 12;
            }
            else if (width > 1400)
            {
                blank = 16;
                left = 0;
                right = 16;
                top = 0;
                bottom = 14;
            }

            double board = left + right;
            double topBottom = top + bottom;
            double childw = childWidth + blank;
            double childh = childHeight + blank;
            double innerWidth = width - board;
            double innerHeight = height - topBottom;
            int columnCount = (int)Math.Truncate(innerWidth / childw);
            int rowCount = double.IsInfinity(innerHeight) ? int.MaxValue : (int)Math.Truncate(innerHeight / childh);

            // From 1000 up to 1400 wide, any count above 5 becomes 6; above 1400, any count above
            // 6 becomes 7. At 1200 wide the inner width is 1180 and 1180/184 gives 6 columns, so
            // cells are about 190.7 by 80.
            if (width >= 1000 && width < 1400 && columnCount > 5)
            {
                columnCount = 6;
            }
            else if (width > 1400 && columnCount > 6)
            {
                columnCount = 7;
            }

            // The cap of 8 rows also limits int.MaxValue, so PageCount stays finite.
            if (rowCount > 8)
            {
                rowCount = 8;
            }

            int pageCount = rowCount * columnCount;

            var childrenWidth = innerWidth / columnCount - blank;
            if (childrenWidth < 0)
            {
                childSize = default(Size);
                return false;
            }

            // Only the width fills the space; leftover height stays empty below the last row.
            childSize = new Size(childrenWidth + 6, childHeight + 6);
            bottom = bottom + innerHeight - rowCount * childh;
            if (PageCount != pageCount)
            {
                PageCount = pageCount;
                _pageCountChanged = true;
            }

            RowCount = rowCount;
            ColumnCount = columnCount;

            panelPaddingLeft = left + 3;
            panelPaddingRight = top + 3;
            childMarginLeft = blank - 6;
            childMarginRight = blank - 6;
            return true;
        }

        /// <summary>
        /// 测量 正常尺寸时 item 宽高
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="childSize"></param>
        /// <returns></returns>
        private bool MeasureChildNormalSize(double width, double height, out Size childSize)
        {
            double left = 6;
            double right = 14;
            double top = 6;
            double bottom = 12;
            double blank = 8;
            double childWidth = 232;
            double childHeight = 104;

            if (width >= 1090 && width < 1400)
            {
                blank = 12;
            }
            else if (width > 1400)
            {
                blank = 16;
                left = 0;
                right = 16;
                top = 0;
                bottom = 14;
            }

            double board = left + right;
            double topBottom = top + bottom;
            double childw = childWidth + blank;
            double childh = childHeight + blank;
            double innerWidth = width - board;
            double innerHeight = height - topBottom;
            int columnCount = (int)Math.Truncate(innerWidth / childw);
            int rowCount = (int)Math.Truncate(innerHeight / childh);

            if (width >= 1000 && width < 1400 && columnCount > 5)
            {
                columnCount = 5;
            }
            else if (width > 1400 && columnCount > 6)
            {
                columnCount = 6;
            }

            if (rowCount > 8)
            {
                rowCount = 8;
            }

            int pageCount = rowCount * columnCount;

            var childrenWidth = innerWidth / columnCount - blank;
            if (childrenWidth < 0)
            {
                childSize = default(Size);
                return false;
            }

            childSize = new Size(childrenWidth + 6, childHeight + 6);
            bottom = bottom + innerHeight - rowCount * childh;
            if (PageCount != pageCount)
            {
                PageCount = pageCount;
                _pageCountChanged = true;
            }

            RowCount = rowCount;
            ColumnCount = columnCount;

            panelPaddingLeft = left + 3;
            panelPaddingRight = top + 3;
            // Child sizes include an extra 6, so each gap is the profile's blank minus 6; with
            // blank 12 the gap is 6.
            childMarginLeft = blank - 6;
            childMarginRight = blank - 6;
            return true;
        }

        /// <summary>
        /// Returns early until a measure pass has set a positive ColumnCount, or when there are no
        /// children. The local top is the x coordinate and left is the y coordinate. With starting
        /// x 9, gap 6 and width 190, the first child is placed at x 15 and the second at 211. After
        /// every ColumnCount-th child, x resets and y advances by the child height plus the
        /// vertical gap.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (ColumnCount <= 0)
            {
                return finalSize;
            }

            if (InternalChildren.Count == 0) return finalSize;
            double top = panelPaddingLeft; //第一个元素的左上角坐标
            double left = panelPaddingRight + childMarginRight;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                top += childMarginLeft;
                UIElement element = InternalChildren[i] as UIElement;
                element.Arrange(new Rect(new Point(top, left), childSize));
                if ((i + 1) % ColumnCount == 0)//换行
                {
                    top = panelPaddingLeft;
                    left += childSize.Height + childMarginRight;
                }
                else
                {
                    top += childSize.Width;
                }
            }

            return finalSize;
        }

        #endregion override function

        // 每页数量变化标志
        private bool _pageCountChanged = false;
    }
}
