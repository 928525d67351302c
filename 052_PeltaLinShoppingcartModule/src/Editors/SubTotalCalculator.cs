/*
 * Sums price figures across a list of price items added through Init, evaluating each item for the
 * same quantity. The two subtotal methods add up each item's result, and the two boolean queries
 * return true as soon as any item reports true. Every method locks the list's SyncRoot, so adding
 * an item and iterating the list are never interleaved. An empty list yields 0 for the subtotals
 * and false for the queries.
 */
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.ShoppingcartModule.Editors
{
    public class SubtotalCalculator
    {
        /// <summary>
        /// Filled only through Init and read by every method below, always under the same SyncRoot
        /// lock.
        /// </summary>
        private readonly List<IPriceItem> priceItems = new List<IPriceItem>();

        public void Init(IPriceItem priceItem)
        {
            lock (((ICollection)priceItems).SyncRoot)
            {
                priceItems.Add(priceItem);
            }
        }

        /// <summary>
        /// Asks each item for its subtotal at the given quantity and adds the results; for example,
        /// items returning 3.5 and 2 give 5.5.
        /// </summary>
        public decimal CalculateSubItemOriginalSubtotal(decimal quantity)
        {
            lock (((ICollection)priceItems).SyncRoot)
            {
                decimal result = 0m;
                foreach (var item in priceItems)
                {
                    result += item.CalculateSubItemOriginalSubtotal(quantity);
                }
                return result;
            }
        }

        public decimal CalculateSubItemDisableDiscountOriginalSubtotal(decimal quantity)
        {
            lock (((ICollection)priceItems).SyncRoot)
            {
                decimal result = 0m;
                foreach (var item in priceItems)
                {
                    result += item.CalculateSubItemDisableDiscountOriginalSubtotal(quantity);
                }
                return result;
            }
        }

        /// <summary>
        /// Stops at the first item that reports a sub item, so items after it are not asked.
        /// </summary>
        public bool HasSubItem()
        {
            lock (((ICollection)priceItems).SyncRoot)
            {
                foreach (var item in priceItems)
                {
                    if (item.HasSubItem())
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same early exit as HasSubItem: true as soon as any item returns true, false when none
        /// does or the list is empty.
        /// </summary>
        public bool DisableDiscountSubItem()
        {
            lock (((ICollection)priceItems).SyncRoot)
            {
                foreach (var item in priceItems)
                {
                    if (item.DisableDiscountSubItem())
                        return true;
                }
                return false;
            }
        }
    }
}
