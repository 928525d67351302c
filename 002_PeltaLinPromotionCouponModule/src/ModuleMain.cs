/*
 * Registers the coupon module with the host application. Init subscribes a handler that runs on
 * the UI thread and only reacts when the application reports the MainWindowLoaded state. That
 * handler registers a factory for the coupon sale repository and subscribes to the coupon module's
 * own events. When such an event asks for the sale history, a modal history window opens centred
 * on screen.
 */
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations.Promotions;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.PluginManage;
using PeltaLin.PromotionCouponModule.PromotionCouponSellHistory.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PromotionCouponModule
{
    public class ModuleMain : IModule
    {
        /// <summary>
        /// 模块初始化
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
            // The filter passes only events whose state is MainWindowLoaded. Repository mapping
            // and the module event subscription therefore wait until the main window exists.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.UIThread, false, eventItem => (eventItem as ApplicationEventArgs).ApplicationState == ApplicationState.MainWindowLoaded);
            return true;
        }

        /// <summary>
        /// 模块重置
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            return true;
        }

        /// <summary>
        /// 初始化模块的配置
        /// </summary>
        /// <param name="applicationEvent"></param>
        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            // Asking InstanceFactory.Current for ICouponSaleRepository runs this delegate, which
            // builds a new CouponSaleRepository on each call.
            InstanceFactory.Current.MapDelegate<ICouponSaleRepository>(() => new CouponSaleRepository());

            // The handler runs on the UI thread because it creates a WPF window and shows it.
            PromotionCouponModuleEvent.Current.AddEventHandler(NotifyPromotionCouponEvent, ThreadOption.UIThread);
        }

        /// <summary>
        /// 处理礼券模块的功能事件
        /// </summary>
        /// <param name="moduleArgs"></param>
        private void NotifyPromotionCouponEvent(PromotionCouponModuleArgs moduleArgs)
        {
            // Null arguments are ignored, and every action except ShowPromotionCouponSellHistory
            // falls through the switch with no effect.
            if (moduleArgs != null)
            {
                switch (moduleArgs.EventAction)
                {
                    case PromotionCouponModuleEventAction.ShowPromotionCouponSellHistory:
                        Window PromotionCouponSellHistoryWin = new PromotionCouponSellHistoryWindow();
                        PromotionCouponSellHistoryWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        PromotionCouponSellHistoryWin.SizeToContent = SizeToContent.WidthAndHeight;                        
                        // The owner is taken from the event arguments. ShowDialog then blocks this
                        // handler until the history window closes.
                        PromotionCouponSellHistoryWin.SetOwner(moduleArgs);
                        PromotionCouponSellHistoryWin.ShowDialog();
                        break;
                }
            }
        }
    }
}
