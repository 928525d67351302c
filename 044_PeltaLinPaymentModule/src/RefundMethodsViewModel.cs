/*
 * Builds the list of refund view models offered on the payment page. Init loads the entrance's
 * payments and keeps the enabled ones plus payment code 1. It then drops codes that cannot be
 * refunded and payments the context's order rule rejects, and keeps callable payments only when
 * the order itself used their code. CreateRefundViewModel turns a payment into a view model when
 * its premise check passes. Its public overload lets other code build one by code from the
 * unfiltered set.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    public class RefundMethodsViewModel : Bindable
    {
        private IEnumerable<IPayment> _allPayments;
        private ObservableCollection<RefundViewModel> _refundMethods = new ObservableCollection<RefundViewModel>();
        private IPaymentRefundCaculateContext _context;
        private PaymentPageViewModel _paymentPageViewModel;

        /// <summary>
        /// Both arguments are required; Init runs at once, so RefundMethods is filled when
        /// construction returns.
        /// </summary>
        public RefundMethodsViewModel(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException();
            }
            if (context == null)
            {
                throw new ArgumentNullException();
            }
            _paymentPageViewModel = paymentPageViewModel;
            _context = context;
            RefundMethods = new ReadOnlyObservableCollection<RefundViewModel>(_refundMethods);
            Init();
        }

        public ReadOnlyObservableCollection<RefundViewModel> RefundMethods { get; }

        private void Init()
        {
            // Clearing first makes Init rebuild from scratch; the exclusion set must be ready
            // before the payment filter below reads it.
            _refundMethods.Clear();
            InitUnSupportRefundPaymentCodes();

            IPaymentServices paymentServices = new PaymentServices();
            _allPayments = paymentServices.GetPayments(_paymentPageViewModel.Entrance, true, false).Where(item => item.Enable || item.GetPaymentCode() == 1);

            var payments = _allPayments.Where(payment => !_notSupportRefundPaymentCodes.Contains(payment.GetPaymentCode()))
                                        .Where(payment => _context.FilterRefundPaymentByOrderRule(payment))
                                        .ToList();
            // A null order-payment list counts as empty, which leaves recordPayments empty and
            // excludes every IPaymentCallable payment.
            var orderPaymentCodes = _context.GetOrderPayments()?.Select(item => item.PaymentCode) ?? new List<int>();
            var recordPayments = new List<IPayment>();
            foreach (var code in orderPaymentCodes)
            {
                var payment = payments.FirstOrDefault(item => item.GetPaymentCode() == code);
                // Collects callable payments whose code appears in the order; order codes with no
                // matching filtered payment are ignored.
                if (payment != null && payment is IPaymentCallable)
                {
                    recordPayments.Add(payment);
                }
            }
            foreach (var payment in payments)
            {
                // Callable payments are skipped unless recordPayments holds their code; any other
                // payment is offered whenever a view model can be created for it.
                if (payment is IPaymentCallable && !(recordPayments.Any() && recordPayments.Any(item => item.GetPaymentCode() == payment.GetPaymentCode())))
                {
                    continue;
                }
                var refundMethod = CreateRefundViewModel(payment);
                if (refundMethod != null)
                {
                    _refundMethods.Add(refundMethod);
                }
            }
        }

        /// <summary>
        /// Searches _allPayments rather than the filtered list, so it can return a view model for a
        /// code missing from RefundMethods. It returns null when the code is unknown or the premise
        /// check fails.
        /// </summary>
        public RefundViewModel CreateRefundViewModel(int paymentCode)
        {
            var payment = _allPayments.FirstOrDefault(item => item.GetPaymentCode() == paymentCode);
            if (payment != null)
            {
                return CreateRefundViewModel(payment);
            }
            return null;
        }
        
        private RefundViewModel CreateRefundViewModel(IPayment payment)
        {
            var diagnoseMessage = "";
            // The diagnostic message is discarded; a failed premise simply leaves the payment out.
            if (!payment.Premise(out diagnoseMessage))
            {
                return null;
            }
            
            var payMethodType = payment.PayMethodType;
            // Stored-value card payments get the StoredValueCardRefundViewModel subclass; all
            // others get the base view model.
            if (payMethodType == PayMethodType.StoredValueCard)
            {
                return new StoredValueCardRefundViewModel(_paymentPageViewModel, _context, payment);
            }

            return new RefundViewModel(_paymentPageViewModel, _context, payment);
        }

        private HashSet<int> _notSupportRefundPaymentCodes = new HashSet<int>();
        /// <summary>
        /// Rebuilds the set of excluded codes: three fixed codes plus any coupon pay codes from the
        /// repository. When no repository is registered or it returns none, only the fixed codes
        /// apply.
        /// </summary>
        private void InitUnSupportRefundPaymentCodes()
        {
            _notSupportRefundPaymentCodes.Clear();
            _notSupportRefundPaymentCodes.Add(48);
            _notSupportRefundPaymentCodes.Add(19);
            _notSupportRefundPaymentCodes.Add(4);

            // 过滤优惠劵支付
            var unSupportPayCodes = ObjectsContainer.GetObject<ICouponRepository>()?.GetPayCodesForPayCoupons();
            if (unSupportPayCodes != null && unSupportPayCodes.Any())
            {
                _notSupportRefundPaymentCodes.UnionWith(unSupportPayCodes);
            }
        }
    }
}
