/*
 * Registers the product split feature with the host once the main window has loaded. Init only
 * subscribes to application events. When the loaded state arrives, InitModuleConfig maps the
 * module's resources and service factory, subscribes to the module's own event and adds a menu
 * entry. Clicking that entry raises the event, whose handler creates a ViewController and opens
 * the main view.
 */
using PeltaLin.PluginManage;

namespace Peltalin.ProductSeparableModule {
    using Peltalin.ProductSeparableModule.Properties;
    using Peltalin.ProductSeparableModule.ViewModels;


    using PeltaLin;
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.UIKit.Controls;

    using System;

    public class ModuleMain : IModule {
        public const string ModuleName = "Peltalin.ProductSeparableModule";

        public bool Init() {
            // The predicate passes only the MainWindowLoaded state to the handler, on the UI
            // thread, so setup and menu registration wait for the main window.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.UIThread, false, 
                eventItem => eventItem.ApplicationState == ApplicationState.MainWindowLoaded);
            return true;
        }

        /// <summary>
        /// 初始化模块配置。
        /// </summary>
        private void InitModuleConfig(ApplicationEventArgs obj) {
            // The resource manager is mapped under ModuleName, the same key passed to Localize for
            // the menu title below.
            InstanceFactory.Current
                .MapDelegate<System.Resources.ResourceManager>(() => Resources.ResourceManager, ModuleName, true);


            InstanceFactory.Current.MapDelegate<IProductSeperateServices>(() => new ProductSeperateServices());

            //订阅事件
            ProductSeparableModuleEvent.Current.AddEventHandler(this.NotifyProductSeparableModuleEvent, ThreadOption.UIThread);

            //添加菜单
            MenuRegisterLinq.AddIndustryVersion(MenuRegisterManager.Create("商品分割".Localize(ModuleName), MenuIds.ProductSeparable, MenuCategory.EmployeeRelevant), IndustryVersion.Restaurant, SecondIndustryVersion.Restaurant_RestaurantPad)
                                .DisplayInMainMenu().SetDataReport(DataReportKey.RK_PRODUCT_SEPARABLE_CLIEK_COUNT).SetSort(204, null).SetImage("", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_separableProduct.png")
                                .SetCommand(
                                    new ActionCommand(() => {

                                        // The command only raises the event; the view is opened by
                                        // NotifyProductSeparableModuleEvent, subscribed above on
                                        // the UI thread.
                                        ProductSeparableModuleEvent.Current.RaiseEvent(new ProductSeparableModuleArgs() { OwnerHandle = MenuRegisterManager.GetOwnerHandle() });

                                    }));
        }

        /// <summary>
        /// 通知Product Separable Module Event界面事件。
        /// </summary>
        /// <param name="args">参数。</param>
        private void NotifyProductSeparableModuleEvent(ProductSeparableModuleArgs args) {
            if (args == null) { return; }
            try {
                // Current points at the new controller while OpenMainView runs and is cleared once
                // that call returns.
                ViewController.Current = new ViewController();
                ViewController.Current.OpenMainView(args);
                ViewController.Current = null;
            }
            catch (Exception ex) {
                // A failure while opening is logged asynchronously and not passed back to the menu
                // command.
                LoggerFactory.GetLogger().ErrorAsync("商品分割界面打开失败：" + ex.ToString());
            }
        }
        /// <summary>
        /// The module keeps no state to reset and reports success.
        /// </summary>
        public bool Reset() {
            return true;
        }
    }
}
