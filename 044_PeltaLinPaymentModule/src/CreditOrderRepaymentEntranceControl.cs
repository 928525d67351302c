/*
 * Adapts the payment page for credit-order repayment. After the industry-version base setup,
 * initialization forces a single payment method and turns off the next-visit reminder on remarks.
 * It also hides several entrances, restricts the whole-order discount to the change-price mode and
 * shows the credit discount entrance. CheckEntranceIsEnabled consults the base first, then refuses
 * with a localized reason each component the repayment flow does not support; unmatched components
 * keep the base verdict. Unlike batch recharge, the whole-order discount is not on the refusal
 * list, while the guider editor is.
 */
using Newtonsoft.Json;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Persistence;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace PeltaLin.PaymentModule
{
    public class CreditOrderRepaymentEntranceControl : IndustryVersionEntranceControl
    {
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            // Calling the base first lets the settings below win over anything it set.
            base.InitPaymentModuleCore(paymentPageViewModel);
            paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = false;
        }
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            base.InitComponentCore(obj);
            if (obj is RemarkEditViewModel)
            {
                (obj as RemarkEditViewModel).SetNextConsumptionReminderDaysEnable = false;
            }
            // Only the change-price mode stays enabled; deduction amount and discount rate are
            // turned off. The next check then hides this entrance.
            if (obj is TicketDiscountViewModel ticketDiscount)
            {
                ticketDiscount.IsDiscountByChangePriceEnabled = true;
                ticketDiscount.IsDiscountByDeductionAmountEnabled = false;
                ticketDiscount.IsDiscountByDiscountRateEnabled = false;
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
            // Runs after the hiding checks, so if a view model also matched
            // TicketDiscountViewModel above, ShowEntrance ends as true.
            if (obj is CreditTicketDiscountViewModel)
            {
                (obj as CreditTicketDiscountViewModel).ShowEntrance = true;
            }
        }
        public override bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // The base runs for every component, including refused ones; a refusal below replaces
            // its msg.
            bool ret = base.CheckEntranceIsEnabled(obj, out msg);
            
            if (obj is BrandViewModel)
            {
                msg = "挂账还款不支持设置牌号!".Localize(LocalizationResource.Key_挂账还款不支持设置牌号);
                return false;
            }
            if (obj is PaymentSettingsViewModel)
            {
                msg = "挂账还款不支持打开设置!".Localize(LocalizationResource.Key_挂账还款不支持打开设置);
                return false;
            }
            if (obj is PaymentHelpViewModel)
            {
                msg = "挂账还款不支持打开帮助界面!".Localize(LocalizationResource.Key_挂账还款不支持打开帮助界面);
                return false;
            }
            if (obj is CouponSelectViewModel)
            {
                msg = "挂账还款不支持使用优惠券!".Localize(LocalizationResource.Key_挂账还款不支持使用优惠券);
                return false;
            }
            if (obj is CustomerEditViewModel)
            {
                msg = "挂账还款不支持设置会员!".Localize(LocalizationResource.Key_挂账还款不支持设置会员);
                return false;
            }
            // First match returns: a GuiderEditViewModel gives false with the guider message
            // regardless of ret.
            if (obj is GuiderEditViewModel)
            {
                msg = "挂账还款不支持设置导购!".Localize(LocalizationResource.Key_挂账还款不支持设置导购);
                return false;
            }
            if (obj is PromotionViewModel)
            {
                msg = "挂账还款不支持设置促销!".Localize(LocalizationResource.Key_挂账还款不支持设置促销);
                return false;
            }
            if (obj is TagEditViewModel)
            {
                msg = "挂账还款不支持设置标签!".Localize(LocalizationResource.Key_挂账还款不支持设置标签);
                return false;
            }
            if (obj is TicketPointViewModel)
            {
                msg = "挂账还款不支持设置积分抵现!".Localize(LocalizationResource.Key_挂账还款不支持设置积分抵现);
                return false;
            }
            if (obj is PassProductDiscountViewModel)
            {
                msg = "挂账还款不支持设置次卡折扣!".Localize(LocalizationResource.Key_挂账还款不支持设置次卡折扣);
                return false;
            }
            // Reached only when no rule matched, returning the base's answer and message.
            return ret;
        }
    }
}
