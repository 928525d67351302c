/*
 * Code-behind for a product-browsing control with a keyword box bound to a SearchProductSelector
 * passed in by its creator. It asks its owner to navigate by raising two direct routed events, one
 * to go to the search view and one to start AI scanning. Pressing Enter in the box runs a
 * scan-code lookup, and it navigates only when that lookup finds products. Internal setters let
 * the owner give the pProduct panel an item template, template selector, size and size converter.
 * OnApplyTemplate fills in defaults for whichever of these are still unset.
 */
namespace PeltaLin.ProductModule.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Domain.Objects;
    using UIKit.Controls;
    using Controls;

    /// <summary>
    /// Interaction logic for ProductCategroySelectorView.xaml
    /// </summary>
    public partial class ProductCategroySelectorView : UserControl
    {
        
        /// <summary>
        /// Registered with Inherits, so a value set here flows down to descendant elements that
        /// share this property.
        /// </summary>
        public static readonly DependencyProperty EnableGotoAIScanProperty = DependencyProperty.Register("EnableGotoAIScan", typeof(bool), typeof(ProductCategroySelectorView),new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Direct routing means only handlers attached to this control receive the event. Handlers
        /// on parent elements are not reached.
        /// </summary>
        public static readonly RoutedEvent GotoAIScanEvent = EventManager.RegisterRoutedEvent(nameof(GotoAIScan), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ProductCategroySelectorView));
        public static readonly RoutedEvent GotoSearchProductViewEvent = EventManager.RegisterRoutedEvent(nameof(GotoSearchProductView), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ProductCategroySelectorView));
        public ProductCategroySelectorView(SearchProductSelector searchProductSelector)
        {
            InitializeComponent();
            // Quick mode is on for the restaurant industry version or the catering-community
            // second industry version. In that mode, any press on the keyword box goes straight to
            // the search view.
            EnableQuickShowKeyboard = PosClientContext.IndustryVersion == IndustryVersion.Restaurant || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.CateringCommunity;
            this.IsVisibleChanged += ProductCategroySelectorView_IsVisibleChanged;
            txtKeyword.DataContext = searchProductSelector;
        }

        /// <summary>
        /// Focus is queued at Background priority so it runs after the pending layout and render
        /// work that follows becoming visible. Focusing the box immediately could fail while the
        /// control is not yet shown.
        /// </summary>
        private void ProductCategroySelectorView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    txtKeyword.Focus();
                }));
            }
        }

        public bool EnableGotoAIScan
        {
            get { return (bool)GetValue(EnableGotoAIScanProperty); }
            set { SetValue(EnableGotoAIScanProperty, value); }
        }

        /// <summary>
        /// 是否在输入框上启用点击就显示键盘
        /// </summary>
        public bool EnableQuickShowKeyboard { get; set; }

        public event RoutedEventHandler GotoAIScan
        {
            add { AddHandler(GotoAIScanEvent, value); }
            remove { RemoveHandler(GotoAIScanEvent, value); }
        }

        public event RoutedEventHandler GotoSearchProductView
        {
            add { AddHandler(GotoSearchProductViewEvent, value); }
            remove { RemoveHandler(GotoSearchProductViewEvent, value); }
        }

        private void btnAIScan_Click(object sender, RoutedEventArgs e)
        {
            //触发AI拍摄商品事件
            RaiseEvent(new RoutedEventArgs(GotoAIScanEvent, e));
        }

        private void btnShowKeyboard_Click(object sender, RoutedEventArgs e)
        {
            //按键盘按钮 可以跳转到搜索界面
            this.RaiseEvent(new RoutedEventArgs(GotoSearchProductViewEvent, e));
        }

        private void txtKeyword_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (EnableQuickShowKeyboard)
            {
                this.RaiseEvent(new RoutedEventArgs(GotoSearchProductViewEvent, e));
            }
        }

        /// <summary>
        /// Any mouse press that reaches this control first stops the product image refresher, then
        /// continues with normal handling.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            ProductNodeControl.StopImageRefresher();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Only the Return key acts. The box text is treated as a barcode. For example, a scan that
        /// fills Products with 2 items raises the search event, while 0 items leaves the user on
        /// this view.
        /// </summary>
        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchProductSelector searchProductSelector = txtKeyword.DataContext as SearchProductSelector;

                if (searchProductSelector != null)
                {
                    string barCode = txtKeyword.Text;
                    searchProductSelector.DoScanCode(barCode);
                    if (searchProductSelector.Products.DatasCount > 0)
                    {
                        this.RaiseEvent(new RoutedEventArgs(GotoSearchProductViewEvent, e));
                    }
                }
            }
        }

        /// <summary>
        /// Null is ignored here and in the other setters, so none of them can clear a value that is
        /// already set.
        /// </summary>
        internal void SetItemTemplateSelector(DataTemplateSelector dataTemplateSelector)
        {
            if (dataTemplateSelector != null)
            {
                this.pProduct.ItemTemplateSelector = dataTemplateSelector;
            }
        }

        internal void SetItemTemplate(DataTemplate dataTemplate)
        {
            if (dataTemplate != null)
            {
                this.pProduct.ItemTemplate = dataTemplate;
            }
        }

        internal void SetItemSize(object itemSize)
        {
            if (itemSize != null)
            {
                this.pProduct.ItemSize = itemSize;
            }
        }

        /// <summary>
        /// A default template is loaded only when neither a template nor a template selector was
        /// supplied beforehand. A setter called later still replaces it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.pProduct.ItemTemplateSelector == null && this.pProduct.ItemTemplate == null)
            {
                this.pProduct.ItemTemplate = this.FindResource("ProductModule.ProductControl.Default") as DataTemplate;
            }
            if (this.pProduct.ItemSizeConverter == null)
            {
                this.pProduct.ItemSizeConverter = new Views.Controls.ProductItemCellSizeConverter();
            }
        }

        internal void SetItemSizeConverter(IValueConverter itemSizeConverter)
        {
            if (itemSizeConverter != null)
            {
                this.pProduct.ItemSizeConverter = itemSizeConverter;
            }
        }

        /// <summary>
        /// Assigns only when the box has text, leaving an empty box untouched.
        /// </summary>
        internal void ClearKeyword()
        {
            if (!String.IsNullOrEmpty(txtKeyword.Text))
            {
                txtKeyword.Text = String.Empty;
            }
        }
    }
}
