/*
 * Auto-applied gift discount. The deduction is the context's ManualGiftAmount, refreshed on select
 * and on confirm, and the item counts only while that amount is positive.
 */
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 赠送折扣
    /// </summary>
    public class ManualGiftViewModel : AutoDiscountViewModel
    {
        public ManualGiftViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
            this.Caption = LocalizeExtensions.Localize("赠送折扣", "PeltaLin.PaymentModule");
        }

        protected override bool OnSelect()
        {
            // The base result is discarded, and only the refreshed gift amount decides selection.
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
            // The refresh happens first, so a gift amount that dropped to 0 since selection makes
            // confirm fail and the item is unselected.
            this.RefreshDiscount();
            return this.DeductionAmount > 0;
        }

        /// <summary>
        /// 即时刷新抵扣金额
        /// </summary>
        public override void RefreshDiscount()
        {
            this.DeductionAmount = this.Context.ManualGiftAmount;
        }

    }
}
