/*
 * Registers the common-product module with the host. Init subscribes to the application event with
 * a filter, so InitModuleConfig runs only once the application reports ApplicationInitialized.
 * InitModuleConfig maps the cashier product repository in the instance factory and then subscribes
 * OpenCommonProduct to the module's own event. OpenCommonProduct passes the event arguments to the
 * view controller, which opens the view.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.CommonProductModule.ViewModels;
using System;

namespace PeltaLin.CommonProductModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.PublisherThread, false, eventItem => eventItem.ApplicationState == Domain.Objects.ApplicationState.ApplicationInitialized);
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            // The delegate builds a new ProductRapiCashierRepository each time it is invoked.
            InstanceFactory.Current.MapDelegate<IProductRapiCashierRepository>(() => { return new ProductRapiCashierRepository(); });
            new CommonProductModuleEvent().AddEventHandler(OpenCommonProduct, ThreadOption.PublisherThread);
        }

        private void OpenCommonProduct(CommonProductModuleArgs args)
        {
            try
            {
                ViewControllerFactory.Create().OpenCommonProductView(args);
            }
            catch (Exception ex)
            {
                // The exception is caught and logged with its full text, so a failed open does not
                // propagate back to the thread that published the event.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("常点商品界面打开失败：") +  ex.ToString());
            }
        }

        public bool Reset()
        {
            return true;
        }
    }
}
