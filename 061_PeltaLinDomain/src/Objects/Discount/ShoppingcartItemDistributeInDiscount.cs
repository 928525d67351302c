/*
 * Splits the discount properties merged into a basket item across that item's quantity.
 * DistributeableProperty walks each V_TicketItem in propertyMergeData.Data, takes the collection
 * that getCollection picks, and calls GetItemByQuantity on each element until the wanted quantity
 * is covered. GetItemByQuantity hands out a clone and lowers the source element's Quantity, so the
 * source collections are used up as they are read.
 */
using cn.dalrerio.peltalin.checkout.vo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects.Discount
{
    /// <summary>
    /// 购物车商品优惠分摊到购物车商品基类
    /// </summary>
    public class ShoppingcartItemDistributeInDiscount
    {
        private BasketItem basketItem;

        private PropertyMergeData propertyMergeData;

        public ShoppingcartItemDistributeInDiscount(BasketItem basketItem, PropertyMergeData propertyMergeData)
        {
            this.basketItem = basketItem;
            this.propertyMergeData = propertyMergeData;
        }


        /// <summary>
        /// 获取商品分摊优惠的属性
        /// </summary>
        /// <typeparam name="TMergeableItem"></typeparam>
        /// <param name="getCollection"></param>
        /// <param name="getQuantity"></param>
        /// <returns></returns>
        public IEnumerable<TMergeableItem> DistributeableProperty<TMergeableItem>(Func<V_TicketItem, IEnumerable<TMergeableItem>> getCollection, ShoppingcartItemDistributeQuantityHandle getQuantity = null) where TMergeableItem : IShoppingcartItemDistributeable
        {
            if (getQuantity == null)
            {
                // With no handler given, the whole basket quantity is distributed.
                getQuantity = (q, p) => q;
            }
            var distributedItems = new List<TMergeableItem>();

            // Any missing input returns an empty list, never null.
            if (basketItem == null
                || propertyMergeData == null
                || propertyMergeData.Data == null
                || getCollection == null
                )
            {
                return distributedItems;
            }


            // 欲分摊优惠的商品数量
            var distributeQuantity = getQuantity(basketItem.Quantity, propertyMergeData);

            // 遍历所有属性集合
            foreach (var mergeData in propertyMergeData.Data.Cast<V_TicketItem>())
            {
                if (mergeData == null)
                {
                    continue;
                }

                // 获取当前属性的集合
                var collection = getCollection(mergeData);

                if (collection == null)
                {
                    continue;
                }
                // 遍历当前属性集合
                foreach (var item in collection)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    // Example: with 5 wanted, an element holding 3 gives a clone of 3 and drops to
                    // 0, leaving 2 wanted; the next element holding 4 gives a clone of 2 and keeps
                    // 2, leaving 0.
                    var i = item.GetItemByQuantity(distributeQuantity);
                    // Null or zero-quantity portions, such as those from an element already
                    // emptied, are not added and do not change the remaining quantity.
                    if (i == null || i.Quantity == 0)
                    {
                        continue;
                    }
                    distributedItems.Add(i);
                    // 计算剩余
                    distributeQuantity -= i.Quantity;

                    if (distributeQuantity <= 0)
                    {
                        // This ends only the inner loop. Later merge entries still run, but with 0
                        // left and non-negative element quantities, each clone has quantity 0 and
                        // is dropped at the zero check.
                        break;
                    }
                }
            }
            return distributedItems;
        }
    }

    public static class ShoppingcartItemDistributeableExtensions
    {
        /// <summary>
        /// 根据数量获取item
        /// </summary>
        /// <typeparam name="TItemDistributeable"></typeparam>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public static TItemDistributeable GetItemByQuantity<TItemDistributeable>(this TItemDistributeable item, decimal quantity) where TItemDistributeable : IShoppingcartItemDistributeable
        {
            // Takes up to quantity from item: the clone holds the amount taken and item.Quantity
            // drops by that amount. Example: with item at 3 and quantity 5, the clone gets 3 and
            // item goes to 0; with item at 4 and quantity 2, the clone gets 2 and item keeps 2.
            if (item.Quantity >= quantity)
            {
                var distributeItem = (TItemDistributeable)item.Clone();
                distributeItem.Quantity = quantity;
                item.Quantity -= quantity;
                return distributeItem;
            }
            else
            {
                var distributeItem = (TItemDistributeable)item.Clone();
                distributeItem.Quantity = item.Quantity;
                item.Quantity = 0;
                return distributeItem;
            }
        }
    }
}
