/*
 * Hooks the product batch module into the host: Init registers the module's resource strings and
 * waits for the application to be initialized before subscribing to ProductBatchModuleEvent. Each
 * event carries a ProductBatchModuleArgs that chooses the screen and also receives the result. A
 * BatchCost request builds a ProductBatchViewModel and either shows it as a dialog or confirms it
 * without a window. An ArrivalStockItemBarch request shows the arrival-batch dialog. Results are
 * written back onto the same args object, and any exception is logged rather than rethrown.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.ProductBatchModule.ViewModels;
using PeltaLin.ProductBatchModule.Views;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Resources;

namespace PeltaLin.ProductBatchModule
{
    /// <summary>
    /// 商品批次模块
    /// </summary>
    public class ModuleMain : IModule
    {
        /// <summary>
        /// 模块名称：PeltaLin.ProductBatchModule。
        /// </summary>
        public const string ModuleName = "PeltaLin.ProductBatchModule";

        /// <summary>
        /// 初始化模块。
        /// </summary>
        /// <returns>如果模块初始化成功，返回true；否则，返回false。</returns>
        public bool Init()
        {
            // Registers this module's resource manager under ModuleName, so lookups that pass
            // "PeltaLin.ProductBatchModule" resolve strings from this assembly.
            InstanceFactory.Current.MapDelegate<System.Resources.ResourceManager>(() => Properties.Resources.ResourceManager, ModuleName, true);

            // The config handler is attached only when an ApplicationInitialized event arrives, so
            // batch events raised before that reach no handler in this module.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, filter: eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);

            return true;
        }

        /// <summary>
        /// 初始化模块配置
        /// </summary>
        /// <param name="obj"></param>
        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            ProductBatchModuleEvent.Current.AddEventHandler(NotifyProductBatchModuleEvent);
        }

        /// <summary>
        /// 订阅ProductBatchModuleEvent事件，接收零售业务发送的显示商品批次窗口消息。
        /// </summary>
        /// <param name="obj">事件的消息体</param>
        private void NotifyProductBatchModuleEvent(ProductBatchModuleArgs obj)
        {
            // A null message is ignored, and a showViewType other than the two handled below
            // passes through with obj unchanged.
            if (obj == null) return;
            try
            {
                //选择商品批次
                if (obj.showViewType == BatchShowViewType.BatchCost)
                {
                    var vm = new ProductBatchViewModel(obj);
                    vm.RefreshData();
                    if (obj.isShowWindow)
                    {
                        INavigationWindowService windowService;
                        NavigationWindowService.ShowDialogWindow(new ProductBatchPage(vm), obj, out windowService);
                        // DialogResult is a nullable bool, so a window closed without setting it
                        // (null) counts as a cancel and clears the list.
                        if (windowService.CurrentWindow.DialogResult == true)
                        {
                            obj.productBatchCostList = vm.productBatchCostList;
                        }
                        else
                        {
                            obj.productBatchCostList = null;
                        }
                    }
                    else
                    {
                        // Without a window the view model is confirmed directly, and obj keeps its
                        // previous list unless the confirmation produced at least one entry.
                        vm.Sure();
                        if (vm.productBatchCostList?.Count > 0)
                        {
                            obj.productBatchCostList = vm.productBatchCostList;
                        }
                    }
                }
                //录入商品批次
                else if (obj.showViewType == BatchShowViewType.ArrivalStockItemBarch)
                {
                    var model = new ProductBatchArrivalViewModel(obj);
                    INavigationWindowService windowService;
                    NavigationWindowService.ShowDialogWindow(new ProductBatchArrival(model), obj, out windowService);
                    if (windowService.CurrentWindow.DialogResult == true)
                    {
                        if (model.ProductBatchs?.Count > 0)
                        {
                            // Each value is {quantity, gift quantity}, the layout the arrival view
                            // model reads back as indexes 0 and 1. Two rows with the same BatchNo
                            // make ToDictionary throw, which the catch below logs. An empty row
                            // list leaves the earlier dictionary in place.
                            obj.productBatchArrivals = model.ProductBatchs.ToDictionary(T => T.BatchNo, Y => new decimal[] { Y.Quantity, Y.GiftQuantity });
                        }
                    }
                    else
                    {
                        obj.productBatchArrivals = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // The logging call is not awaited and nothing is rethrown, so the raiser sees no
                // error. Because obj is only assigned at the end of each branch, it keeps its
                // earlier values.
                LoggerFactory.GetLogger().ErrorAsync("商品批次界面打开失败：".Localize() + ex.ToString());
            }
        }

        /// <summary>
        /// 重置模块
        /// </summary>
        /// <returns>如果模块重置，返回true；否则，返回false。</returns>
        public bool Reset()
        {
            // Reset has no state to clear and always reports success.
            return true;
        }
    }
}
