using System.Collections.Generic;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch._Model
{
    /// <summary>
    /// The product checks and prices a cart applies before it builds a line (used by the
    /// appointment item editor's cart).
    /// </summary>
    public partial class ShoppingcartInstance
    {
        /// <summary>
        /// Only an enabled product (enable = 1) may be sold.
        /// </summary>
        protected bool ProductEnableSale(Product product, out string msg)
        {
            msg = string.Empty;
            if (product == null || product.enable != 1)
            {
                msg = "商品已停用，不能销售！".Localize();
                return false;
            }
            return true;
        }

        /// <summary>
        /// A product whose price change mode is "current price" (时价) asks for its price when added.
        /// </summary>
        protected bool IsCurrentTimePriceProduct(long productUid)
        {
            return InstanceFactory.Current.GetInstance<IProductExtendedPropertyRepository>().GetPriceChangeModeIsCurrent(productUid);
        }

        /// <summary>
        /// The enabled preset price of the current period, when there is one, becomes the product's sell price.
        /// </summary>
        protected void UseProductPresetPrice(Product product)
        {
            var presetPrice = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductPresetPrice(product.uId);
            if (presetPrice.HasValue)
            {
                product.sellPrice = presetPrice.Value;
            }
        }

        /// <summary>
        /// A new line for the product that carries the customer's pass product and the third-party coupon it is bought with.
        /// </summary>
        public V_TicketItem BuildShoppingcartItem(Product product, decimal quantity, long? customerPassProductUid, ThirdCouponInfo thirdCouponInfo)
        {
            var item = BuildShoppingcartItem(product, quantity);
            item.CustomerPassProductUid = customerPassProductUid;
            item.UseThirdCoupon = thirdCouponInfo;
            return item;
        }

        /// <summary>
        /// Appends the coupons without a checkout (the caller checks out afterwards).
        /// </summary>
        public void AppendCoupon(IEnumerable<PromotionCoupon> coupons)
        {
            AppendCoupon(coupons, ShoppingcartCheckoutMode.None);
        }
    }
}
