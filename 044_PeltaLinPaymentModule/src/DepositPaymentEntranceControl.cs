/*
 * Entrance rules for deposit top-ups. Multi-payment mode is explicitly enabled. InitComponentCore
 * hides the privilege card, coupon, ticket discount, points, guider, tag, remark, brand and dining
 * method entrances. CheckEntranceIsEnabled rejects a longer list with localized messages,
 * including customer, promotion, settings, help and pass-product discount, and otherwise returns
 * the base result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    internal class DepositPaymentEntranceControl : IndustryVersionEntranceControl
    {
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);
            // Set to true after the base call, so multi-payment stays available for deposits
            // whatever the base does.
            paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = true;
        }

        /// <summary>
        /// 初始化购物车区
        /// </summary>
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            // After the base rules, an else-if chain hides only the first matching type. Dining
            // method is hidden here even for the catering version, which the base leaves visible.
            base.InitComponentCore(obj);
            //关闭优惠券
            if (obj is PrivilegeCardViewModel)
            {
                (obj as PrivilegeCardViewModel).ShowEntrance = false;
            }
            else if (obj is CouponSelectViewModel)
            {
                (obj as CouponSelectViewModel).ShowEntrance = false;
            }
            else if (obj is TicketDiscountViewModel)
            {
                (obj as TicketDiscountViewModel).ShowEntrance = false;
            }
            else if (obj is TicketPointViewModel)
            {
                (obj as TicketPointViewModel).ShowEntrance = false;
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
        }

        /// <summary>
        /// 用于检查组件是否可用
        /// 默认全部可用
        /// </summary>
        public override bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // The base call fills the out message. Each match below replaces it and returns false
            // at once.
            var enabled = base.CheckEntranceIsEnabled(obj, out msg);
            if (obj is BrandViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置牌号", "PeltaLin.PaymentModule", "订金充值不支持设置牌号!");
                return false;
            }
            // Settings and help are not hidden by InitComponentCore here. They stay visible but
            // are rejected by this check.
            if (obj is PaymentSettingsViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持打开设置", "PeltaLin.PaymentModule", "订金充值不支持打开设置!");
                return false;
            }
            if (obj is PaymentHelpViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持打开帮助界面", "PeltaLin.PaymentModule", "订金充值不支持打开帮助界面!");
                return false;
            }
            if (obj is CouponSelectViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持使用优惠券", "PeltaLin.PaymentModule", "订金充值不支持使用优惠券!");
                return false;
            }
            // Customer edit stays visible but cannot be used. The same applies to promotion and
            // pass-product discount.
            if (obj is CustomerEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置会员", "PeltaLin.PaymentModule", "订金充值不支持设置会员!");
                return false;
            }
            if (obj is GuiderEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置导购", "PeltaLin.PaymentModule", "订金充值不支持设置导购!");
                return false;
            }
            if (obj is PromotionViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置促销", "PeltaLin.PaymentModule", "订金充值不支持设置促销!");
                return false;
            }
            if (obj is TagEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置标签", "PeltaLin.PaymentModule", "订金充值不支持设置标签!");
                return false;
            }
            if (obj is TicketDiscountViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置整单折扣", "PeltaLin.PaymentModule", "订金充值不支持设置整单折扣!");
                return false;
            }
            if (obj is TicketPointViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置积分抵现", "PeltaLin.PaymentModule", "订金充值不支持设置积分抵现!");
                return false;
            }
            if (obj is PassProductDiscountViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置次卡折扣", "PeltaLin.PaymentModule", "订金充值不支持设置次卡折扣!");
                return false;
            }
            // Remark is both hidden in InitComponentCore and rejected here, so it stays blocked if
            // some other path shows it.
            if (obj is RemarkEditViewModel)
            {
                msg = LocalizeExtensions.Localize("Key_订金充值不支持设置备注", "PeltaLin.PaymentModule", "订金充值不支持设置备注!");
                return false;
            }
            // Any other component keeps the base result.
            return enabled;
        }
    }
}
