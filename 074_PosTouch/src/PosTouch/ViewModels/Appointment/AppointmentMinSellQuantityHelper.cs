/*
 * Supports minimum-sell quantities in the appointment ordering cart. It computes a default
 * quantity to add, attaches a MinSellQuantityAdditionalInfo to a ticket item, and scans an item's
 * AdditionalInfos to validate quantity changes or decide whether to offer clearing the product.
 * ValidateQuantityChange consults every additional info implementing
 * IShoppingcartItemQuantityChangeable. ShouldOfferClearProductOption looks only at the
 * MinSellQuantityAdditionalInfo that Apply adds.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Appointment
{
    /// <summary>
    /// 预约点菜购物车的起售/限购包装与默认数量辅助。
    /// </summary>
    public static class AppointmentMinSellQuantityHelper
    {
        /// <summary>
        /// 用于菜单点击「按起售/限购预设默认加购数量」- 当前数量仍为默认 1 时按起售规则计算默认数量。
        /// </summary>
        public static decimal GetDefaultAddQuantity(MinSellQuantityContext context, decimal currentQuantity, bool allowDefaultQuantityOverride)
        {
            // The quantity comes back unchanged when the override is off, when it is already above
            // 1, or when there is no context; a current quantity of 3 stays 3, while 1 (or
            // anything not above 1) goes to the rule.
            if (!allowDefaultQuantityOverride || currentQuantity > 1 || context == null)
            {
                return currentQuantity;
            }

            // MinSellQuantityRule computes the result from the minimum-sell quantity, the quantity
            // already in the cart and the quantity already ordered.
            return MinSellQuantityRule.GetDefaultAddQuantity(context.MinSellQuantity, context.CartQuantity, context.OrderedQuantity);
        }

        /// <summary>
        /// 将起售限购上下文注入到 V_TicketItem 的 AdditionalInfos 里（只对有起售的商品生效）。
        /// </summary>
        public static void Apply(V_TicketItem item, MinSellQuantityContext context)
        {
            // Items whose minimum-sell quantity is not effective get no additional info at all, so
            // the scanning methods below treat them as unrestricted.
            if (item == null || context == null || !MinSellQuantityRule.HasEffectiveMinSellQuantity(context.MinSellQuantity))
            {
                return;
            }

            if (item.AdditionalInfos == null)
            {
                item.AdditionalInfos = new List<IShoppingcartItemAdditionalInfo>();
            }

            // At most one MinSellQuantityAdditionalInfo is kept per item; a second Apply with a
            // different context is ignored and the first context stays.
            if (!item.AdditionalInfos.Exists(o => o is MinSellQuantityAdditionalInfo))
            {
                item.AdditionalInfos.Add(new MinSellQuantityAdditionalInfo(context));
            }
        }

        /// <summary>
        /// 通用起售限购校验入口：遍历 AdditionalInfos 找到所有实现 IShoppingcartItemQuantityChangeable 的附加信息，
        /// 把数量改变校验统一交给它们。
        /// </summary>
        public static bool ValidateQuantityChange(V_TicketItem item, decimal newQuantity, out string msg)
        {
            if (item == null || item.AdditionalInfos == null)
            {
                msg = string.Empty;
                return true;
            }

            // The first validator that rejects the change wins and its message is returned; later
            // infos are not asked. An item with no validating infos passes with an empty message.
            foreach (var additionalInfo in item.AdditionalInfos)
            {
                if (additionalInfo is IShoppingcartItemQuantityChangeable changeable &&
                    !changeable.ValidateItemQuantityChange(item, newQuantity, out msg))
                {
                    return false;
                }
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 是否弹出清除商品的选项（只由起售限购包装来判断）。
        /// </summary>
        public static bool ShouldOfferClearProductOption(V_TicketItem item, decimal newQuantity)
        {
            if (item == null || item.AdditionalInfos == null)
            {
                return false;
            }

            foreach (var additionalInfo in item.AdditionalInfos)
            {
                // One matching info saying yes is enough to offer clearing the product.
                if (additionalInfo is MinSellQuantityAdditionalInfo minSell && minSell.ShouldOfferClearProductOption(newQuantity))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
