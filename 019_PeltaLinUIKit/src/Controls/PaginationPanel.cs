/*
 * Base panel for the paginated layouts. It holds PageSize, Rows and Columns as dependency
 * properties that derived panels write during measure. It passes actual PageSize changes to the
 * virtual OnPageSizeChanged so that subclasses can react.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 这里的所有panel,都是起到展示item的容器，监听pageSize是为了计算当前页
    /// </summary>
    public class PaginationPanel : Panel
    {
        #region PageSizeProperty

        /// <summary>
        /// Defaults to 0; the change callback passes new values on to OnPageSizeChanged.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(PaginationPanel),
                new PropertyMetadata(0, PageSizePropertyChangedCallback));
        #endregion

        #region PageSize

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        private static void PageSizePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PaginationPanel panel = d as PaginationPanel;

            // Equal old and new values return early, so OnPageSizeChanged runs only for an actual
            // change.
            if ((int)e.NewValue == (int)e.OldValue)
            {
                return;
            }
            // The cast gives null for other DependencyObject types, and those are ignored.
            if (panel != null)
            {
                panel.OnPageSizeChanged((int)e.NewValue);
            }
        }

        #endregion

        #region Rows/Columns
        /// <summary>
        /// Empty by default; DynamicUniformGrid sets PageSize inside MeasureOverride, so overrides
        /// run during a measure pass.
        /// </summary>
        protected virtual void OnPageSizeChanged(int pageSize)
        {

        }

        /// <summary>
        /// Plain metadata with a default of 0: these properties report the grid shape and do not
        /// trigger layout themselves.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(PaginationPanel),
                new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(PaginationPanel),
                new PropertyMetadata(0));

        /// <summary>
        /// 当前行数
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        /// <summary>
        /// 当前列数
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }
        #endregion
    }
}
