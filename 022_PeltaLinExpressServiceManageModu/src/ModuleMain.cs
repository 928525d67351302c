/*
 * Adds the mail management feature once a cashier has logged in. Init only subscribes
 * InitModuleConfig to the application event, filtered to the AfterCashierLogin state.
 * InitModuleConfig then registers a tool-button menu entry, maps IOrderAddressService to
 * OrderAddressService in the instance factory, and subscribes to ExpressServiceEvent. Both the
 * menu command and that event end in OpenOrderAddressList, which shows the order address list as a
 * modal dialog with a new view model.
 */
using System.Windows;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.ExpressServiceManageModule.ViewModels;
using PeltaLin.ExpressServiceManageModule.Views;
using PeltaLin.PluginManage;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;

namespace PeltaLin.ExpressServiceManageModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            // Nothing else is registered here, so the menu entry, the service mapping and the
            // event subscription appear only after the login-state handler has run.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.CurrentThread, false, eventItem => eventItem.ApplicationState == ApplicationState.AfterCashierLogin);
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs args)
        {
            MenuRegisterManager.Create(LocalizeExtensions.Localize("邮寄管理"), MenuIds.ExpressServiceManage, MenuCategory.ToolButton)

                .AddIndustryVersion(IndustryVersion.All, SecondIndustryVersion.Normal)   //该模块可用版本
                .DisplayInShortcut(false)             //是否允许加入快捷功能
                .SetDataReport(DataReportKey.邮寄管理菜单)
                .SetImage("\xE71D", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_ExpressServiceManage.png")
                .SetCommand(new ActionCommand(OpenOrderAddressList));

            InstanceFactory.Current.MapDelegate<IOrderAddressService>(() => { return new OrderAddressService(); });

            new ExpressServiceEvent().AddEventHandler(OpenOrderAddressList);
        }

        /// <summary>
        /// Lets the ExpressServiceEvent subscription reuse the parameterless opener; the event
        /// arguments are ignored.
        /// </summary>
        void OpenOrderAddressList(ExpressServiceEventArgs args)
        {
            OpenOrderAddressList();
        }

        private void OpenOrderAddressList()
        {
            var window = new OrderAddressList();
            window.DataContext = new OrderAddressListViewModel();
            NavigationWindowService.ShowDialogWindow(window, MenuRegisterManager.GetOwnerHandle());
        }

        public bool Reset()
        {
            return true;
        }
    }
}
