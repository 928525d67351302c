/*
 * Holds localization keys as constants whose values equal their own names, so each key string is
 * exactly the identifier callers pass to Localize. Renaming a constant without changing its value
 * keeps lookups working; changing a value breaks them. The keys fall into three groups by prefix,
 * one per operation, each naming the actions that operation refuses.
 */
namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The localization keys of the module's texts that the entrance controls name
    /// ("...".Localize(LocalizationResource.Key_...)). Held in no part: each key is its own name.
    /// </summary>
    internal static class LocalizationResource
    {
        /// <summary>
        /// The 会员付费升级 group is the only one with a 设置备注 key. It also has both 设置导购 and 设置整单折扣.
        /// </summary>
        public const string Key_会员付费升级不支持使用优惠券 = "Key_会员付费升级不支持使用优惠券";
        public const string Key_会员付费升级不支持打开帮助界面 = "Key_会员付费升级不支持打开帮助界面";
        public const string Key_会员付费升级不支持打开设置 = "Key_会员付费升级不支持打开设置";
        public const string Key_会员付费升级不支持设置会员 = "Key_会员付费升级不支持设置会员";
        public const string Key_会员付费升级不支持设置促销 = "Key_会员付费升级不支持设置促销";
        public const string Key_会员付费升级不支持设置备注 = "Key_会员付费升级不支持设置备注";
        public const string Key_会员付费升级不支持设置导购 = "Key_会员付费升级不支持设置导购";
        public const string Key_会员付费升级不支持设置整单折扣 = "Key_会员付费升级不支持设置整单折扣";
        public const string Key_会员付费升级不支持设置标签 = "Key_会员付费升级不支持设置标签";
        public const string Key_会员付费升级不支持设置次卡折扣 = "Key_会员付费升级不支持设置次卡折扣";
        public const string Key_会员付费升级不支持设置牌号 = "Key_会员付费升级不支持设置牌号";
        public const string Key_会员付费升级不支持设置积分抵现 = "Key_会员付费升级不支持设置积分抵现";
        /// <summary>
        /// The 批量充值 group has 设置整单折扣 but no 设置导购 or 设置备注 key.
        /// </summary>
        public const string Key_批量充值不支持使用优惠券 = "Key_批量充值不支持使用优惠券";
        public const string Key_批量充值不支持打开帮助界面 = "Key_批量充值不支持打开帮助界面";
        public const string Key_批量充值不支持打开设置 = "Key_批量充值不支持打开设置";
        public const string Key_批量充值不支持设置会员 = "Key_批量充值不支持设置会员";
        public const string Key_批量充值不支持设置促销 = "Key_批量充值不支持设置促销";
        public const string Key_批量充值不支持设置整单折扣 = "Key_批量充值不支持设置整单折扣";
        public const string Key_批量充值不支持设置标签 = "Key_批量充值不支持设置标签";
        public const string Key_批量充值不支持设置次卡折扣 = "Key_批量充值不支持设置次卡折扣";
        public const string Key_批量充值不支持设置牌号 = "Key_批量充值不支持设置牌号";
        public const string Key_批量充值不支持设置积分抵现 = "Key_批量充值不支持设置积分抵现";
        /// <summary>
        /// The 挂账还款 group has 设置导购 but no 设置整单折扣 or 设置备注 key, so a refusal message for either would
        /// need a new constant.
        /// </summary>
        public const string Key_挂账还款不支持使用优惠券 = "Key_挂账还款不支持使用优惠券";
        public const string Key_挂账还款不支持打开帮助界面 = "Key_挂账还款不支持打开帮助界面";
        public const string Key_挂账还款不支持打开设置 = "Key_挂账还款不支持打开设置";
        public const string Key_挂账还款不支持设置会员 = "Key_挂账还款不支持设置会员";
        public const string Key_挂账还款不支持设置促销 = "Key_挂账还款不支持设置促销";
        public const string Key_挂账还款不支持设置导购 = "Key_挂账还款不支持设置导购";
        public const string Key_挂账还款不支持设置标签 = "Key_挂账还款不支持设置标签";
        public const string Key_挂账还款不支持设置次卡折扣 = "Key_挂账还款不支持设置次卡折扣";
        public const string Key_挂账还款不支持设置牌号 = "Key_挂账还款不支持设置牌号";
        public const string Key_挂账还款不支持设置积分抵现 = "Key_挂账还款不支持设置积分抵现";
    }
}
