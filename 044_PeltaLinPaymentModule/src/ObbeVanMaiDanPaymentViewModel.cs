/*
 * Drives the ObbeVan pay-the-bill payment. Selecting it opens a scan dialog that fills the
 * payment's MaiDanInfo through the public SearchScanCode. A confirm dialog then binds to
 * TotalAmount, FinalPayAmountNoDiscounts and the coupon rows. After a successful selection,
 * OnPaymentSelected compares the amount still due with the bill total, writes the coupons into the
 * shared PaymentCaculateContext as MaiDanCoupons, starts payment and unselects itself. Unselecting
 * clears MaiDanCoupons and resets the payment's scan result and pay status.
 * MaiDanCouponItemInfoViewModel turns each group of coupons that share a rule and an amount into a
 * single display row.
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
    /// View model for the ObbeVan pay-the-bill step: scan a voucher code, show its grouped coupons,
    /// confirm, check the amount against what is due, then record the coupons and start payment.
    /// </summary>
    public class ObbeVanMaiDanPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Bill total from the last scan, set in OnSelectPayment so the confirm dialog can show it.
        /// </summary>
        decimal _totalAmount;
        decimal _finalPayAmountNoDiscounts;
        ObbeVanMaiDanPayment _obbeVanMaiDanPayment;
        /// <summary>
        /// Backing list for the read-only MaiDanCouponItemInfos; SearchScanCode clears it and fills
        /// it with one row per coupon group.
        /// </summary>
        ObservableCollection<MaiDanCouponItemInfoViewModel> _maiDanCouponItemInfos = new ObservableCollection<MaiDanCouponItemInfoViewModel>();
        /// <summary>
        /// Resolved through ObjectsContainer when the instance is created; only the private
        /// SearchScanCode overload calls it.
        /// </summary>
        IThirdCouponServices _thirdCouponServices = ObjectsContainer.GetObject<IThirdCouponServices>(false);

        public ObbeVanMaiDanPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment) : base(pageViewModel, context, payment)
        {
            _obbeVanMaiDanPayment = payment as ObbeVanMaiDanPayment;
            if (_obbeVanMaiDanPayment == null)
            {
                // Only a ObbeVanMaiDanPayment can back this view model; every later step reads its
                // MaiDanInfo.
                throw new ArgumentException();
            }
            // The wrapper is created once over the same collection, so bound views follow every
            // later Clear and AddRange.
            this.MaiDanCouponItemInfos = new ReadOnlyObservableCollection<MaiDanCouponItemInfoViewModel>(_maiDanCouponItemInfos);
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

        public ReadOnlyObservableCollection<MaiDanCouponItemInfoViewModel> MaiDanCouponItemInfos { get; private set; }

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
            // The scan dialog leaves its result in the payment's MaiDanInfo; if that is still null
            // afterwards, selection returns false with nothing shown.
            Controller.OpenObbeVanMaiDanScanDialog(this);
            var maiDanInfo = _obbeVanMaiDanPayment.MaiDanInfo;
            if (maiDanInfo != null)
            {
                this.TotalAmount = maiDanInfo.TotalAmount;
                this.FinalPayAmountNoDiscounts = maiDanInfo.FinalPayAmountNoDiscounts;
                // Only a confirmed bill reaches the base selection; declining calls
                // UnselectPayment and falls through to return false.
                if (Controller.OpenObbeVanMaiDanConfirmDialog(this))
                {
                    // The MeiTuan flow has extra steps here. This flow makes no check against
                    // third-party coupon payments, and it clears nothing in the context if the
                    // base selection fails.
                    return base.OnSelectPayment();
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
            // The bill must equal what is still due: with PayableAmount 150 and GetPaidAmount
            // returning 50, a TotalAmount of 100 passes and 90 takes the alert branch.
            if (_obbeVanMaiDanPayment?.MaiDanInfo != null && this.Context.PayableAmount - this.Context.GetPaidAmount(_obbeVanMaiDanPayment) == _obbeVanMaiDanPayment.MaiDanInfo.TotalAmount)
            {
                // A null coupon list stores an empty list, so after a successful match the context
                // holds a list and not null.
                Context.MaiDanCoupons = _obbeVanMaiDanPayment?.MaiDanInfo?.ObbeVanMaiDanCouponItemInfos?.Select(o => new MaiDanCouponInfo
                {
                    Code = o.PromotionCoupon?.Code ?? string.Empty,
                    Name = o.PromotionCoupon?.Name ?? string.Empty,
                    CouponAmount = o.CouponAmount,
                    IncomeAmount = o.RealIncome,
                    CouponUseAmount = o.UserShouldPayAmount
                })?.ToList() ?? new List<MaiDanCouponInfo>();

                // Multi-order payments start through the partial-pay process; other entrances run
                // the page's start-pay command.
                if (this.PaymentPageViewModel.Entrance == PaymentEntrance.MultiOrderPay)
                {
                    this.PaymentPageViewModel.PartialPayCompletePaymentProcess.StartPay();
                }
                else
                {
                    this.PaymentPageViewModel.StartPayCommand.Execute(null);
                }
                this.UnselectPayment();
            }
            else
            {
                // On a mismatch no coupons are stored and payment is not started; the option is
                // unselected after the alert.
                MessageController.Alert("买单金额和实际应支付金额不符！".Localize());
                this.UnselectPayment();
            }
        }

        protected override bool OnUnselectPayment()
        {
            string message = string.Empty;
            // Only MaiDanCoupons is cleared here; the context's ThirdDiscountRules is left as it
            // is.
            Context.MaiDanCoupons = null;
            // Searching with a null code resets the payment's scan result; its message is ignored.
            _obbeVanMaiDanPayment.SearchScanCode(null, out message);
            _obbeVanMaiDanPayment.ResetPayStatus();
            return base.OnUnselectPayment();
        }

        public bool SearchScanCode(string scanCode)
        {
            if (_obbeVanMaiDanPayment == null)
                return false;
            string message = string.Empty;
            List<MaiDanCouponItemInfoViewModel> vms = new List<MaiDanCouponItemInfoViewModel>();
            // Clearing before the query means a failed search shows no rows from the previous
            // code.
            this._maiDanCouponItemInfos.Clear();
            // Only an exact true result from the loading window counts as success; false or null
            // leads to the alert.
            if (MessageController.LoadingWindow("查询中....".Localize("PeltaLin.PaymentModule"),
                () => this._obbeVanMaiDanPayment.SearchScanCode(scanCode, out message)) == true)
            {
                // Coupons are grouped by promotion rule UId and coupon amount, and coupons without a
                // rule fall into null-rule groups, one per amount. The row view model throws if a
                // group holds coupons with different amounts.
                foreach (var groupByItems in (this._obbeVanMaiDanPayment?.MaiDanInfo?.ObbeVanMaiDanCouponItemInfos??(new List<ObbeVanMaiDanPayment.ObbeVanMaiDanCouponItemInfo>()))
                            .GroupBy(o=>new { RuleUId = o.PromotionRule?.UId, o.CouponAmount }).ToList())
                {
                    vms.Add(new MaiDanCouponItemInfoViewModel(groupByItems));
                }
                // Rows go into the bound collection in one AddRange after all groups are built.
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

        /// <summary>
        /// Passes the code to QueryObbeVanMaiDanInfo and returns its success flag and message; the
        /// response model it outputs is not read here.
        /// </summary>
        private bool SearchScanCode(string scanCode, out string message)
        {
            message = string.Empty;
            QueryMaiDanInfoResponseModel requestResult = null;
            if (!this._thirdCouponServices.QueryObbeVanMaiDanInfo(scanCode, out requestResult, out message))
            {
                return false;
            }
            return true;
        }
    }

    public class MaiDanCouponItemInfoViewModel : Bindable
    {
        /// <summary>
        /// Null and empty input are rejected separately, both with ArgumentException.
        /// </summary>
        internal MaiDanCouponItemInfoViewModel(IEnumerable<ObbeVanMaiDanPayment.ObbeVanMaiDanCouponItemInfo> obbeVanMaiDanCouponItemInfos)
        {
            if (obbeVanMaiDanCouponItemInfos == null)
            {
                throw new ArgumentException();
            }
            if (obbeVanMaiDanCouponItemInfos.Any() != true)
            {
                throw new ArgumentException();
            }
            var firstItem = obbeVanMaiDanCouponItemInfos.First();
            // Every item must share the first item's rule UId and amount, and two null rules count
            // as equal. The GroupBy in SearchScanCode builds groups that meet this.
            if (obbeVanMaiDanCouponItemInfos.Any(o => o.PromotionRule?.UId != firstItem.PromotionRule?.UId || o.CouponAmount != firstItem.CouponAmount))
            {
                throw new ArgumentException();
            }
            // The label uses the first item's Name, so two coupons under one rule worth 5 each
            // show as "Name X2" with Amount 10, even if their own names differ.
            if (obbeVanMaiDanCouponItemInfos.Count() > 1)
            {
                this.Name = $"{firstItem.Name} X{obbeVanMaiDanCouponItemInfos.Count()}";
                this.Amount = obbeVanMaiDanCouponItemInfos.Sum(o => o.CouponAmount);
            }
            else
            {
                this.Name = firstItem.Name;
                this.Amount = firstItem.CouponAmount;
            }
        }

        public string Name { get; private set; }

        public decimal Amount { get; private set; }
    }
}
