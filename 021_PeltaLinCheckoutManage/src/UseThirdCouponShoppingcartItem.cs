/*
 * Wraps a ticket item for third-party coupon handling, exposing its ids and barcodes and tracking
 * a quantity available for discount.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.CheckoutManage
{
    public class UseThirdCouponShoppingcartItem
    {
        public UseThirdCouponShoppingcartItem(V_TicketItem shoppingcartItem)
        {
            // The subtotal and quantity are copied at construction, so later changes to the item
            // do not update LastSubtotal or Quantity.
            this.ShoppingcartItem = shoppingcartItem;
            this.LastSubtotal = shoppingcartItem.Subtotal;
            this.QuantityInDiscount = shoppingcartItem.Quantity;
            this.Quantity = shoppingcartItem.Quantity;

        }
        public V_TicketItem ShoppingcartItem { get; set; }

        public Int64 ProductUid
        {
            get
            {
                return this.ShoppingcartItem.ProductUId;
            }
        }

        public string Barcode
        {
            get
            {
                return this.ShoppingcartItem.BelongProduct.barcode;
            }
        }

        public string FullBarcode
        {
            get
            {
                return this.ShoppingcartItem.BelongProduct.fullBarcode;
            }
        }

        public Int64 GroupUid
        {
            get
            {
                return this.ShoppingcartItem.GroupUId;
            }
        }

        public string GroupBatchUId
        {
            get
            {
                // Returned as text, the form that the ThirdDiscountGroup constructor parses back.
                return this.ShoppingcartItem.GroupBatchUId.ToString();
            }
        }

        /// <summary>
        /// Starts equal to the item quantity and can be set freely; RestQuantityForDiscount sets it
        /// back.
        /// </summary>
        public Decimal QuantityInDiscount { set; get; }

        public Decimal Quantity { private set; get; }

        public Decimal LastSubtotal { set; get; }

        public Decimal GetSellPrice()
        {
            return this.ShoppingcartItem.Price;
        }

        public void RestQuantityForDiscount()
        {
            // Reads the item's current Quantity rather than the Quantity snapshot, so the two can
            // differ if the item changed after construction.
            this.QuantityInDiscount = this.ShoppingcartItem.Quantity;
        }

    }
}
