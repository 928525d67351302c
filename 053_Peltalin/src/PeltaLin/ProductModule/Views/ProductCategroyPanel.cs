/*
 * Templated button that lays out CategoryControl tiles in the UniformGrid template part and styles
 * each tile with the resource found under CategroyStyleKey. Each render-size change restarts a 20
 * ms background timer whose single tick fixes two rows and picks the column count from the width;
 * unlike CategroyPanel, a new page size here does not refill the tiles. Assigning DataSource runs
 * RefreshNodes, which grows the tile set to the item count and gives data to children by index. It
 * then clears the children between the item count and PageSize and collapses those past PageSize.
 * panel and nodeStyle stay null until OnApplyTemplate runs, and RefreshNodes does nothing while
 * panel is null.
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
    [TemplatePart(Name = PART_Panel, Type = typeof(UniformGrid))]
    public class ProductCategroyPanel : Button
    {
        public const string PART_Panel = "PART_Panel";

        public const string CategroyStyleKey = "CategroyNodeStyle";

        /// <summary>
        /// Grid named PART_Panel in the template; it stays null if the template has no UniformGrid
        /// with that name.
        /// </summary>
        private UniformGrid panel;
        private Style nodeStyle;

        private DispatcherTimer panelSizeChangeMonitor;
        private int cachePageSize;

        #region 构造函数

        public ProductCategroyPanel()
        {
            InitSizeChangedMonitor();
        }

        #endregion

        #region 重载
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // FindResource throws when no resource has this key, so the style must be reachable
            // from this control; the style lookup runs before the panel is fetched.
            nodeStyle = this.FindResource(CategroyStyleKey) as Style;
            panel = GetTemplateChild(PART_Panel) as UniformGrid;
        }

        #endregion

        #region 属性

        public static readonly DependencyProperty PageSizeProperty =
    DependencyProperty.Register("PageSize", typeof(int),
    typeof(ProductCategroyPanel), new PropertyMetadata(0));
        /// <summary>
        /// 每页显示的数量.
        /// </summary>
        public int PageSize
        {
            // The getter reads cachePageSize rather than the dependency property, so a value set
            // straight on PageSizeProperty, for example by a binding, is not what PageSize
            // returns.
            get { return cachePageSize; }
            set 
            {
                cachePageSize = value;
                SetValue(PageSizeProperty, value);
                InvalidateProperty(PageSizeProperty);
            }
        }



        private void InitSizeChangedMonitor()
        {
            panelSizeChangeMonitor = new DispatcherTimer(DispatcherPriority.Background);
            panelSizeChangeMonitor.Interval = new TimeSpan(0, 0, 0, 0, 20);
            panelSizeChangeMonitor.Tick += PanelSizeChangeMonitor_Tick;
        }

        private void PanelSizeChangeMonitor_Tick(object sender, EventArgs e)
        {
            // One-shot: each burst of size changes ends in a single CaculatePageSize call.
            panelSizeChangeMonitor.Stop();
            CaculatePageSize();
        }

        /// <summary>
        /// 设置每页显示的数量,行数为固定2.列数计算得出
        /// </summary>
        private void CaculatePageSize()
        {
            if (panel == null)
                return;

            // Example: ActualWidth 708 gives w 700. Tiles 132 wide fit 5 with 40 left, and tiles
            // 200 wide fit 3 with 100 left, so the grid gets 5 columns and a page size of 10.
            double w = panel.ActualWidth - 8;
            int rows = 2;
            int columns;

            var width1 = 132;
            var width2 = 200;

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


            // The row count is always 2 here, whatever the item count.
            if (panel.Rows != rows)
            {
                panel.Rows = rows;
            }
            if (panel.Columns != columns)
            {
                panel.Columns = columns;
            }
            int pageSize = columns * rows;

            // PageSize changes without a refresh, so the new value first affects the tiles at the
            // next DataSource change.
            if (cachePageSize != pageSize)
            {
                PageSize = pageSize;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (panelSizeChangeMonitor.IsEnabled)
            {
                // Restarting the countdown delays the recalculation until resizing pauses.
                panelSizeChangeMonitor.Stop();
            }
            panelSizeChangeMonitor.Start();
        }

        #endregion

        #region DataSource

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
            DependencyProperty.Register("DataSource", typeof(IList), typeof(ProductCategroyPanel),
                new PropertyMetadata(new object[10], OnDataSourceChanged));


        /// <summary>
        /// 当绑定集合发生变化.用于清除已显示部分的内容.并显示最新集合的数据.
        /// </summary>
        /// <param name="d">依赖对象.</param>
        /// <param name="e">依赖属性变化的参数集合.</param>
        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProductCategroyPanel itemsControl = d as ProductCategroyPanel;
            if (itemsControl != null)
            {
                // A null value is treated as an empty list by RefreshNodes, and no event is raised
                // here.
                IList newList = e.NewValue as IList;
                itemsControl.RefreshNodes(newList);
            }
        }

        #endregion



        #region Node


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
            // nodeStyle is whatever OnApplyTemplate found.
            node.Style = nodeStyle;
            panel.Children.Add(node);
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

            // Nodes are added up to the item count, not the page size; for example, 12 items and 8
            // existing nodes adds 4.
            int createCount = dataCount - panel.Children.Count;

            if (createCount > 0)
            {
                //因为切换页面时.会从大页面切换到少的页面.所以需要添加新节点
                CreateNodes(createCount);
            }

            //如果显示的数据项大于节点容器面板的数量.以节点容器面板的数量为准.如果小于.则仅仅循环数据量的数量.
            for (int i = 0; i < dataCount && i < panel.Children.Count; i++)
            {
                Button node = panel.Children[i] as Button;
                if (node != null)
                {
                    // Only children that are Button instances receive data, with item i going to
                    // child i.
                    node.DataContext = dataSource[i];
                    if (!node.IsVisible)
                    {
                        node.Visibility = Visibility.Visible;
                    }
                }
            }
            //如果显示的数据项和面板数相等.则不需要循环剩余部分.
            //否则如果小于需要显示的数量.则代表前面已经没有足够的数据项可以显示.
            //此时需要将剩余的内容清除.防止跳页时,前面页面的内容还在显示
            if (dataCount < PageSize)
            {
                // Children between the item count and PageSize lose their data but stay visible,
                // so a short page shows empty cells instead of the previous page's items.
                for (int i = dataCount; i < PageSize && i < panel.Children.Count; i++)
                {
                    Button node = panel.Children[i] as Button;
                    if (node != null)
                    {
                        node.DataContext = null;
                        if (!node.IsVisible)
                        {
                            node.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            //以上的情况需要PageSize大于0.如果切换页面时.PageSize小于0.会导致显示面板的子项面板中的内容没有被清除.
            //已经超出显示面板的子项节点如果纯在会影响显示结果.所以要将超出的节点隐藏
            if (panel.Children.Count > PageSize)
            {
                // Example: with PageSize 10 and 14 items, all 14 children get data in the first
                // loop, and then children 10 to 13 are collapsed here.
                for (int i = PageSize; i < panel.Children.Count; i++)
                {
                    UIElement node = panel.Children[i];
                    if (node != null && node.Visibility != Visibility.Collapsed)
                    {
                        node.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        #endregion
    }

  
}
