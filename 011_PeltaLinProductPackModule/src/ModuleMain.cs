/*
 * Registers the pack and unpack screen with the host application. Once the application reports it
 * has initialized, the module subscribes to ProductPackModuleEvent and adds a menu entry. Both
 * routes open the same dialog with a new ProductPackViewModel, and a failure to open is logged
 * rather than thrown.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.ProductPackModule.ViewModels;
using PeltaLin.ProductPackModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;

namespace PeltaLin.ProductPackModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            ApplicationEvent applicationEvent = new ApplicationEvent();
            // The handler runs on the UI thread and only for events whose state is
            // ApplicationInitialized, so the menu setup waits until the host has started. Init
            // itself does nothing more and returns true.
            applicationEvent.AddEventHandler(InitModuleConfig, ThreadOption.UIThread, false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }
        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            // Besides the menu, other code can open the screen by raising ProductPackModuleEvent.
            ProductPackModuleEvent.Current.AddEventHandler(NotifyProductPackModuleEvent, ThreadOption.UIThread, false, null);
            //添加menu项
            var menuRegLinq = MenuRegisterManager.Create(LocalizeExtensions.Localize("组装拆包"), MenuIds.Pack, MenuCategory.ProductManagement).AddIndustryVersions(new[]
            {
                IndustryVersion.Retail, IndustryVersion.Supermarket, IndustryVersion.SelfService
            }).DisplayInMainMenu().DisplayInShortcut(false)
            .SetHotKey(HotKeyActionType.Pack)
            .SetSort(310, null)
            .SetDataReport(DataReportKey.RK_PACK_CLIEK_COUNT)
            .SetImage("\ue6f4", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_Pack.png");
            // Choosing the registered menu entry calls OpenProductPack through this command.
            menuRegLinq.SetActionCommand(OpenProductPack);
        }

        private void NotifyProductPackModuleEvent(ProductPackModuleArgs obj)
        {
            // A null argument opens nothing.
            if (obj == null)
            {
                return;
            }
            try
            {
                INavigationWindowService navigationWindowService;
                // Here the event argument itself is passed as the dialog's owner argument, where
                // the menu path passes a window handle.
                NavigationWindowService.ShowDialogWindow(new ProductPackPage(new ProductPackViewModel()), obj, out navigationWindowService);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("组装拆包界面打开失败：") + ex);
            }
        }


        private void OpenProductPack(object obj)
        {
            try
            {
                // The dialog is owned by the window that the menu belongs to.
                IntPtr windowHandle = MenuRegisterManager.GetOwnerHandle();
                INavigationWindowService navigationWindowService;
                NavigationWindowService.ShowDialogWindow(new ProductPackPage(new ProductPackViewModel()), windowHandle, out navigationWindowService);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("组装拆包界面打开失败：") + ex);
            }
        }

        /// <summary>
        /// There is no state to undo, so reset returns true.
        /// </summary>
        public bool Reset()
        {
            return true;
        }
    }
}
