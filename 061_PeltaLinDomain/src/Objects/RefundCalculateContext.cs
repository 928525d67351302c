/*
 * Abstract base for a refund calculation context that keeps order identity set by subclasses,
 * builds the ticket remark and tracks which refund payments are selected. Subclasses supply order
 * loading, amounts, confirmation and the completion hooks. The select, remove and clear calls all
 * end in OnRefundableAmountChanged, and return its result, so an override can recompute amounts
 * there and reject the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
namespace PeltaLin.Domain.Objects
{
    public abstract class RefundCalculateContext : IPaymentRefundCaculateContext, IOrderInfo, IRemarkWriteable
    {
        /// <summary>
        /// Built up by AppendAdditionalRemark and placed last in GetRemarkWithAdditionalRemark.
        /// </summary>
        private string _additionalRemark;
        private string _remark;
        /// <summary>
        /// Predicate and note pairs, checked in the order they were registered.
        /// </summary>
        List<KeyValueItem<Predicate<object>, String>> _requestRemarkActions = new List<KeyValueItem<Predicate<object>,string>>();
        private String _tagsString = string.Empty;
        /// <summary>
        /// Starts as an empty list; every mutating method below recreates it if it is null before
        /// use.
        /// </summary>
        private List<IPayment> _selectedRefundMethods = new List<IPayment>();

        public long OrderUId { get; protected set; }
        public int OrderType { get; protected set; }
        public string BusinessType { get; protected set; }
        public string ExtraData { get; protected set; }
        public IEnumerable<SaleGuider> SaleGuiders { get; protected set; }
        public IEnumerable<IOrderPartial> OrderPartials
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerable<OrderDiscountDetail> GetOrderDiscountDetails()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Registration order matters: HaveReuqeustAdditionalRemark returns the note of the first
        /// pair whose predicate passes.
        /// </summary>
        public void AddReuqeustAdditionalRemark(Predicate<object> canExecute, string note)
        {
            _requestRemarkActions.Add(new KeyValueItem<Predicate<object>, string>
            {
                Key = canExecute,
                Value = note
            });
        }
        /// <summary>
        /// The first call stores the text as is, and later calls join with a full-width semicolon,
        /// e.g. "A" then "B" gives "A；B".
        /// </summary>
        public void AppendAdditionalRemark(string remark)
        {
            if (string.IsNullOrEmpty(_additionalRemark))
            {
                _additionalRemark = remark;
            }
            else
            {
                _additionalRemark += "；" + remark;
            }
        }
        /// <summary>
        /// Returns an empty string instead of null when no remark has been set.
        /// </summary>
        public string GetRemark()
        {
            return _remark ?? string.Empty;
        }
        public void SetRemark(string remark)
        {
            this._remark = remark;
        }
        /// <summary>
        /// Joins the tags, the remark and the additional remark in that order with "；", skipping
        /// empty parts. For example, remark "R" with additional "A；B" gives "R；A；B", and all parts
        /// empty give "".
        /// </summary>
        public string GetRemarkWithAdditionalRemark()
        {
            List<string> ns = new List<string>();
            if (!string.IsNullOrEmpty(_tagsString))
            {
                ns.Add(_tagsString);
            }
            if (!string.IsNullOrEmpty(_remark))
            {
                ns.Add(_remark);
            }
            if (!string.IsNullOrEmpty(_additionalRemark))
            {
                ns.Add(_additionalRemark);
            }
            return string.Join("；", ns);
        }
        /// <summary>
        /// Each predicate receives this context, and only the first match is reported; with no
        /// match the note is an empty string.
        /// </summary>
        public bool HaveReuqeustAdditionalRemark(out string note)
        {
            foreach (var keyValueItem in _requestRemarkActions)
            {
                if (keyValueItem.Key(this))
                {
                    note = keyValueItem.Value;
                    return true;
                }
            }
            note = string.Empty;
            return false;
        }

        public abstract PaymentRefundMode PaymentRefundMode { get; }
        public Customer Customer { get;protected set; }
        /// <summary>
        /// Only replaces Customer and reports success with an empty message.
        /// </summary>
        public bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            this.Customer = customer;
            return true;
        }
        public abstract decimal RefundAmount { get; }
        public bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg)
        {
            msg = string.Empty;
            this.Customer = customer;
            return true;
        }
        public abstract bool InitOrderInfo(out string msg);
        public abstract string GetOrderSN();
        public abstract decimal GetOriginalAmount();
        public abstract IEnumerable<OrderPayment> GetOrderPayments();
        public abstract decimal GetOrderAmount();
        public abstract bool OrderConfirmation(out string msg);
        public abstract bool OnCompletedBefore(out string msg);
        public abstract bool OnCompleted(out string msg);
        /// <summary>
        /// The default accepts every payment; subclasses override it to leave payments out of
        /// refund.
        /// </summary>
        public virtual bool FilterRefundPaymentByOrderRule(IPayment payment)
        {
            return true;
        }

        /// <summary>
        /// Sums PayAmount of the selected payments not Equal to the given one. For example, with
        /// cash 30 and card 20 selected, passing card gives 30. A null list gives 0.
        /// </summary>
        public decimal GetRefundedAmount(IPayment payment)
        {
            if (_selectedRefundMethods == null) { return 0; }
            return _selectedRefundMethods.Where(item => !item.Equals(payment)).Sum(item => item.PayAmount);
        }

        public IEnumerable<IPayment> SelectedRefundMethods
        {
            get { return _selectedRefundMethods; }
        }

        /// <summary>
        /// Empties the selection, then notifies with a null payment.
        /// </summary>
        public bool OnClearRefundPayments(out string msg)
        {
            if (_selectedRefundMethods == null) { _selectedRefundMethods = new List<IPayment>(); }
            this._selectedRefundMethods.Clear();
            return OnRefundableAmountChanged(null, out msg);
        }

        /// <summary>
        /// A payment already in the list is not added twice, but the notification still runs with
        /// that payment.
        /// </summary>
        public bool OnRefundPaymentSelected(IPayment payment, out string msg)
        {
            if (_selectedRefundMethods == null) { _selectedRefundMethods = new List<IPayment>(); }
            if (!this._selectedRefundMethods.Contains(payment))
            {
                this._selectedRefundMethods.Add(payment);
            }
            return OnRefundableAmountChanged(payment, out msg);
        }

        /// <summary>
        /// Removing a payment that is not in the list leaves it unchanged; the notification still
        /// runs with a null payment.
        /// </summary>
        public bool OnRemoveRefundPayment(IPayment payment, out string msg)
        {
            if (_selectedRefundMethods == null) { _selectedRefundMethods = new List<IPayment>(); }
            this._selectedRefundMethods.Remove(payment);
            return OnRefundableAmountChanged(null, out msg);
        }
        /// <summary>
        /// Adds the payment like OnRefundPaymentSelected but skips OnRefundableAmountChanged, so it
        /// always succeeds.
        /// </summary>
        public bool OnSelectedRefundPaymentsChanged(IPayment payment, out string msg)
        {
            msg = string.Empty;
            if (_selectedRefundMethods == null) { _selectedRefundMethods = new List<IPayment>(); }
            if (!this._selectedRefundMethods.Contains(payment))
            {
                this._selectedRefundMethods.Add(payment);
            }
            return true;
        }
        /// <summary>
        /// The default accepts any amount with an empty message; subclasses may validate it.
        /// </summary>
        public virtual bool SetRequestRefundAmount(decimal refundAmount, out string msg)
        {
            msg = "";
            return true;
        }
        /// <summary>
        /// The hook the selection methods return through; the default accepts with an empty
        /// message.
        /// </summary>
        protected virtual bool OnRefundableAmountChanged(IPayment payment, out string msg)
        {
            msg = "";
            return true;
        }
    }
}
