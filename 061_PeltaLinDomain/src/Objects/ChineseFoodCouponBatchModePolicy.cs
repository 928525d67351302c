/*
 * Both checks return false whenever isChineseFood is false; otherwise the ticket-wide check defers
 * to CouponBatchTicketPolicy and the per-item check to
 * CouponShoppingcartItemPolicy.IsCouponBatchItem.
 */
namespace PeltaLin.Domain.Objects
{
    public static class ChineseFoodCouponBatchModePolicy
    {
        public static bool ShouldApply(bool isChineseFood, System.Collections.Generic.IEnumerable<V_TicketItem> items)
        {
            return isChineseFood && CouponBatchTicketPolicy.HasCouponBatchItems(items);
        }

        public static bool ShouldHandleItem(bool isChineseFood, V_TicketItem item)
        {
            return isChineseFood && CouponShoppingcartItemPolicy.IsCouponBatchItem(item);
        }
    }
}
