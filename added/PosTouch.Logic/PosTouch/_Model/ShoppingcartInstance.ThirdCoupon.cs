using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    /// <summary>
    /// Adding what a third-party (platform) coupon buys, and the cart check before a fast coupon
    /// scan adds lines (overridden by the appointment item editor's cart).
    /// </summary>
    public partial class ShoppingcartInstance
    {
        /// <summary>
        /// Before a fast coupon scan adds lines: a cart that holds no ticket starts an empty one
        /// for the current customer, so the scanned lines have a ticket to go to.
        /// </summary>
        internal virtual void EnsureCurrentShoppingcartForFastCouponScan(string stage)
        {
            if (shoppingcart == null)
            {
                LoggerFactory.GetLogger().WarnFormat("[券扫码下单] {0}购物车为空，新建购物车", stage);
                Init(new V_Ticket(), customer ?? new Customer());
            }
        }

        /// <summary>
        /// Adds what the coupon buys, each line carrying the coupon: its combo group (the coupon's
        /// quantity of it) or else its products (each its own quantity times the coupon's quantity).
        /// newQty is the quantity added.
        /// </summary>
        public virtual bool AddByThirdCoupon(WindowData<ThirdCouponInfo> thirdCouponInfo, ShoppingcartCheckoutMode checkoutMode, out decimal newQty, out string msg)
        {
            newQty = decimal.Zero;
            msg = string.Empty;
            var info = thirdCouponInfo?.Data;
            if (info == null || (info.PromotionComboGroup == null && (info.Products == null || !info.Products.Any())))
            {
                msg = "券未关联商品，请到支付界面核销！".Localize();
                return false;
            }

            var couponQuantity = info.UseQuantity ?? info.MaxConsume;
            if (couponQuantity <= 0)
            {
                couponQuantity = 1;
            }

            if (info.PromotionComboGroup != null)
            {
                var addPromotionComboGroupModel = new AddPromotionComboGroupModel
                {
                    PromotionComboGroup = info.PromotionComboGroup,
                    Quantity = couponQuantity,
                    ThirdCouponInfo = info
                };
                thirdCouponInfo.Owner?.SetToOther(addPromotionComboGroupModel);
                if (!AddPromotionComboGroup(addPromotionComboGroupModel, checkoutMode, out msg))
                {
                    return false;
                }
                newQty = couponQuantity;
                return true;
            }

            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            foreach (var couponProduct in info.Products)
            {
                var product = couponProduct.Product ?? productRepository.GetProductByUId(couponProduct.ProductUId);
                if (product == null)
                {
                    msg = "未能查询到券关联的商品！".Localize();
                    return false;
                }
                var addQuantity = (couponProduct.Quantity > decimal.Zero ? couponProduct.Quantity : decimal.One) * couponQuantity;
                var addProductModel = new AddProductModel(product, addQuantity, info);
                thirdCouponInfo.Owner?.SetToOther(addProductModel.Owner);
                V_TicketItem shoppingcartItem;
                if (!AddProductWithDefaultQuantity(addProductModel, checkoutMode, out shoppingcartItem, out msg))
                {
                    return false;
                }
                newQty += addQuantity;
            }
            return true;
        }
    }
}
