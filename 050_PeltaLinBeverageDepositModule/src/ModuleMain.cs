/*
 * Hooks the beverage deposit feature into the host application. Init only subscribes a handler,
 * and all real setup waits until the application reports that its main window has loaded. That
 * handler then registers a notification subscriber, a message-center handler, a main menu entry, a
 * factory for the order service and a listener for open requests. Choosing the menu item raises
 * that open request instead of building the view directly. The menu and any other code that raises
 * the event therefore share one path, which opens the order list and reports how long it took to
 * load.
 */
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.PluginManage;

namespace PeltaLin.BeverageDepositModule
{
    public class ModuleMain : IModule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ModuleMain()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
            // The filter lambda lets only the MainWindowLoaded state reach InitModuleConfig, and
            // other application state changes are ignored.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.UserInterface, false, eventItem => eventItem.ApplicationState == ApplicationState.MainWindowLoaded);
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            //通知订阅
            NotifyConfiguration.AddSubscriber(new BeverageDepositTakeOutRemindNotifySubscriber());

            //消息中心
            var notify = InstanceFactory.Current.GetInstance<INotificationService>();
            // The reminder handler is registered only when a notification service resolves;
            // without one, the rest of the setup still runs.
            if (notify != null)
                notify.RegisterHandler("BeverageDeposit", "BeverageDepositTakeOutRemindNotify", new BeverageDepositTakeOutRemindHandler());

            // The nesting is read from the inside out: create the POS menu item, add the Kiosk and
            // TakeOutRetail industry versions, mark it for the main menu, pass false to
            // DisplayInShortcut, tag the report key, set the glyph and image, and bind MenuOpen as
            // its command.
            MenuRegisterLinq.SetActionCommand(MenuRegisterLinq.SetImage(MenuRegisterLinq.SetDataReport(MenuRegisterLinq.DisplayInShortcut(MenuRegisterLinq.DisplayInMainMenu(MenuRegisterLinq.AddIndustryVersion(MenuRegisterLinq.AddIndustryVersion(MenuRegisterManager.Create("酒水寄存".Localize(), MenuIds.MainMenu_BeverageDeposit, MenuCategory.POS), IndustryVersion.Kiosk), IndustryVersion.TakeOutRetail)), false), DataReportKey.BeverageDepositMenu), "\uE6E4", "pack://application:,,,/PeltaLin.BeverageDepositModule;component/Images/mainmenuIcon.png"), MenuOpen, null);

            // Registers a factory lambda that builds a BeverageDepositOrderService whenever the
            // interface is requested from InstanceFactory.
            InstanceFactory.Current.MapDelegate<IBeverageDepositOrderService>(() => new BeverageDepositOrderService());
            new RequestBeverageDepositOrderEvent().AddEventHandler(OpenBeverageDepositOrder, ThreadOption.UserInterface);
        }

        private void MenuOpen(object state)
        {
            // The owner handle from the menu manager travels in the event args, so the handler can
            // parent the opened view.
            var args = new RequestBeverageDepositOrderArgs { OwnerHandle = MenuRegisterManager.GetOwnerHandle() };
            new RequestBeverageDepositOrderEvent().RaiseEvent(args);
        }

        private void OpenBeverageDepositOrder(RequestBeverageDepositOrderArgs args)
        {
            // Ticks are sampled before the controller is created and after OpenOrderListView
            // returns, and their difference is reported as the load time.
            ulong time = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            ViewController controller = ViewControllerFactory.Create();
            controller.OpenOrderListView(args);

            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.BeverageOpenItemLoadTime, (long)(DataReportServicesFactory.DataReportService.SafeGetTickCount() - time));
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {

            // Nothing is reset, and success is always reported.
            return true;
        }
    }
}
