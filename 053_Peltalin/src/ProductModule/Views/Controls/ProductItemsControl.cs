/*
 * An item list for product categories that installs the product template selector and its own
 * ProductImageLoader, and pushes an inheritable ItemSize setting into whichever panel it uses. A
 * change of size, of converter or of panel all lead to the private OnItemSizeChanged. That method
 * resolves the size either through ItemSizeConverter or from the value's own type. It then sets
 * ProductNodeSizeMode from the result's Mode and assigns the result to a ProductListPanel or
 * ProductGridPanel. LastColumnBounds and LastColumnContent are plain properties with no logic
 * here.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.Views.Controls
{
    /// <summary>
    /// 产品分类的项列表控件
    /// </summary>
    public partial class ProductItemsControl : PageItemsControl
    {
        public ProductItemsControl()
        {
            // 设置产品分类的列表项模版选择器
            ItemTemplateSelector = new ProductControlTemplateSelector();

            // 设置产品分类的图片加载器
            ProductOptions.SetProductImageLoader(this, new ProductImageLoader());
        }

        /// <summary>
        /// 构建最后一列时所需要的空间大小
        /// </summary>
        public Rect LastColumnBounds
        {
            get { return (Rect)GetValue(LastColumnBoundsProperty); }
            set { SetValue(LastColumnBoundsProperty, value); }
        }

        public static readonly DependencyProperty LastColumnBoundsProperty = DependencyProperty.Register("LastColumnBounds", typeof(Rect), typeof(ProductItemsControl), new PropertyMetadata(default(Rect)));

        /// <summary>
        /// 列表布局中的最后一列对象
        /// </summary>
        public object LastColumnContent
        {
            get { return GetValue(LastColumnContentProperty); }
            set { SetValue(LastColumnContentProperty, value); }
        }

        public static readonly DependencyProperty LastColumnContentProperty = DependencyProperty.Register("LastColumnContent", typeof(object), typeof(ProductItemsControl), new PropertyMetadata(null));

        /// <summary>
        /// 项列表大小
        /// </summary>
        public object ItemSize
        {
            get { return GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        /// <summary>
        /// Registered as attached and inheritable, so a value set on an ancestor reaches this
        /// control; the callback acts only when the target is a ProductItemsControl.
        /// </summary>
        public static readonly DependencyProperty ItemSizeProperty = DependencyProperty.RegisterAttached("ItemSize", typeof(object), typeof(ProductItemsControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnItemSizeChanged));

        public static object GetItemSize(DependencyObject obj)
        {
            return (object)obj.GetValue(ItemSizeProperty);
        }

        public static void SetItemSize(DependencyObject obj, object value)
        {
            obj.SetValue(ItemSizeProperty, value);
        }

        /// <summary>
        /// 项列表大小转换器，支持绑定参数转换为实际的参数类型
        /// </summary>
        public System.Windows.Data.IValueConverter ItemSizeConverter
        {
            get { return (System.Windows.Data.IValueConverter)GetValue(ItemSizeConverterProperty); }
            set { SetValue(ItemSizeConverterProperty, value); }
        }

        /// <summary>
        /// Changing the converter re-runs the size logic with the current ItemSize, because the
        /// same value may now convert to a different result.
        /// </summary>
        public static readonly DependencyProperty ItemSizeConverterProperty = DependencyProperty.RegisterAttached("ItemSizeConverter", typeof(System.Windows.Data.IValueConverter), typeof(ProductItemsControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnItemSizeConverterChanged));

        public static System.Windows.Data.IValueConverter GetItemSizeConverter(DependencyObject obj)
        {
            return (System.Windows.Data.IValueConverter)obj.GetValue(ItemSizeConverterProperty);
        }

        public static void SetItemSizeConverter(DependencyObject obj, System.Windows.Data.IValueConverter value)
        {
            obj.SetValue(ItemSizeConverterProperty, value);
        }

        private static void OnItemSizeConverterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var av = d as ProductItemsControl;
            if (av != null)
            {
                av.OnItemSizeChanged(av.ItemSize);
            }
        }

        /// <summary>
        /// The panel may still be null when ItemSize is first set, so the size is applied again
        /// once a panel exists or is replaced.
        /// </summary>
        protected override void OnPanelChanged(ItemsPanel oldPanel, ItemsPanel newPanel)
        {
            OnItemSizeChanged(this.ItemSize);
        }

        private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var av = d as ProductItemsControl;
            if (av != null)
            {
                av.OnItemSizeChanged(e.NewValue);
            }
        }

        private void OnItemSizeChanged(object newValue)
        {
            var panel = Panel;
            // With no panel yet nothing is applied; OnPanelChanged applies the size later.
            if (panel == null)
            {
                return;
            }

            // With a converter, the target type passed to Convert follows the panel:
            // ProductRowSize for a list panel, ProductCellSize for a grid panel; a panel of any
            // other type gets nothing.
            if (ItemSizeConverter != null)
            {
                var listPanel = panel as ProductListPanel;
                if (listPanel != null)
                {
                    var value = ItemSizeConverter.Convert(newValue, typeof(ProductRowSize), null, System.Globalization.CultureInfo.CurrentCulture) as ProductRowSize;
                    // SetCurrentValue changes the mode without replacing a binding or local value
                    // set on ProductNodeSizeModeProperty.
                    this.SetCurrentValue(ProductOptions.ProductNodeSizeModeProperty, value.Mode);
                    listPanel.ItemSize = value;
                    return;
                }

                var gridPanel = panel as ProductGridPanel;
                if (gridPanel != null)
                {
                    var value = ItemSizeConverter.Convert(newValue, typeof(ProductCellSize), null, System.Globalization.CultureInfo.CurrentCulture) as ProductCellSize;
                    this.SetCurrentValue(ProductOptions.ProductNodeSizeModeProperty, value.Mode);
                    gridPanel.ItemSize = value;
                    return;
                }
            }
            else
            {
                // Without a converter the value's own type decides. A ProductCellSize sets the
                // mode even when the panel is not a grid panel, but is applied only to a grid
                // panel; a ProductRowSize works the same way for a list panel. Any other value is
                // ignored.
                var cellSize = newValue as ProductCellSize;
                if (cellSize != null)
                {
                    this.SetCurrentValue(ProductOptions.ProductNodeSizeModeProperty, cellSize.Mode);
                    var gridPanel = panel as ProductGridPanel;
                    if (gridPanel != null)
                    {
                        gridPanel.ItemSize = cellSize;
                    }
                    return;
                }

                var rowSize = newValue as ProductRowSize;
                if (rowSize != null)
                {
                    this.SetCurrentValue(ProductOptions.ProductNodeSizeModeProperty, rowSize.Mode);
                    var listPanel = panel as ProductListPanel;
                    if (listPanel != null)
                    {
                        listPanel.ItemSize = rowSize;
                    }
                }
            }
        }
    }
}
