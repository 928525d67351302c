/*
 * Gives the pass product discount deduction. Select and confirm both refresh DeductionAmount from
 * the context and succeed only when it is greater than zero. Unlike the amount variant, it has no
 * refund-mode gate.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 通票扣除折扣模型
    /// </summary>
    public class PassProductDiscountViewModel : AutoDiscountViewModel
    {
        /// <summary>
        /// 初始化模型
        /// </summary>
        /// <param name="pageViewModel"></param>
        /// <param name="context"></param>
        public PassProductDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            :base(pageViewModel, context)
        {
        }

        /// <summary>
        /// 操作相关逻辑
        /// </summary>
        /// <returns></returns>
        protected override bool OnSelect()
        {
            // The base result is ignored, and success depends only on the refreshed amount being
            // positive.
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
            // Recomputed at confirm time so a context that changed since selection is reflected.
            RefreshDiscount();
            return DeductionAmount > 0;
        }

        /// <summary>
        /// 根据上下文信息刷新可折扣金额
        /// </summary>
        public override void RefreshDiscount()
        {
            // Overwrites the deduction with the context's current pass product discount each time.
            DeductionAmount = Context.GetPassProductDiscountAmount();
        }
    }
}
