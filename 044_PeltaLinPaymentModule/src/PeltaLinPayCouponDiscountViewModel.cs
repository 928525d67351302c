/*
 * Gives the deduction from the supplied coupon package, and only in refund mode. Each override
 * returns early outside refund mode, as in the pass product amount model. RefreshDiscount asks the
 * package for the auto-cost amount against the context, stores it as DeductionAmount, and exposes
 * the package's successful payments as AssociatedPayments. Select and confirm succeed only when
 * that amount is positive.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;
using System.Collections.Generic;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// pospal卡通用券扣除金额
    /// </summary>
    public class PeltaLinPayCouponDiscountViewModel : AutoDiscountViewModel
    {
        /// <summary>
        /// Null until RefreshDiscount first runs in refund mode.
        /// </summary>
        private IEnumerable<IPayment> _associatedPayments;
        /// <summary>
        /// Package supplied by the constructor; RefreshDiscount reads both the amount and the
        /// payments from it.
        /// </summary>
        private PeltaLinPayCouponPackage _peltaLinPayCouponPackage;

        /// <summary>
        /// 初始化模型
        /// </summary>
        /// <param name="pageViewModel"></param>
        /// <param name="context"></param>
        public PeltaLinPayCouponDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, PeltaLinPayCouponPackage peltaLinPayCouponPackage)
            : base(pageViewModel, context)
        {
            _peltaLinPayCouponPackage = peltaLinPayCouponPackage;
        }
        /// <summary>
        /// 相关联的支付方式
        /// </summary>
        public IEnumerable<IPayment> AssociatedPayments
        {
            get { return _associatedPayments; }
            // Raises a change notification on every assignment, including when the same sequence
            // is set again.
            private set
            {
                _associatedPayments = value;
                RaiseNotifyPropertyChanged(nameof(AssociatedPayments));
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        internal override void InitData()
        {
            //卡通用券只允许退款业务
            if (!PaymentPageViewModel.IsRefundMode)
                return;

            base.InitData();
        }
        /// <summary>
        /// 操作相关逻辑
        /// </summary>
        /// <returns></returns>
        protected override bool OnSelect()
        {
            //卡通用券只允许退款业务
            if (!PaymentPageViewModel.IsRefundMode)
                return false;

            // The base result is ignored, and only the freshly computed deduction decides success.
            base.OnSelect();
            RefreshDiscount();
            if (DeductionAmount <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 确认操作
        /// </summary>
        /// <returns></returns>
        protected override bool OnConfirmOperate()
        {
            //卡通用券只允许退款业务
            if (!PaymentPageViewModel.IsRefundMode)
                return false;

            // Recomputed so that confirmation matches the package's current state.
            RefreshDiscount();
            return DeductionAmount > 0;
        }
        /// <summary>
        /// 根据上下文信息刷新可折扣金额
        /// </summary>
        public override void RefreshDiscount()
        {
            //卡通用券只允许退款业务
            if (!PaymentPageViewModel.IsRefundMode)
                return;

            decimal associateAmount = 0;
            // The amount comes back through the out parameter; the method's own return value is
            // not used.
            _peltaLinPayCouponPackage.GetAutoCostPayAmount(Context, out associateAmount);
            DeductionAmount = associateAmount;
            // Read from the package right after the amount call and assigned to the property so
            // bindings are notified.
            AssociatedPayments = _peltaLinPayCouponPackage.SuccessPayments;
        }

    }
}
