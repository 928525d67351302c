using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.DepositModule.ViewModels
{
    /// <summary>
    /// The deposit window (held in no part; written from its callers: ModuleMain and
    /// DepositTicketWindow): the deposit form, the deposit search and the refund of a deposit.
    /// </summary>
    public class DepositTicketViewModel : Bindable
    {
        private DepositTicketItemViewModel selectedTicket;

        public DepositTicketViewModel()
        {
            DoDepositViewModel = new DoDepositViewModel();
            var today = DateTime.Today;
            StartTime = today;
            EndTime = today.AddDays(1).AddSeconds(-1);
        }

        public DoDepositViewModel DoDepositViewModel { get; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public string Keyword { get; set; }

        public ObservableCollection<DepositTicketItemViewModel> Tickets { get; } = new ObservableCollection<DepositTicketItemViewModel>();

        public DepositTicketItemViewModel SelectedTicket
        {
            get { return selectedTicket; }
            set { selectedTicket = value; RaiseNotifyPropertyChanged("SelectedTicket"); }
        }

        public IViewCommand SearchCommand => new ActionCommand(obj => Search());

        public void Search()
        {
            var result = ObjectsContainer.GetObject<IDepositServices>().SearchDepositPages(new DepositPageRequestModel
            {
                startTimeStr = StartTime?.ToString("yyyy-MM-dd HH:mm:ss"),
                endTimeStr = EndTime?.ToString("yyyy-MM-dd HH:mm:ss"),
                keyword = Keyword,
                curPage = 1,
                pageSize = 100
            }, out var msg);
            Tickets.Clear();
            foreach (var page in result?.result ?? Enumerable.Empty<DepositPage>())
            {
                Tickets.Add(new DepositTicketItemViewModel(page));
            }
            SelectedTicket = Tickets.FirstOrDefault();
        }

        /// <summary>Refunds the whole balance of the selected deposit, then searches again.</summary>
        public void DoRefund()
        {
            if (SelectedTicket == null)
            {
                return;
            }
            if (RefundDeposit(SelectedTicket.Page, null))
            {
                Search();
            }
        }

        /// <summary>
        /// Refunds refundAmount (the whole balance when null) of the deposit through the payment
        /// module, spread over the deposit's top-up payments by DepositRefundCalculateContext.
        /// </summary>
        public bool RefundDeposit(DepositPage depositPage, decimal? refundAmount)
        {
            var context = new DepositRefundCalculateContext(depositPage, refundAmount);
            var args = new StoreOrderRequestPaymentArgs((IPaymentRefundCaculateContext)context, PaymentEntrance.Deposit);
            new BaseWindowOwner(DoDepositViewModel.window).SetToOther(args);
            new StoreOrderRequestPaymentEvent().RaiseEvent(args);
            return args.IsSuccessed;
        }
    }
}
