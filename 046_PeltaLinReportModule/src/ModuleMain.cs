/*
 * Registers the module's menu entries and its hand-over report handling with the host, then opens
 * report windows on demand. Init subscribes to two events. The application event is filtered to
 * the initialized state and triggers menu registration. The menu commands open either the report
 * dialog or, after cashier authorization and manage-site address lookup, an embedded browser
 * window. Hand-over requests are dispatched by their action to modal windows, and each window's
 * dialog result is written back onto the event args.
 */
using System;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.ReportModule.Views;
using PeltaLin.ReportModule.Views.DailySummary;
using PeltaLin.ReportModule.ViewModels;
using PeltaLin.ReportModule.ViewModels.DailySummary;
using PeltaLin.ReportModule.ViewModels.HandOver;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ReportModule;

public class ModuleMain : IModule
{
    public const string ModuleName = "PeltaLin.ReportModule";

    public bool Init()
    {
        // The filter lambda lets InitModuleConfig run only when the state is
        // ApplicationInitialized, so menus are registered once the host is ready. The hand-over
        // handler below has no filter, so every hand-over event reaches HandOverReportAction.
        new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.Default, keepSubscriberReferenceAlive: false, (ApplicationEventArgs eventItem) => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
        new HandOverReportEvent().AddEventHandler(HandOverReportAction, ThreadOption.Default, keepSubscriberReferenceAlive: true, null);
        return true;
    }

    private void InitModuleConfig(ApplicationEventArgs args)
    {
        // Read the chain inside-out. The entry is created, limited to three industry versions,
        // shown in the main menu, kept out of shortcuts (false), tagged with a data-report key,
        // given a glyph and an image, and finally bound to MenuOpen.
        MenuRegisterLinq.SetActionCommand(MenuRegisterLinq.SetImage(MenuRegisterLinq.SetDataReport(MenuRegisterLinq.DisplayInShortcut(MenuRegisterLinq.DisplayInMainMenu(MenuRegisterLinq.AddIndustryVersions(MenuRegisterManager.Create("报表".Localize(), MenuIds.Report, MenuCategory.OperationalReport), IndustryVersion.GuoKa, IndustryVersion.Catering, IndustryVersion.Supper)), false), DataReportKey.OperationOpenMoudelReport), "\uE6AC", "pack://application:,,,/PeltaLin.ReportModule;component/Images/mainMenuIcon.png"), MenuOpen, null);
        // The second entry is limited to the Canteen version with the Normal secondary version.
        // Its enabled state comes from IsEnableIntelligentOrderingAllocationReplenishment and its
        // command is MenuOpenIntelligentOrderingAllocationReplenishment.
        MenuRegisterLinq.SetActionCommand(MenuRegisterLinq.SetEnable(MenuRegisterLinq.SetImage(MenuRegisterLinq.SetDataReport(MenuRegisterLinq.DisplayInMainMenu(MenuRegisterLinq.AddIndustryVersion(MenuRegisterManager.Create("智能订配补".Localize(), MenuIds.IntelligentOrderingAllocationReplenishment, MenuCategory.CanteenOrderingAllocationReplenishment), IndustryVersion.Canteen, SecondIndustryVersion.Normal)), DataReportKey.OperationOpenMoudelReport), "\uE713", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_dingpeibu.png"), IsEnableIntelligentOrderingAllocationReplenishment), MenuOpenIntelligentOrderingAllocationReplenishment, null);
    }

    /// <summary>
    /// Serves as the enabled-state predicate for the second menu entry; the result comes from a
    /// user-config EqualsValue check.
    /// </summary>
    private bool IsEnableIntelligentOrderingAllocationReplenishment()
    {
        return ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.SmartProcurementSystemUrl, "1", "0");
    }

    private void MenuOpenIntelligentOrderingAllocationReplenishment(object obj)
    {
        // The cashier must pass authorization for this key, with a change of cashier allowed. On
        // failure the method returns here without showing anything of its own.
        if (!CashierAuthentication(enableChangeCashier: true, new CashierAuthVerify(CashierAuthKey.IntelligentOrderingAllocationReplenishment, false, 1L)))
        {
            return;
        }
        // Resolves the manage-site address for the stock-flow path without launching an external
        // browser. On failure the returned error text is shown as an alert.
        if (!ObjectsContainer.GetObject<ISystemServices>().GotoManageSiteWithoutOpenBrowser(out var error, out var result, "/ClientFrame/StockFlow/ProductStockFlow"))
        {
            InstanceFactory.Current.GetInstance<IMessageController>().Alert(error);
            return;
        }
        // A successful lookup that yields an empty address opens nothing.
        if (string.IsNullOrEmpty(result))
        {
            return;
        }
        IntPtr ownerHandle = MenuRegisterManager.GetOwnerHandle();
        // Opens the page in the embedded web view, owned by the host window; the settings ask for
        // a maximized window with 1024x768 as its size.
        WebViewWindow.OpenBrowser(new WebPageInfo(result, new BrowserWindowSettings
        {
            Title = "智能订配补",
            Width = 1024.0,
            Height = 768.0,
            WindowState = WindowState.Maximized,
            WindowStartupLocation = PeltaLinWindowStartupLocation.TopLeft
        }), ownerHandle, PeltaLinWindowStartupLocation.CenterOwner);
    }

    /// <summary>
    /// Raises the request synchronously and then reads IsSuccessed from the same args object. The
    /// returned value is therefore whatever a subscriber wrote into the args during RaiseEvent.
    /// </summary>
    public static bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
    {
        RequestCashierManagerEventArgs requestCashierManagerEventArgs = new RequestCashierManagerEventArgs
        {
            CashierAuthVerify = cashierAuthKey,
            EnableUseCashierManagerAuth = enableChangeCashier
        };
        new RequestCashierManagerEvent().RaiseEvent(requestCashierManagerEventArgs);
        return requestCashierManagerEventArgs.IsSuccessed;
    }

    /// <summary>
    /// Each menu click builds a fresh view and view model, then shows the view modally over the
    /// host window.
    /// </summary>
    private void MenuOpen(object obj)
    {
        ReportView reportView = new ReportView();
        reportView.DataContext = new ReportViewModel();
        reportView.SetOwner(MenuRegisterManager.GetOwnerHandle());
        reportView.ShowDialog();
    }

    public bool Reset()
    {
        return true;
    }

    /// <summary>
    /// Dispatches on EventAction. PreView counts a data-report event and shows the hand-over
    /// window. ForceDisplayHanverReportWindow shows the daily summary. DailySummaryNoHandoverReport
    /// shows the daily summary and can then run the automatic hand-over. Null args or any other
    /// action do nothing.
    /// </summary>
    private void HandOverReportAction(HandOverReportArgs args)
    {
        if (args != null && args.EventAction == HandOverReportEventAction.PreView)
        {
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.OperationReportHandoverPush);
            using HandOverReportPageViewModel handOverReportPageViewModel = new HandOverReportPageViewModel();
            HandOverReportWindow handOverReportWindow = new HandOverReportWindow(handOverReportPageViewModel);
            handOverReportWindow.SetOwner(args);
            handOverReportWindow.ShowDialog();
            // Copying the result back lets whoever raised the event read the user's choice once
            // ShowDialog returns.
            args.EventActionResult = handOverReportWindow.DialogResultEx;
        }
        else if (args != null && args.EventAction == HandOverReportEventAction.ForceDisplayHanverReportWindow)
        {
            using DailySummaryViewModel dailySummaryViewModel = new DailySummaryViewModel();
            DailySummaryWindow dailySummaryWindow = new DailySummaryWindow(dailySummaryViewModel);
            dailySummaryWindow.SetOwner(args);
            dailySummaryWindow.ShowDialog();
            args.EventActionResult = dailySummaryWindow.DialogResultEx;
        }
        else
        {
            // Guard for null args or any action not handled above.
            if (args == null || args.EventAction != HandOverReportEventAction.DailySummaryNoHandoverReport)
            {
                return;
            }
            using DailySummaryViewModel dailySummaryViewModel2 = new DailySummaryViewModel();
            // The flag is set before the window is built, so the window is constructed with a view
            // model that already carries it.
            dailySummaryViewModel2.isUseDailySummaryNoHandOver = true;
            DailySummaryWindow dailySummaryWindow2 = new DailySummaryWindow(dailySummaryViewModel2);
            dailySummaryWindow2.SetOwner(args);
            dailySummaryWindow2.ShowDialog();
            // Only OK continues to the automatic hand-over; any other result is just reported
            // back.
            if (dailySummaryWindow2.DialogResultEx == MessageBoxResult.OK)
            {
                IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                // The message controller gets the same owner as the summary window, so its prompts
                // appear over the same parent.
                messageController.SetOwner(args);
                HandOverReportPageViewModel.HandOverReportPageViewModelAuto(messageController);
            }
            args.EventActionResult = dailySummaryWindow2.DialogResultEx;
        }
    }
}
