/*
 * Base for operations on one abnormal ticket, driven by a WPF command. Setting TicketViewModel
 * recomputes CanExecute through CanExecuteOperation, calls OnTicketChanged and raises a property
 * notification. It then asks CommandManager to requery, so bound controls update their enabled
 * state. Execute runs the subclass's ExecuteCore only while CanExecute is true, and otherwise
 * returns false with a localized refusal message.
 */
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    internal abstract class TicketOperationViewModel : Bindable
    {
        public TicketOperationViewModel()
        {
            // The can-execute delegate reads the cached CanExecute flag on each requery rather
            // than recomputing it.
            ExecuteCommand = new ActionCommand(() => { return CanExecute; }, OnExecuteCommand);
        }

        AbnormalTicketViewModel _ticketViewModel;
        public AbnormalTicketViewModel TicketViewModel
        {
            get
            {
                return _ticketViewModel;
            }
            internal set
            {
                // Reference equality short-circuits, so assigning the same ticket again neither
                // re-evaluates CanExecute nor calls OnTicketChanged.
                if (_ticketViewModel == value)
                {
                    return;
                }
                var oldTicket = _ticketViewModel;
                _ticketViewModel = value;
                // CanExecute is updated before OnTicketChanged, so overrides already see the new
                // flag.
                CanExecute = CanExecuteOperation(_ticketViewModel);
                OnTicketChanged(oldTicket, _ticketViewModel);
                this.RaiseNotifyPropertyChanged(nameof(TicketViewModel));
                // Without this requery, command-bound buttons could keep the enabled state of the
                // previous ticket.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// A default controller exists from construction, and callers may replace it through the
        /// public setter.
        /// </summary>
        IMessageController _messageController = new MessageController();
        public IMessageController MessageController
        {
            get
            {
                return _messageController;
            }
            set
            {
                _messageController = value;
            }
        }

        bool _canExecute;
        public bool CanExecute
        {
            get
            {
                return _canExecute;
            }
            private set
            {
                _canExecute = value;
                this.RaiseNotifyPropertyChanged(nameof(CanExecute));
            }
        }

        public ICommand ExecuteCommand
        {
            get;
            private set;
        }

        protected virtual void OnExecuteCommand()
        {
            var message = string.Empty;
            // The command path discards the message, so nothing from Execute is shown to the user
            // here.
            Execute(out message);
        }

        protected abstract bool ExecuteCore(out string message);
        /// <summary>
        /// Gates ExecuteCore on the cached flag. With no ticket set, CanExecute is false and the
        /// localized refusal message comes back instead.
        /// </summary>
        public bool Execute(out string message)
        {
            if (CanExecute)
            {
                return ExecuteCore(out message);
            }
            else
            {
                message = LocalizeExtensions.Localize("当前订单操作无法执行！", "PeltaLin.PaymentModule");
                return false;
            }
        }

        protected virtual void OnTicketChanged(AbnormalTicketViewModel oldTicket, AbnormalTicketViewModel newTicket)
        { }

        protected virtual bool CanExecuteOperation(AbnormalTicketViewModel ticket)
        {
            // A null ticket can never be executed. Subclasses may override to add further
            // conditions.
            if (ticket == null)
            {
                return false;
            }
            return true;
        }

    }

}
