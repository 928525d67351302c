/*
 * An ItemsControl that fits as many fixed-width columns as the offered width allows and reports
 * how many items make one page. Its default items panel is AutoColumnItemsControlPanel. On each
 * measure with a finite width, SizeToPageCount divides the width by DefaultCellWidth and passes
 * columns, RowsCount and their product to SetPageInfo, which writes the dependency properties and,
 * once a UniformGrid has been stored in ItemsHostUniformGrid, that grid's Rows and Columns.
 * PageCountValue holds the last computed count, which OnPageCountChanged restores when something
 * else writes a different PageCount.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace PeltaLin.WPFControls
{
    public class AutoColumnItemsControl : ItemsControl
    {
        public static readonly DependencyProperty RowsCountProperty
            = DependencyProperty.RegisterAttached(
                "RowsCount",
                typeof(int),
                typeof(AutoColumnItemsControl),
                new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty ColumnsCountProperty
            = DependencyProperty.RegisterAttached(
                "ColumnsCount",
                typeof(int),
                typeof(AutoColumnItemsControl),
                new FrameworkPropertyMetadata(1));

        /// <summary>
        /// Binds two-way by default so each computed count reaches the bound source;
        /// OnPageCountChanged then undoes outside writes.
        /// </summary>
        [Bindable(true, BindingDirection.TwoWay)]
        public static readonly DependencyProperty PageCountProperty
            = DependencyProperty.RegisterAttached(
                "PageCount",
                typeof(int),
                typeof(AutoColumnItemsControl),
                new FrameworkPropertyMetadata(1,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
                    FrameworkPropertyMetadataOptions.Journal, OnPageCountChanged)
                );

        public static readonly DependencyProperty DefaultCellWidthProperty
            = DependencyProperty.RegisterAttached(
                "DefaultCellWidth",
                typeof(double),
                typeof(AutoColumnItemsControl),
                new FrameworkPropertyMetadata(50d));

        /// <summary>
        /// Overrides the ItemsPanel default for this type only, so an ItemsPanel set in XAML still
        /// replaces it.
        /// </summary>
        static AutoColumnItemsControl()
        {
            ItemsPanelProperty.OverrideMetadata(
                typeof(AutoColumnItemsControl),
                new FrameworkPropertyMetadata(GetDefaultPanel()));
        }

        private static ItemsPanelTemplate GetDefaultPanel()
        {
            FrameworkElementFactory fe = new FrameworkElementFactory(typeof(AutoColumnItemsControlPanel), "PART_ItemsPanel");
            ItemsPanelTemplate ipt = new ItemsPanelTemplate(fe);
            // The template is sealed before it becomes the single default value shared by every
            // instance.
            ipt.Seal();
            return ipt;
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
            var _this = (AutoColumnItemsControl)d;
            // A reset is scheduled only when the new value differs from the last computed count
            // and that count is non-zero; e.g. computed 8, a binding writes 3, and at Loaded
            // priority PageCount is set back to 8. While the computed count is 0, outside values
            // stand.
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

        public virtual void SizeToPageCount()
        {
            SizeToPageCount(ActualWidth);
        }

        /// <summary>
        /// Held through a WeakReference so the control does not keep the panel alive; the getter
        /// returns null before the panel registers or after it is collected. The setter copies
        /// RowsCount and ColumnsCount onto the grid when PageCount is positive.
        /// </summary>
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

        private void SizeToPageCount(double width)
        {
            var dw = DefaultCellWidth;
            // A zero cell width leaves page info untouched instead of dividing by zero.
            if (dw == 0)
                return;

            // Only columns come from the width; rows stay at RowsCount. E.g. width 230 and cell 50
            // give 4.6, truncated to 4 columns, and with 2 rows PageCount becomes 8.
            int column = (int)Math.Truncate(width / dw);

            var pageCount = column * RowsCount;

            SetPageInfo(pageCount, RowsCount, column);
        }

        public void SetPageInfo(int pageCount, int rows, int columns)
        {
            // Recorded before PageCount is written so the change callback sees a matching value
            // and schedules no reset; each property is then written only when it differs, avoiding
            // needless change notifications.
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

        protected override Size MeasureOverride(Size constraint)
        {
            // Page info is recomputed on every measure pass from the width it is offered, when that width is finite.
            if (!double.IsInfinity(constraint.Width))
                SizeToPageCount(constraint.Width);
            return base.MeasureOverride(constraint);
        }
    }
}
