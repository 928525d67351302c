using System;
using System.IO;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.ProductModule.Views.Controls;
using PeltaLin.ProductModule.Views.Inventory;
using PeltaLin.UIKit;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// The product module's entry (held in no part; written from its callers): the goods-received
    /// screen keeps its draft in InventoryCachePath, encrypted with InventoryKey
    /// (InventoryViewModel.SaveTempFile/getHistory), and opens on the front-desk stock-in request
    /// (RequestProductModuleEvent with ProductRequestInventoryEnum.PurchaseStock).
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
    }
}
