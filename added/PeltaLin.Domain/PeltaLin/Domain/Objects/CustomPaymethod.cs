using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A shop-defined pay method (row of customPaymethod), shaped like UserFixedPaymethod beside it:
    /// enable null or 1 means enabled, and the useBuy* flags say on which purchase pages it may be
    /// used (unset flags fall back to useForRecharge).
    /// </summary>
    [Serializable]
    public class CustomPaymethod
    {
        public long UId { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
        public DateTime? Datetime { get; set; }
        public int? Enable { get; set; }
        public int UseForRecharge { get; set; }
        public decimal? Surcharge { get; set; }
        public int? OrderNum { get; set; }
        public int? useBuyNewPassproduct { get; set; }
        public int? useBuyShoppingcard { get; set; }
        public int? useBuyPrepaidcard { get; set; }
        public int? useBuyPrivilegecard { get; set; }
        public int? useBuyGiftpackage { get; set; }

        /// <summary>
        /// How the surcharge is booked (1: as the promotion rule below) and that rule.
        /// </summary>
        public int? SurchargeDiscountType { get; set; }
        public long? SurchargePromotionRuleUid { get; set; }
        public long? SurchargePromotionRuleUserId { get; set; }

        /// <summary>
        /// The time window in which the method may be used (either bound may be unset, as the
        /// service-fee rules' EffectiveBeginTime/EffectiveEndTime); PaymentServices lists only
        /// methods effective now.
        /// </summary>
        public DateTime? EffectiveBeginTime { get; set; }
        public DateTime? EffectiveEndTime { get; set; }

        public bool EnableEx
        {
            get { return Enable == null || Enable == 1; }
        }

        internal static CustomPaymethod Create(DataRow row)
        {
            return new CustomPaymethod
            {
                UId = row.GetValue<long>("uId", 0),
                Code = row.GetValue("code", 0),
                Name = row.GetValue<string>("name", null),
                Datetime = row.GetNullableValue<DateTime>("datetime"),
                Enable = row.GetNullableValue<int>("enable"),
                UseForRecharge = row.GetValue("useForRecharge", 0),
                Surcharge = row.GetNullableValue<decimal>("surcharge"),
                OrderNum = row.GetNullableValue<int>("orderNum"),
                useBuyNewPassproduct = row.GetNullableValue<int>("useBuyNewPassproduct"),
                useBuyShoppingcard = row.GetNullableValue<int>("useBuyShoppingcard"),
                useBuyPrepaidcard = row.GetNullableValue<int>("useBuyPrepaidcard"),
                useBuyPrivilegecard = row.GetNullableValue<int>("useBuyPrivilegecard"),
                useBuyGiftpackage = row.GetNullableValue<int>("useBuyGiftpackage"),
                SurchargeDiscountType = row.GetNullableValue<int>("surchargeDiscountType"),
                SurchargePromotionRuleUid = row.GetNullableValue<long>("surchargePromotionRuleUid"),
                SurchargePromotionRuleUserId = row.GetNullableValue<long>("surchargePromotionRuleUserId"),
                EffectiveBeginTime = row.GetNullableValue<DateTime>("effectiveBeginTime"),
                EffectiveEndTime = row.GetNullableValue<DateTime>("effectiveEndTime"),
            };
        }

        /// <summary>
        /// Whether <paramref name="time"/> lies in the method's window (an unset bound is open).
        /// </summary>
        public bool IsEffective(DateTime time)
        {
            return (!EffectiveBeginTime.HasValue || time >= EffectiveBeginTime.Value)
                && (!EffectiveEndTime.HasValue || time <= EffectiveEndTime.Value);
        }

        /// <summary>
        /// Whether the method is offered on the given payment page: recharge pages need
        /// useForRecharge, the purchase pages their own useBuy* flag (or useForRecharge when that
        /// flag is unset); every other page shows it.
        /// </summary>
        public bool IsEntrancePayment(PaymentEntrance entrance)
        {
            switch (entrance)
            {
                case PaymentEntrance.Recharge:
                case PaymentEntrance.CustomerPayUpgradeCategory:
                case PaymentEntrance.BatchRecharge:
                    return UseForRecharge == 1;
                case PaymentEntrance.BuyPassProductPayment:
                    return useBuyNewPassproduct.HasValue ? useBuyNewPassproduct == 1 : UseForRecharge == 1;
                case PaymentEntrance.BuyPrepaidcardPayment:
                    return useBuyPrepaidcard.HasValue ? useBuyPrepaidcard == 1 : UseForRecharge == 1;
                case PaymentEntrance.BuyShoppingcardPayment:
                    return useBuyShoppingcard.HasValue ? useBuyShoppingcard == 1 : UseForRecharge == 1;
                case PaymentEntrance.BuyPrivilegeCardPayment:
                    return useBuyPrivilegecard.HasValue ? useBuyPrivilegecard == 1 : UseForRecharge == 1;
                case PaymentEntrance.BuyGiftPackagePayment:
                    return useBuyGiftpackage.HasValue ? useBuyGiftpackage == 1 : UseForRecharge == 1;
                default:
                    return true;
            }
        }
    }
}
