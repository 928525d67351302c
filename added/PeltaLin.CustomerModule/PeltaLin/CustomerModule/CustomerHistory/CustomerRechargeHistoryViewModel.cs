using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// The member's recharge history tab (held in no part; written from the history views: IsRecharge while the tab is
    /// shown, SearchNext when the list is scrolled to its end, StartDateTime/EndDateTime seeding the date pickers). The
    /// member's recharges come from ICustomerServices.QueryCustomerRechargeLogDetails; the ones in the date range are
    /// shown a page at a time.
    /// </summary>
    public class CustomerRechargeHistoryViewModel : Bindable
    {
        private const int PageSize = 12;
        private readonly List<RechargeDetails> _found = new List<RechargeDetails>();
        private bool _isRecharge;
        private DateTime _startDateTime = DateTime.Now.Date.AddMonths(-1);
        private DateTime _endDateTime = DateTime.Now;

        public CustomerRechargeHistoryViewModel()
        {
            SearchCommand = new ActionCommand(() => Search());
        }

        public ObservableCollection<RechargeDetails> RechargeDetails { get; } = new ObservableCollection<RechargeDetails>();

        public bool IsRecharge
        {
            get { return _isRecharge; }
            set { RaiseNotifyPropertyChanged(ref _isRecharge, value, "IsRecharge"); }
        }

        public DateTime StartDateTime
        {
            get { return _startDateTime; }
            set { RaiseNotifyPropertyChanged(ref _startDateTime, value, "StartDateTime"); }
        }

        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set { RaiseNotifyPropertyChanged(ref _endDateTime, value, "EndDateTime"); }
        }

        public IViewCommand SearchCommand { get; private set; }

        /// <summary>
        /// Reads the current member's recharges again and shows the first page.
        /// </summary>
        public bool Search()
        {
            _found.Clear();
            RechargeDetails.Clear();
            var customer = CustomerHistoryViewModel.Current.CurrentCustomer;
            if (customer == null || customer.UId <= 0)
            {
                return false;
            }
            var list = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerRechargeLogDetails(customer.UId, out string msg);
            if (list == null)
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InstanceFactory.Current.GetInstance<IMessageController>(null, false, null)?.Alert(msg);
                }
                return false;
            }
            _found.AddRange(list.Where(r => r.datetime >= StartDateTime && r.datetime <= EndDateTime).OrderByDescending(r => r.datetime));
            SearchNext();
            return true;
        }

        /// <summary>
        /// Shows the next page of the found recharges.
        /// </summary>
        public void SearchNext()
        {
            foreach (var detail in _found.Skip(RechargeDetails.Count).Take(PageSize).ToList())
            {
                RechargeDetails.Add(detail);
            }
        }
    }
}
