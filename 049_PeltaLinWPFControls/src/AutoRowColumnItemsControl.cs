/*
 * An ItemsControl that fills its area with a grid of fixed-size cells, deriving columns from the
 * width and rows from the height, and reporting columns times rows as PageCount. SizeToPageCount
 * runs on every render size change and, under set conditions, once during measure. It hands off to
 * the SetLayout delegate when one is set; otherwise it computes the cell size, calls SetPageInfo
 * to update the properties and any registered UniformGrid, and moves the height left below the
 * last full row into bottom padding. PageCountValue and OnPageCountChanged keep the computed count
 * in place against outside writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;

namespace PeltaLin.WPFControls
{
    public class AutoRowColumnItemsControl : ItemsControl
    {
        public static readonly DependencyProperty DefaultCellHeightProperty
            = DependencyProperty.RegisterAttached(
                "DefaultCellHeight",
                typeof(double),
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(0d));

        /// <summary>
        /// Cell height as a multiple of cell width, used only when DefaultCellHeight is not
        /// positive; e.g. rate 1.5 with width 40 gives 60.
        /// </summary>
        public static readonly DependencyProperty HeightRateProperty
            = DependencyProperty.RegisterAttached(
                "HeightRate",
                typeof(double),
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(0d));

        public static readonly DependencyProperty RowsCountProperty
            = DependencyProperty.RegisterAttached(
                "RowsCount",
                typeof(int),
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty ColumnsCountProperty
            = DependencyProperty.RegisterAttached(
                "ColumnsCount",
                typeof(int),
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(1));

        [Bindable(true, BindingDirection.TwoWay)]
        public static readonly DependencyProperty PageCountProperty
            = DependencyProperty.RegisterAttached(
                "PageCount",
                typeof(int),
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(1,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
                    FrameworkPropertyMetadataOptions.Journal, OnPageCountChanged)
                );

        public static readonly DependencyProperty DefaultCellWidthProperty
            = DependencyProperty.RegisterAttached(
                "DefaultCellWidth",
                typeof(double),
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(50d));

        public static readonly DependencyProperty ChildrenMarginProperty
            = DependencyProperty.RegisterAttached(
                "ChildrenMargin",
                typeof(Thickness),
                typeof(AutoRowColumnItemsControl),
                new PropertyMetadata(new Thickness(0d)));

        static AutoRowColumnItemsControl()
        {
            ItemsPanelProperty.OverrideMetadata(
                typeof(AutoRowColumnItemsControl),
                new FrameworkPropertyMetadata(GetDefaultPanel()));
        }

        private static ItemsPanelTemplate GetDefaultPanel()
        {
            FrameworkElementFactory fe = new FrameworkElementFactory(typeof(AutoRowColumnItemsControlPanel), "PART_ItemsPanel");
            ItemsPanelTemplate ipt = new ItemsPanelTemplate(fe);
            ipt.Seal();
            return ipt;
        }

        public double DefaultCellHeight
        {
            get { return (double)GetValue(DefaultCellHeightProperty); }
            set { SetValue(DefaultCellHeightProperty, value); }
        }

        public double HeightRate
        {
            get { return (double)GetValue(HeightRateProperty); }
            set { SetValue(HeightRateProperty, value); }
        }

        public int RowsCount
        {
            get { return (int)GetValue(RowsCountProperty); }
            set { SetValue(RowsCountProperty, value); }
        }

        public int ColumnsCount
        {
            get { return (int)GetValue(ColumnsCountProperty); }
            set { SetValue(ColumnsCountProperty, value); }
        }

        private static void OnPageCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = (AutoRowColumnItemsControl)d;
            // An outside PageCount that differs from a non-zero computed count is put back at
            // Loaded priority.
            if((int)e.NewValue != _this.PageCountValue && _this.PageCountValue != 0)
            {
                _this.Dispatcher.BeginInvoke(new Action(() => {
                    _this.PageCount = _this.PageCountValue;
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }

        private int PageCountValue { get; set; }

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        public double DefaultCellWidth
        {
            get { return (double)GetValue(DefaultCellWidthProperty); }
            set { SetValue(DefaultCellWidthProperty, value); }
        }

        public Thickness ChildrenMargin
        {
            get { return (Thickness)GetValue(ChildrenMarginProperty); }
            set { SetValue(ChildrenMarginProperty, value); }
        }



        protected internal UniformGrid ItemsHostUniformGrid
        {
            get { return (itemsHostUniformGrid?.IsAlive == true) ? (itemsHostUniformGrid.Target as UniformGrid) : null; }
            set
            {
                itemsHostUniformGrid = new WeakReference(value);
                if (PageCount > 0)
                {
                    value.Rows = RowsCount;
                    value.Columns = ColumnsCount;
                }
            }
        }

        private WeakReference itemsHostUniformGrid;

        /// <summary>
        /// When set, it fully replaces the built-in sizing: it receives the control, width and
        /// height, and the default cell math, the SetPageInfo call and the padding change are all
        /// skipped.
        /// </summary>
        public Action<AutoRowColumnItemsControl, double, double> SetLayout { get; set; }

        public void SizeToPageCount()
        {
            SizeToPageCount(ActualWidth, ActualHeight);
        }

        private void SizeToPageCount(double width, double height)
        {
            if (SetLayout is not null)
            {
                //基于自定义排版处理器
                SetLayout(this, width, height);
                return;
            }
            var dw = DefaultCellWidth;
            // Unlike AutoColumnItemsControl, a zero cell width falls back to 50 rather than
            // stopping.
            if (dw == 0) dw = 50d;

            var dh = DefaultCellHeight;
            // Cell height is chosen in order: DefaultCellHeight if positive, else HeightRate times
            // cell width, else 50.
            if (dh <= 0) dh = HeightRate * dw;
            if (dh <= 0)
            {
                dh = 50d;
            }

            // Worked case: width 230, height 170 and a 50 by 40 cell give 4 columns, rf 4.25 and 4
            // rows, so pageCount is 16 and 170 - 160 = 10 is left for bottom padding.
            int column = (int)(Math.Truncate(width / dw));

            var rf = height / dh;

            var row = (int)Math.Truncate(rf);
            // At least one row is kept even when the height is below one cell; columns get no such
            // floor, so a width under one cell yields 0 columns and a page count of 0.
            if (row == 0) row = 1;

            var rh = height - (dh * row);

            var pageCount = column * row;

            SetPageInfo(pageCount, row, column);

            // Leftover height goes to bottom padding while the other three sides are kept, and it
            // is assigned only when it differs from the current bottom value.
            if (Padding.Bottom != rh)
                Padding = new Thickness(Padding.Left, Padding.Top, Padding.Right, height - (dh * row));
        }

        public void SetPageInfo(int pageCount, int rows, int columns)
        {
            PageCountValue = pageCount;
            if (PageCount != pageCount)
                PageCount = pageCount;
            if (RowsCount != rows)
                RowsCount = rows;
            if (ColumnsCount != columns)
                ColumnsCount = columns;

            UniformGrid grid = ItemsHostUniformGrid;
            if (grid is null)
                return;

            if (grid.Columns != columns)
                grid.Columns = columns;
            if (grid.Rows != rows)
                grid.Rows = rows;
        }

        /// <summary>
        /// Set once the measure-time sizing below has run; nothing shown here clears it.
        /// </summary>
        bool loaded = false;
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Recomputes from the new render size on every size change, before the base handling
            // runs.
            SizeToPageCount(sizeInfo.NewSize.Width, sizeInfo.NewSize.Height);
            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The measure-time sizing runs once, and only if PageCount has an active binding and
            // both constraint sides are finite, so the bound source gets a page count before the
            // first render size change.
            var expression = GetBindingExpression(PageCountProperty);
            if (!loaded && expression != null && expression.Status == BindingStatus.Active
                && !double.IsInfinity(constraint.Width) && !double.IsInfinity(constraint.Height))
            {
                SizeToPageCount(constraint.Width, constraint.Height);
                loaded = true;
            }

            return base.MeasureOverride(constraint);
        }
    }
}
