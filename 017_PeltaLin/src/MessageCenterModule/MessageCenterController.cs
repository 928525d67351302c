/*
 * Opens the message center as a single modal window per process and resolves component ids to
 * reusable views for it. ShowMessageCenterWindow guards entry with a static flag shared by every
 * controller instance, gives the window the view model, and blocks in ShowDialog until the window
 * closes. ShowMessageComponentView maps a component id to one of the views this controller holds.
 * It binds that view to the matching child view model and hands it back through a callback.
 * OpenBrowser turns a service reminder message into web page info and a startup position, then
 * opens it in a web view window.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.MessageCenterModule.ViewModels;
using PeltaLin.MessageCenterModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Threading;
using System.Windows;
using POS = PeltaLin.POSExternalDeviceServiceFramework.Printer;
namespace PeltaLin.MessageCenterModule
{
    public class MessageCenterController
    {
        /// <summary>
        /// Static, so the guard spans all controller instances: 0 means no message center window is
        /// open, 1 means one is being shown.
        /// </summary>
        private static int _openedState;

        private readonly MessageCenterViewModel _messageCenterViewModel;
        /// <summary>
        /// Each view is created once with the controller and reused; every call to
        /// ShowMessageComponentView only swaps its DataContext.
        /// </summary>
        private readonly ServiceReminderView _serviceReminderView = new ServiceReminderView();
        private readonly PrintHistoryView _printHistoryView = new PrintHistoryView();
        private readonly SystemMessagView _beverageDepositMessageView = new SystemMessagView();
        private readonly SystemMessagView _productOrderMessageView = new SystemMessagView();
        private readonly SystemMessagView _selfServiceOrderMessageView = new SystemMessagView();
        private readonly SystemMessagView _productArrivalMessageView = new SystemMessagView();
        private readonly SystemMessagView _appointmentMessageView = new SystemMessagView();
        public MessageCenterController(MessageCenterViewModel messageCenterViewModel)
        {
            _messageCenterViewModel = messageCenterViewModel;
        }

        public void ShowMessageCenterWindow(IntPtr owner, string activatedMessageComponentId = null, POS.PrintState? activatedPrintHistoryStatus = null)
        {
            // Atomically switches 0 to 1; if another call already holds 1, the method returns at
            // once, so a second request while the dialog is open shows nothing.
            if (Interlocked.CompareExchange(ref _openedState, 1, 0) != 0)
                return;
            try
            {
                var window = new MessageCenterView(activatedMessageComponentId) {
                    
                };
                
                // The print history status is applied before the view model is attached, so the
                // window starts with the requested filter, or none when the status is null.
                _messageCenterViewModel.ApplyActivatedPrintHistoryStatus(activatedPrintHistoryStatus);
                window.SetPageData(_messageCenterViewModel);
                window.SetOwner( owner);
                // ShowDialog blocks until the window closes, which keeps the flag at 1 for the
                // whole life of the window.
                window.ShowDialog();
            }
            finally
            {
                // Runs even if building or showing the window throws, so a failure never leaves
                // the flag stuck at 1 and blocking later opens.
                Interlocked.Exchange(ref _openedState, 0);
            }
        }

        public bool ShowMessageComponentView(string messageComponentId,POS.PrintState? activatedPrintHistoryStatus, Action<FrameworkElement> loadViewCallback)
        {
            // Null and empty ids are both rejected with ArgumentNullException.
            if(string.IsNullOrEmpty(messageComponentId))
            {
                throw new ArgumentNullException("messageComponentId");
            }
            // This id starts with a space, the same text ModuleMain uses as its default component,
            // so both strings must stay identical for the service reminder view to be found.
            if (messageComponentId == " PeltaLin.Domain.Services.Implementations.ServiceReminder")
            {
                _serviceReminderView.DataContext = _messageCenterViewModel.ServiceReminderViewModel;
                loadViewCallback?.Invoke(_serviceReminderView);
                return true;
            }
            if (messageComponentId == "PeltaLin.MessageCenterModule.PrintHistory")
            {
                // Only this branch reads the status argument; it is ignored for every other id.
                _messageCenterViewModel.ApplyActivatedPrintHistoryStatus(activatedPrintHistoryStatus);

                _printHistoryView.DataContext = _messageCenterViewModel.PrintHistoryViewModel;

                loadViewCallback?.Invoke(_printHistoryView);
                return true;
            }
            if (messageComponentId == "PeltaLin.MessageCenterModule.BeverageDepositMessage")
            {
                _beverageDepositMessageView.DataContext = _messageCenterViewModel.BeverageDepositMessageViewModel;

                loadViewCallback?.Invoke(_beverageDepositMessageView);
                return true;
            }
            if (messageComponentId == "PeltaLin.MessageCenterModule.ProductOrderMessage")
            {
                _productOrderMessageView.DataContext = _messageCenterViewModel.ProductOrderMessageViewModel;

                loadViewCallback?.Invoke(_productOrderMessageView);
                return true;
            }
            if (messageComponentId == "PeltaLin.MessageCenterModule.SelfServiceOrderMessage")
            {
                _selfServiceOrderMessageView.DataContext = _messageCenterViewModel.SelfServiceOrderMessageViewModel;

                loadViewCallback?.Invoke(_selfServiceOrderMessageView);
                return true;
            }
            if (messageComponentId == "PeltaLin.MessageCenterModule.ProductArrivalMessage")
            {
                _productArrivalMessageView.DataContext = _messageCenterViewModel.ProductArrivalMessageViewModel;

                loadViewCallback?.Invoke(_productArrivalMessageView);
                return true;
            }
            if (messageComponentId == "PeltaLin.MessageCenterModule.AppointmentMessage")
            {
                _appointmentMessageView.DataContext = _messageCenterViewModel.AppointmentMessageViewModel;

                loadViewCallback?.Invoke(_appointmentMessageView);
                return true;
            }

            // Unknown ids return false without invoking the callback.
            return false;
        }

        public static void OpenBrowser(Domain.Objects.ServiceReminderMessage serviceReminderMessage, IntPtr ownerHandle)
        {
            // A null message opens nothing.
            if (serviceReminderMessage == null)
                return;
            UIKit.Controls.WebPageInfo info = null;
            // Type "3" gets its page info from SMSGiftWebPageInfo; every other type goes through a
            // service reminder item view model.
            if (serviceReminderMessage.type == "3")
            {
                info = ViewModels.SMSGiftWebPageInfo.CreateBy(serviceReminderMessage);
            }
            else
            {
                info = ServiceReminderViewModel.CreateServiceReminderItemViewModelBy(serviceReminderMessage).WebPageInfo;
            }
            // CenterScreen is the fallback: a startupLocation of, say, 5 hits the default branch
            // and keeps it.
            PeltaLinWindowStartupLocation startupLocation = PeltaLinWindowStartupLocation.CenterScreen;
            switch (serviceReminderMessage.startupLocation)
            {
                case 0:
                    startupLocation = PeltaLinWindowStartupLocation.MousePosition;
                    break;
                case 1:
                    startupLocation = PeltaLinWindowStartupLocation.CenterScreen;
                    break;
                case 2:
                    startupLocation = PeltaLinWindowStartupLocation.CenterOwner;
                    break;
                default:
                    break;
            }
            WebViewWindow.OpenBrowser(info, ownerHandle, startupLocation);
        }
    }
}
