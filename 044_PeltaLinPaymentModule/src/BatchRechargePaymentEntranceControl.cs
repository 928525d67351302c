/*
 * Configures the payment page for batch recharge by narrowing what the shared payment flow offers.
 * InitPaymentModuleCore and InitComponentCore each run the industry-version base setup first and
 * then switch features off. They allow a single payment method only, turn off the next-visit
 * reminder on remarks, and hide several component entrances. CheckEntranceIsEnabled also asks the
 * base first, then replaces its answer with false and a localized reason for each component this
 * flow does not allow. Hiding and blocking use separate lists, so a component can be visible yet
 * refused when opened.
 */
using Newtonsoft.Json;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Persistence;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    class BatchRechargePaymentEntranceControl : IndustryVersionEntranceControl
    {
        /// <summary>
        /// Base setup runs first so the multi-payment switch below overrides whatever the base
        /// chose.
        /// </summary>
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);
            paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = false;
        }

        protected override void InitComponentCore(ComponentViewModel obj)
        {
            base.InitComponentCore(obj);
            // Each check is independent, so a view model matching several types gets every
            // applicable setting.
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
            // Dining method is only hidden here; CheckEntranceIsEnabled has no rule for it, so the
            // base decides if it may be opened.
            if (obj is DiningMethodViewModel)
            {
                (obj as DiningMethodViewModel).ShowEntrance = false;
            }
        }
        public override bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // The base is consulted even for blocked components, so its work and msg happen first;
            // a matching rule below overwrites msg.
            bool ret = base.CheckEntranceIsEnabled(obj, out msg);

            if (obj is BrandViewModel)
            {
                msg = "批量充值不支持设置牌号!".Localize(LocalizationResource.Key_批量充值不支持设置牌号);
                return false;
            }
            if (obj is PaymentSettingsViewModel)
            {
                msg = "批量充值不支持打开设置!".Localize(LocalizationResource.Key_批量充值不支持打开设置);
                return false;
            }
            if (obj is PaymentHelpViewModel)
            {
                msg = "批量充值不支持打开帮助界面!".Localize(LocalizationResource.Key_批量充值不支持打开帮助界面);
                return false;
            }
            // Checks run in order and the first match returns, e.g. a CouponSelectViewModel yields
            // false with the coupon message whatever the base said.
            if (obj is CouponSelectViewModel)
            {
                msg = "批量充值不支持使用优惠券!".Localize(LocalizationResource.Key_批量充值不支持使用优惠券);
                return false;
            }
            if (obj is CustomerEditViewModel)
            {
                msg = "批量充值不支持设置会员!".Localize(LocalizationResource.Key_批量充值不支持设置会员);
                return false;
            }
            if (obj is PromotionViewModel)
            {
                msg = "批量充值不支持设置促销!".Localize(LocalizationResource.Key_批量充值不支持设置促销);
                return false;
            }
            if (obj is TagEditViewModel)
            {
                msg = "批量充值不支持设置标签!".Localize(LocalizationResource.Key_批量充值不支持设置标签);
                return false;
            }
            if (obj is TicketDiscountViewModel)
            {
                msg = "批量充值不支持设置整单折扣!".Localize(LocalizationResource.Key_批量充值不支持设置整单折扣);
                return false;
            }
            if (obj is TicketPointViewModel)
            {
                msg = "批量充值不支持设置积分抵现!".Localize(LocalizationResource.Key_批量充值不支持设置积分抵现);
                return false;
            }
            if (obj is PassProductDiscountViewModel)
            {
                msg = "批量充值不支持设置次卡折扣!".Localize(LocalizationResource.Key_批量充值不支持设置次卡折扣);
                return false;
            }
            // Components with no rule here fall through with the base's result and message
            // unchanged.
            return ret;
        }

    }
}
