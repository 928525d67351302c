/*
 * Wires the guider module so that, once the application reports it is initialized, two module
 * events open modal guider dialogs. Each handler builds a view model from the event arguments,
 * shows a page through NavigationWindowService, and writes the user's choice back onto that same
 * argument object, which is how the raiser receives the result. Init must run before the
 * ApplicationInitialized state is raised, or neither event gets a handler.
 */
using System;
using System.Collections.Generic;
using PeltaLin.PluginManage;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core;
using PeltaLin.GuiderModule.ViewModels;
using PeltaLin.GuiderModule.Views;
using PeltaLin.UIKit.Controls;
namespace PeltaLin.GuiderModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            (new ApplicationEvent()).AddEventHandler(InitModuleConfig, ThreadOption.Sync, false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            // Both subscriptions use ThreadOption.Sync, and both handlers report back by changing
            // fields on the args they are given rather than by returning a value.
            GuiderModuleEvent.Current.AddEventHandler(NotifyGuiderModuleEvent, ThreadOption.Sync, false, null);

            SelectGuiderEvent.Current.AddEventHandler(SelectGuiderHandler, ThreadOption.Sync, false, null);
        }

        void SelectGuiderHandler(SelectGuiderEventArgs args)
        {
            if (args == null)
            {
                // A null argument throws here, whereas NotifyGuiderModuleEvent returns quietly on
                // null.
                throw new ArgumentNullException(nameof(args));
            }
            INavigationWindowService navigationWindow;
            var model = new SelectGuiderViewModel(
                        args.SelectedGuiders,
                        args.IsMultiSelectEnabled,
                        args.IsRequired,
                        args.GuiderTitle
                        );
            var window = new SelectGuiderPage();
            window.SetPageData(model);
            NavigationWindowService.ShowDialogWindow(window, args, out navigationWindow);
            // Any result other than OK leaves IsSuccess and SelectedGuiders exactly as the raiser
            // set them.
            if (window.DialogResult == MessageBoxResult.OK)
            {
                args.IsSuccess = true;
                // A null selection becomes an empty list, so a caller that sees IsSuccess true can
                // enumerate without a null check.
                args.SelectedGuiders = model.SelectedGuiders ?? new List<Guider>();
            }

        }

        void NotifyGuiderModuleEvent(GuiderModuleArgs obj)
        {
            if (obj == null)
            {
                return;
            }
            try
            {
                var viewModel = new GuiderViewModel(obj.SelectSaleGuiders,
                    null, obj.total);
                var window = new GuiderGroupPage(viewModel);
                INavigationWindowService navigationWindow;
                NavigationWindowService.ShowDialogWindow(window, obj, out navigationWindow);
                // The result is a nullable bool and becomes null when the service hands back no
                // window service or no current window.
                obj.DialogResult = navigationWindow?.CurrentWindow?.DialogResult;
                // Only an explicit true copies the edited guiders back; false or null keeps the
                // caller's original list.
                if (obj.DialogResult == true)
                {
                    obj.SelectSaleGuiders = viewModel.CurrentSaleGuiders;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the raiser carries on with whatever
                // the args hold at the point of failure.
                LoggerFactory.GetLogger().ErrorAsync("导购界面打开失败：".Localize() + ex.ToString());
            }
        }

        public bool Reset()
        {
            return true;
        }
    }
}
