using System.Collections.Generic;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// Editing a sold ticket's guest count and remark (SalesTicketInfoUpdate): starts from the ticket's values;
    /// ConfirmCommand writes them to the till's ticket (ITicketRepository.UpdateTicketInfo, no payment changed) and
    /// gives them to the ticket only when the write succeeded.
    /// </summary>
    public class SalesTicketInfoUpdateViewModel : BaseWinFormViewModel<SalesTicketInfoUpdateViewModel>
    {
        private int peoples;
        private string remark;

        public SalesTicketInfoUpdateViewModel(PeltaLin.Domain.Objects.Ticket ticket)
        {
            Ticket = ticket;
            peoples = ticket.Peoples;
            remark = ticket.Remark;
        }

        public PeltaLin.Domain.Objects.Ticket Ticket { get; private set; }

        public int Peoples
        {
            get { return peoples; }
            set
            {
                peoples = value;
                NotifyPropertyChanged(o => o.Peoples);
            }
        }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                NotifyPropertyChanged(o => o.Remark);
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (!Confirm())
                    {
                        AppMessageBox.Show("修改单据失败".Localize());
                    }
                });
            }
        }

        /// <summary>
        /// Writes the guest count (none below 0) and remark; false (the ticket unchanged) when the write failed.
        /// </summary>
        internal bool Confirm()
        {
            var oldPeoples = Ticket.Peoples;
            var oldRemark = Ticket.Remark;
            Ticket.Peoples = Peoples < 0 ? 0 : Peoples;
            Ticket.Remark = Remark;
            if (ObjectsContainer.GetObject<ITicketRepository>().UpdateTicketInfo(Ticket, new List<UpdateTicketPayment>()))
            {
                return true;
            }
            Ticket.Peoples = oldPeoples;
            Ticket.Remark = oldRemark;
            return false;
        }
    }
}
