using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// Page model of the ticket lists over uploaded-ticket models (TicketAddRequestModel.Ticket):
    /// the local list (LocalTicketsViewModel) and a member's history (CustomerHistoricalTicketViewModel)
    /// supply the query, this base keeps the search range and keyword, lists the found tickets as
    /// TicketViewModel2 rows (those the page's filter keeps) and tracks the selected one for the
    /// operations (TicketOperateViewModel) that follow it. Held in no part; written from its
    /// subclasses and operations, shaped like the newer TicketSelectorViewModel.
    /// </summary>
    internal abstract class TicketPageViewModel2 : Bindable
    {
        private readonly ObservableCollection<TicketViewModel2> _tickets = new ObservableCollection<TicketViewModel2>();
        private TicketViewModel2 _currentTicket;
        private DateTime _startDateTime;
        private DateTime _endDateTime;
        private string _searchKeyword = string.Empty;
        private TicketEnum _ticketEnum;
        private TicketOperateEnum _ticketOperateEnum;
        private IMessageController _messageController;

        protected TicketPageViewModel2()
        {
            Tickets = new ReadOnlyObservableCollection<TicketViewModel2>(_tickets);
            // Today by default: from midnight to the end of the day.
            StartDateTime = DateTime.Today;
            EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            SearchCommand = new ActionCommand(() => Search());
        }

        public TicketEnum TicketEnum
        {
            get { return _ticketEnum; }
            set
            {
                _ticketEnum = value;
                RaiseNotifyPropertyChanged("TicketEnum");
            }
        }

        public TicketOperateEnum TicketOperateEnum
        {
            get { return _ticketOperateEnum; }
            set
            {
                _ticketOperateEnum = value;
                RaiseNotifyPropertyChanged("TicketOperateEnum");
            }
        }

        public IMessageController MessageController
        {
            get { return _messageController; }
            set
            {
                _messageController = value;
                RaiseNotifyPropertyChanged("MessageController");
            }
        }

        public DateTime StartDateTime
        {
            get { return _startDateTime; }
            set
            {
                _startDateTime = value;
                RaiseNotifyPropertyChanged("StartDateTime");
            }
        }

        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                RaiseNotifyPropertyChanged("EndDateTime");
            }
        }

        public string SearchKeyword
        {
            get { return _searchKeyword; }
            set
            {
                _searchKeyword = value ?? string.Empty;
                RaiseNotifyPropertyChanged("SearchKeyword");
            }
        }

        /// <summary>
        /// The listed tickets, in the order the query returned them.
        /// </summary>
        public ReadOnlyObservableCollection<TicketViewModel2> Tickets { get; private set; }

        /// <summary>
        /// The selected ticket; a change raises CurrentTicketChanged with this page as sender.
        /// </summary>
        public TicketViewModel2 CurrentTicket
        {
            get { return _currentTicket; }
            set
            {
                if (_currentTicket == value)
                {
                    return;
                }
                _currentTicket = value;
                CurrentTicketChanged?.Invoke(this, EventArgs.Empty);
                RaiseNotifyPropertyChanged("CurrentTicket");
            }
        }

        public event EventHandler CurrentTicketChanged;

        public ICommand SearchCommand { get; private set; }

        public virtual void OnPageLoaded()
        {
        }

        /// <summary>
        /// Runs the page's query over the range and keyword; the start may not be after the end.
        /// The list is replaced and the first ticket selected.
        /// </summary>
        public void Search()
        {
            if (StartDateTime > EndDateTime)
            {
                MessageController?.Alert(LocalizeExtensions.Localize("起始日期大于结束日期,请重新选择！"), LocalizeExtensions.Localize("提醒"));
                return;
            }

            CurrentTicket = null;
            _tickets.Clear();
            AddTickets(Search(SearchKeyword?.Trim() ?? string.Empty, StartDateTime, EndDateTime));
            _tickets.FirstOrDefault()?.Select();
        }

        /// <summary>
        /// Appends the next page the query gives (paged queries only).
        /// </summary>
        public void FetchMoreSearchedData()
        {
            AddTickets(FetchMoreSearchedDataCore());
        }

        protected abstract IEnumerable<TicketAddRequestModel.Ticket> Search(string keyword, DateTime startDateTime, DateTime endDateTime);

        protected virtual IEnumerable<TicketAddRequestModel.Ticket> FetchMoreSearchedDataCore()
        {
            return null;
        }

        /// <summary>
        /// Whether a found ticket is listed; all are by default.
        /// </summary>
        protected virtual bool FilterSearchedTicket(TicketViewModel2 ticketViewModel)
        {
            return ticketViewModel != null;
        }

        private void AddTickets(IEnumerable<TicketAddRequestModel.Ticket> tickets)
        {
            if (tickets == null)
            {
                return;
            }
            foreach (var ticket in tickets)
            {
                if (ticket == null)
                {
                    continue;
                }
                var ticketViewModel = new TicketViewModel2(ticket);
                if (!FilterSearchedTicket(ticketViewModel))
                {
                    continue;
                }
                // Selecting a row deselects the others and makes it the current ticket.
                ticketViewModel.OnSelect = target =>
                {
                    foreach (var item in _tickets)
                    {
                        item.IsSelected = item == target;
                    }
                    CurrentTicket = _tickets.Contains(target) ? target : null;
                };
                _tickets.Add(ticketViewModel);
            }
        }
    }
}
