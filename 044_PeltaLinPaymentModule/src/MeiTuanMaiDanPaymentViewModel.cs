/*
 * Drives the MeiTuan pay-the-bill payment from scan to start of payment. Selection is refused if a
 * third-party coupon payment is already selected. Otherwise it opens a scan dialog that fills the
 * payment's MaiDanInfo through SearchScanCode, then a confirm dialog showing TotalAmount,
 * FinalPayAmountNoDiscounts and the grouped coupon rows. After a successful selection,
 * OnPaymentSelected checks that the amount still due equals the bill total, writes the coupons
 * into the shared PaymentCaculateContext, starts payment and unselects itself. Unselecting clears
 * the context's MaiDanCoupons and ThirdDiscountRules and resets the payment's scan result and pay
 * status.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// View model for the MeiTuan pay-the-bill step. It follows the ObbeVan flow, but cannot be
    /// combined with third-party coupon payments and also clears ThirdDiscountRules.
    /// </summary>
    public class MeiTuanMaiDanPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Bill total from the last scan, copied from MaiDanInfo in OnSelectPayment before the
        /// confirm dialog opens so the dialog can bind to it.
        /// </summary>
        decimal _totalAmount;
        decimal _finalPayAmountNoDiscounts;
        MeiTuanMaiDanPayment _meiTuanMaiDanPayment;
        /// <summary>
        /// Backing list for the read-only MaiDanCouponItemInfos; only SearchScanCode clears and
        /// refills it.
        /// </summary>
        ObservableCollection<MeiTuanMaiDanCouponItemInfoViewModel> _maiDanCouponItemInfos = new ObservableCollection<MeiTuanMaiDanCouponItemInfoViewModel>();

        public MeiTuanMaiDanPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment) : base(pageViewModel, context, payment)
        {
            // A failed cast gives null, which the next check turns into an exception, so the flow
            // methods can read MaiDanInfo from this field.
            _meiTuanMaiDanPayment = payment as MeiTuanMaiDanPayment;
            if (_meiTuanMaiDanPayment == null)
            {
                throw new ArgumentException();
            }
            // The wrapper is created once over the same collection, so a view bound to it sees
            // every Clear and AddRange made later by SearchScanCode.
            this.MaiDanCouponItemInfos = new ReadOnlyObservableCollection<MeiTuanMaiDanCouponItemInfoViewModel>(_maiDanCouponItemInfos);
        }

        public decimal TotalAmount
        {
            get
            {
                return _totalAmount;
            }
            private set
            {
                _totalAmount = value;
                RaiseNotifyPropertyChanged(nameof(TotalAmount));
            }
        }

        public ReadOnlyObservableCollection<MeiTuanMaiDanCouponItemInfoViewModel> MaiDanCouponItemInfos { get; private set; }

        public decimal FinalPayAmountNoDiscounts
        {
            get
            {
                return _finalPayAmountNoDiscounts;
            }
            private set
            {
                _finalPayAmountNoDiscounts = value;
                RaiseNotifyPropertyChanged(nameof(FinalPayAmountNoDiscounts));
            }
        }

        protected override bool OnSelectPayment()
        {
            // The check runs before any dialog opens, and returning false leaves this payment
            // unselected.
            if (this.PaymentPageViewModel.SelectedPayments.Any(o => o is CommonCouponPaymentViewModel))
            {
                MessageController.Alert("不支持和三方券一起使用！".Localize());
                return false;
            }
            // If MaiDanInfo is still null after this dialog, no amounts are set, no confirm dialog
            // is shown and selection returns false.
            Controller.OpenMeiTuanMaiDanScanDialog(this);
            var maiDanInfo = _meiTuanMaiDanPayment.MaiDanInfo;
            if (maiDanInfo != null)
            {
                this.TotalAmount = maiDanInfo.TotalAmount;
                this.FinalPayAmountNoDiscounts = maiDanInfo.FinalPayAmountNoDiscounts;
                // Only a confirmed bill goes on to the base selection; declining calls
                // UnselectPayment and the method falls through to return false.
                if (Controller.OpenMeiTuanMaiDanConfirmDialog(this))
                {
                    var result = base.OnSelectPayment();
                    if(!result)
                    {
                        // When the base selection fails, the context's discount rules are cleared
                        // here, the same as OnUnselectPayment does.
                        Context.ThirdDiscountRules = null;
                    }
                    return result;
                }
                else
                {
                    this.UnselectPayment();
                }
            }

            return false;
        }

        protected override void OnPaymentSelected()
        {
            // The scanned bill must match what is still due exactly: with PayableAmount 100 and
            // GetPaidAmount returning 20, TotalAmount must be 80, and 79.99 or 80.01 goes to the
            // alert branch.
            if (_meiTuanMaiDanPayment?.MaiDanInfo != null && this.Context.PayableAmount - this.Context.GetPaidAmount(_meiTuanMaiDanPayment) == _meiTuanMaiDanPayment.MaiDanInfo.TotalAmount)
            {
                // Code and Name are copied as they are, with no null fallback, unlike the ObbeVan
                // mapping.
                Context.MaiDanCoupons = _meiTuanMaiDanPayment?.MaiDanInfo?.MeiTuanMaiDanCouponItemInfos?.Select(o => new MaiDanCouponInfo
                {
                    Code = o.Code,
                    Name = o.Name,
                    CouponAmount = o.CouponAmount,
                    IncomeAmount = o.RealIncome,
                    CouponUseAmount = o.UserShouldPayAmount
                })?.ToList() ?? new List<MaiDanCouponInfo>();

                // Multi-order payments start through the partial-pay process; every other entrance
                // runs the page's start-pay command with a null parameter.
                if (this.PaymentPageViewModel.Entrance == PaymentEntrance.MultiOrderPay)
                {
                    this.PaymentPageViewModel.PartialPayCompletePaymentProcess.StartPay();
                }
                else
                {
                    this.PaymentPageViewModel.StartPayCommand.Execute(null);
                }
                // The option unselects itself right after payment starts, whichever entrance was
                // used.
                this.UnselectPayment();
            }
            else
            {
                MessageController.Alert("买单金额和实际应支付金额不符！".Localize());
                this.UnselectPayment();
            }
        }

        protected override bool OnUnselectPayment()
        {
            string message = string.Empty;
            // Both shared context values are cleared before the scan is reset and before the base
            // unselect runs.
            Context.MaiDanCoupons = null;
            Context.ThirdDiscountRules = null;
            // A search with a null code resets the payment's scan result; the message it returns
            // is not used.
            _meiTuanMaiDanPayment.SearchScanCode(null, out message);
            _meiTuanMaiDanPayment.ResetPayStatus();
            return base.OnUnselectPayment();
        }

        public bool SearchScanCode(string scanCode)
        {
            if (_meiTuanMaiDanPayment == null)
                return false;
            string message = string.Empty;
            List<MeiTuanMaiDanCouponItemInfoViewModel> vms = new List<MeiTuanMaiDanCouponItemInfoViewModel>();
            // Rows are cleared before the query, so a failed search leaves the list empty instead
            // of showing the previous code's coupons.
            this._maiDanCouponItemInfos.Clear();
            // The query runs behind a loading window, and only a result of exactly true takes the
            // success branch; false or null goes to the alert.
            if (MessageController.LoadingWindow("查询中....".Localize("PeltaLin.PaymentModule"),
                () => this._meiTuanMaiDanPayment.SearchScanCode(scanCode, out message)) == true)
            {
                // Coupons are grouped by code and amount, so three coupons of code A worth 10
                // become one row; a null coupon list gives no rows but still returns true.
                foreach (var groupByItems in (this._meiTuanMaiDanPayment?.MaiDanInfo?.MeiTuanMaiDanCouponItemInfos??(new List<MeiTuanMaiDanPayment.MeiTuanMaiDanCouponItemInfoEx>()))
                            .GroupBy(o => new {o.Code, o.CouponAmount}).ToList())
                {
                    vms.Add(new MeiTuanMaiDanCouponItemInfoViewModel(groupByItems));
                }
                // Rows are built in a local list first and added to the bound collection in one
                // call.
                this._maiDanCouponItemInfos.AddRange(vms);
                return true;
            }
            else
            {
                // An empty message from the query falls back to a generic not-found text.
                if (string.IsNullOrEmpty(message))
                {
                    message = "未查询到券信息！".Localize();
                }
                MessageController.Alert(message);
                return false;
            }
        }
    }

    public class MeiTuanMaiDanCouponItemInfoViewModel : Bindable
    {
        /// <summary>
        /// Turns one group into a display row; the group must be non-empty and every item must
        /// share the first item's Code and CouponAmount, otherwise ArgumentException.
        /// </summary>
        internal MeiTuanMaiDanCouponItemInfoViewModel(IEnumerable<MeiTuanMaiDanPayment.MeiTuanMaiDanCouponItemInfoEx> couponItemInfos)
        {
            if (couponItemInfos == null || couponItemInfos.Any() != true)
            {
                throw new ArgumentException();
            }
            var firstItem = couponItemInfos.First();
            if (couponItemInfos.Any(o => o.Code != firstItem.Code || o.CouponAmount != firstItem.CouponAmount))
            {
                throw new ArgumentException();
            }
            // Three coupons named N worth 10 give Name "N X3" and Amount 30; a single coupon keeps
            // its own name and amount.
            if (couponItemInfos.Count() > 1)
            {
                this.Name = $"{firstItem.Name} X{couponItemInfos.Count()}";
                this.Amount = couponItemInfos.Sum(o => o.CouponAmount);
            }
            else
            {
                this.Name = firstItem.Name;
                this.Amount = firstItem.CouponAmount;
            }
        }

        public string Name { get;private set; }

        public decimal Amount { get; private set; }
    }
}
