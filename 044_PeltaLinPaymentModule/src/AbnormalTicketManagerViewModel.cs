/*
 * Wires a selector of local abnormal tickets to an upload operation. The constructor creates the
 * selector, a message controller and the upload view model. It then subscribes to the selector's
 * current-ticket event, so every selection change is pushed into the upload view model's
 * TicketViewModel. The three properties raise change notifications, but their private setters are
 * only used by the constructor.
 */
using System.ComponentModel;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;


namespace PeltaLin.PaymentModule
{
    class AbnormalTicketManagerViewModel : Bindable
    {
        public AbnormalTicketManagerViewModel()
        {
            CurrentTicketSelector = new LocalAbnormalTicketsViewModel();
            MessageController = new MessageController();
            TicketUploadViewModel = new TicketUploadViewModel();
            // The subscription comes after TicketUploadViewModel is assigned, because the handler
            // dereferences that property whenever the event fires.
            CurrentTicketSelector.CurrentTicketChanged += CurrentTicketChangedHandler;
        }

        TicketSelectorViewModel _currentTicketSelector;
        /// <summary>
        /// 当前上传选择器窗口
        /// </summary>
        public TicketSelectorViewModel CurrentTicketSelector
        {
            get
            {
                return _currentTicketSelector;
            }
            private set
            {
                _currentTicketSelector = value;
                this.RaiseNotifyPropertyChanged(nameof(CurrentTicketSelector));
            }
        }

        IMessageController _messageController;
        public IMessageController MessageController
        {
            get
            {
                return _messageController;
            }
            private set
            {
                _messageController = value;
                this.RaiseNotifyPropertyChanged(nameof(MessageController));
            }
        }

        TicketOperationViewModel _ticketUploadViewModel;
        public TicketOperationViewModel TicketUploadViewModel
        {
            get
            {
                return _ticketUploadViewModel;
            }
            private set
            {
                _ticketUploadViewModel = value;
                this.RaiseNotifyPropertyChanged(nameof(TicketUploadViewModel));
            }
        }

        void CurrentTicketChangedHandler(object sender, CurrentTicketChangedArgs e)
        {
            // Assigning the ticket makes the upload view model recompute CanExecute and requery
            // commands. A null current ticket leaves the upload command disabled.
            this.TicketUploadViewModel.TicketViewModel = e.CurrentTicket;
        }
    }
}
