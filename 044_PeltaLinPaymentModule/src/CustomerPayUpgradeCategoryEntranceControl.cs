/*
 * Configures the payment page for paid membership upgrades, deriving from EntranceControl directly
 * rather than the industry-version control. Neither initialization override calls the base, so
 * only the settings here apply. Those settings allow a single payment method, turn off the
 * next-visit reminder on remarks and hide several entrances. CheckEntranceIsEnabled refuses a
 * fixed set of components with localized reasons before the base is consulted, and defers to the
 * base only for the rest. Its refusal list also covers the remark editor.
 */
using Newtonsoft.Json;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    public class CustomerPayUpgradeCategoryEntranceControl : EntranceControl
    {
        /// <summary>
        /// No base call, so base payment-module setup is skipped and this flag is the only change
        /// made here.
        /// </summary>
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            paymentPageViewModel.SelectPaymentMethodViewModel.AllowEnableMultiPaymentMode = false;
        }

        /// <summary>
        /// Also skips the base, so only these per-type settings are applied to each component.
        /// </summary>
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            // The remark entrance is configured here but is still refused when opened, by the last
            // rule in CheckEntranceIsEnabled.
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

        public override bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // Rules run before the base, so a refused component never reaches
            // base.CheckEntranceIsEnabled and msg comes only from the matching rule.
            if (obj is BrandViewModel)
            {
                msg = "会员付费升级不支持设置牌号!".Localize(LocalizationResource.Key_会员付费升级不支持设置牌号);
                return false;
            }
            if (obj is PaymentSettingsViewModel)
            {
                msg = "会员付费升级不支持打开设置!".Localize(LocalizationResource.Key_会员付费升级不支持打开设置);
                return false;
            }
            if (obj is PaymentHelpViewModel)
            {
                msg = "会员付费升级不支持打开帮助界面!".Localize(LocalizationResource.Key_会员付费升级不支持打开帮助界面);
                return false;
            }
            if (obj is CouponSelectViewModel)
            {
                msg = "会员付费升级不支持使用优惠券!".Localize(LocalizationResource.Key_会员付费升级不支持使用优惠券);
                return false;
            }
            if (obj is CustomerEditViewModel)
            {
                msg = "会员付费升级不支持设置会员!".Localize(LocalizationResource.Key_会员付费升级不支持设置会员);
                return false;
            }
            if (obj is GuiderEditViewModel)
            {
                msg = "会员付费升级不支持设置导购!".Localize(LocalizationResource.Key_会员付费升级不支持设置导购);
                return false;
            }
            if (obj is PromotionViewModel)
            {
                msg = "会员付费升级不支持设置促销!".Localize(LocalizationResource.Key_会员付费升级不支持设置促销);
                return false;
            }
            if (obj is TagEditViewModel)
            {
                msg = "会员付费升级不支持设置标签!".Localize(LocalizationResource.Key_会员付费升级不支持设置标签);
                return false;
            }
            if (obj is TicketDiscountViewModel)
            {
                msg = "会员付费升级不支持设置整单折扣!".Localize(LocalizationResource.Key_会员付费升级不支持设置整单折扣);
                return false;
            }
            if (obj is TicketPointViewModel)
            {
                msg = "会员付费升级不支持设置积分抵现!".Localize(LocalizationResource.Key_会员付费升级不支持设置积分抵现);
                return false;
            }
            if (obj is PassProductDiscountViewModel)
            {
                msg = "会员付费升级不支持设置次卡折扣!".Localize(LocalizationResource.Key_会员付费升级不支持设置次卡折扣);
                return false;
            }
            // Example: opening the remark editor returns false with the remark message and the
            // base is not called.
            if (obj is RemarkEditViewModel)
            {
                msg = "会员付费升级不支持设置备注!".Localize(LocalizationResource.Key_会员付费升级不支持设置备注);
                return false;
            }
            // Only unmatched components reach the base, whose result and msg are returned as is.
            return base.CheckEntranceIsEnabled(obj, out msg);
        }

    }
}
