/*
 * Lays out table tiles as a fixed grid sized to the available space and the screen.
 * MeasureOverride shrinks that space when the screen holding the shared space-manage view model's
 * window is too narrow. It then gets column and row counts from GetColAndRow, derives one cell
 * size, and stores Column, Row, ChildSize and PageCount. ArrangeOverride places children left to
 * right in that grid, so it depends on a prior measure pass.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.ChineseFoodPage;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views
{
    public class TablePanel : Panel
    {
        /// <summary>
        /// Defaults to 1 until the first measure pass; it binds two-way by default, so a bound
        /// view-model property receives each computed row-times-column count.
        /// </summary>
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.RegisterAttached("PageCount",
            typeof(int),
            typeof(TablePanel),
            new FrameworkPropertyMetadata(
                1,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));
        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        /// <summary>
        /// 栏位数
        /// </summary>
        private int Column { get; set; }

        /// <summary>
        /// 行数
        /// </summary>
        private int Row { get; set; }

        /// <summary>
        /// 子控件最大宽度
        /// </summary>
        private System.Windows.Size ChildSize { get; set; }


        #region 重写方法 

        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            // An unbounded or NaN size, as a scroll viewer passes, falls back to 1180 by 608.
            if (double.IsInfinity(availableSize.Width)
                    || double.IsNaN(availableSize.Width)
                    || double.IsInfinity(availableSize.Height)
                    || double.IsNaN(availableSize.Height))
            {
                availableSize = new System.Windows.Size(1180, 608);
            }

            var handleWindow = ChineseFoodSpaceManageViewModel.Current.WindowHandle;
            var sysScreen = System.Windows.Forms.Screen.FromHandle(handleWindow);
            if (sysScreen != null && sysScreen.WorkingArea != null)
            {
                // The added 186 (8 + 30 + 12 + 136) is the space outside the panel, including the
                // side buttons. Example: width 1180 on a 1280-wide working area overshoots by 86,
                // giving 1094 by 522; working areas under 1024 wide are left alone.
                if (sysScreen.WorkingArea.Width >= 1024
                    && sysScreen.WorkingArea.Width < availableSize.Width + (8 + 30 + 12 + 136))
                {
                    // 如果屏幕工作区域宽度不足
                    // 需要缩小控件
                    double decreasedSize = availableSize.Width + (8 + 30 + 12 + 136) - sysScreen.WorkingArea.Width;
                    availableSize = new System.Windows.Size(availableSize.Width - decreasedSize, availableSize.Height - decreasedSize);
                }
            }
            // 根据可视宽度设置每个子控件的最大尺寸
            double childMaxWidth = 196;
            double childMaxHeight = 106;

            var totalWidth = availableSize.Width;
            int col = 0, row = 0;
            GetColAndRow(availableSize.Width + (8 + 30 + 12 + 136), availableSize.Height, out col, out row);   //包括左右按钮的距离
            // At 838 or wider the configured column count is kept, and cells share the width after
            // 4-pixel gaps and 8 pixels of margin. For example, (1094 - (3 * 4 + 8)) / 4 = 268.5.
            if (availableSize.Width >= 838)
            {                
                childMaxWidth = (availableSize.Width - ((col - 1) * 4 + 8)) / col;
            }
            else
            {
                // Narrower panels derive columns from the 196-pixel cell plus gap: 700 gives 3
                // columns of (700 - 16) / 3 = 228. Below 200 the count is 0, the double division
                // gives infinity rather than throwing, and one 220-wide column replaces it.
                col = (int)Math.Floor(availableSize.Width / (childMaxWidth + 4));
                childMaxWidth = (availableSize.Width - ((col - 1) * 4 + 8)) / col;
                if (col <= 0)
                {
                    childMaxWidth = 220;
                    col = 1;
                }
            }

            if (row <= 0)
            {
                row = 1;
            }
            // Heights under 106 keep the 106 default; otherwise rows share the height, e.g. (522 -
            // (2 * 4 + 8)) / 3 ≈ 168.7.
            if (availableSize.Height >= childMaxHeight)
            {
                childMaxHeight = (availableSize.Height - ((row - 1) * 4 + 8)) / row;
            }

            PageCount = (row * col);
            Column = col;
            Row = row;
            ChildSize = new System.Windows.Size()
            {
                Width = childMaxWidth,
                Height = childMaxHeight
            };
            foreach (System.Windows.UIElement child in InternalChildren)
            {
                child.Measure(this.ChildSize);
            }
            return availableSize;
        }

        /// <summary>
        /// 布局子面板
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // Starting at (4, 4), each child moves x on by cell width plus 4. After every Column
            // children, y grows by cell height plus 4 and x returns to 4. Children past PageCount
            // keep flowing into rows below the page.
            double childLeft = 4, childTop = 4;
            int index = 0;
            foreach (System.Windows.UIElement child in InternalChildren)
            {
                child.Arrange(new System.Windows.Rect(new System.Windows.Point(childLeft, childTop), this.ChildSize));
                childLeft += this.ChildSize.Width;
                index++;
                if (index % Column == 0)
                { 
                    childTop += ChildSize.Height;
                    childTop += 4;
                    childLeft = 0;
                }
                childLeft += 4;
            }
            return finalSize;
        }

        #endregion 重写方法

        

        /// <summary>
        /// Starts from 5 rows and the configured column count (default 4), reread on each measure.
        /// Columns are capped at 4 below 1024, 5 below 1280, 6 below 1366, 7 below 1600, 8 below
        /// 1920 and 9 above. A capping branch ends the chain, so rows become 6 only in the
        /// 1366–1920 branches and 7 from 1920. A height under 608 forces 3 rows.
        /// </summary>
        private void GetColAndRow(double width, double height, out int col, out int row)
        {
            row = 5;

            var systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            col = Convert.ToInt32(systemSettingRepo.GetValue(SystemSettingKey.ChineseFood_ListLayout_ColumnCount , "4"));
            if (width < 1024 && col > 4)
            {
                col = 4;
            }
            else if (width < 1280 && col > 5)
            {
                col = 5;
            }
            else if (width < 1366 && col > 6)
            {
                col = 6;
            }
            else if (width < 1440 && col > 7)
            {
                col = 7;
            }
            else if (width < 1600)
            {
                if (col > 7)
                {
                    col = 7;
                }
                if(width > 1366)
                {
                    row = 6;
                }
            }
            else if (width < 1920)
            {
                if(col > 8)
                {
                    col = 8;
                }
                row = 6;
            }
            else
            {
                if (col > 9)
                {
                    col = 9;
                }
                row = 7;
            }
            if(height < 608)
            {
                row = 3;
            }
        }
    }
}
