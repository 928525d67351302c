/*
 * Base for single-ticket operations on a ticket page. The constructor subscribes to the page's
 * CurrentTicketChanged event so CurrentTicket follows the page's selection. ExecuteCommand is
 * enabled only while a ticket is current and CanExecuteCore accepts it. Subclasses supply Execute
 * and may override CanExecuteCore; alerts go to the page's message controller unless one is
 * assigned.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows.Input;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 单据操作基类，所有的操作应继承此类
    /// </summary>
    abstract class TicketOperateViewModel : Bindable
    {
        public TicketOperateViewModel(TicketPageViewModel2 ticketPagetViewModel)
        {
            // A null page throws ArgumentException, since the event subscription below needs it.
            if (ticketPagetViewModel == null)
                throw new ArgumentException();
            // CanExecute is read through a lambda, so the command sees the ticket that is current
            // when it asks, not the one at construction.
            ExecuteCommand = new ActionCommand(() => this.CanExecute, this.Execute);

            TicketPagetViewModel = ticketPagetViewModel;
            CurrentTicket = TicketPagetViewModel?.CurrentTicket?.Ticket;

            // Removing before adding keeps exactly one subscription of this handler, and the
            // page's event then holds a reference to this operation.
            TicketPagetViewModel.CurrentTicketChanged -= this.CurrentTicketChanged;
            TicketPagetViewModel.CurrentTicketChanged += this.CurrentTicketChanged;
        }

        public IMessageController MessageController
        {
            get
            {
                // Falls back to the page's controller while none has been set; setting null
                // restores the fallback.
                if (messageController == null)
                    return this.TicketPagetViewModel?.MessageController;
                else
                    return messageController;
            }
            set
            {
                messageController = value;
            }
        }

        private IMessageController messageController;

        /// <summary>
        /// 执行操作命令
        /// </summary>
        public ICommand ExecuteCommand { get; private set; }

        /// <summary>
        /// 执行操作方法
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// 执行操作状态
        /// </summary>
        public bool CanExecute
        {
            get
            {
                if (CurrentTicket == null)
                    return false;
                return CanExecuteCore(CurrentTicket);
            }
        }

        /// <summary>
        /// 当前操作的单据视图模型
        /// </summary>
        protected TicketAddRequestModel.Ticket CurrentTicket { get; private set; }

        /// <summary>
        /// 单据页面的视图模型
        /// </summary>
        protected TicketPageViewModel2 TicketPagetViewModel { get; private set; }

        /// <summary>
        /// 是否可以执行当前操作
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        protected virtual bool CanExecuteCore(TicketAddRequestModel.Ticket ticket)
        {
            return true;
        }

        private void CurrentTicketChanged(object sender,EventArgs e)
        {
            // The ticket is read from the sender, so an event raised by anything other than a
            // TicketPageViewModel2 clears CurrentTicket.
            CurrentTicket = (sender as TicketPageViewModel2)?.CurrentTicket?.Ticket;
        }
    }
}
