/*
 * Wraps one SearchProductSelector, fed by a promotion-match search data provider, and makes it the
 * DataContext of this control. The model and provider are created by field initializers and linked
 * in the constructor. After that, dependency-property callbacks update them: Handler and
 * FunctionEntry go to the model, and SelectionRule goes to the provider. Each time the control
 * becomes visible it moves keyboard focus to the keyword box.
 */
using cn.dalrerio.peltalin.checkout.domain;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.Models;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// Interaction logic for PromotionGiftMatchProductSelectorView.xaml
    /// </summary>
    public partial class PromotionGiftMatchProductSelectorView : UserControl
    {
        /// <summary>
        /// Field initializers run before this body, so the model and the provider both exist here.
        /// The provider is attached before the model becomes the DataContext, and item sizing is
        /// skipped in the designer.
        /// </summary>
        public PromotionGiftMatchProductSelectorView()
        {
            InitializeComponent();
            this.IsVisibleChanged += PromotionGiftMatchProductSelectorView_IsVisibleChanged;
            searchProductSelector.ProductDataProvider = searchProductDataProvider;
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                searchProductSelector.RefreshItemSize();
            }
            this.DataContext = searchProductSelector;
        }

        private PromotionMatchSearchProductDataProvider searchProductDataProvider = new PromotionMatchSearchProductDataProvider();
        private SearchProductSelector searchProductSelector = new SearchProductSelector();

        public IProductHandler Handler
        {
            get { return (IProductHandler)this.GetValue(HandlerProperty); }
            set { this.SetValue(HandlerProperty, value); }
        }

        public static readonly DependencyProperty HandlerProperty = DependencyProperty.Register("Handler", typeof(IProductHandler), typeof(PromotionGiftMatchProductSelectorView), new FrameworkPropertyMetadata(null, OnHandlerChanged));

        public PromotionProductSelectionRule SelectionRule
        {
            get { return (PromotionProductSelectionRule)this.GetValue(SelectionRuleProperty); }
            set { this.SetValue(SelectionRuleProperty, value); }
        }

        public static readonly DependencyProperty SelectionRuleProperty = DependencyProperty.Register("SelectionRule", typeof(PromotionProductSelectionRule), typeof(PromotionGiftMatchProductSelectorView), new PropertyMetadata(null, OnPromotionProductSelectionRuleChanged));

        public ProductSelectorFunctionEntry FunctionEntry
        {
            get { return (ProductSelectorFunctionEntry)this.GetValue(FunctionEntryProperty); }
            set { this.SetValue(FunctionEntryProperty, value); }
        }

        /// <summary>
        /// The AddProduct default raises no callback, so the model keeps its own FunctionEntry
        /// until a different value is assigned.
        /// </summary>
        public static readonly DependencyProperty FunctionEntryProperty = DependencyProperty.Register("FunctionEntry", typeof(ProductSelectorFunctionEntry), typeof(PromotionGiftMatchProductSelectorView), new PropertyMetadata(ProductSelectorFunctionEntry.AddProduct, OnFunctionEntryChanged));

        /// <summary>
        /// The rule goes to the data provider, not to the model. Assigning null clears the
        /// provider's rule.
        /// </summary>
        private static void OnPromotionProductSelectionRuleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as PromotionGiftMatchProductSelectorView;
            if (selector != null)
            {
                if (selector.searchProductDataProvider == null)
                {
                    return;
                }
                selector.searchProductDataProvider.PromotionProductSelectionRule = e.NewValue as PromotionProductSelectionRule;
            }
        }

        private static void OnFunctionEntryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as PromotionGiftMatchProductSelectorView;
            if (selector != null)
            {
                if (selector.searchProductSelector == null)
                {
                    return;
                }
                selector.searchProductSelector.FunctionEntry = (ProductSelectorFunctionEntry)e.NewValue;
            }
        }

        private static void OnHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as PromotionGiftMatchProductSelectorView;
            if (selector != null)
            {
                if (selector.searchProductSelector == null)
                {
                    return;
                }
                selector.searchProductSelector.Handler = e.NewValue as IProductHandler;
            }
        }

        /// <summary>
        /// Fires on both showing and hiding; only showing moves the focus.
        /// </summary>
        private void PromotionGiftMatchProductSelectorView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == true)
            {
                // The focus call is queued at Background priority so it runs after the pending
                // layout and render work that makes the box visible. Focusing an element that is
                // not yet visible does not take effect.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { txtKeyword.Focus(); }));
            }
        }
    }
}
