using System;
using System.IO;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.ProductModule.ViewModels.CurrentPriceProduct;
using PeltaLin.ProductModule.Views;
using PeltaLin.ProductModule.Views.Controls;
using PeltaLin.ProductModule.Views.CurrentPriceProduct;
using PeltaLin.ProductModule.Views.Inventory;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// The product module's entry (held in no part; written from its callers): the goods-received
    /// screen keeps its draft in InventoryCachePath, encrypted with InventoryKey
    /// (InventoryViewModel.SaveTempFile/getHistory), and opens on the front-desk stock-in request
    /// (RequestProductModuleEvent with ProductRequestInventoryEnum.PurchaseStock). It answers the other
    /// modules' product requests with its screens: the product selector (RequestProductSelectorEvent), the
    /// product picture (ProductThumbnailEvent) and the price typed in for a product (RequerstProductCurrentPriceEditorEvent).
    /// </summary>
    public class ModuleMain : IModule
    {
        public const string ModuleName = "PeltaLin.ProductModule";

        /// <summary>The AES key of the goods-received draft (16 bytes as UTF-8).</summary>
        internal const string InventoryKey = "PeltaLinInvDraft";

        /// <summary>The goods-received draft file (temp folder beside the program).</summary>
        internal static string InventoryCachePath
        {
            get
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return Path.Combine(dir, "InventoryCache.dat");
            }
        }

        public bool Init()
        {
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.PublisherThread, false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        public bool Reset()
        {
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            new RequestProductModuleEvent().AddEventHandler(OnRequestProductModule, ThreadOption.PublisherThread);
            new RequestProductSelectorEvent().AddEventHandler(OnRequestProductSelector, ThreadOption.PublisherThread);
            new ProductThumbnailEvent().AddEventHandler(OnRequestProductThumbnail, ThreadOption.PublisherThread);
            new RequerstProductCurrentPriceEditorEvent().AddEventHandler(OnRequestCurrentPriceEditor, ThreadOption.PublisherThread);
            // The module's product picture loader, which the other modules' screens ask for (the shoppingcart
            // module's fixed gift editor); an earlier mapping is kept.
            InstanceFactory.Current.MapDelegateIfNotExit<IProductImageLoader>(() => new ProductImageLoader());
        }

        private void OnRequestProductModule(RequestProductModuleArgs args)
        {
            if (args == null || args.RequestInventoryEnum != ProductRequestInventoryEnum.PurchaseStock)
            {
                return;
            }
            try
            {
                var window = new InventoryWindow(new InventoryViewModel(true));
                window.SetOwner(args);
                window.ShowWindow();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("进货界面打开失败：") + ex.ToString());
            }
        }

        /// <summary>
        /// The product selector: with search settings (SearchProductF5Param) the search page, whose picks go
        /// back in the settings' ReturnProducts; else the selector view in a dialog, whose picks go to the
        /// caller's handler.
        /// </summary>
        private void OnRequestProductSelector(RequestProductSelectorEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            if (args.SearchProductF5Param != null)
            {
                var viewModel = new SearchProductPageViewModel(args.SearchProductF5Param);
                var page = new SearchProductPage(viewModel);
                page.SetOwner(args);
                page.ShowDialog();
                args.SearchProductF5Param.ReturnProducts = viewModel.ReturnProducts;
                return;
            }
            var selector = new ProductSelectorView { FunctionEntry = args.FunctionEntry };
            selector.SetProductHandler(new ProductSelectorViewSetting { ProductHandler = args.Handler, SearchPromotionComboEnabled = args.SearchPromotionComboEnabled });
            var window = new WindowEx { Title = LocalizeExtensions.Localize("选择商品"), Content = selector, Width = 1024, Height = 700 };
            window.SetOwner(args);
            window.ShowDialog();
        }

        /// <summary>The product's picture (ProductThumbnailView, downloaded first when missing).</summary>
        private void OnRequestProductThumbnail(ProductThumbnailEventArgs args)
        {
            if (args == null || string.IsNullOrEmpty(args.ProductimagePath))
            {
                return;
            }
            var view = new ProductThumbnailView(args);
            view.SetOwner(args);
            view.ShowDialog();
        }

        /// <summary>The price of a product sold at a price typed in (CurrentPriceProductPage), read back when confirmed.</summary>
        private void OnRequestCurrentPriceEditor(RequerstProductCurrentPriceEditorArgs args)
        {
            if (args == null)
            {
                return;
            }
            var viewModel = new CurrentPriceProductViewModel { Title = args.ProductName, IsMoney = true, InputKey = args.ProductSellPrice?.ToString("0.##") };
            decimal price;
            if (NavigationWindowService.ShowDialogWindow(new CurrentPriceProductPage(viewModel), args.Owner) == true && decimal.TryParse(viewModel.InputKey, out price))
            {
                args.ProductNewSellPrice = price;
                args.IsSuccessed = true;
            }
        }
    }
}
