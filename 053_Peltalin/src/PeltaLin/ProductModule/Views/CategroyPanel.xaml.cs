/*
 * Shows a list of category items as CategoryControl tiles in a grid named panel, with previous and
 * next buttons whose visibility and enabled state follow DataSize, PageSize and PageNum. Every
 * render-size change restarts a 20 ms background timer, so only the last change in a burst runs
 * CaculatePageSize. That method picks the column count from the width, sets PageSize and refills
 * the tiles. Assigning DataSource runs RefreshNodes, which first settles rows and buttons through
 * CheckOnRow and then binds tile i to list item i, starting from index 0. The click handlers
 * change only PageNum and the buttons; the tiles change only when DataSource is reassigned or the
 * page size changes.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using PeltaLin.Core;
using System.Collections.Generic;

namespace PeltaLin.ProductModule.Views
{
    public partial class CategroyPanel : UserControl
    {
        public CategroyPanel()
        {
            InitializeComponent();

            // The timer must exist before the first OnRenderSizeChanged call, which uses it
            // without a null check.
            InitSizeChangedMonitor();
        }

        #region 属性

        /// <summary>
        /// Current page, 1 by default; CheckOnRow reads it, and only the two click handlers here
        /// change it.
        /// </summary>
        public int PageNum
        {
            get { return (int)GetValue(PageNumProperty); }
            set { SetValue(PageNumProperty, value); }
        }

        public static readonly DependencyProperty PageNumProperty =
            DependencyProperty.Register("PageNum", typeof(int),
            typeof(CategroyPanel), new PropertyMetadata(1));


        /// <summary>
        /// cachePageSize is updated only through this setter, so a value set straight on
        /// PageSizeProperty, for example by a binding, leaves the field unchanged.
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set 
            {
                cachePageSize = value;
                SetValue(PageSizeProperty, value);
                InvalidateProperty(PageSizeProperty);
            }
        }

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int),
            typeof(CategroyPanel), new PropertyMetadata(0));

        /// <summary>
        /// Total item count that decides between one and two rows and whether the paging buttons
        /// show; it is separate from DataSource.Count, which only limits how many tiles get data.
        /// </summary>
        public int DataSize
        {
            get { return (int)GetValue(DataSizeProperty); }
            set
            {
                SetValue(DataSizeProperty, value);
            }
        }

        public static readonly DependencyProperty DataSizeProperty =
            DependencyProperty.Register("DataSize", typeof(int),
            typeof(CategroyPanel), new PropertyMetadata(0));


        private DispatcherTimer panelSizeChangeMonitor;
        /// <summary>
        /// Last page size set through PageSize; CaculatePageSize compares against it so that the
        /// tiles are refilled only when the size actually changes.
        /// </summary>
        private int cachePageSize;

        private void InitSizeChangedMonitor()
        {
            // Background priority lets the tick run after pending layout and input work on the
            // dispatcher.
            panelSizeChangeMonitor = new DispatcherTimer(DispatcherPriority.Background);
            panelSizeChangeMonitor.Interval = new TimeSpan(0, 0, 0, 0, 20);
            panelSizeChangeMonitor.Tick += PanelSizeChangeMonitor_Tick;
        }

        private void PanelSizeChangeMonitor_Tick(object sender, EventArgs e)
        {
            // Stopping makes the timer one-shot, so each burst of size changes leads to a single
            // recalculation.
            panelSizeChangeMonitor.Stop();
            CaculatePageSize();
        }

        /// <summary>
        /// 设置每页显示的数量,行数为固定2.列数计算得出
        /// </summary>
        protected virtual void CaculatePageSize()
        {
            if (panel == null)
            {
                return;
            }

            // 8 pixels of the panel width are left out before tiles are fitted.
            double w = panel.ActualWidth - 8;
            int rows = 2;
            int columns;

            var width1 = 132;
            var width2 = 200;

            // Each candidate tile width gives a whole number of columns and a leftover, and the
            // width with the smaller leftover wins. Example: ActualWidth 708 gives w 700, which
            // fits 5 columns with 40 left at width 132 and 3 columns with 100 left at width 200,
            // so 5 columns. ActualWidth 808 gives leftovers 8 and 0, so 4 columns. Any w under 132
            // gives 0 columns and a page size of 0.
            var column1 = (int)(w / width1);
            var column2 = (int)(w / width2);
            var offset1 = w % width1;
            var offset2 = w % width2;
            if (offset1 < offset2)//可排更多列
            {
                columns = column1;
            }
            else
            {
                columns = column2;
            }

            // When every item counted by DataSize fits in one row, the grid drops to a single row;
            // 0 columns with DataSize 0 also lands here.
            if (columns >= DataSize)
            {
                if (panel.Rows != 1)
                {
                    panel.Rows = 1;
                }
            }
            else
            {
                if (panel.Rows != rows)
                {
                    panel.Rows = rows;
                }
            }
            if (panel.Columns != columns)
            {
                panel.Columns = columns;
            }
            // The page size always counts two rows, even when the grid was just set to one row
            // above.
            int pageSize = columns * rows;

            // The tiles are refilled from the current DataSource only when the size changed, so
            // repeated ticks at the same width touch only rows and columns.
            if (cachePageSize != pageSize)
            {
                PageSize = pageSize;
                RefreshNodes(DataSource);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Stopping before starting restarts the 20 ms countdown, so the recalculation waits
            // until resizing has paused.
            if (panelSizeChangeMonitor.IsEnabled)
            {
                panelSizeChangeMonitor.Stop();
            }
            panelSizeChangeMonitor.Start();
        }

        #endregion

        /// <summary>
        /// 绑定集合.
        /// </summary>
        public IList DataSource
        {
            get
            {
                return (IList)GetValue(DataSourceProperty);
            }
            set
            {
                SetValue(DataSourceProperty, value);
            }
        }

        /// <summary>
        /// 绑定集合的依赖关系.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(IList), typeof(CategroyPanel),
                new PropertyMetadata(new object[0], OnDataSourceChanged));


        /// <summary>
        /// 绑定集合有变化激发的事件.
        /// </summary>
        public event EventHandler DataSourceChanged;

        /// <summary>
        /// 当绑定集合发生变化.用于清除已显示部分的内容.并显示最新集合的数据.
        /// </summary>
        /// <param name="d">依赖对象.</param>
        /// <param name="e">依赖属性变化的参数集合.</param>
        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CategroyPanel itemsControl = d as CategroyPanel;
            if (itemsControl != null)
            {
                IList newList = e.NewValue as IList;
                // A null new value reaches RefreshNodes, which treats it as an empty list.
                itemsControl.RefreshNodes(newList);

                // Handlers run after the tiles are refilled, so they see the new contents.
                if (itemsControl.DataSourceChanged != null)
                {
                    itemsControl.DataSourceChanged(itemsControl, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 创建节点.
        /// </summary>
        /// <param name="createNum">需要创建的数量.</param>
        private void CreateNodes(int createNum)
        {
            for (int i = 0; i < createNum; i++)
            {
                CreateNode();
            }
        }

        /// <summary>
        /// 创建一个节点并添加到Panel容器中.此为无论任何样式都继续增加新的节点.用于刷新时添加的节点.
        /// </summary>
        private void CreateNode()
        {
            CategoryControl node = new CategoryControl();
            // New tiles get a fixed height of 40 and the default CategoryControl look; they get no
            // data until RefreshNodes binds them.
            node.Height = 40;
            panel.Children.Add(node);
        }

        /// <summary>
        /// Sets the row count and the paging buttons from DataSize, PageSize and PageNum, replacing
        /// the rows CaculatePageSize chose.
        /// </summary>
        private void CheckOnRow(int dataCount)
        {
            // When one row holds all items there is nothing to page through, so both buttons are
            // hidden.
            if (panel.Columns >= DataSize)
            {
                panel.Rows = 1;
                Const_Button_Next.Visibility = Visibility.Collapsed;
                Const_Button_Previous.Visibility = Visibility.Collapsed;
            }
            else
            {
                panel.Rows = 2;
                // Counts the items covered up to and including the current page. Example: PageSize
                // 8 on page 2 gives 16. With DataSize 12, both buttons show, next is disabled and
                // previous is enabled. With DataSize 8 on page 1, both buttons stay hidden.
                int pageCount = PageSize * PageNum;
                if (DataSize <= pageCount && PageNum == 1)
                {
                    Const_Button_Next.Visibility = Visibility.Collapsed;
                    Const_Button_Previous.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Const_Button_Next.Visibility = Visibility.Visible;
                    Const_Button_Previous.Visibility = Visibility.Visible;
                    if (DataSize <= pageCount)
                    {
                        if (Const_Button_Next.IsEnabled)
                        {
                            Const_Button_Next.IsEnabled = false;
                        }
                    }
                    else
                    {
                        if (!Const_Button_Next.IsEnabled)
                        {
                            Const_Button_Next.IsEnabled = true;
                        }
                    }
                    if (PageNum == 1)
                    {
                        if (Const_Button_Previous.IsEnabled)
                        {
                            Const_Button_Previous.IsEnabled = false;
                        }
                    }
                    else
                    {
                        if (!Const_Button_Previous.IsEnabled)
                        {
                            Const_Button_Previous.IsEnabled = true;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 刷新节点的显示内容.
        /// </summary>
        /// <param name="dataSource"></param>
        private void RefreshNodes(IList dataSource)
        {
            if (dataSource == null)
            {
                dataSource = new object[0];
            }
            if (panel == null)
            {
                return;
            }
            int dataCount = dataSource.Count;
            // CheckOnRow runs first because it can change panel.Rows, and needCount below depends
            // on it.
            this.CheckOnRow(dataCount);

            // Number of tiles the current grid should hold; for example, 2 rows by 4 columns gives
            // 8.
            int needCount = panel.Rows * panel.Columns;

            // Tiles are only ever added here, never removed; any extras are collapsed at the end.
            int createCount = needCount - panel.Children.Count;

            if (createCount > 0)
            {
                //因为切换页面时.会从大页面切换到少的页面.所以需要添加新节点
                CreateNodes(createCount);
            }

            //如果显示的数据项大于展开器面板的数量.以展开器面板的数量为准.如果小于.则仅仅循环数据量的数量.
            for (int i = 0; i < dataCount && i < panel.Children.Count; i++)
            {
                FrameworkElement node = panel.Children[i] as FrameworkElement;
                if (node != null)
                {
                    // Tile i always shows item i of the given list; items past the last tile are
                    // not shown.
                    node.DataContext = dataSource[i];
                    if (!node.IsVisible)
                    {
                        node.Visibility = Visibility.Visible;
                    }
                    if (!node.IsEnabled)
                    {
                        node.IsEnabled = true;
                    }
                }
            }
            //如果显示的数据项和面板数相等.则不需要循环剩余部分.
            //否则如果小于需要显示的数量.则代表前面已经没有足够的数据项可以显示.
            //此时需要将剩余的内容清除.防止跳页时,前面页面的内容还在显示
            if (dataCount < needCount)
            {
                for (int i = dataCount; i < needCount && i < panel.Children.Count; i++)
                {
                    FrameworkElement node = panel.Children[i] as FrameworkElement;
                    if (node != null)
                    {
                        // Tiles without an item stay visible but empty and disabled, so the grid
                        // keeps its full shape and those tiles cannot be clicked.
                        node.DataContext = null;
                        node.IsEnabled = false;
                        if (!node.IsVisible)
                        {
                            node.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            //以上的情况需要PageSize大于0.如果切换页面时.PageSize小于0.会导致显示面板的子项面板中的内容没有被清除.
            //已经超出显示面板的子项节点如果纯在会影响显示结果.所以要将超出的节点隐藏
            if (panel.Children.Count > needCount)
            {
                // Tiles left over from a larger grid are collapsed; for example, 10 tiles after
                // shrinking to 2 by 4 leaves tiles 8 and 9 collapsed, so they no longer take up
                // cells.
                for (int i = needCount; i < panel.Children.Count; i++)
                {
                    UIElement node = panel.Children[i];
                    if (node != null && node.Visibility != Visibility.Collapsed)
                    {
                        node.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 产品菜单左滚动事件实现
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Const_Button_Previous_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the button on reaching page 1 keeps clicks from taking the page below 1;
            // the tiles are not refreshed here.
            PageNum = PageNum - 1;
            if (PageNum == 1)
            {
                Const_Button_Previous.IsEnabled = false;
            }

        }

        /// <summary>
        /// 产品菜单右滚动事件实现
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Const_Button_Next_Click(object sender, RoutedEventArgs e)
        {
            PageNum = PageNum + 1;
            // Example: with PageSize 8 and DataSize 20, next stays enabled on page 2 because 16 is
            // less than 20, and it is disabled on page 3 because 24 is at least 20.
            if (DataSize <= PageNum * PageSize)
            {
                Const_Button_Next.IsEnabled = false;
            }
        }

    }
}
