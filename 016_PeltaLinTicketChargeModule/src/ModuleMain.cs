/*
 * Plugs the credit repayment feature into the host through IModule. Init subscribes two
 * application events. On ApplicationInitialized, InitModuleConfig subscribes the open-view and
 * bank-transfer events, registers the menu entry and maps the charge order repository. After each
 * cashier login, OnAfterCashierLogin registers the charge order notice handler and restarts the
 * scheduler held in the scheduler field. The menu command and TicketChargeModuleEvent both end in
 * OpenTicketChargeView, while CBSTransDetailsModuleEvent opens a site page in a web view window.
 */
using System;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PluginManage;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.TicketChargeModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.TicketChargeModule.Models;
using System.Windows;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketChargeModule
{
    /// <summary>
    /// 挂账还款模块实现类
    /// </summary>
    public class ModuleMain : IModule
    {
        /// <summary>
        /// Scheduler from the latest cashier login; null until the first login and replaced on each
        /// later one.
        /// </summary>
        ChargeOrderReminderScheduler scheduler = null;

        /// <summary>
        /// 初始化模块
        /// </summary>
        /// <returns>true：初始化成功，false：初始化失败</returns>
        public bool Init()
        {
            //监听应用程序状态为ApplicationInitializing的事件，用于初始化模块相关参数
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.Default,
                false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            //监听应用程序状态为AfterCashierLogin的事件，用于启动推送服务
            new ApplicationEvent().AddEventHandler(OnAfterCashierLogin, ThreadOption.Default,
                false, eventItem => eventItem.ApplicationState == ApplicationState.AfterCashierLogin);
            return true;
        }

        private void OnAfterCashierLogin(ApplicationEventArgs args)
        {
            InstanceFactory.Current.GetInstance<MsgFramework.Core.Interfaces.INotificationService>().RegisterHandler("ChargeOrder", null,
                  new ChargeOrderNoticeHandler());
            // Disposes the previous login's scheduler before replacing it, so a second login does
            // not leave the old instance undisposed.
            scheduler?.Dispose();
            scheduler = new ChargeOrderReminderScheduler();
            // Start runs on a task, so the login handler returns without waiting; the lambda reads
            // the field when the task runs, not when it is queued.
            Task.Factory.StartNew(() =>
            {
                scheduler.Start();
            });
        }

        /// <summary>
        /// 重置模块
        /// </summary>
        /// <returns>true：重置成功，false：重置失败</returns>
        public bool Reset()
        {
            return true;
        }

        /// <summary>
        /// 初始化模块相关参数
        /// </summary>
        /// <param name="applicationEvent">应用程序事件参数</param>
        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            //增加模块主业务视图打开监听事件
            TicketChargeModuleEvent.Current.AddEventHandler(NotifyTicketChargeEvent, ThreadOption.Default, false, null);
            //挂账账单详情：还款界面的银行转账入口
            CBSTransDetailsModuleEvent.Current.AddEventHandler(NotifyCBSTransDetailsEvent, ThreadOption.Default, false, null);

            //创建并注入菜单注册对象
            MenuRegisterLinq
                .SetCommand(
                MenuRegisterLinq.SetReload(MenuRegisterLinq
                .SetImage(MenuRegisterLinq
                .SetDataReport(MenuRegisterLinq
                .DisplayInShortcut(
                MenuRegisterLinq
                .DisplayInMainMenu(MenuRegisterLinq
                .AddIndustryVersions(MenuRegisterManager
                .Create("挂账还款".Localize(), MenuIds.CreditOrderRepayment, MenuCategory.Constant),
                new IndustryVersion[] { IndustryVersion.Bar, IndustryVersion.LightDining, IndustryVersion.FastFood, IndustryVersion.Retail, IndustryVersion.Supermarket })
                ), false), DataReportKey.RK_CREDIT_ORDER_REPAYMENT_CLIEK_COUNT), "\uE71B", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_CreditOrderRepayment.png"), item =>
                {
                    // The Bar edition files the entry under Bar; every other edition keeps
                    // Constant, the value given at creation.
                    item.MenuCategory = PosClientContext.IndustryVersion == IndustryVersion.Bar ? MenuCategory.Bar : MenuCategory.Constant;

                }),
                new ActionCommand(obj => OpenTicketChargeView(MenuRegisterManager.GetOwnerHandle(), false)));

            InstanceFactory.Current.MapSingleton<IChargeOrderRepository>(() =>
            {
                return new ChargeOrderRepository();
            });
        }

        /// <summary>
        /// 打开挂账还款主视图
        /// </summary>
        /// <param name="owner">窗体句柄</param>
        private void OpenTicketChargeView(IntPtr owner, bool isQueryExpiredNoRefund)
        {
            // ShowDialog blocks until RepayWindow closes; an exception while building or showing
            // it is logged with its text and swallowed, so callers never see it.
            try
            {
                Window ticketChargeview = new RepayWindow(isQueryExpiredNoRefund);

                ticketChargeview.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                ticketChargeview.SetOwner(owner);
                ticketChargeview.ShowDialog();
            }
            catch (Exception ex)
            {
                //写错误日志
                LoggerFactory.GetLogger().ErrorAsync("挂账还款界面打开失败：".Localize() + ex.ToString());
            }
        }

        /// <summary>
        /// 响应TicketChargeModuleEvent事件参数
        /// </summary>
        /// <param name="moduleArgs">Ticket Charge模块参数</param>
        private void NotifyTicketChargeEvent(TicketChargeModuleArgs moduleArgs)
        {
            OpenTicketChargeView(moduleArgs.GetHandle(), moduleArgs.IsQueryExpiredNoRefund);
        }

        /// <summary>
        /// 响应CBSTransDetailsModuleEvent事件：RepayWindow's bank transfer entry opens the store site's
        /// transaction details page (RemoteServicePaths.CBSTransDetails) in the web view window, owned
        /// by the repayment window; a site that refuses the till shows its message.
        /// </summary>
        private void NotifyCBSTransDetailsEvent(CBSTransDetailsModuleArgs moduleArgs)
        {
            string error;
            string address;
            // On failure the service fills error, which is shown through the message controller,
            // and no window opens.
            if (!ObjectsContainer.GetObject<ISystemServices>().GotoManageSiteWithoutOpenBrowser(out error, out address, RemoteServicePaths.CBSTransDetails))
            {
                InstanceFactory.Current.GetInstance<IMessageController>().Alert(error);
                return;
            }
            // The 1024 by 768 web window is centred on the handle from the event args.
            WebViewWindow.OpenBrowser(new WebPageInfo(address, new BrowserWindowSettings
            {
                Title = "查看交易详情".Localize(),
                Width = 1024,
                Height = 768
            }), moduleArgs.GetHandle(), PeltaLinWindowStartupLocation.CenterOwner);
        }
    }
}
