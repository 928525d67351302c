/*
 * Keeps a searchable list of abnormal tickets and the one the user picked. SearchAsync takes the
 * trimmed keyword, runs the overridable Search on a worker task, and then, back on the UI thread,
 * refills the list and wires each ticket's OnSelect to OnTicketSelected. A ticket's OnSelect sets
 * CurrentTicket, whose setter raises CurrentTicketChanged with the previous and the new ticket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment module's ticket selector over abnormal tickets (held in no part; written from
    /// AbnormalTicketManagerViewModel and SendTicketBarView): the searched tickets, the current one,
    /// and its change event. Subclasses supply the query in Search.
    /// </summary>
    internal class TicketSelectorViewModel : Bindable
    {
        /// <summary>
        /// Only this class changes the list; outside code sees it through the read-only Tickets
        /// wrapper.
        /// </summary>
        private readonly ObservableCollection<AbnormalTicketViewModel> _tickets = new ObservableCollection<AbnormalTicketViewModel>();

        public TicketSelectorViewModel()
        {
            Tickets = new ReadOnlyObservableCollection<AbnormalTicketViewModel>(_tickets);
            SearchCommand = new ActionCommand(() => SearchAsync());
        }

        public ReadOnlyObservableCollection<AbnormalTicketViewModel> Tickets { get; private set; }

        public ICommand SearchCommand { get; private set; }

        private string _searchKeyword;
        public string SearchKeyword
        {
            get { return _searchKeyword; }
            set { _searchKeyword = value; RaiseNotifyPropertyChanged(nameof(SearchKeyword)); }
        }

        private bool _isSearching;
        public bool IsSearching
        {
            get { return _isSearching; }
            private set { _isSearching = value; RaiseNotifyPropertyChanged(nameof(IsSearching)); }
        }

        private AbnormalTicketViewModel _currentTicket;
        public AbnormalTicketViewModel CurrentTicket
        {
            get { return _currentTicket; }
            internal set
            {
                // Setting the same ticket again raises nothing. The event fires before the
                // property notification, and the new value is already stored when handlers run.
                if (_currentTicket == value)
                {
                    return;
                }
                var oldTicket = _currentTicket;
                _currentTicket = value;
                CurrentTicketChanged?.Invoke(this, new CurrentTicketChangedArgs(oldTicket, _currentTicket));
                RaiseNotifyPropertyChanged(nameof(CurrentTicket));
            }
        }

        public event EventHandler<CurrentTicketChangedArgs> CurrentTicketChanged;

        /// <summary>
        /// Runs Search off the UI thread, then replaces the list on the UI thread and calls onCompleted.
        /// </summary>
        public void SearchAsync(Action onCompleted = null)
        {
            // If a search is already running, this call does nothing and its onCompleted is never
            // called.
            if (IsSearching)
            {
                return;
            }
            // The current ticket is cleared first, raising CurrentTicketChanged, because the list
            // is about to be replaced.
            CurrentTicket = null;
            IsSearching = true;
            IEnumerable<AbnormalTicketViewModel> tickets = null;
            // The keyword is read here, on the calling thread, so edits made during the search
            // don't affect it.
            var keyword = SearchKeyword?.Trim() ?? string.Empty;
            Task.Factory.StartNew(() =>
            {
                tickets = Search(keyword);
            }).ContinueWith(task =>
            {
                // The continuation also runs when Search throws. In that case tickets stays null,
                // the list ends up empty and IsSearching is still reset.
                PeltalinApplication.Invoke(() =>
                {
                    _tickets.Clear();
                    // Null entries from Search are skipped.
                    foreach (var ticket in (tickets ?? Enumerable.Empty<AbnormalTicketViewModel>()).Where(t => t != null))
                    {
                        ticket.OnSelect = OnTicketSelected;
                        _tickets.Add(ticket);
                    }
                    IsSearching = false;
                    onCompleted?.Invoke();
                });
            });
        }

        protected virtual IEnumerable<AbnormalTicketViewModel> Search(string keyword)
        {
            // The base query returns nothing, which leaves the list empty.
            return null;
        }

        /// <summary>
        /// Only the target ends up selected. A target not in Tickets deselects every ticket and
        /// clears CurrentTicket.
        /// </summary>
        private void OnTicketSelected(AbnormalTicketViewModel target)
        {
            bool selected = false;
            foreach (var ticket in Tickets)
            {
                ticket.IsSelected = ticket == target;
                selected |= ticket == target;
            }
            CurrentTicket = selected ? target : null;
        }
    }

    internal class CurrentTicketChangedArgs : EventArgs
    {
        public CurrentTicketChangedArgs(AbnormalTicketViewModel previousTicket, AbnormalTicketViewModel currentTicket)
        {
            PreviousTicket = previousTicket;
            CurrentTicket = currentTicket;
        }

        public AbnormalTicketViewModel PreviousTicket { get; private set; }

        public AbnormalTicketViewModel CurrentTicket { get; private set; }
    }
}
