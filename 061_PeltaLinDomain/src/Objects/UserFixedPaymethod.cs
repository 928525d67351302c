/*
 * Maps a fixed payment method row to an object and decides, for each payment entrance, whether the
 * method may be used there. Create fills the stored columns but not MapCode, which
 * IsEntrancePayment compares against PASS_PAYMENT_CODE and other codes. MapCode therefore stays 0
 * until it is assigned.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 后台固定支付方式
    /// </summary>
    [Serializable]
    public class UserFixedPaymethod
    {
        public const int PASS_PAYMENT_CODE = 4;

        public long uid { get; set; }
        public int code { get; set; }
        public string name { get; set; }
        public int showInClient { get; set; }
        /// <summary>
        /// 否可选充值
        /// </summary>
        public int useForRecharge { get; set; }
        public decimal? surcharge { get; set; }
        public int? orderNum { get; set; }
        /// <summary>
        /// 否启用
        /// </summary>
        public int? enable { get; set; }
        /// <summary>
        /// 购买单次产品
        /// </summary>
        public int useBuyPassproduct { get; set; }
        public int? useBuyNewPassproduct { get; set; }
        public int? useBuyShoppingcard { get; set; }
        public int? useBuyPrepaidcard { get; set; }
        public int? useBuyPrivilegecard { get; set; }
        public int? useBuyGiftpackage { get; set; }
        public int? useBuyPromotionCoupon { get; set; }

        public bool EnableEx
        {
            get
            {
                // A missing enable value counts as enabled; only a stored value other than 1, such
                // as 0, disables the method.
                return enable == null || enable == 1;
            }
        }
        public DateTime? datetime { get; set; }

        public int MapCode { get; set; }

        internal static UserFixedPaymethod Create(DataRow row)
        {
            return new UserFixedPaymethod
            {
                code = row.GetValue("code", 0),
                datetime = row.GetNullableValue<DateTime>("datetime"),
                enable = row.GetNullableValue<int>("enable"),
                name = row.GetValue<string>("name", null),
                orderNum = row.GetNullableValue<int>("orderNum"),
                showInClient = row.GetValue("showInClient", 0),
                surcharge = row.GetNullableValue<decimal>("surcharge"),
                uid = row.GetValue<long>("uid", 0),
                useBuyPassproduct = row.GetValue("useBuyPassproduct", 0),
                useForRecharge = row.GetValue("useForRecharge", 0),
                useBuyNewPassproduct = row.GetValue<int?>("useBuyNewPassproduct"),
                useBuyShoppingcard = row.GetValue<int?>("useBuyShoppingcard"),
                useBuyPrepaidcard = row.GetValue<int?>("useBuyPrepaidcard"),
                useBuyPrivilegecard = row.GetValue<int?>("useBuyPrivilegecard"),
                useBuyGiftpackage = row.GetValue<int?>("useBuyGiftPackage"),
                useBuyPromotionCoupon = row.GetNullableValue<int>("useBuyPromotionCoupon")
            };
        }

        public bool IsEntrancePayment(PaymentEntrance entrance)
        {
            // A method that is not enabled returns true at once, so every check below applies only
            // to enabled methods.
            if (!EnableEx) return true;       //没有启用
            switch (entrance)
            {
                // The three recharge-type entrances share one rule: PASS_PAYMENT_CODE is refused,
                // and otherwise useForRecharge must be 1.
                case PaymentEntrance.Recharge:
                case PaymentEntrance.CustomerPayUpgradeCategory:
                case PaymentEntrance.BatchRecharge:
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    return useForRecharge == 1;
                case PaymentEntrance.BuyPassProductPayment:
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    // Each purchase entrance prefers its own flag when that flag is set and falls
                    // back to useForRecharge when it is null. With useBuyNewPassproduct null and
                    // useForRecharge 1 this returns true; with useBuyNewPassproduct 0 it returns
                    // false whatever useForRecharge is.
                    if (useBuyNewPassproduct.HasValue) return useBuyNewPassproduct == 1;
                    return useForRecharge == 1;
                case PaymentEntrance.BuyPrepaidcardPayment:
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    if (useBuyPrepaidcard.HasValue) return useBuyPrepaidcard == 1;     //计时卡
                    return useForRecharge == 1;
                case PaymentEntrance.BuyShoppingcardPayment:  //计次卡
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    if (useBuyShoppingcard.HasValue) return useBuyShoppingcard == 1;
                    return useForRecharge == 1;
                case PaymentEntrance.BuyPrivilegeCardPayment: //会员卡
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    if (useBuyPrivilegecard.HasValue) return useBuyPrivilegecard == 1;
                    return useForRecharge == 1;
                case PaymentEntrance.BuyGiftPackagePayment:   //礼包类
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    if (useBuyGiftpackage.HasValue) return useBuyGiftpackage == 1;
                    return useForRecharge == 1;
                case PaymentEntrance.PromotionCoupon:       //优惠券类
                    if (MapCode == PASS_PAYMENT_CODE) return false;   //会员通
                    // Only MapCode 2 or 48 needs the coupon flag, and a null flag counts as not
                    // allowed. Every other code is allowed for coupons.
                    if (MapCode == 2 ||
                        MapCode == 48)
                        return useBuyPromotionCoupon == 1;
                    return true;
                default:
                    // Outside the listed entrances, PASS_PAYMENT_CODE is always shown, unlike in
                    // the purchase entrances, where it is always refused. Other methods follow
                    // showInClient.
                    if (MapCode == PASS_PAYMENT_CODE) return true;   //会员通
                    return showInClient == 1;
            }
        }
    }
}
