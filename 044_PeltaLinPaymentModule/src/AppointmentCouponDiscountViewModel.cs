/*
 * Exposes the coupon discount already used by an appointment order, for binding. The amount and
 * the coupon count are read from the calculation context, but only when it implements
 * IAppointmentCouponDiscountContext. InitData and RefreshDiscount pull the amount and then raise a
 * notification for the derived count.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;


namespace PeltaLin.PaymentModule
{
    public class AppointmentCouponDiscountViewModel : ComponentViewModel
    {
        private readonly IAppointmentCouponDiscountContext appointmentCouponDiscountContext;

        private decimal deductionAmount;

        public AppointmentCouponDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel)
        {
            // The as-cast yields null when the context lacks the interface. The amount and count
            // getters then fall back to 0 through the null-conditional operators.
            this.appointmentCouponDiscountContext = context as IAppointmentCouponDiscountContext;
            this.Caption = LocalizeExtensions.Localize("预订单已用优惠券", "PeltaLin.PaymentModule");
        }

        #region 属性

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DeductionAmount
        {
            get
            {
                return this.deductionAmount;
            }
            private set
            {
                this.deductionAmount = value;
                this.RaiseNotifyPropertyChanged(nameof(this.DeductionAmount));
            }
        }

        /// <summary>
        /// 优惠券计数
        /// </summary>
        public int UsedCouponCount
        {
            get
            {
                var result = this.appointmentCouponDiscountContext?.AppointmentUsedCouponCount ?? 0;
                // A non-positive count with a positive amount is shown as one coupon. For example,
                // count 0 with amount 5 gives 1, count 0 with amount 0 gives 0, and count 3 gives
                // 3.
                return result <= 0 ? (this.DeductionAmount > 0 ? 1 : 0) : result;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 初始化
        /// </summary>
        internal void InitData()
        {
            this.RefreshDiscount();
        }

        /// <summary>
        /// 计算优惠值
        /// </summary>
        public void RefreshDiscount()
        {
            this.DeductionAmount = this.appointmentCouponDiscountContext?.AppointmentUsedCouponDiscountAmount ?? 0;
            // UsedCouponCount has no setter and depends on DeductionAmount, so its notification
            // must be raised by hand after the amount changes.
            this.RaiseNotifyPropertyChanged(nameof(this.UsedCouponCount));
        }

        #endregion
    }
}
