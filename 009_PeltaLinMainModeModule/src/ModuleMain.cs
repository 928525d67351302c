/*
 * Plugs into the module system so that, once the application reports it has initialized, the
 * module subscribes to main-mode events and opens the mode-selection window as a modal dialog for
 * each one. Init only sets up this deferred subscription.
 */
using System;
using System.Windows;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.PluginManage;
using PeltaLin.Domain.Objects;
using PeltaLin.MainModeModule.Views;
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PeltaLin.Domain;

namespace PeltaLin.MainModeModule
{
    public class ModuleMain : IModule
    {
        #region IModule 成员

        public bool Init()
        {
            // The predicate filters to the ApplicationInitialized state, so other application
            // events never reach InitModuleConfig; it runs on the publisher's thread.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.PublisherThread, false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            MainModeModuleEvent.Current.AddEventHandler(NotifyMainModeEvent);
        }

        /// <summary>
        /// 通知应用Applciation模块初始化应用界面
        /// </summary>
        /// <param name="obj"></param> 
        private void NotifyMainModeEvent(MainModeModuleArgs obj)
        {
            try
            {
                Window frameworkView = new MainModeWindow();

                frameworkView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                frameworkView.SetOwner(obj);
                // ShowDialog blocks this handler until the window closes.
                frameworkView.ShowDialog();
            }
            catch (Exception ex)
            {
                // Failures creating or showing the window are logged, not rethrown.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("选择主界面模式界面打开失败：", "Full", false, null) + ex.ToString());
            }
        }

        public bool Reset()
        {
            return true;
        }

        #endregion
    }
}
