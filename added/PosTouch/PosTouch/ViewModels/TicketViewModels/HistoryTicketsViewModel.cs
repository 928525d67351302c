using System;
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Views;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// A member's history tickets (HistoryTicketsPage, HistoryTicketDetailPage): the tickets of the last seven days,
    /// loaded a page at a time from the store (ICustomerServices.GetCustomerTicketHistory, which hands back the token
    /// of the next page), and the ticket whose detail is shown (CurrentTicket).
    /// </summary>
    public class HistoryTicketsViewModel : BaseWinFormViewModel<HistoryTicketsViewModel>
    {
        private readonly Customer customer;
        private PeltaLin.Domain.Objects.PostBackParameter postBackParameter;
        private bool loaded;
        private TicketAddRequestModel.Ticket currentTicket;

        public HistoryTicketsViewModel(Customer customer)
        {
            this.customer = customer;
            StartDateTime = DateTime.Today.AddDays(-6);
            EndDateTime = DateTime.Today;
            Tickets = new ObservableCollection<TicketAddRequestModel.Ticket>();
            queryNextTicketDataHistory();
        }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public ObservableCollection<TicketAddRequestModel.Ticket> Tickets { get; private set; }

        public TicketAddRequestModel.Ticket CurrentTicket
        {
            get { return currentTicket; }
            set
            {
                currentTicket = value;
                NotifyPropertyChanged(o => o.CurrentTicket);
            }
        }

        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                    ViewLocator?.Back();
                });
            }
        }

        /// <summary>
        /// Loads the next page of the member's tickets: the first call the first page, later calls the page the last
        /// answer pointed to; nothing once the store has no further page.
        /// </summary>
        public void queryNextTicketDataHistory()
        {
            if (customer == null || (loaded && postBackParameter == null))
            {
                return;
            }
            var requestModel = new PeltaLin.Domain.Objects.QueryCustomerHistoryTicketRequestModel
            {
                customerUid = customer.UId,
                startTime = StartDateTime,
                endTime = EndDateTime.AddDays(1),
                postBackParameter = postBackParameter
            };
            string msg;
            var result = ObjectsContainer.GetObject<ICustomerServices>().GetCustomerTicketHistory(requestModel, out msg);
            if (!string.IsNullOrEmpty(msg) || result == null)
            {
                return;
            }
            loaded = true;
            postBackParameter = result.postBackParameter;
            if (result.result != null)
            {
                foreach (var ticket in result.result)
                {
                    Tickets.Add(ticket);
                }
            }
        }
    }
}
