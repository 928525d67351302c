/*
 * Shows the payments already made on an order being changed as a sorted, read-only list of
 * refundable items, along with a view of coupons already consumed. RefreshPaidPayments rebuilds
 * both from Context.ChangeOrderInfo: each paid payment info becomes an item view model, the items
 * are sorted by payment code, and they are copied into one backing collection that the public
 * read-only wrapper exposes. Selecting this payment needs at least one entry, and unselecting it
 * is refused while any entry remains.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Commands;

namespace PeltaLin.PaymentModule
{
    public class ChangeOrderPaidPaymentsPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Backing store for PaidPayments; it is only cleared and refilled, never replaced, so
        /// bindings to the read-only wrapper keep seeing updates.
        /// </summary>
        private readonly ObservableCollection<ChangeOrderRefundablePaymentItemViewModel> _paidPayments =
            new ObservableCollection<ChangeOrderRefundablePaymentItemViewModel>();

        private ChangeOrderConsumedCouponsViewModel _consumedCouponsViewModel;

        public ChangeOrderPaidPaymentsPaymentViewModel(
            PaymentPageViewModel pageViewModel,
            PaymentCaculateContext context,
            IPayment payment) : base(pageViewModel, context, payment)
        {
            OrderNumber = 0;
            CanUserSetRequestPayAmount = false;
            StartRefundCommand = new RelayCommand(StartRefund);
            // The wrapper must exist before RefreshPaidPayments fills the backing collection; the
            // coupon view model built on the next line is replaced again by that refresh.
            PaidPayments = new ReadOnlyObservableCollection<ChangeOrderRefundablePaymentItemViewModel>(_paidPayments);
            ConsumedCouponsViewModel = new ChangeOrderConsumedCouponsViewModel(PaymentPageViewModel, Context);
            RefreshPaidPayments();
        }

        public ReadOnlyObservableCollection<ChangeOrderRefundablePaymentItemViewModel> PaidPayments { get; private set; }

        public ChangeOrderConsumedCouponsViewModel ConsumedCouponsViewModel
        {
            get
            {
                return _consumedCouponsViewModel;
            }
            private set
            {
                // Reference check only; RefreshPaidPayments always assigns a new instance, so
                // every refresh raises the change notification.
                if (_consumedCouponsViewModel == value)
                {
                    return;
                }

                _consumedCouponsViewModel = value;
                RaiseNotifyPropertyChanged("ConsumedCouponsViewModel");
            }
        }

        public ICommand StartRefundCommand { get; }

        private void StartRefund()
        {
            Controller?.OpenChangeOrderPaidPaymentsRefundDialog(this);
        }

        public void RefreshPaidPayments()
        {
            var changeOrderInfo = Context?.ChangeOrderInfo;
            // A missing context or change-order info leaves an empty list and a fresh coupon view
            // model rather than stale data.
            if (changeOrderInfo == null)
            {
                ReplacePaidPayments(new List<ChangeOrderRefundablePaymentItemViewModel>());
                ConsumedCouponsViewModel = new ChangeOrderConsumedCouponsViewModel(PaymentPageViewModel, Context);
                return;
            }

            // A null PaidPaymentInfos becomes an empty list and null entries are dropped, because
            // the item constructor throws on a null info.
            var paidPayments = changeOrderInfo.PaidPaymentInfos
                ?.Where(item => item != null)
                .ToList() ?? new List<ChangeOrderPaidPaymentInfo>();

            ReplacePaidPayments(BuildRefundablePaymentItems(paidPayments));
            ConsumedCouponsViewModel = new ChangeOrderConsumedCouponsViewModel(PaymentPageViewModel, Context);
        }

        private List<ChangeOrderRefundablePaymentItemViewModel> BuildRefundablePaymentItems(
            List<ChangeOrderPaidPaymentInfo> paidPayments)
        {
            var refundableItems = new List<ChangeOrderRefundablePaymentItemViewModel>();
            foreach (var paidPayment in paidPayments)
            {
                var refundableItem = new ChangeOrderRefundablePaymentItemViewModel(this, paidPayment);
                refundableItems.Add(refundableItem);
            }

            // Sorted ascending by payment code; OrderBy is stable, so items sharing a code keep
            // the order of PaidPaymentInfos.
            return refundableItems
                .OrderBy(item => item.PaymentCode)
                .ToList();
        }

        private void ReplacePaidPayments(IEnumerable<ChangeOrderRefundablePaymentItemViewModel> items)
        {
            // Clear then Add raises one reset notification and then one add notification per item;
            // null items and a null sequence are skipped.
            _paidPayments.Clear();

            foreach (var item in items ?? new List<ChangeOrderRefundablePaymentItemViewModel>())
            {
                if (item == null)
                {
                    continue;
                }

                _paidPayments.Add(item);
            }
        }

        protected override bool OnSelectPayment()
        {
            // Selection goes through only if the base allows it and there is at least one paid
            // payment or consumed coupon; otherwise false.
            if (base.OnSelectPayment() && (_paidPayments?.Any() == true || _consumedCouponsViewModel?.ConsumedCoupons?.Any() == true))
            {
                return true;
            }

            return false;
        }

        protected override bool OnUnselectPayment()
        {
            // Unselecting is refused while any paid payment or consumed coupon remains; only an
            // empty view defers to the base rule.
            if (_paidPayments?.Any() == true || _consumedCouponsViewModel?.ConsumedCoupons?.Any() == true)
            {
                return false;
            }

            return base.OnUnselectPayment();
        }
    }
}
