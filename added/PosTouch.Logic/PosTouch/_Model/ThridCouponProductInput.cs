/*
 * Turns a scanned third-party coupon into cart lines. BeforeScan validates the code through the
 * coupon service handed in by Init and reports the coupon's name and a quantity. OnScan then reads
 * the coupon item that service last returned and adds each product or combo it lists, with all
 * lines sharing one ThirdCouponInfo. Init must run before BeforeScan, BeforeScan must have run on
 * the same code before OnScan, and ShoppingcartInstance must be set before OnScan adds anything.
 */
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    /// <summary>
    /// The cart's scan of third-party (platform) coupons, registered as "thirdCoupon". The payment
    /// module's aggregate scan hands it the coupon's pay switch and the coupon service (Init);
    /// the scan looks the code up through that service, and OnScan adds the products or combos the
    /// coupon buys to the cart, each line carrying the coupon (ThirdCouponInfo).
    /// </summary>
    internal class ThridCouponProductInput : IFastCouponScan, IFastThirdCouponScan
    {
        /// <summary>
        /// Both fields stay null until Init runs. Without the service, BeforeScan fails and OnScan
        /// finds no coupon.
        /// </summary>
        private CouponPaySwitch couponPaySwitch;
        private ICouponUserFastConsume couponCallable;

        /// <summary>
        /// 购物车实例
        /// </summary>
        public ShoppingcartInstance ShoppingcartInstance { get; set; }

        public bool UseFastConsume { get; set; }

        public void Init(CouponPaySwitch couponPaySwitch, ICouponUserFastConsume couponCallable)
        {
            this.couponPaySwitch = couponPaySwitch;
            this.couponCallable = couponCallable;
        }

        public bool BeforeScan(string code, out string couponName, out int quantity, out string msg)
        {
            couponName = string.Empty;
            quantity = 0;
            if (couponCallable == null)
            {
                msg = "未找到券支付方式".Localize();
                return false;
            }
            // On failure, msg is passed through from the coupon service unchanged.
            if (!couponCallable.SetScanCode(code, out msg))
            {
                return false;
            }
            var couponItem = couponCallable.GetLastQueryCouponItem();
            if (couponItem == null)
            {
                msg = "券码不存在".Localize();
                return false;
            }
            couponName = couponItem.couponName;
            // A minimum consume of 3 gives 3, while 0 or below gives 1, so the quantity is always
            // at least 1.
            quantity = couponItem.minConsume > 0 ? couponItem.minConsume : 1;
            return true;
        }

        /// <summary>
        /// Each product (or combo) the coupon buys is added quantity times its own quantity.
        /// </summary>
        public bool OnScan(BaseWindowOwner owner, string code, int quantity, out string msg)
        {
            msg = string.Empty;
            var couponItem = couponCallable?.GetLastQueryCouponItem();
            // A coupon with no linked products cannot become cart lines, so the message sends the
            // cashier to the payment screen to redeem it.
            if (couponItem == null || couponItem.DiscountInfoList == null || !couponItem.DiscountInfoList.Any())
            {
                msg = "券未关联商品，请到支付界面核销！".Localize();
                return false;
            }

            // One info object is shared by every line added below. MaxConsume takes the scan
            // quantity, and PaymethodCode is 0 when no pay switch was given.
            var thirdCouponInfo = new ThirdCouponInfo
            {
                Caption = couponItem.couponName,
                Code = code,
                MaxConsume = quantity,
                MinConsume = couponItem.minConsume,
                PaymethodCode = couponPaySwitch?.PaymethodCode ?? 0
            };

            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            var promotionComboRepository = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();
            foreach (var discountProduct in couponItem.DiscountInfoList)
            {
                // A listed quantity of 0 or less counts as 1. For example, a coupon quantity of 2
                // and a scan quantity of 3 add 6.
                var addQuantity = (discountProduct.quantity > decimal.Zero ? discountProduct.quantity : decimal.One) * quantity;
                if (discountProduct.promotionComboGroupUId > 0)
                {
                    var promotionComboGroup = promotionComboRepository.GetPromotionComboGroup(discountProduct.promotionComboGroupUId);
                    if (promotionComboGroup == null)
                    {
                        msg = "未能查询到券关联的套餐！".Localize();
                        return false;
                    }
                    // Each combo entry sets PromotionComboGroupUid on the shared info, so with
                    // several combos the last one's uid is what remains.
                    thirdCouponInfo.PromotionComboGroupUid = promotionComboGroup.uid;
                    var addPromotionComboGroupModel = new AddPromotionComboGroupModel
                    {
                        PromotionComboGroup = promotionComboGroup,
                        Quantity = addQuantity,
                        ThirdCouponInfo = thirdCouponInfo
                    };
                    owner?.SetToOther(addPromotionComboGroupModel);
                    // A failed add returns at once with the cart's message, and lines already
                    // added for earlier entries stay in the cart.
                    if (!ShoppingcartInstance.AddPromotionComboGroup(addPromotionComboGroupModel, ShoppingcartCheckoutMode.AsyncCheckout, out msg))
                    {
                        return false;
                    }
                }
                else
                {
                    // An entry without a product uid is treated the same as a product that was not
                    // found.
                    var product = discountProduct.productUid.HasValue ? productRepository.GetProductByUId(discountProduct.productUid.Value) : null;
                    if (product == null)
                    {
                        msg = "未能查询到券关联的商品！".Localize();
                        return false;
                    }
                    var addProductModel = new AddProductModel(product, addQuantity, thirdCouponInfo);
                    owner?.SetToOther(addProductModel.Owner);
                    V_TicketItem shoppingcartItem;
                    if (!ShoppingcartInstance.AddProductWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.AsyncCheckout, out shoppingcartItem, out msg))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
