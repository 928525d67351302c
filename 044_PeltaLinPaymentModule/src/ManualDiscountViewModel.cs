/*
 * Auto-applied manual discount. The deduction is the context's ManualDiscountAmount, refreshed on
 * select and on confirm, and the item is active only while that amount is positive.
 */
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 人工优惠
    /// </summary>
    public class ManualDiscountViewModel : AutoDiscountViewModel
    {
        public ManualDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
        }

        protected override bool OnSelect()
        {
            // The base result is ignored, and selection depends solely on the refreshed amount.
            base.OnSelect();
            this.RefreshDiscount();
            if (DeductionAmount <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        protected override bool OnConfirmOperate()
        {
            // The amount is refreshed before the check so confirm uses current data. A value of 0
            // returns false, which makes AutoDiscountViewModel.OnConfirm unselect the item.
            this.RefreshDiscount();
            return this.DeductionAmount > 0;
        }

        /// <summary>
        /// 即时刷新抵扣金额
        /// </summary>
        public override void RefreshDiscount()
        {
            this.DeductionAmount = this.Context.ManualDiscountAmount;
        }

    }
}
