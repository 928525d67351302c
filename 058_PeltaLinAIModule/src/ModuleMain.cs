/*
 * Registers this module's resource manager at Init and waits for the application to report
 * ApplicationInitialized before doing the rest of its setup. At that point it sets a UIKit flag,
 * maps IAIProductServices to AIProductServices, and subscribes to AIEvent on a background thread.
 * Each AIEvent then opens either the learning list dialog or the fresh AI management window,
 * depending on its arguments, and any exception is logged. Reset does nothing and reports success.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Resources;

namespace PeltaLin.AIModule
{
    public class ModuleMain : IModule
    {

        public const string ModuleName = "PeltaLin.AIModule";
        /// <summary>
        /// Inits this instance.
        /// </summary>
        public bool Init()
        {
            // Registered under ModuleName, which is the same name the views in this module pass to
            // Localize.
            InstanceFactory.Current.MapDelegate<System.Resources.ResourceManager>(() =>
            {
                return AIModule.Properties.Resources.ResourceManager;
            }, ModuleName, true);

            // InitModuleConfig runs on a background thread, and the filter lambda lets it run only
            // when the state is ApplicationInitialized; other state changes are ignored.
            new ApplicationEvent().AddEventHandler(this.InitModuleConfig
                , ThreadOption.BackgroundThread
                , false
                , obj => obj.ApplicationState == ApplicationState.ApplicationInitialized);

            return true;
        }

        /// <summary>
        /// Inits the module config.
        /// </summary>
        /// <param name="obj">The object.</param>
        void InitModuleConfig(ApplicationEventArgs obj)
        {
            UIKitConfig.IgnoreTaskbarOnMaximize = true;
            InstanceFactory.Current.MapDelegate<IAIProductServices>(()
                => new AIProductServices());

            // Removing the handler before adding it keeps a single subscription if
            // InitModuleConfig runs more than once, so one AIEvent cannot open a window twice.
            AIEvent.Current.RemoveEventHandler(this.NotifyModuleEvent);
            AIEvent.Current.AddEventHandler(this.NotifyModuleEvent, ThreadOption.BackgroundThread);
        }

        /// <summary>
        /// Notifies the module event.
        /// </summary>
        /// <param name="obj">The object.</param>
        void NotifyModuleEvent(AIEventArgs obj)
        {
            if (obj == null)
            {
                return;
            }
            try
            {
                // LearnListPage takes precedence, and AIStudyV3 is only checked when OpenPageEnum
                // is something else. If neither condition holds, no window opens.
                if (obj.OpenPageEnum == OpenPageEnum.LearnListPage)//学习功能
                {
                    // Uses the event's OwnerHandle as the owner, which the fresh AI window below
                    // does not get.
                    NavigationWindowService.ShowDialogWindow(new Views.LearnViews.LearnListPage(), obj.OwnerHandle);
                }
                else if (obj.AIStudyV3)
                {
                    NavigationWindowService.ShowDialogWindow(new Views.FreshAIManagePage(new ViewModels.FreshAIManageViewModel()));
                }
            }
            catch (Exception exp)
            {
                // Exceptions from building or showing either window are logged asynchronously with
                // a localized prefix, so they do not reach the event publisher.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("生鲜AI界面打开失败：".Localize() + exp.ToString());
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            // Nothing is undone here, so the mappings and the AIEvent subscription remain.
            return true;
        }
    }

}
