/*
 * Rules for buying a privilege card, applied on top of the industry defaults. Multi-payment mode
 * is turned off and the reminder days setting on remarks is disabled. The ticket discount, brand,
 * help, settings and dining method entrances are hidden. CheckEntranceIsEnabled rejects brand,
 * settings, help, coupons, customer, promotion, tag, ticket discount, points and pass-product
 * discount with localized messages. Guider edit is not in that list, so it keeps the base state.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    internal class PrivilegeCardPaymentEntranceControl : IndustryVersionEntranceControl
    {
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);
            // Set after the base call, so a single payment method is enforced for this entrance.
            paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = false;
        }

        /// <summary>
        /// 初始化购物车区
        /// </summary>
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            // The base runs first, and the hiding below then overrides it, including dining method
            // for catering.
            base.InitComponentCore(obj);
            // Remark stays visible and usable, but its next-consumption reminder days setting is
            // switched off.
            if (obj is RemarkEditViewModel)
            {
                (obj as RemarkEditViewModel).SetNextConsumptionReminderDaysEnable = false;
            }

            if (obj is TicketDiscountViewModel)
            {
                (obj as TicketDiscountViewModel).ShowEntrance = false;
            }
            if (obj is BrandViewModel)
            {
                (obj as BrandViewModel).ShowEntrance = false;
            }
            if (obj is PaymentHelpViewModel)
            {
                (obj as PaymentHelpViewModel).ShowEntrance = false;
            }
            if (obj is PaymentSettingsViewModel)
            {
                (obj as PaymentSettingsViewModel).ShowEntrance = false;
            }
            if (obj is DiningMethodViewModel)
            {
                (obj as DiningMethodViewModel).ShowEntrance = false;
            }
        }

        /// <summary>
        /// 用于检查组件是否可用
        /// 默认全部可用
        /// </summary>
        public override bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // The base result is captured first and returned only when none of the listed types
            // match.
            var enabled = base.CheckEntranceIsEnabled(obj, out msg);

            if (obj is BrandViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置牌号", "PeltaLin.PaymentModule", "购买权益卡不支持设置牌号!");
                return false;
            }
            if (obj is PaymentSettingsViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持打开设置", "PeltaLin.PaymentModule", "购买权益卡不支持打开设置!");
                return false;
            }
            if (obj is PaymentHelpViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持打开帮助界面", "PeltaLin.PaymentModule", "购买权益卡不支持打开帮助界面!");
                return false;
            }
            // Coupons are not hidden by InitComponentCore here. They remain visible but are
            // refused with this message.
            if (obj is CouponSelectViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持使用优惠券", "PeltaLin.PaymentModule", "购买权益卡不支持使用优惠券!");
                return false;
            }
            // Customer edit stays visible but is disabled, as are promotion, tag, points and
            // pass-product discount below.
            if (obj is CustomerEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置会员", "PeltaLin.PaymentModule", "购买权益卡不支持设置会员!");
                return false;
            }
            if (obj is PromotionViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置促销", "PeltaLin.PaymentModule", "购买权益卡不支持设置促销!");
                return false;
            }
            if (obj is TagEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置标签", "PeltaLin.PaymentModule", "购买权益卡不支持设置标签!");
                return false;
            }
            if (obj is TicketDiscountViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置整单折扣", "PeltaLin.PaymentModule", "购买权益卡不支持设置整单折扣!");
                return false;
            }
            if (obj is TicketPointViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置积分抵现", "PeltaLin.PaymentModule", "购买权益卡不支持设置积分抵现!");
                return false;
            }
            if (obj is PassProductDiscountViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_购买权益卡不支持设置次卡折扣", "PeltaLin.PaymentModule", "购买权益卡不支持设置次卡折扣!");
                return false;
            }
            // Guider edit and other unlisted components fall through to the base result.
            return enabled;
        }
    }
}
