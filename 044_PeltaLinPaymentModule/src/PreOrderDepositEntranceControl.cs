/*
 * Rules for paying an appointment deposit. The privilege card, guider, tag, remark, brand and
 * dining method entrances are hidden for every industry version. For TCM, multi-payment mode is
 * also turned off and the coupon, points and ticket discount entrances are hidden.
 * CheckEntranceIsEnabled is not overridden, so components keep the base enabled state.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 预约单预约金入口
    /// </summary>
    internal class PreOrderDepositEntranceControl : IndustryVersionEntranceControl
    {
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);
            // Other industry versions keep whatever multi-payment setting the base left.
            if (PosClientContext.IndustryVersion == IndustryVersion.TCM)
            {
                paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = false;
            }
        }

        /// <summary>
        /// 初始化购物车区
        /// </summary>
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            // Dining method is hidden here even for catering, overriding the base rule. The chain
            // stops at the first matching type.
            base.InitComponentCore(obj);
            if (obj is PrivilegeCardViewModel)
            {
                (obj as PrivilegeCardViewModel).ShowEntrance = false;
            }
            else if (obj is GuiderEditViewModel)
            {
                (obj as GuiderEditViewModel).ShowEntrance = false;
            }
            else if (obj is TagEditViewModel)
            {
                (obj as TagEditViewModel).ShowEntrance = false;
            }
            else if (obj is RemarkEditViewModel)
            {
                (obj as RemarkEditViewModel).ShowEntrance = false;
            }
            else if (obj is BrandViewModel)
            {
                (obj as BrandViewModel).ShowEntrance = false;
            }
            else if (obj is DiningMethodViewModel)
            {
                (obj as DiningMethodViewModel).ShowEntrance = false;
            }

            // This check is separate from the chain above, so the TCM-only hiding is evaluated for
            // every component after it.
            if (PosClientContext.IndustryVersion == IndustryVersion.TCM)
            {
                if (obj is CouponSelectViewModel)
                {
                    (obj as CouponSelectViewModel).ShowEntrance = false;
                }
                else if (obj is TicketPointViewModel)
                {
                    (obj as TicketPointViewModel).ShowEntrance = false;
                }
                else if (obj is TicketDiscountViewModel)
                {
                    (obj as TicketDiscountViewModel).ShowEntrance = false;
                }
            }
        }
    }
}
