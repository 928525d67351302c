/*
 * Sets up the web order and write-off features once the host application reports that it has
 * started. Init subscribes InitModuleConfig with a filter on ApplicationState. When that runs, it
 * registers a notification handler, maps service interfaces to factory delegates, subscribes to
 * the web-order and write-off events, and registers three menu entries. The menu commands open
 * modal web-view or native windows. The community group purchase page can call back to request
 * printing, which is turned into a web-order event. The two event handlers choose a modal window
 * to open, or a notification to forward, from the event action.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.PluginManage;
using System.Windows;
using PeltaLin.WebOrderModule.Common;
using PeltaLin.Domain.Objects;
using PeltaLin.WebOrderModule.MealComplete;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.WriteOff.Views;
using PeltaLin.WebOrderWriteOffModule.WriteOff;
using PeltaLin.WebOrderModule.PickUpNotice.Views;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.WebOrderWriteOffModule
{
    public class ModuleMain : IModule
    {
        #region IModule Members

        /// <summary>
        /// The filter lambda lets InitModuleConfig run only for events whose ApplicationState is
        /// ApplicationInitialized. Init itself does no setup and returns true.
        /// </summary>
        public bool Init()
        {
            //订阅ApplicationEvent事件
            new ApplicationEvent().AddEventHandler(
                InitModuleConfig, ThreadOption.SameThread, false,
                eventItem =>
                { return eventItem.ApplicationState == ApplicationState.ApplicationInitialized; });

            return true;
        }

        /// <summary>
        /// Holds no state to clear, so it just reports success.
        /// </summary>
        public bool Reset()
        {
            return true;
        }
        #endregion

        #region 方法

        /// <summary>
        /// Runs as the ApplicationEvent handler set in Init. It does, in order: notification
        /// registration, service mappings, event subscriptions, then menus. The serial port is
        /// opened at the end of the menu step.
        /// </summary>
        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            //注册消息通知接收者
            InitNotificationService();
            InitMapDelegate();
            InitEvent();
            InitMenu();
        }

        private void InitNotificationService()
        {
            INotificationService notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
            // If no INotificationService can be resolved, the "WebOrder" handler is skipped
            // without any error.
            if (notificationService != null)
            {
                notificationService.RegisterHandler("WebOrder", null, new WebOrderNotificationHandler());
            }
        }

        private void InitMapDelegate()
        {
            // Each mapping stores a factory lambda, so no service object is built here;
            // construction waits until the interface is resolved.
            InstanceFactory.Current.MapDelegate<IWriteOffService>(() => { return new WriteOffServices(); });
            InstanceFactory.Current.MapDelegate<IUserConfigServices>(() => { return new UserConfigServices(); });
            //网单处理逻辑
            InstanceFactory.Current.MapDelegate<IProductOrderService>(() => { return new PeltaLin.WebOrderModule.ProductOrder.ProductOrderService(); });
            InstanceFactory.Current.MapDelegate<IProductOrderExecutor>(() => { return new PeltaLin.Domain.Objects.ProductOrderExecutor(); });
            InstanceFactory.Current.MapDelegate<IProductOrderProcessor>(() => { return new PeltaLin.Domain.Objects.ProductOrderProcessor(); });

            // Both delegates map the same interface, told apart only by their name keys. A caller
            // must ask for "LocalBrandService" or "OnlineBrandService" to choose one.
            InstanceFactory.Current.MapDelegate<IBrandService>(() => new BrandService(), "LocalBrandService");
            InstanceFactory.Current.MapDelegate<IBrandService>(() => new OnlineBrandService(), "OnlineBrandService");
        }

        private void InitEvent()
        {
            //网单事件
            WebOrderModuleEvent.Current.AddEventHandler(NotifyEvent);
            //网单核销事件
            WebOrderWriteOffModuleEvent.Current.AddEventHandler(NotifyWriteOffEvent);
        }

        private void InitMenu()
        {
            // This entry is shown for all industry versions with sort 1000 and an empty glyph. Its
            // command comes from a property that builds a new ActionCommand on every read.
            MenuRegisterManager.Create("社区团购订单".Localize(), PeltaLin.Domain.Objects.MenuIds.CommunityGroupPurchaseOrder, PeltaLin.Domain.Objects.MenuCategory.ProductOrder)
                            .AddIndustryVersion(IndustryVersion.All)
                            .DisplayInMainMenu()
                            .SetDataReport(DataReportKey.CommunityGroupPurchaseOrder)
                            .SetImage(string.Empty, "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_CommunityGroupPurchaseOrder.png")
                            .SetSort(1000)
                            .SetCommand(DoOpenCommunityGroupPurchaseOrder);

            #region 本机网单管理
            // This entry is for all industry versions, but shortcut display is switched off.
            MenuRegisterManager.Create("外卖商品管理".Localize(), PeltaLin.Domain.Objects.MenuIds.ProductManage, PeltaLin.Domain.Objects.MenuCategory.Management)
                            .AddIndustryVersion(IndustryVersion.All)
                            .DisplayInMainMenu()
                            .DisplayInShortcut(false)
                            .SetImage("&#xe738;", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_productGalvoNiaage.png")
                            .SetCommand(new ActionCommand(OpenProductManage));
            #endregion

            #region 条码出餐
            // This entry is limited to the restaurant version and to the bakery sub-version of
            // retail, with sort 1001.
            MenuRegisterManager.Create("外卖扫码出餐".Localize(), PeltaLin.Domain.Objects.MenuIds.MealCompleteByCode, PeltaLin.Domain.Objects.MenuCategory.ProductOrder)
                               .AddIndustryVersions(IndustryVersion.Restaurant)
                               .AddIndustryVersion(IndustryVersion.Retail, SecondIndustryVersion.Bakery)
                               .DisplayInMainMenu()
                               .SetDataReport(DataReportKey.MealCompleteByCode)
                               .SetSort(1001)
                               .SetImage("", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_MealCompleteByCode.png")
                               .SetCommand(new ActionCommand(OpenMealCompleteByCode));

            #endregion

            // The serial port is opened on the shared MealCompleteByCodeViewModel.Current at setup
            // time, not when MealCompleteByCodeWindow is shown.
            MealCompleteByCodeViewModel.Current.OpenSerialPort();
        }

        #region 私有方法

        private IViewCommand DoOpenCommunityGroupPurchaseOrder
        {
            get
            {
                // Asks ISystemServices for the target of the community group purchase path. The
                // command stops without any message if that call fails or yields an empty target.
                return new ActionCommand(state =>
                {
                    string message; string target;
                    var service = InstanceFactory.Current.GetInstance<ISystemServices>();
                    if (!service.GotoManageSiteWithoutOpenBrowser(out message, out target, "/ClientFrame/ProductOrder/CommunityGroupPurchaseOrder")) return;

                    if (string.IsNullOrEmpty(target)) return;

                    // Opens as maximized even though a 1024×768 size and manual placement are set.
                    // The menu owner handle is the parent.
                    var info = new WebPageInfo(target, new BrowserWindowSettings
                    {
                        Width = 1024,
                        Height = 768,
                        WindowStartupLocation = PeltaLinWindowStartupLocation.Manual,
                        WindowState = System.Windows.WindowState.Maximized,
                        OwnerHandle = MenuRegisterManager.GetOwnerHandle(),
                    });
                    // Subscribing before the window is shown lets page requests reach
                    // WebPageInfo_RequestReceived while the dialog is open.
                    info.RequestReceived += WebPageInfo_RequestReceived;
                    var window = new WebViewWindow(info);
                    window.ShowDialog();
                });
            }
        }
        /// <summary>
        /// Only "CommunityGroupPurchaseOrderPrint" is acted on. For any other function name,
        /// Handled is not touched and no callback is sent.
        /// </summary>
        private void WebPageInfo_RequestReceived(WebRequestReceivedArgs args)
        {
            bool success = false;

            if (args.FunctionName == "CommunityGroupPurchaseOrderPrint")
            {
                try
                {
                    // The first argument is read as JSON. If Arguments is empty, the index throws
                    // inside the try, so the error is logged and reported as failure.
                    var arg = Infrastructure.Data.JsonHelper.ToObjectOrDefault<WebOrderModule.ProductOrder.Objects.CommunityGroupPurchaseOrderResponseModel>(args.Arguments[0]);
                    // A null model, or an empty productOrderNoList, raises no print event but
                    // still counts as success. For example, {"productOrderNoList":[]} sends back
                    // "True" and nothing is printed.
                    if (arg != null && arg.productOrderNoList != null && arg.productOrderNoList.Count > 0)
                    {
                        WebOrderModuleEvent.Current.RaiseEvent(new WebOrderModuleArgs(WebOrderEventAction.CommunityGroupPurchaseOrderPrint) { CommunityGroupPurchaseOrderNos = arg.productOrderNoList });
                    }
                    success = true;
                }
                catch (Exception ex)
                {
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("执行CommunityGroupPurchaseOrderPrint的回调异常。".Localize(), ex);
                }
                finally
                {
                    // Because this is in finally, the page always gets an answer. bool.ToString
                    // gives "True" or "False".
                    args.DoSuccessCallback(success.ToString());
                }

                // Handled is set after the callback, whether the print request succeeded or not.
                args.Handled = true;
            }
        }

        internal void OpenProductManage()
        {
            var service = InstanceFactory.Current.GetInstance<ISystemServices>();
            string title; string address;
            // For example, with OEM mode on this builds "/pos/index.html?Oem=1", and with it off
            // it builds "/pos/index.html?Oem=0".
            string indexUrl = $"/pos/index.html?Oem={(PosClientContext.UseOemMode ? 1 : 0)}";
            // The login template has four placeholders for the token address. On failure, title
            // carries the text shown in the alert, and no window opens.
            if (!service.GetAddressWithOauthToken("/waimai", "/client/account/index.html?login={0}:{1}&token={2}&ReturnUrl={3}", indexUrl, out title, out address))
            {
                var dialog = InstanceFactory.Current.GetInstance<UIKit.Controls.IMessageController>();
                dialog.SetOwner(MenuRegisterManager.GetOwnerHandle());
                dialog.Alert(title);
                return;
            }

            // Centered at 1024×768 in normal state, with no request callback attached.
            Window window = new WebViewWindow(new WebPageInfo(address,
                new BrowserWindowSettings { Width = 1024, Height = 768, WindowState = WindowState.Normal, WindowStartupLocation = PeltaLinWindowStartupLocation.CenterScreen }));
            window.SetOwner(MenuRegisterManager.GetOwnerHandle());
            window.ShowDialog();
        }

        //显示条码出餐
        private void OpenMealCompleteByCode(object obj)
        {
            Window mealCompleteByCode = new MealCompleteByCodeWindow();
            mealCompleteByCode.SetOwner(MenuRegisterManager.GetOwnerHandle());
            mealCompleteByCode.ShowDialog();
        }

        #endregion


        #region 事件处理

        /// <summary>
        /// A null argument is ignored. Actions not listed below do nothing.
        /// </summary>
        private void NotifyEvent(WebOrderModuleArgs moduleArgs)
        {
            if (moduleArgs == null) return;
            if (moduleArgs.EventAction == WebOrderEventAction.ShowPickUpNoticeWindow)//通知表：售卖机
            {
                Window pickUpNoticeWindow = new PickUpNoticeWindow();
                pickUpNoticeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                pickUpNoticeWindow.SizeToContent = SizeToContent.WidthAndHeight;
                pickUpNoticeWindow.SetOwner(moduleArgs);
                pickUpNoticeWindow.ShowDialog();
            }
            else if (moduleArgs.EventAction == WebOrderEventAction.OpenPlatformSetting)//取单机配置
            {
                Window window = new PeltaLin.WebOrderModule.ProductOrder.Setting.PlatformSetting.Views.PlatformSettingWindow();
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.SizeToContent = SizeToContent.WidthAndHeight;
                window.SetOwner(moduleArgs);
                window.ShowDialog();
            }
            else if (moduleArgs.EventAction == WebOrderEventAction.ShowStoreWebSiteStatusWindow)
            {
                //切换门店网站状态窗口
                Window window = new PeltaLin.WebOrderModule.StoreWebSiteStatus.Views.StoreWebSiteStatusWindow();
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.SizeToContent = SizeToContent.WidthAndHeight;
                window.SetOwner(moduleArgs);
                window.ShowDialog();
            }
            else if (moduleArgs.EventAction == WebOrderEventAction.ShowCrossStorePrinterWindow)
            {
                //跨店点单弹出单据选择窗口
                PeltalinApplication.Invoke(new System.Action(() =>
                {
                    Window window = new PeltaLin.WebOrderModule.CrossStorePrinter.Views.CrossStorePrintListWindow(moduleArgs.PrintTicket);
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    window.SetOwner(moduleArgs);
                    var newdowResult = window.ShowDialog();
                    // ShowDialog returns a nullable bool, so null and false both leave
                    // IsPrintTicket as it was. Setting it on the same args object lets whoever
                    // raised the event read the choice afterwards.
                    if (newdowResult.GetValueOrDefault() == true)
                    {
                        moduleArgs.IsPrintTicket = true;
                    }
                }));
            }
            else if (moduleArgs.EventAction == WebOrderEventAction.Notify)
            {
                // A Notify action with no NotificationRequest is dropped.
                if (moduleArgs.NotificationRequest == null) return;
                WebOrderNotificationService.DoNotify(moduleArgs.NotificationRequest);
            }
        }

        private void NotifyWriteOffEvent(WebOrderWriteOffModuleArgs moduleArgs)
        {
            if (moduleArgs == null) return;

            // Only Show is handled. Other actions such as PrintOrderForCustomFunction pass through
            // here untouched.
            switch (moduleArgs.EventAction)
            {
                case WebOrderWriteOffEventAction.Show:
                    //显示网单核销核销窗口
                    try
                    {
                        Window window = new WriteOffWindow();
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.SizeToContent = SizeToContent.WidthAndHeight;
                        window.SetOwner(moduleArgs);
                        window.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        // A failure to open the window is logged, not rethrown, so the code that
                        // raised the event never sees the exception.
                        LoggerFactory.GetLogger().ErrorAsync("网单核销界面打开失败：".Localize() + ex.ToString());
                    }
                    break;
            }
        }

        #endregion

        #endregion
    }
}
