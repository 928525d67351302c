/*
 * Describes the shopping cart to payment code. It supplies subtotals keyed by category uid, the
 * brand and product uids in the cart, and PaymentProduct lists built either plainly or for a
 * ThirdCouponInfo. ResetCache takes a resetAll flag.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public interface IPaymentProductProvider
    {
        Dictionary<long, decimal> GetCategorySubtotals();
        IEnumerable<long> GetBrandUidsInShoppingcart();
        IEnumerable<long> GetProductUidsInShoppingcart();
        IEnumerable<PaymentProduct> BuildPaymentProducts();
        IEnumerable<PaymentProduct> BuildPaymentProducts(ThirdCouponInfo thirdCouponInfo);
        void ResetCache(bool resetAll);
        /// <summary>
        /// The per-product discount details of a MeiTuan bill-pay coupon project.
        /// </summary>
        IEnumerable<MeiTuanMaiDanProductDiscountInfo> GetMeiTuanMaiDanDiscountDetails(string projectId);
    }
}
