/*
 * Plugs the card-writing feature into the host's module system. Init only subscribes to the
 * application event. Once the application reports that it has initialized, InitModuleConfig
 * registers the local device service factory and subscribes to the write-card module event. Each
 * such event with non-null arguments opens a new write-card window modally. A failure to open it
 * is logged rather than thrown.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.WriteCardModule.ViewModels;
using PeltaLin.WriteCardModule.Views;
using System;
using System.Windows;

namespace PeltaLin.WriteCardModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            var appEvent = new ApplicationEvent();
            // The filter lambda limits the handler to the ApplicationInitialized state, so device
            // registration and event wiring wait until the application is up.
            appEvent.AddEventHandler(InitModuleConfig, PeltaLin.Core.ThreadOption.PublisherThread, false, ev => ev.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            //绑定ILocalDeviceServices接口服务实现类
            PeltaLin.Core.InstanceFactory.Current.MapDelegate<ILocalDeviceServices>(() => new LocalDeviceServices());

            #region 移除并添加写卡模块的监听事件

            var writeCardModuleEvent = PeltaLin.Domain.Events.WriteCardModuleEvent.Current;
            // Removing before adding keeps a single subscription if this setup runs more than
            // once, so one event doesn't open two windows.
            writeCardModuleEvent.RemoveEventHandler(NotifyModuleEvent);
            writeCardModuleEvent.AddEventHandler(NotifyModuleEvent);

            #endregion 移除并添加写卡模块的监听事件
        }

        /// <summary>
        /// 模块挂载的事件通知
        /// </summary>
        private void NotifyModuleEvent(WriteCardModuleEventArgs obj)
        {
            if (obj == null) return;

            #region 打开会员写卡窗口

            try
            {
                var windowWriteCard = new WriteCardWindow(new WriteCardViewModel());
                windowWriteCard.ShowDialog();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync(LocalizeExtensions.Localize("会员写卡界面打开失败：") + ex.ToString());
            }
            #endregion 打开会员写卡界面
        }

        public bool Reset()
        {
            return true;
        }
    }
}
