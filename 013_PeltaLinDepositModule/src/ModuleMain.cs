/*
 * Plugs the deposit feature into the host. Init only defers work until the application reports it
 * is initialized; then InitModuleConfig registers the deposit service factory, the main-menu entry
 * and a handler on DepositModuleEvent.Current. The menu command raises a DoDeposit request as a
 * DepositModuleEvent. The handler answers DoDeposit by showing the deposit window modally and
 * writing the outcome back into the same event args. It answers RefundDeposit by running a refund
 * for the given DepositPage. The event args object is the shared channel: callers fill in inputs
 * and read results from it after the raise returns.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Events;
using PeltaLin.PluginManage;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.DepositModule.Views;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using PeltaLin.Domain.Services.Implementations;

namespace PeltaLin.DepositModule
{
    /// <summary>
    /// 【模块入口文件】
    /// </summary>
    public class ModuleMain : PeltaLin.PluginManage.IModule
    {
        /// <summary>
        /// Init registers the setup handler and returns true at once; the filter makes the handler
        /// run only for the ApplicationInitialized state, on the publisher's thread.
        /// </summary>
        public bool Init()
        {
            //在应用启动阶段完成模块初始化
            new ApplicationEvent().AddEventHandler(
                    InitModuleConfig,
                    ThreadOption.PublisherThread,
                    false,
                    p => p.ApplicationState == ApplicationState.ApplicationInitialized
                );

            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            // The delegate creates a new DepositServices each time it is called.
            InstanceFactory.Current.MapDelegate<IDepositServices>(() =>
                new DepositServices());

            MenuRegisterManager
                    .Create(
                            "订金".Localize(),
                            MenuIds.Deposit,
                            MenuCategory.BasicModule
                        )
                    .AddIndustryVersion(IndustryVersion.TC, SecondIndustryVersion.Unassigned)
                    .SetEnable(MenuEnable)
                    .DisplayInMainMenu()
                    .SetDataReport(DataReportKey.RK_DEPOSIT_CLIEK_COUNT)
                    .SetImage("", @"pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_Deposit.png")
                    .SetActionCommand(MenuOpen)
                ;

            DepositModuleEvent.Current.AddEventHandler(NotifyDepositModuleEvent);
        }

        /// <summary>
        /// 菜单可用性检测
        /// </summary>
        /// <returns></returns>
        private static bool MenuEnable()
        {
            // The menu is enabled only when the ShowDeposit setting equals the string "1"; any
            // other value disables it.
            return ObjectsContainer.GetObject<ISystemSettingRepository>()
                .EqualsValue(SystemSettingKey.ShowDeposit, "1");
        }

        private void MenuOpen(object state)
        {
            DepositModuleEventArgs args = new DepositModuleEventArgs(DepositOperateEnum.DoDeposit);
            new DepositModuleEvent().RaiseEvent(args);
        }

        private void NotifyDepositModuleEvent(DepositModuleEventArgs obj)
        {
            if (obj == null)
            {
                return;
            }

            DepositTicketViewModel viewModel = null;

            switch (obj.OperateEnum)
            {
                case DepositOperateEnum.DoDeposit:
                    viewModel = new DepositTicketViewModel();
                    // The view model is seeded with the table and customer carried in the event
                    // args.
                    viewModel.DoDepositViewModel.TableUid = obj.TableUid;
                    viewModel.DoDepositViewModel.Customer = obj.Customer;
                    var depositTicketWindow = new DepositTicketWindow();
                    depositTicketWindow.SetOwner(obj);
                    depositTicketWindow.DataContext = viewModel;
                    // ShowDialog blocks until the window closes, so the lines below read the view
                    // model's final deposit uid, customer and amount and copy them into the args
                    // for the raiser.
                    depositTicketWindow.ShowDialog();
                    obj.DepositUid = viewModel.DoDepositViewModel.DepositUid;
                    obj.Customer = viewModel.DoDepositViewModel.Customer;
                    obj.DepositAmount = viewModel.DoDepositViewModel.Money;
                    break;
                case DepositOperateEnum.RefundDeposit:
                    // Without a DepositPage there is nothing to refund, so the handler returns and
                    // IsSuccessed stays as the caller left it.
                    if (obj.DepositPage == null)
                    {
                        return;
                    }

                    viewModel = new DepositTicketViewModel();

                    // The refund runs through PeltalinApplication.Invoke, so it can be requested
                    // from any thread; IsSuccessed is set inside that call.
                    PeltalinApplication.Invoke(() =>
                    {
                        obj.IsSuccessed = viewModel.RefundDeposit(obj.DepositPage, obj.RefundAmount);
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reset has no module state to clear and reports success.
        /// </summary>
        public bool Reset()
        {
            return true;
        }
    }
}
