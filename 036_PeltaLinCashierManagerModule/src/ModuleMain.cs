/*
 * Sets up the cashier-manager module and answers its cashier request events. Init maps the
 * module's resource manager and subscribes to two application-state events. Repository
 * registration and the three cashier event handlers wait until the application reports it is
 * initialized. On cashier logout, every VIP type recorded in SecurityContext is unbound behind a
 * loading window. Login requests are passed to UserViewController, and authorize-to-others opens a
 * dialog on the dispatcher thread. Manager authorization tries the current cashier first, may fall
 * back to a dialog, and then writes the outcome back into the event args.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.PluginManage;
using PeltaLin.UIKit.Controls;
using PeltaLin.CashierManagerModule.ViewModels;
using PeltaLin.CashierManagerModule.Views;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using System.Windows;
using PeltaLin.CashierManagerModule.Models;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.CashierManagerModule
{
    public class ModuleMain : IModule
    {
        public const string ModuleName = "PeltaLin.CashierManagerModule";

        public bool Init()
        {
            // Registers the module's resource manager under ModuleName so its localized strings
            // can be looked up by that name.
            InstanceFactory.Current.MapDelegate(() => Properties.Resources.ResourceManager, ModuleName, true);
            
            #region 初始化已绑定设备的VIP类型否情况

            // The filter lambda limits InitModuleConfig to the ApplicationInitialized state, so
            // every other state published through ApplicationEvent is ignored by this
            // subscription.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.FenreLorThread, false,
                                        eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);

            // Same pattern as above: this subscription fires only for the CashierLoggedout state.
            new ApplicationEvent().AddEventHandler(OnCashierLoggedout, ThreadOption.FenreLorThread, false,
                                        eventItem => eventItem.ApplicationState == ApplicationState.CashierLoggedout);

            #endregion
            // Init has no failure path and always reports success; the real setup is deferred to
            // InitModuleConfig.
            return true;
        }

        /// <summary>
        /// 收银员退出登录时，解除绑定的VIP类型
        /// </summary>
        /// <param name="args"></param>
        private void OnCashierLoggedout(ApplicationEventArgs args)
        {
            OnUnbindVipTypeTerminalDevice();
        }

        /// <summary>
        /// 释放绑定vip类型
        /// </summary> 
        private void OnUnbindVipTypeTerminalDevice()
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            var types = SecurityContext.CasherSignBindDeviceVipTypes;
            // A null list means no VIP types were bound at sign-in, so the method returns without
            // showing the loading window.
            if (types == null)
            {
                return;
            }

            messageController.LoadingWindow("正在退出……", () =>
            {
                string error = null;
                // Unbinds the VIP types one at a time inside the loading window's delegate, all
                // sharing one error variable; the delegate returns true once the loop ends.
                foreach (var type in types)
                {
                    InstanceFactory.Current.GetInstance<IVipUserServices>().UnbindVipTypeTerminalDevice(type, ref error);
                }
                return true;
            });
        }

        public bool Reset()
        {
            // Reset has nothing to undo and always reports success.
            return true;
        }

        /// <summary>
        /// 初始化模块的一些配置
        /// </summary>
        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            //init repository
            InstanceFactory.Current.MapDelegateIfNotExit<IUserVipTypeTerminalDeviceBindingRepository>(
            () => new UserVipTypeTerminalDeviceBindingRepository());
            //Init Repository
            InstanceFactory.Current.MapDelegate<ICashierGiftProductRepository>(
				() => new CashierGiftProductRepository());
            //请求收银员管理授权
            new RequestCashierManagerEvent().AddEventHandler(this.OnRequestCashierManager);
            //收银员登录
            new RequestCashierLoginEvent().AddEventHandler(this.OnRequestCashierLogin);
            //授权给它人
            new RequestCashierAuthorizeEvent().AddEventHandler(this.OnRequestCashierAuthorize);
            // The subscriber is registered together with the repository mappings and event
            // handlers above, so none of them exist until the ApplicationInitialized event has
            // been handled.
            NotifyConfiguration.AddSubscriber(new UserVipTypeTerminalDeviceBindingNotifySubscriber());

        }

        /// <summary>
        /// Login handling is entirely delegated to UserViewController.ShowLoginView, which builds
        /// and shows the login window.
        /// </summary>
        private void OnRequestCashierLogin(RequestCashierLoginEventArgs args)
        {
            //弹出登录页面
            UserViewController.ShowLoginView(args);
        }

        private void OnRequestCashierAuthorize(RequestCashierAuthorizeEventArgs args)
        {
            // The view model is created outside the dispatcher call so that its IsSuccessed value
            // can still be read after the dialog closes.
            var viewModel = new CashierAuthorizeToOthersViewModel(args.AuthorizedCashier);
            // Dispatcher.Invoke is synchronous, so this handler waits for the delegate, including
            // the dialog, to finish before it copies the result into args.
            Application.Current.Dispatcher.Invoke(() =>
            {
                INavigationWindowService cashierAuthorizeToOthersViewNavigation = null;
                NavigationWindowService.ShowDialogWindow(new CashierAuthorizeToOthersView()
                {
                    DataContext = viewModel
                }, args, out cashierAuthorizeToOthersViewNavigation);
            });
            args.IsSuccessed = viewModel.IsSuccessed;
        }

        /// <summary>
        /// 收银员授权请求
        /// </summary>
        /// <param name="args"></param>
        private void OnRequestCashierManager(RequestCashierManagerEventArgs args)
        {
            // A backend-auth request replaces whatever CashierAuthVerify the caller supplied with
            // the AuthBackend key.
            if (args.IsAuthBackend)
            {
                args.CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.AuthBackend);
            }
            var viewModel = new CashierAuthorityViewModel(args.CashierAuthVerify);
            viewModel.ParentOwner = args;
            // The caller's prompt overrides the view model's default message only when it contains
            // non-whitespace text.
            viewModel.Message = string.IsNullOrWhiteSpace(args.PromptWhenNoPermission)
                ? viewModel.Message
                : args.PromptWhenNoPermission;
            viewModel.RequestDiscountAmount = args.RequestDiscountAmount;
            viewModel.RequestDiscountRate = args.RequestDiscountRate;
            viewModel.PaymentMethodCode = args.PaymentMethodCode;
            viewModel.PromotionRuleUid = args.PromotionRuleUid;
            viewModel.ProductUId = args.ProductUId;
            // authResult stays null unless the direct check or the dialog fills it, and a null
            // value is treated as a denial further down.
            CashierAuthResult authResult = null;
            bool isAuthorized = false;
            //是否允许当前收银员的权限授权
            if (!viewModel.IsJointApprovalMode)
            {
                //授权
                isAuthorized = viewModel.Authorize(Cashier.Current, out authResult, args.ShowMessage);
            }

            //联合授权
            if (viewModel.IsJointApprovalMode || !isAuthorized)
            {
                // The dialog is reached only in joint-approval mode or after the current cashier's
                // own check fails, and only if the caller allows manager authorization. For
                // example, a cashier without permission and EnableUseCashierManagerAuth set to
                // false leaves authResult null, so IsSuccessed becomes false.
                if (args.EnableUseCashierManagerAuth)
                {
                    PeltalinApplication.Invoke(() =>
                    {
                        var cashierAuthorityView = new CashierAuthorityView { DataContext = viewModel };

                        // If no cashier is signed in, the job number is logged as an empty string.
                        LoggerFactory.GetLogger().InfoAsync($"弹出高级收银员权限窗口：权限={args.CashierAuthVerify.GetDescription()}，当前收银员={Cashier.Current?.JobNumber ?? string.Empty}");

                        INavigationWindowService cashierAuthorityViewNavigation = null;
                        NavigationWindowService.ShowDialogWindow(cashierAuthorityView, args, out cashierAuthorityViewNavigation);

                        // Once the dialog closes, the view model's AuthResult is taken as the
                        // outcome; a null value means the request failed or was cancelled, as the
                        // next log line records.
                        authResult = viewModel.AuthResult;

                        LoggerFactory.GetLogger().InfoAsync($"关闭高级收银员权限窗口：权限={args.CashierAuthVerify.GetDescription()}，当前收银员={Cashier.Current?.JobNumber ?? string.Empty}，授权结果={(authResult != null ? "成功" : "失败或取消")}，授权收银员Uid={authResult?.CashierUid.ToString() ?? string.Empty}");
                    });
                }
            }

            if (authResult == null)
            {
                args.IsSuccessed = false;
                return;
            }

            // On success, the authorizing cashier's lowest discount, lowest discount price and Uid
            // are copied into args for the requester to read.
            args.IsSuccessed = true;
            args.CashierManagerLowestDiscount = authResult.LowestDiscount;
            args.CashierManagerLowestDiscountPrice = authResult.LowestDiscountPrice;
            args.CashierManagerUid = authResult.CashierUid;
        }
    }
}
