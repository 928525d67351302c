/*
 * Two view models for the payment discount panel, both reading from a PaymentCaculateContext
 * passed in by the caller. PromotionGoodsSubtotalInfoViewModel shows the total promotional money
 * of ticket items that carry discount details, and only when a user setting is "1".
 * PaymentDiscountDetailViewModel keeps a read-only observable list of discount rows with a
 * non-zero amount, and may add a booked-coupon row. It routes a disable request to the view model
 * that owns that kind of discount, or to the context for other kinds. Each refresh rebuilds its
 * output from the context and does not add to the previous result.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    //活动商品小计
    public class PromotionGoodsSubtotalInfoViewModel : ComponentViewModel
    {
        private string _caption;

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            private set { _caption = value; RaiseNotifyPropertyChanged("Caption"); }
        }

        private decimal? _subtotalAmount;

        /// <summary>
        /// 小计金额
        /// </summary>
        public decimal? SubtotalAmount
        {
            get { return _subtotalAmount; }
            private set { _subtotalAmount = value; RaiseNotifyPropertyChanged("SubtotalAmount"); }
        }

        /// <summary>
        /// 用户配置仓储
        /// </summary>
        private readonly IUserConfigRepository _userConfigRepository;
        /// <summary>
        /// Source of the ticket items; it is kept for the lifetime of this view model and read on
        /// every Refresh.
        /// </summary>
        private PaymentCaculateContext _context;

        /// <summary>
        /// Refresh runs here, so the subtotal is correct as soon as the view model is built.
        /// </summary>
        public PromotionGoodsSubtotalInfoViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel)
        {
            Caption = "活动商品小计".Localize("PeltaLin.PaymentModule");
            _context = context;
            _userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            Refresh();
        }

        public void Refresh()
        {
            var promotionTotalPrice = decimal.Zero;
            bool canCalculation = false;
            // Cleared first, so a disabled setting, missing items or items with no discount
            // details all leave the subtotal empty and not stale.
            SubtotalAmount = null;

            //【优惠界面】：单品优惠明细展示活动商品小计总金额
            if(_userConfigRepository.EqualsValue(UserConfigKeys.SYS_DISPLAY_PROMOTIONAL_ITEM_SUBTOTAL_AMOUNT, "1"))
            {
                // A null item list returns while SubtotalAmount is still null.
                if (_context.GetPaymentV_TicketItems() == null)
                {
                    return;
                }
                foreach (var v_Ticketitem in _context.GetPaymentV_TicketItems())
                {
                    // Only items with at least one discount detail count; null or empty details
                    // are skipped.
                    if (v_Ticketitem.DiscountDetails?.Any() == true)
                    {
                        canCalculation = true;
                        promotionTotalPrice += v_Ticketitem.PromotionalMoney;
                    }
                }
                // The flag lets a real total of zero from discounted items still show as 0, and
                // not as empty.
                if (canCalculation)
                {
                    SubtotalAmount = promotionTotalPrice;
                }
            }
        }
    }

    public class PaymentDiscountDetailViewModel : ComponentViewModel
    {
        /// <summary>
        /// Private mutable list behind the read-only PaymentDiscountDetails, so only this class can
        /// change the rows that views bind to.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PaymentDiscountDetailItemViewModel> _paymentDiscountDetails;
        private PaymentCaculateContext _context;

        public PaymentDiscountDetailViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel)
        {
            _context = context;
            _paymentDiscountDetails = new System.Collections.ObjectModel.ObservableCollection<PaymentDiscountDetailItemViewModel>();
            // The read-only wrapper sees every later Clear and Add on the inner collection, so
            // views bind once and follow changes.
            PaymentDiscountDetails = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PaymentDiscountDetailItemViewModel>(_paymentDiscountDetails);
            RefreshPaymentDiscountDetails();
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PaymentDiscountDetailItemViewModel> PaymentDiscountDetails { get; }
        internal void RefreshPaymentDiscountDetails()
        {
            var discountDetails = new List<cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem>();

            // A null result from the context is treated as no discounts.
            var items = _context.GetPaymentDiscountDetails()?.ToList() ?? new List<cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem>();
            foreach (var discountItem in items)
            {
                // Rows with a zero amount are kept here only when they are not a manual order
                // amount. The private overload then drops every zero-amount row, so only non-zero
                // rows are shown.
                if (discountItem.DiscountMoney != decimal.Zero || !discountItem.IsManualOrderAmount())
                {
                    discountDetails.Add(discountItem);
                }
            }

            RefreshPaymentDiscountDetails(discountDetails);
        }
        /// <summary>
        /// The first matching kind wins, in the order written. Items of the kinds listed are handed
        /// to the view model that owns them, so that one can undo its own state.
        /// </summary>
        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            if (discountDisplayItem.IsCoupon)
            {
                this.PaymentPageViewModel.CouponSelectViewModel.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsPrivilegeCard)
            {
                this.PaymentPageViewModel.PrivilegeCardViewModel.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsPassCard)
            {
                (this.PaymentPageViewModel.SelectedPayments.FirstOrDefault(o => o is PassProductPaymentViewModel) as PassProductPaymentViewModel)?.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsShoppingCard)
            {
                (this.PaymentPageViewModel.SelectedPayments.FirstOrDefault(o => o is ShoppingcardPaymentViewModel) as ShoppingcardPaymentViewModel)?.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsPointExchangeMoney())
            {
                this.PaymentPageViewModel.TicketPointViewModel.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsManualOrderAmount() || discountDisplayItem.IsManualOrderDiscount() || discountDisplayItem.IsManualOrderReductionAmount())
            {
                // Manual amount, manual discount and manual reduction items all go to the
                // ticket-discount view model.
                this.PaymentPageViewModel.TicketDiscountViewModel.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsManualOrderFree())
            {
                this.PaymentPageViewModel.FreeOrderViewModel.DisableDiscount(discountDisplayItem);
            }
            else if (discountDisplayItem.IsWipeZero())
            {
                this.PaymentPageViewModel.WipeZeroViewModel.DisableDiscount(discountDisplayItem);
            }
            else
            {
                // Other kinds are disabled in the context, which returns the new list shown here;
                // the page totals are then recomputed.
                RefreshPaymentDiscountDetails(_context.DisablePaymentDiscount(discountDisplayItem));
                this.PaymentPageViewModel.RefreshOrderDiscountAndPayments();
            }
        }
        private void RefreshPaymentDiscountDetails(List<cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem> discountItems)
        {
            // Updates to the bound ObservableCollection are run through
            // PeltalinApplication.Invoke.
            PeltalinApplication.Invoke(() =>
            {
                // The list is rebuilt in full each time, so rows removed in the context disappear
                // from the view.
                _paymentDiscountDetails.Clear();
                if (discountItems != null && discountItems.Any())
                {
                    foreach (var discountItem in discountItems)
                    {
                        // Zero-amount rows are never shown, whichever caller supplied the list.
                        if (discountItem.DiscountMoney != decimal.Zero)
                        {
                            _paymentDiscountDetails.Add(new PaymentDiscountDetailItemViewModel(this, discountItem));
                        }
                    }
                }

                //添加优惠券优惠金额到预订单行业。
                IAppointmentCouponDiscountContext appointmentCouponContext = PosClientContext.IndustryVersion == IndustryVersion.AppointmentV2 ? _context as IAppointmentCouponDiscountContext : null;
                // The booked-coupon row is considered only for the AppointmentV2 industry and when
                // the context implements IAppointmentCouponDiscountContext; otherwise the amount
                // is zero and no row is added.
                var usedAppointmentCouponDiscountAmount = appointmentCouponContext != null ? appointmentCouponContext.AppointmentUsedCouponDiscountAmount : decimal.Zero;
                if (usedAppointmentCouponDiscountAmount > decimal.Zero)
                {
                    // A count of zero or less is shown as 1, so the remark never reads 0.
                    var count = appointmentCouponContext.AppointmentUsedCouponCount > 0 ? appointmentCouponContext.AppointmentUsedCouponCount : 1;
                    var remarks = string.Format("使用{0}张".Localize("PeltaLin.PaymentModule"), count);
                    // Added last, so it always appears after the context's own rows, even when
                    // discountItems is null or empty.
                    _paymentDiscountDetails.Add(new PaymentDiscountDetailItemViewModel(this, "预订单已用优惠券".Localize("PeltaLin.PaymentModule"), usedAppointmentCouponDiscountAmount, remarks));
                }
            });
        }
    }
}
