/*
 * Rules for paying an appointment's balance. The coupon, points and ticket discount entrances are
 * hidden on top of the industry defaults, and customer editing is disabled with a localized
 * message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 预约单尾款结算入口控制
    /// </summary>
    internal class PreOrderBalanceEntranceControl : IndustryVersionEntranceControl
    {
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            // After the base rules, the else-if chain hides at most one matching entrance per
            // component.
            base.InitComponentCore(obj);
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

        //不允许修改会员
        public override bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // Only customer edit is rejected. Every other component keeps the base result and
            // message.
            var enabled = base.CheckEntranceIsEnabled(obj, out msg);
            if (obj is CustomerEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_支付预约尾款时不允许修改会员", "PeltaLin.PaymentModule", "支付预约尾款时不允许修改会员！");
                return false;
            }
            return enabled;
        }
    }
}
