/*
 * Gives the deduction amount for a pass product, and only in refund mode. Every override returns
 * early outside refund mode: InitData skips base initialization, OnSelect and OnConfirmOperate
 * return false, and RefreshDiscount leaves DeductionAmount unchanged. In refund mode, select and
 * confirm both recompute the amount and succeed only when it is positive.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 通票扣除金额模型
    /// </summary>
    public class PassProductAmountViewModel : AutoDiscountViewModel
    {
        /// <summary>
        /// 初始化模型
        /// </summary>
        /// <param name="pageViewModel"></param>
        /// <param name="context"></param>
        public PassProductAmountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        internal override void InitData()
        {
            //儿童项目通票只允许退款业务
            if(!PaymentPageViewModel.IsRefundMode)
                return;

            // Reached only in refund mode.
            base.InitData();
        }

        /// <summary>
        /// 操作相关逻辑
        /// </summary>
        /// <returns></returns>
        protected override bool OnSelect()
        {
            //儿童项目通票只允许退款业务
            if(!PaymentPageViewModel.IsRefundMode)
                return false;

            // The base result is ignored. Whether selection succeeds depends only on the amount
            // that was just refreshed; for example, 0 or a negative amount gives false.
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
            //儿童项目通票只允许退款业务
            if(!PaymentPageViewModel.IsRefundMode)
                return false;

            // Recomputes before the check so the confirmation uses the current context rather than
            // a value left from selection.
            RefreshDiscount();
            return DeductionAmount > 0;
        }

        /// <summary>
        /// 根据上下文信息刷新可折扣金额
        /// </summary>
        public override void RefreshDiscount()
        {
            //儿童项目通票只允许退款业务
            if(!PaymentPageViewModel.IsRefundMode)
                return;

            // The amount is read only when the context implements IPassProductUseable; any other
            // context gives zero, so select and confirm fail.
            if (Context is IPassProductUseable)
                DeductionAmount= Context.GetPassProductAmount();
            else
                DeductionAmount =decimal.Zero;
        }
    }
}
