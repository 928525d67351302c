/*
 * Grid of ProductNodeControl tiles whose cell height is fixed by ItemSize and whose row and column
 * counts follow the control's size. A render-size change or an ItemSize change restarts a 20 ms
 * background timer. Its single tick works out rows and columns for the tile size, restyles the
 * nodes, sets PageSize (which creates or collapses nodes to match) and refills the nodes from
 * DataSource. Assigning DataSource fills the existing nodes by index without creating any, gives
 * create-product items their own style and hides nodes that have no item. ArrangeOverride places
 * the children row by row at the fixed height instead of spreading them over the full height.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.ProductModule.Models;
using System.Windows.Threading;
using PeltaLin.Core;
using System.Collections.Generic;

namespace PeltaLin.ProductModule.Views
{
    public class ProductRangeControl : UniformGrid
    {
        private const string ProductNodeControlNormalStyleKey = "ProductNodeControlNormalKey";
        private const string ProductNodeControlSmallStyleKey = "ProductNodeControlSmallKey";
        private const string ProductNodeControlLargeStyleKey = "ProductNodeControlLargeKey";

        private const string CreateProductNodeControlNormalStyleKey = "CreateProductNodeControlNormalKey";
        private const string CreateProductNodeControlSmallStyleKey = "CreateProductNodeControlSmallKey";
        private const string CreateProductNodeControlLargeStyleKey = "CreateProductNodeControlLargeKey";

        /// <summary>
        /// Only the PageSize setter writes this, and the getter returns it, so a value set straight
        /// on PageSizeProperty is not what PageSize returns.
        /// </summary>
        private int cachePageSize;
        /// <summary>
        /// Style for normal product nodes, chosen by SetNewItemStyle from ItemSize and reused by
        /// RefreshProductNodes.
        /// </summary>
        private Style productStyle;

        /// <summary>
        /// Created along with the control, so OnRenderSizeChanged and OnItemSizeChanged can use it
        /// from the start.
        /// </summary>
        private DispatcherTimer panelSizeChangeMonitor = new DispatcherTimer(DispatcherPriority.Background);

        public ProductRangeControl()
        {
            this.Margin = new Thickness(6, 6, 14, 0);
            panelSizeChangeMonitor.Interval = new TimeSpan(0, 0, 0, 0, 20);
            panelSizeChangeMonitor.Tick += PanelSizeChangeMonitor_Tick;
        }


        /// <summary>
        /// Places every child in a cell whose width is the arrange width divided by Columns and
        /// whose height is fixed by ItemSize, moving to a new row when X reaches the right edge.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            int columns = Columns;
            // Columns 0 is treated as one column to keep the width division valid.
            if (columns == 0)
                columns = 1;

            double actWidth = arrangeSize.Width / columns;

            double height;
            // These heights match the divisors used for rows in the timer tick, so a page fills
            // the available height in whole rows.
            switch (ItemSize)
            {
                case ProductNodeSizeMode.Small:
                    height = 68;
                    break;
                case ProductNodeSizeMode.Normal:
                default:
                    height = 96;
                    break;
                case ProductNodeSizeMode.Large:
                    height = 236;
                    break;
            }

            Rect childBounds = new Rect(0, 0, actWidth, height);

            double increment = childBounds.Width;
            // Stopping one pixel short of the width absorbs rounding. With width 960 and 4 columns
            // each cell is 240 wide; after the fourth child X is 960, which is at least 959, so
            // the next child starts a new row at X 0.
            double maxExtent = arrangeSize.Width - 1;

            // FirstColumn shifts only the first row; later rows restart at X 0.
            childBounds.X += childBounds.Width * FirstColumn;

            foreach (UIElement child in InternalChildren)
            {
                child.Arrange(childBounds);

                // Collapsed children are still arranged but do not advance the position, while
                // Hidden children keep their cell.
                if (child.Visibility != Visibility.Collapsed)
                {
                    childBounds.X += increment;
                    if (childBounds.X >= maxExtent)
                    {
                        childBounds.Y += childBounds.Height;
                        childBounds.X = 0;
                    }
                }
            }

            // The full given size is returned regardless of how many rows were filled.
            return arrangeSize;
        }

        #region 属性

        public int PageSize
        {
            get { return cachePageSize; }
            set
            {
                // Every assignment, even of an unchanged value, runs CreateOrHiddenProductNode.
                cachePageSize = value;
                SetValue(PageSizeProperty, value);
                InvalidateProperty(PageSizeProperty);
                CreateOrHiddenProductNode(PageSize);
            }
        }

        /// <summary>
        /// Grows the children to count or collapses those past count; nodes are never removed.
        /// </summary>
        private void CreateOrHiddenProductNode(int count)
        {
            int diff = count - Children.Count;
            if (diff > 0)
            {
                //Old Count
                for (int i = Children.Count; i < count; i++)
                {
                    ProductNodeControl pnc = new ProductNodeControl();
                    // New nodes are named node1, node2 and so on by position, and they start
                    // collapsed until RefreshProductNodes gives them an item.
                    pnc.Name = "node" + (i + 1);
                    pnc.Visibility = Visibility.Collapsed;
                    Children.Add(pnc);
                }

                // Restyles every node, old and new, for the current ItemSize.
                SetNewItemStyle(ItemSize);
            }
            else if (diff < 0)
            { 
                //New Count
                int d = -diff;
                // Example: count 12 with 20 children collapses children 12 to 19.
                for (int i = count; i < Children.Count; i++)
                {
                    Children[i].Visibility = Visibility.Collapsed;
                }

            }
        }

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int),
            typeof(ProductRangeControl), new PropertyMetadata(0));

        private void PanelSizeChangeMonitor_Tick(object sender, EventArgs e)
        {
            panelSizeChangeMonitor.Stop();

            // Rows and columns count the whole tiles that fit. For Normal, 1000 by 500 gives 4
            // columns of 240 and 5 rows of 96, a page size of 20. Small uses 180 by 68, and any
            // other ItemSize value keeps 7 rows by 4 columns.
            double w = this.ActualWidth;
            double h = this.ActualHeight;
            int rows = 7;
            int columns = 4;

            switch (ItemSize)
            {
                case ProductNodeSizeMode.Small:
                    columns = (int)(w / 180);
                    rows = (int)(h / 68);
                    break;
                case ProductNodeSizeMode.Normal:
                    columns = (int)(w / 240);
                    rows = (int)(h / 96);
                    break;
                case ProductNodeSizeMode.Large:
                    // Large picks the column width of 212 or 180 that leaves the smaller leftover,
                    // and 212 on a tie; for example, width 900 leaves 52 at 212 and 0 at 180, so 5
                    // columns of 180.
                    if (w % 212 <= w % 180)
                    {
                        columns = (int)(w / 212);
                    }
                    else
                    {
                        columns = (int)(w / 180);
                    }
                    rows = (int)(h / 236);
                    break;
            }

            if (Rows != rows)
            {
                Rows = rows;
            }
            if (Columns != columns)
            {
                Columns = columns;
            }
            int pageSize = columns * rows;
            // Every node gets the normal style for the current ItemSize here, including nodes that
            // show a create-product item; the refill below sets their create style again.
            SetNewItemStyle(ItemSize);
            // PageSize is set only when rows times columns changes.
            if(cachePageSize != pageSize)
            {
                PageSize = pageSize;
            }
            // The nodes are re-filled only when a list is set, since the new page size or tile
            // size may change which nodes exist and which style they use.
            if (DataSource != null)
            {
                RefreshProductNodes(DataSource);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Stopping before starting restarts the countdown, so a burst of resizes leads to one
            // tick.
            if (panelSizeChangeMonitor.IsEnabled)
            {
                panelSizeChangeMonitor.Stop();
            }
            panelSizeChangeMonitor.Start();
        }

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
            DependencyProperty.Register("DataSource", typeof(IList), typeof(ProductRangeControl),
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
            ProductRangeControl itemsControl = d as ProductRangeControl;
            if (itemsControl != null)
            {
                IList newList = e.NewValue as IList;
                ProductNodeControl.StopImageRefresher();
                itemsControl.RefreshProductNodes(newList);

                // Handlers run after the nodes are refilled.
                if (itemsControl.DataSourceChanged != null)
                {
                    itemsControl.DataSourceChanged(itemsControl, EventArgs.Empty);
                }
            }

        }

        #endregion        

        #region Product

        /// <summary>
        /// 刷新节点的显示内容.
        /// </summary>
        /// <param name="dataSource"></param>
        private void RefreshProductNodes(IList dataSource)
        {
            if (dataSource == null)
            {
                dataSource = new object[0];
            }
            // No nodes are created here, so at most as many items show as there are children; a
            // list assigned before the first tick shows nothing until PageSize creates nodes.
            int dataCount = dataSource.Count;

            //如果显示的数据项大于展开器面板的数量.以展开器面板的数量为准.如果小于.则仅仅循环数据量的数量.
            for (int i = 0; i < dataCount && i < Children.Count; i++)
            {
                ProductNodeControl node = Children[i] as ProductNodeControl;
                if (node != null)
                {
                    object dataInfo = dataSource[i];
                    // Items of type CreateProductNodeViewModel get the create style for the
                    // current size, looked up on every refresh; all other items get productStyle.
                    if (dataInfo is CreateProductNodeViewModel)
                    {
                        node.Style = GetCreateProductNodeStyle(ItemSize);
                    }
                    else if (node.Style != productStyle)
                    {
                        node.Style = productStyle;
                    }
                    if (!node.IsVisible)
                    {
                        node.Visibility = Visibility.Visible;
                    }
                    node.DataContext = dataInfo;
                }
            }

            //已经超出显示面板的子项节点如果纯在会影响显示结果.所以要将超出的节点隐藏
            if (Children.Count > dataCount)
            {
                // Nodes with no item become Hidden rather than Collapsed, so ArrangeOverride still
                // gives them a cell and the grid keeps its layout; nodes that are already
                // collapsed stay collapsed.
                for (int i = dataCount; i < Children.Count; i++)
                {
                    UIElement node = Children[i];
                    if (node != null && node.Visibility == Visibility.Visible)
                    {
                        node.Visibility = Visibility.Hidden;
                    }
                }
            }
        }


        #endregion


        #region 节点大小
        /// <summary>
        /// A new tile size goes through the same timer as a resize, so rows, columns, styles and
        /// PageSize are all recomputed on the next tick.
        /// </summary>
        private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProductRangeControl pline = d as ProductRangeControl;
            if (pline != null)
            {
                if (pline.panelSizeChangeMonitor.IsEnabled)
                {
                    pline.panelSizeChangeMonitor.Stop();
                }
                pline.panelSizeChangeMonitor.Start();
            }
        }

        /// <summary>
        /// FindResource throws when a key is missing, so the null check only skips restyling when
        /// the resource is not a Style. Each ProductNodeControl child also gets its
        /// ProductNodeSizeMode set to the given size.
        /// </summary>
        private void SetNewItemStyle(ProductNodeSizeMode itemSize)
        {
            switch (itemSize)
            {
                case ProductNodeSizeMode.Small: productStyle = FindResource(ProductNodeControlSmallStyleKey) as Style; break;
                case ProductNodeSizeMode.Normal: productStyle = FindResource(ProductNodeControlNormalStyleKey) as Style; break;
                case ProductNodeSizeMode.Large: productStyle = FindResource(ProductNodeControlLargeStyleKey) as Style; break;
                default: productStyle = FindResource(ProductNodeControlNormalStyleKey) as Style; break;
            }

            if (productStyle != null)
            {
                foreach (object item in Children)
                {
                    ProductNodeControl pnc = item as UIElement as ProductNodeControl;
                    if (pnc != null)
                    {
                        if (pnc.Style != productStyle)
                        {
                            pnc.Style = productStyle;
                        }
                        if (pnc.ProductNodeSizeMode != itemSize)
                        {
                            pnc.ProductNodeSizeMode = itemSize;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取使用场合为显示创建按钮的节点样式
        /// </summary>
        /// <param name="itemSize"></param>
        /// <returns></returns>
        private Style GetCreateProductNodeStyle(ProductNodeSizeMode itemSize)
        {
            Style style;
            // The style is looked up on each call rather than cached, and any other size value
            // falls back to the normal create style.
            switch (itemSize)
            {
                case ProductNodeSizeMode.Small: style = FindResource(CreateProductNodeControlSmallStyleKey) as Style; break;
                case ProductNodeSizeMode.Normal: style = FindResource(CreateProductNodeControlNormalStyleKey) as Style; break;
                case ProductNodeSizeMode.Large: style = FindResource(CreateProductNodeControlLargeStyleKey) as Style; break;
                default: style = FindResource(CreateProductNodeControlNormalStyleKey) as Style; break;
            }
            return style;
        }

        public ProductNodeSizeMode ItemSize
        {
            get { return (ProductNodeSizeMode)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        /// <summary>
        /// The default value Normal does not raise OnItemSizeChanged, so the first layout comes
        /// from the first render-size change.
        /// </summary>
        public static readonly DependencyProperty ItemSizeProperty =
            DependencyProperty.Register("ItemSize", typeof(ProductNodeSizeMode),
            typeof(ProductRangeControl), new PropertyMetadata(ProductNodeSizeMode.Normal, OnItemSizeChanged));


        #endregion

    }
}
