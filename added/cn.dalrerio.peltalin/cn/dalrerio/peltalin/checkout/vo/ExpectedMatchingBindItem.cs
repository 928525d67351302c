using System;
using System.Collections.Generic;
using System.Linq;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A group of basket lines bound to an expected rule (e.g. the lines of one combo), how many
    /// times the rule is expected on them, and the price the group was sold at.
    /// </summary>
    [Serializable]
    public class ExpectedMatchingBindItem
    {
        public PropertyBag PropertyBag { get; set; } = new PropertyBag();

        public int MatchCount { get; set; }

        public decimal ExpectPrice { get; set; }

        public ExpectMatchBasketType MatchType { get; set; }

        /// <summary>
        /// Real quantity of each product in one match, by product (combo) uid.
        /// </summary>
        public Dictionary<long, decimal> PromotionComboRealQtys { get; set; }

        public List<ExpectedMatchingBasketItem> BasketItems { get; set; } = new List<ExpectedMatchingBasketItem>();

        public void addBasketItem(ExpectedMatchingBasketItem basketItem)
        {
            BasketItems.Add(basketItem);
        }

        /// <summary>
        /// Finds the expected item of the basket line's batch and product.
        /// </summary>
        public bool TryGetItem(BasketItem basketItem, out ExpectedMatchingBasketItem item)
        {
            item = BasketItems.FirstOrDefault(o => o.BatchUid == basketItem.BatchUid && o.ProductUid == basketItem.ProductUid);
            return item != null;
        }

        internal bool SameBasketItems(ExpectedMatchingBindItem other)
        {
            if (other == null || other.BasketItems.Count != BasketItems.Count)
            {
                return false;
            }
            return BasketItems.All(o => other.BasketItems.Any(p => p.BatchUid == o.BatchUid && p.ProductUid == o.ProductUid && p.Quantity == o.Quantity));
        }
    }
}
