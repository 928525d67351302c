/*
 * Entrance rules for daily cashier summary payments, applied on top of the industry-version
 * defaults. Multi-payment mode is switched off and the next-consumption reminder days setting on
 * remarks is disabled. Ticket discount, brand, help, settings and dining method entrances are
 * hidden. CheckEntranceIsEnabled rejects a fixed list of components with a localized message and
 * otherwise returns the base result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    internal class DailyCashierSummariesPaymentEntranceControl : IndustryVersionEntranceControl
    {
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);
            // Set after the base call, so this value wins over anything the base sets.
            paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = false;
        }

        /// <summary>
        /// 初始化购物车区
        /// </summary>
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            // The base runs first, so the industry rules apply before these overrides. Dining
            // method ends up hidden whatever the industry version.
            base.InitComponentCore(obj);
            // These are independent ifs rather than an else-if chain, so every matching type check
            // is applied to the component.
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
            // The base call assigns the out message and the default result. Each rejection below
            // overwrites msg and returns early.
            var enabled = base.CheckEntranceIsEnabled(obj, out msg);
            if (obj is BrandViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置牌号", "PeltaLin.PaymentModule", "日结缴费不支持设置牌号!");
                return false;
            }
            if (obj is PaymentSettingsViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持打开设置", "PeltaLin.PaymentModule", "日结缴费不支持打开设置!");
                return false;
            }
            if (obj is PaymentHelpViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持打开帮助界面", "PeltaLin.PaymentModule", "日结缴费不支持打开帮助界面!");
                return false;
            }
            // Coupons, customer, guider, promotion, tag, points and pass-product discount are not
            // hidden by InitComponentCore. They stay visible but are disabled here with their own
            // messages.
            if (obj is CouponSelectViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持使用优惠券", "PeltaLin.PaymentModule", "日结缴费不支持使用优惠券!");
                return false;
            }
            if (obj is CustomerEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置会员", "PeltaLin.PaymentModule", "日结缴费不支持设置会员!");
                return false;
            }
            if (obj is GuiderEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置导购", "PeltaLin.PaymentModule", "日结缴费不支持设置导购!");
                return false;
            }
            if (obj is PromotionViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置促销", "PeltaLin.PaymentModule", "日结缴费不支持设置促销!");
                return false;
            }
            if (obj is TagEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置标签", "PeltaLin.PaymentModule", "日结缴费不支持设置标签!");
                return false;
            }
            if (obj is TicketDiscountViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置整单折扣", "PeltaLin.PaymentModule", "日结缴费不支持设置整单折扣!");
                return false;
            }
            if (obj is TicketPointViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置积分抵现", "PeltaLin.PaymentModule", "日结缴费不支持设置积分抵现!");
                return false;
            }
            if (obj is PassProductDiscountViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_日结缴费不支持设置次卡折扣", "PeltaLin.PaymentModule", "日结缴费不支持设置次卡折扣!");
                return false;
            }
            // Component types not listed above get the base result and base message unchanged.
            return enabled;
        }
    }
}
