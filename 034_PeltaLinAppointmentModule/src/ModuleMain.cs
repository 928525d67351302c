/*
 * Registers the appointment module in two stages. Init only subscribes to the application event;
 * once the state is ApplicationInitialized, the module maps its services and plan repository, adds
 * a sync filter and subscriber, and starts handling AppointmentModuleEvent. Each appointment event
 * then either deletes an appointment for a refund and reports the result on the args, or opens the
 * appointment window when none is open. Exceptions raised while handling an appointment event are
 * logged and not rethrown.
 */
using PeltaLin.AppointmentModule.Models;
using PeltaLin.AppointmentModule.Views;
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.AppointmentModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            // The filter lambda limits the handler to the ApplicationInitialized state, so module
            // configuration waits until the application reports it is initialized.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.PublisherThread, false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);

            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            InstanceFactory.Current.MapDelegate<IAppointmentServices>(() => new AppointmentServices());

            InstanceFactory.Current.MapDelegate<IAppointmentPlanRepository>(() => new AppointmentPlanRepository());

            var syncConfiguration = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            syncConfiguration.AddSyncFilter(new AppointmentNoticeSyncFilter());
            syncConfiguration.AddSubscriber(new AppointmentCancelReminderNotificationSubscriber());
            // The appointment event handler is added only here, so appointment events raised
            // before initialization are not handled by this module.
            new AppointmentModuleEvent().AddEventHandler(InitAppointment, ThreadOption.PublisherThread, false, null);
        }

        private void InitAppointment(AppointmentModuleArgs obj)
        {
            try
            {
                switch (obj.AppointmentType)
                {
                    case AppointmentType.AppointmentRefund:
                        // An out argument must be assigned by DeleteAppointment, so this localized
                        // value is always replaced.
                        string DeletingMsg = "删除预约订单失败!".Localize();
                        AppointmentRefundViewModel viewModel = new AppointmentRefundViewModel(obj.AppointmentUid,obj.TicketPayments,obj.LocalOrderNo,obj.AppointmentModel);
                        var IsDeleting = viewModel.DeleteAppointment(out DeletingMsg);
                        // An alert is shown only when the delete fails and the returned message
                        // has visible text. The args object is set as the alert's owner.
                        if(!IsDeleting&&!string.IsNullOrWhiteSpace(DeletingMsg))
                        {
                            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
                            msgController.SetOwner(obj);
                            msgController.Alert(DeletingMsg);
                        }
                        // The raiser reads the delete outcome from IsSuccessful after RaiseEvent
                        // returns.
                        obj.IsSuccessful = IsDeleting;
                        break;
                    default:
                        // A new window opens only when there is no current controller, it has no
                        // window service, or its window is closed. Otherwise the event does
                        // nothing, so a second appointment window is not opened.
                        if(ViewController.Current==null||ViewController.Current.AppointmentWindowService==null|| ViewController.Current.AppointmentWindowService.IsWindowClosed())
                        {
                            var appointmentPage = new AppointmentPage(new AppointmentViewModel() {OpenAppointmentCancel=obj.IsOpenAppointmentCancel });
                            // When WindowSize is null, the size defaults to 1024 by 768.
                            appointmentPage.Height = obj.WindowSize?.Height??768;
                            appointmentPage.Width = obj.WindowSize?.Width ?? 1024;
                            appointmentPage.WindowState =(WindowState) (obj.WindowState??WindowState.Normal);
                            UIKit.Controls.NavigationWindowService.ShowDialogWindow(appointmentPage, obj, out INavigationWindowService windowService);
                        }
                        break;
                }
            }catch(Exception ex)
            {
                // Logs a localized prefix followed by the full exception text.
                LoggerFactory.GetLogger().ErrorAsync(("预约模块加载失败:").Localize()+ex.ToString());
            }
        }
        public bool Reset()
        {
            return true;
        }
    }

}
