/*
 * Attaches the minimum sell quantity rule to a cart item as a snapshot of the product, the
 * minimum, the cart and ordered quantities and the refund flag, copied from a
 * MinSellQuantityContext. Its methods check a new quantity and decide whether a clearing option
 * applies. Both use the stored cart and ordered quantities, which nothing here refreshes, so they
 * reflect the moment the info was built.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class MinSellQuantityAdditionalInfo : IShoppingcartItemAdditionalInfoWithQuantity, IShoppingcartItemQuantityChangeable
    {
        public MinSellQuantityAdditionalInfo()
        {
            
        }
        
        public MinSellQuantityAdditionalInfo(MinSellQuantityContext context)
        {
            // A null context leaves every value at its default, and a minimum of 0 means no rule
            // applies.
            if (context == null) return;

            ProductUid = context.ProductUid;
            ProductName = context.ProductName;
            MinSellQuantity = context.MinSellQuantity;
            CartQuantity = context.CartQuantity;
            OrderedQuantity = context.OrderedQuantity;
            IsRefund = context.IsRefund;
        }

        public long ProductUid { get; set; }
        public string ProductName { get; set; }
        public decimal MinSellQuantity { get; set; }
        public decimal CartQuantity { get; set; }
        public decimal OrderedQuantity { get; set; }
        public bool IsRefund { get; set; }

        public ShoppingcartAdditionalInfoType AdditionalInfoType
        {
            get { return ShoppingcartAdditionalInfoType.MinSellQuantity; }
        }
        
        public string ToMatchData()
        {
            // Only the type, product and minimum go into this string, so infos that differ just in
            // cart quantity, ordered quantity or refund flag give equal strings.
            return $"{AdditionalInfoType}-{ProductUid}-{MinSellQuantity}";
        }
        
        public void CheckoutItemSplitMerge(CheckoutItemSplitMergeModel model)
        {
            if (model?.newShoppingcartItem == null) return;

            model.newShoppingcartItem.AdditionalInfos ??= new List<IShoppingcartItemAdditionalInfo>();
            // An existing info of this type on the new item is kept. Otherwise a separate copy is
            // added, so the two items don't share one instance.
            if (!model.newShoppingcartItem.AdditionalInfos.Exists(o => o is MinSellQuantityAdditionalInfo))
            {
                model.newShoppingcartItem.AdditionalInfos.Add(new MinSellQuantityAdditionalInfo
                {
                    ProductUid = ProductUid,
                    ProductName = ProductName,
                    MinSellQuantity = MinSellQuantity,
                    CartQuantity = CartQuantity,
                    OrderedQuantity = OrderedQuantity,
                    IsRefund = IsRefund
                });
            }
        }

        public bool ValidateItemQuantityChange(V_TicketItem item, decimal newQuantity, out string msg)
        {
            var productName = ProductName;
            // The name used in the message falls back to the item's ProductName, then its Name,
            // then an empty string.
            if (string.IsNullOrEmpty(productName))
            {
                productName = item?.ProductName ?? item?.Name ?? string.Empty;
            }

            // 购物车或待下单内已有该商品时，不受起售量规则限制。
            if (CartQuantity > 0 || OrderedQuantity > 0)
            {
                msg = string.Empty;
                return true;
            }

            return MinSellQuantityRule.ValidateQuantity(
                MinSellQuantity,
                newQuantity,
                productName,
                IsRefund,
                out msg);
        }

        public bool ShouldOfferClearProductOption(decimal newQuantity)
        {
            // Returns true exactly when ValidateItemQuantityChange would fail. For example, with a
            // minimum of 3 and nothing in the cart or orders, it gives true for 2 and false for 0
            // or 3.
            if (CartQuantity > 0 || OrderedQuantity > 0) return false;

            return !IsRefund &&
                   newQuantity > 0 &&
                   MinSellQuantityRule.HasEffectiveMinSellQuantity(MinSellQuantity) &&
                   newQuantity < MinSellQuantity;
        }
    }
}
