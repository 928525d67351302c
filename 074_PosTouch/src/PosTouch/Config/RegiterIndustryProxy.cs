/*
 * Map subscribes a static handler to system module events. When an event with the 工控变更 action
 * arrives, the handler moves onto the WPF UI thread and asks the shopping cart page's rvfrm, if
 * one exists, to refresh its RFID basket.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Infrastructure;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Config
{
    /// <summary>
    /// 注册工控机推送卡通知改变颜色
    /// </summary>
    class RegiterIndustryProxy
    {
        public static void Map()
        {
            new SystemModuleEvent().AddEventHandler(SystemAction);
        }

        /// <summary>
        /// System模块事件
        /// </summary>
        /// <param name="args"></param>
        private static void SystemAction(SystemModuleArgs args)
        {
            if (args == null)
                return;


            if (args.EventAction  ==  SystemModuleEventAction.工控变更)
            {
                // Dispatcher.Invoke runs the refresh synchronously on the UI thread, so the thread
                // raising the event waits until the refresh finishes.
                Application.Current.Dispatcher.Invoke(new System.Action(() => //绑定在ui线程上
                {
                    PosTouch.Views.Pages.ShoppingcartPage.rvfrm?.pbRFIDBasketRefresh();
                }));


            }

        }
    }



}
