/*
 * Hosts up to four product selector screens in one Grid (category browsing, plain search, AI scan
 * and a fresh AI search) and moves between them by collapsing one screen and showing another. Each
 * screen is built on first request, added as a child, and from then on only made visible again, so
 * it keeps its instance and state across navigation. The first ProductSelectorViewSetting supplies
 * the handler and is kept in _setting, which the data providers read when screens are built. Start
 * then opens the starting screen and sets viewLoaded, after which later settings are ignored.
 * Handler, template and item-size values are pushed into screens that already exist, and screens
 * built later read the current values.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.ProductModule.Views.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PeltaLin.ProductModule.Models;

namespace PeltaLin.ProductModule.Views
{
    public class ProductSelectorView : Grid
    {

        /// <summary>
        /// Static cell layout of 232 wide by 88 high in Normal mode, offset 8 from the left and
        /// top, with panel padding of 4 on the left and top and 14 on the right and bottom
        /// (Thickness takes left, top, right, bottom).
        /// </summary>
        internal static readonly PeltaLin.ProductModule.Views.Controls.ProductCellSize defaultItemSize = new ProductCellSize { ItemHeight = 88, ItemWidth = 232, Mode = ProductNodeSizeMode.Normal, Left = 8, Top = 8, PanelPadding = new Thickness(4, 4, 14, 14) };


        public ProductSelectorView()
        {
        }


        /// <summary>
        /// Reuses the category view's property through AddOwner instead of registering a new one.
        /// With Inherits set, a value given here flows down the element tree to a category screen
        /// child that has no local value of its own.
        /// </summary>
        public static readonly DependencyProperty EnableGotoAIScanProperty =ProductCategroySelectorView.EnableGotoAIScanProperty.AddOwner(typeof(ProductSelectorView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));


        public IProductHandler Handler
        {
            get { return (IProductHandler)this.GetValue(HandlerProperty); }
            set { this.SetValue(HandlerProperty, value); }
        }

        public static readonly DependencyProperty HandlerProperty =DependencyProperty.Register("Handler", typeof(IProductHandler), typeof(ProductSelectorView), new PropertyMetadata(null, OnProductHandlerChanged));
        /// <summary>
        /// WPF calls this only when the value really changes. SetProductHandler assigns the same
        /// value back to Handler, which counts as no change, so the callback does not re-enter
        /// itself.
        /// </summary>
        private static void OnProductHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ProductSelectorView;
            if (view != null)
            {
                view.SetProductHandler(e.NewValue as IProductHandler);
            }
        }


        public ProductSelectorFunctionEntry FunctionEntry
        {
            get { return (ProductSelectorFunctionEntry)this.GetValue(FunctionEntryProperty); }
            set { this.SetValue(FunctionEntryProperty, value); }
        }
        /// <summary>
        /// There is no change callback. Each selector model copies FunctionEntry once when it is
        /// built, so a later change does not reach models that already exist.
        /// </summary>
        public static readonly DependencyProperty FunctionEntryProperty = DependencyProperty.Register("FunctionEntry", typeof(ProductSelectorFunctionEntry), typeof(ProductSelectorView), new PropertyMetadata(ProductSelectorFunctionEntry.Default));

        public bool SearchPromotionComboEnabled
        {
            get { return (bool)this.GetValue(SearchPromotionComboEnabledProperty); }
            set { this.SetValue(SearchPromotionComboEnabledProperty, value); }
        }
        public bool EnableGotoAIScan
        {
            get { return (bool)this.GetValue(EnableGotoAIScanProperty); }
            set { this.SetValue(EnableGotoAIScanProperty, value); }
        }
        public static readonly DependencyProperty SearchPromotionComboEnabledProperty = DependencyProperty.Register("SearchPromotionComboEnabled", typeof(bool), typeof(ProductSelectorView), new PropertyMetadata(true));

        public ProductSelectorMode StartMode
        {
            get { return (ProductSelectorMode)this.GetValue(StartModeProperty); }
            set { this.SetValue(StartModeProperty, value); }
        }

        /// <summary>
        /// The default is category mode. WPF raises no callback for a default value, so Start runs
        /// from here only when a different mode is assigned.
        /// </summary>
        public static readonly DependencyProperty StartModeProperty =DependencyProperty.Register("StartMode", typeof(ProductSelectorMode), typeof(ProductSelectorView), new PropertyMetadata(ProductSelectorMode.ProductCategroySelector, OnStartModeChanged));

        /// <summary>
        /// This calls Start even after a screen is loaded. The requested screen is opened or shown
        /// again, and the one already visible is not collapsed.
        /// </summary>
        private static void OnStartModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ProductSelectorView;
            if (view != null)
            {
                view.Start((ProductSelectorMode)e.NewValue);
            }
        }



        public ProductSelectorViewSetting ViewSetting
        {
            get { return (ProductSelectorViewSetting)this.GetValue(ViewSettingProperty); }
            set { this.SetValue(ViewSettingProperty, value); }
        }

        /// <summary>
        /// The default setting object raises no callback, so _setting stays null until a setting is
        /// assigned explicitly or passed to the public SetProductHandler.
        /// </summary>
        public static readonly DependencyProperty ViewSettingProperty = DependencyProperty.Register("ViewSetting", typeof(ProductSelectorViewSetting), typeof(ProductSelectorView), new PropertyMetadata(new ProductSelectorViewSetting(), OnViewSettingChanged));

        private static void OnViewSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ProductSelectorView;
            if (view != null)
            {
                // Once any screen has started, a new setting is dropped entirely, including its
                // handler. For example, if setting A is assigned and starts the view, a later
                // setting B changes nothing.
                if (view.viewLoaded)
                {
                    return;
                }
                var setting = e.NewValue as ProductSelectorViewSetting;

                // A null setting is skipped here because SetProductHandler reads
                // setting.ProductHandler without a null check.
                if (setting != null)
                {
                    view.SetProductHandler(setting);
                }
            }
        }
        /// <summary>
        /// A keyword is assigned only when it is non-empty, so an already empty keyword is never
        /// reassigned. searchProductSelector is both the plain search screen's DataContext and the
        /// model handed to the category screen, so the model clear and the two views' ClearKeyword
        /// calls act on related search state.
        /// </summary>
        public void ClearKeyWord()
        {
            if (searchProductSelector != null && !String.IsNullOrEmpty(searchProductSelector.Keyword))
            {
                searchProductSelector.Keyword = String.Empty;
            }
            if (aiSearchProductSelector != null && !String.IsNullOrEmpty(aiSearchProductSelector.Keyword))
            {
                aiSearchProductSelector.Keyword = String.Empty;
            }
            if (productCategroySelectorView != null)
            {
                productCategroySelectorView.ClearKeyword();
            }
            if (searchProductSelectorView != null)
            {
                searchProductSelectorView.ClearKeyword();
            }
            if(freshAiSearchProductSelectorView != null)
            {
                freshAiSearchProductSelectorView.ClearKeyword();
            }
        }
        /// <summary>
        /// Holds the last setting passed to SetProductHandler. The category model and every data
        /// provider read it when they are constructed, so anything built before a setting arrives
        /// gets null.
        /// </summary>
        private ProductSelectorViewSetting _setting = null;

        /// <summary>
        /// Start sets this to true. After that, ViewSetting changes are ignored and
        /// SetProductHandler no longer calls Start.
        /// </summary>
        private bool viewLoaded = false;
        /// <summary>
        /// Pushes the setting's handler into this view and into the model of each screen that
        /// already exists; screens created later read Handler themselves. setting must not be null.
        /// _setting is stored before Start so that the screen Start builds gets its data provider
        /// from this setting and not from null.
        /// </summary>
        public void SetProductHandler(ProductSelectorViewSetting setting)
        {
            this.Handler = setting.ProductHandler;
            if (productCategroySelectorView != null)
            {
                var categorySelector = productCategroySelectorView.DataContext as ProductSelector;
                if (categorySelector != null)
                {
                    categorySelector.Handler = setting.ProductHandler;
                }
            }
            if (searchProductSelectorView != null)
            {
                var searchSelector = searchProductSelectorView.DataContext as ProductSelector;
                if (searchSelector != null)
                {
                    searchSelector.Handler = setting.ProductHandler;
                }
            }
            if (aiScanProductSelectorView != null)
            {
                var aiSelector = aiScanProductSelectorView.DataContext as ProductSelector;
                if (aiSelector != null)
                {
                    aiSelector.Handler = setting.ProductHandler;
                }
            }
            if (freshAiSearchProductSelectorView != null)
            {
                var freshAiSelector = freshAiSearchProductSelectorView.DataContext as ProductSelector;
                if (freshAiSelector != null)
                {
                    freshAiSelector.Handler = setting.ProductHandler;
                }
            }
            _setting = setting;
            if (!viewLoaded)
            {
                this.Start(setting.StartMode);
            }
        }
        /// <summary>
        /// Does the same handler propagation for a handler alone. The Handler change callback uses
        /// it, and it leaves _setting and the loaded state unchanged.
        /// </summary>
        private void SetProductHandler(IProductHandler handler)
        {
            this.Handler = handler;
            if (productCategroySelectorView != null)
            {
                var categorySelector = productCategroySelectorView.DataContext as ProductSelector;
                if (categorySelector != null)
                {
                    categorySelector.Handler = handler;
                }
            }
            if (searchProductSelectorView != null)
            {
                var searchSelector = searchProductSelectorView.DataContext as ProductSelector;
                if (searchSelector != null)
                {
                    searchSelector.Handler = handler;
                }
            }
            if (aiScanProductSelectorView != null)
            {
                var aiSelector = aiScanProductSelectorView.DataContext as ProductSelector;
                if (aiSelector != null)
                {
                    aiSelector.Handler = handler;
                }
            }
            if (freshAiSearchProductSelectorView != null)
            {
                var freshAiSelector = freshAiSearchProductSelectorView.DataContext as ProductSelector;
                if (freshAiSelector != null)
                {
                    freshAiSelector.Handler = handler;
                }
            }
        }


        /// <summary>
        /// Opens the screen for the given mode, building it on first use. A mode missing from the
        /// switch opens nothing but still marks the view as loaded. Start collapses no other
        /// screen.
        /// </summary>
        public void Start(ProductSelectorMode startMode)
        {
            switch (startMode)
            {
                case ProductSelectorMode.ProductCategroySelector:
                    this.CreateOrShowProductCategroySelectorView();
                    break;
                case ProductSelectorMode.SearchProductSelector:
                    this.CreateOrShowSearchProductSelectorView();
                    break;
                case ProductSelectorMode.AIScanProductSelector:
                    this.CreateOrShowAIScanProductSelectorView();
                    break;
                case ProductSelectorMode.AIScanSearchProductSelector:
                    this.CreateOrShowFreshAiSearchProductSelectorView();
                    break;
            }
            viewLoaded = true;
        }


        /// <summary>
        /// The single model behind the fresh AI search screen. It is built once and its keyword is
        /// cleared by ClearKeyWord.
        /// </summary>
        public AISearchProductSelector aiSearchProductSelector = null;

        /// <summary>
        /// Runs only while the model is null. It builds the model with the current FunctionEntry
        /// and Handler, gives the nested fresh selector the same handler, sizes items except in the
        /// designer, and attaches a search data provider built from _setting.
        /// </summary>
        private void CreateAISearchProductSelector()
        {
            if (aiSearchProductSelector == null)
            {
                aiSearchProductSelector = new AISearchProductSelector
                {
                    FunctionEntry = this.FunctionEntry,
                    Handler = this.Handler,
                };
                if (aiSearchProductSelector.FreshAiProductSeletor != null)
                {
                    aiSearchProductSelector.FreshAiProductSeletor.Handler = this.Handler;
                }
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    aiSearchProductSelector.RefreshItemSize();
                }
                SearchProductDataProvider dateProvier = new SearchProductDataProvider(_setting);
                aiSearchProductSelector.ProductDataProvider = dateProvier;
            }
        }

        public FreshAiSearchProductSelectorView freshAiSearchProductSelectorView;
        /// <summary>
        /// The first call builds the screen around the shared AI search model and adds it to the
        /// Grid; later calls only make it visible. This screen gets template and size values only
        /// here, because the template and size change callbacks below update only the category and
        /// plain search screens.
        /// </summary>
        public void CreateOrShowFreshAiSearchProductSelectorView()
        {
            if (freshAiSearchProductSelectorView == null)
            {
                CreateAISearchProductSelector();
                freshAiSearchProductSelectorView = new FreshAiSearchProductSelectorView(aiSearchProductSelector);
                freshAiSearchProductSelectorView.DataContext = aiSearchProductSelector;
                freshAiSearchProductSelectorView.GotoProductCategroySelectorView += FreshAiSearchProductSelectorView_GotoProductCategroySelectorView;
                freshAiSearchProductSelectorView.SetItemTemplate(this.ItemTemplate);
                freshAiSearchProductSelectorView.SetItemTemplateSelector(this.ItemTemplateSelector);
                freshAiSearchProductSelectorView.SetItemSize(this.ItemSize);
                freshAiSearchProductSelectorView.SetItemSizeConverter(this.ItemSizeConverter);
                this.Children.Add(freshAiSearchProductSelectorView);
            }
            else
            {
                freshAiSearchProductSelectorView.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Each back-to-category handler collapses the sender instead of removing it, so going back
        /// to that screen later shows the same instance with its state.
        /// </summary>
        private void FreshAiSearchProductSelectorView_GotoProductCategroySelectorView(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.CreateOrShowProductCategroySelectorView();
        }

        private ProductCategroySelectorView productCategroySelectorView;

        /// <summary>
        /// Does nothing if the category screen has not been built or if its DataContext is not a
        /// ProductCategorySelector.
        /// </summary>
        internal void RefreshCategoryProducts()
        {
            (productCategroySelectorView?.DataContext as ProductCategorySelector)?.Products.Refresh(false);
        }
        /// <summary>
        /// Besides building its own category model and data provider, this builds or reuses
        /// searchProductSelector and passes it to the category screen. As a result, the category
        /// screen and the plain search screen share one search model.
        /// </summary>
        public void CreateOrShowProductCategroySelectorView()
        {
            if (productCategroySelectorView == null)
            {
                ProductCategorySelector productSelector = null;
                productSelector = new ProductCategorySelector(_setting) { FunctionEntry = this.FunctionEntry, Handler = this.Handler };

                ProductCategoryDataProvider dateProvier = new ProductCategoryDataProvider(_setting);
                productSelector.ProductDataProvider = dateProvier;

                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    productSelector.RefreshItemSize();
                }
                CreateSearchProductSelector();
                productCategroySelectorView = new ProductCategroySelectorView(searchProductSelector);
                // Reads _setting; opening category mode before any ViewSetting has been applied
                // keeps the setting's default, quick keyboard on.
                productCategroySelectorView.EnableQuickShowKeyboard = this._setting?.EnableSearchBoxClickToSearchView ?? true;
                productCategroySelectorView.DataContext = productSelector;
                // From the category screen the user can go to AI scan or to search, and both
                // handlers collapse the category screen first.
                productCategroySelectorView.GotoAIScan += ProductCategroySelectorView_GotoAIScan;
                productCategroySelectorView.GotoSearchProductView += ProductCategroySelectorView_GotoSearchProductView;
                productCategroySelectorView.SetItemTemplate(this.ItemTemplate);
                productCategroySelectorView.SetItemTemplateSelector(this.ItemTemplateSelector);
                productCategroySelectorView.SetItemSize(this.ItemSize);
                productCategroySelectorView.SetItemSizeConverter(this.ItemSizeConverter);
                this.Children.Add(productCategroySelectorView);
            }
            else
            {
                productCategroySelectorView.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// The search model shared by the category screen and the plain search screen. Whichever of
        /// the two is opened first creates it.
        /// </summary>
        private SearchProductSelector searchProductSelector = null;
        /// <summary>
        /// Runs only while the model is null. It follows the same steps as
        /// CreateAISearchProductSelector, without the nested fresh selector.
        /// </summary>
        private void CreateSearchProductSelector()
        {
            if (searchProductSelector == null)
            {
                searchProductSelector = new SearchProductSelector
                {
                    FunctionEntry = this.FunctionEntry,
                    Handler = this.Handler
                };
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    searchProductSelector.RefreshItemSize();
                }
                SearchProductDataProvider dateProvier = new SearchProductDataProvider(_setting);
                searchProductSelector.ProductDataProvider = dateProvier;
            }
        }
        private SearchProductSelectorView searchProductSelectorView;
        /// <summary>
        /// Uses the shared search model as its DataContext, so this screen and the category screen
        /// work on the same search state.
        /// </summary>
        public void CreateOrShowSearchProductSelectorView()
        {
            if (searchProductSelectorView == null)
            {
                CreateSearchProductSelector();
                searchProductSelectorView = new SearchProductSelectorView();
                searchProductSelectorView.DataContext = searchProductSelector;
                searchProductSelectorView.GotoProductCategroySelectorView += SearchProductSelectorView_GotoProductCategroySelectorView;
                searchProductSelectorView.SetItemTemplate(this.ItemTemplate);
                searchProductSelectorView.SetItemTemplateSelector(this.ItemTemplateSelector);
                searchProductSelectorView.SetItemSize(this.ItemSize);
                searchProductSelectorView.SetItemSizeConverter(this.ItemSizeConverter);
                this.Children.Add(searchProductSelectorView);
            }
            else
            {
                searchProductSelectorView.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private AIScanProductSelectorView aiScanProductSelectorView;
        /// <summary>
        /// The AI scan model is built locally and not kept in a field. It gets FunctionEntry and
        /// Handler at creation, and no data provider, template or size values are passed to this
        /// screen here.
        /// </summary>
        public void CreateOrShowAIScanProductSelectorView()
        {
            if (aiScanProductSelectorView == null)
            {
                AiProductSelector aiProductSelector = new AiProductSelector
                {
                    FunctionEntry = this.FunctionEntry,
                    Handler = this.Handler
                };
                aiScanProductSelectorView = new AIScanProductSelectorView(aiProductSelector);
                aiScanProductSelectorView.GotoProductCategroySelectorView += AIScanProductSelectorView_GotoProductCategroySelectorView;
                this.Children.Add(aiScanProductSelectorView);
            }
            else
            {
                aiScanProductSelectorView.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void AIScanProductSelectorView_GotoProductCategroySelectorView(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.CreateOrShowProductCategroySelectorView();
        }

        private void SearchProductSelectorView_GotoProductCategroySelectorView(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.CreateOrShowProductCategroySelectorView();
        }

        /// <summary>
        /// If the fresh AI search screen has ever been built, a search request from the category
        /// screen goes to that screen instead of the plain one. For example: start in
        /// AIScanSearchProductSelector mode, go back to categories, then search, and the fresh AI
        /// screen appears again.
        /// </summary>
        private void ProductCategroySelectorView_GotoSearchProductView(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (freshAiSearchProductSelectorView != null)
            {
                CreateOrShowFreshAiSearchProductSelectorView();
                return;
            }
            this.CreateOrShowSearchProductSelectorView();
        }

        private void ProductCategroySelectorView_GotoAIScan(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.CreateOrShowAIScanProductSelectorView();
        }



        public DataTemplateSelector ItemTemplateSelector
        {
            get { return (DataTemplateSelector)this.GetValue(ItemTemplateSelectorProperty); }
            set { this.SetValue(ItemTemplateSelectorProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateSelectorProperty = DependencyProperty.Register("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(ProductSelectorView), new PropertyMetadata(null, OnItemTemplateSelectorChanged));

        /// <summary>
        /// Pushes the new selector to the category and plain search screens that exist. Screens
        /// built later read ItemTemplateSelector when created; the AI screens that already exist
        /// are not updated.
        /// </summary>
        private static void OnItemTemplateSelectorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var productSelectorView = d as ProductSelectorView;
            if (productSelectorView != null)
            {
                var selector = e.NewValue as DataTemplateSelector;
                if (productSelectorView.productCategroySelectorView != null)
                {
                    productSelectorView.productCategroySelectorView.SetItemTemplateSelector(selector);
                }
                if (productSelectorView.searchProductSelectorView != null)
                {
                    productSelectorView.searchProductSelectorView.SetItemTemplateSelector(selector);
                }
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)this.GetValue(ItemTemplateProperty); }
            set { this.SetValue(ItemTemplateProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ProductSelectorView), new PropertyMetadata(null, OnItemTemplateChanged));

        /// <summary>
        /// Follows the same rule as the selector callback: existing category and plain search
        /// screens get the new template, and other screens read it only when they are built.
        /// </summary>
        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var productSelectorView = d as ProductSelectorView;
            if (productSelectorView != null)
            {
                var dataTemplate = e.NewValue as DataTemplate;
                if (productSelectorView.productCategroySelectorView != null)
                {
                    productSelectorView.productCategroySelectorView.SetItemTemplate(dataTemplate);
                }
                if (productSelectorView.searchProductSelectorView != null)
                {
                    productSelectorView.searchProductSelectorView.SetItemTemplate(dataTemplate);
                }
            }
        }

        public IValueConverter ItemSizeConverter
        {
            get { return (IValueConverter)this.GetValue(ItemSizeConverterProperty); }
            set { this.SetValue(ItemSizeConverterProperty, value); }
        }

        public static readonly DependencyProperty ItemSizeConverterProperty = DependencyProperty.Register("ItemSizeConverter", typeof(IValueConverter), typeof(ProductSelectorView), new PropertyMetadata(null, OnItemSizeConverterChanged));

        /// <summary>
        /// Only existing category and plain search screens receive the new converter.
        /// </summary>
        private static void OnItemSizeConverterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var productSelectorView = d as ProductSelectorView;
            if (productSelectorView != null)
            {
                var converter = e.NewValue as IValueConverter;
                if (productSelectorView.productCategroySelectorView != null)
                {
                    productSelectorView.productCategroySelectorView.SetItemSizeConverter(converter);
                }
                if (productSelectorView.searchProductSelectorView != null)
                {
                    productSelectorView.searchProductSelectorView.SetItemSizeConverter(converter);
                }
            }
        }

        /// <summary>
        /// Typed as object and passed unchanged to each screen's SetItemSize.
        /// </summary>
        public Object ItemSize
        {
            get { return (Object)this.GetValue(ItemSizeProperty); }
            set { this.SetValue(ItemSizeProperty, value); }
        }

        public static readonly DependencyProperty ItemSizeProperty = DependencyProperty.Register("ItemSize", typeof(Object), typeof(ProductSelectorView), new PropertyMetadata(null, OnItemSizeChanged));

        /// <summary>
        /// The new value goes as it is to the category and plain search screens that exist.
        /// </summary>
        private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var productSelectorView = d as ProductSelectorView;
            if (productSelectorView != null)
            {
                var newValue = e.NewValue;
                if (productSelectorView.productCategroySelectorView != null)
                {
                    productSelectorView.productCategroySelectorView.SetItemSize(newValue);
                }
                if (productSelectorView.searchProductSelectorView != null)
                {
                    productSelectorView.searchProductSelectorView.SetItemSize(newValue);
                }
            }
        }
    }
}
