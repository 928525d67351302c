using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    /// <summary>
    /// The cart's scan of the store's own (PeltaLin) coupons, registered as "pospalcoupon":
    /// BeforeScan validates the code (IPeltaLinCouponFastConsume) and counts the coupons it brings,
    /// OnScan adds the coupon's single product or combo with the coupons and, with fast consume
    /// on, redeems them at once. This is the scan step of 074's CouponProductInput
    /// (RetailShoppingcartInstance.CouponProduct.cs, left out: its fast consume also books the
    /// payments through the exe's payment screen context); here a redeemed coupon records the
    /// cashier, time and batch only.
    /// </summary>
    internal class CouponProductInput : IFastCouponScan
    {
        private PeltaLinCouponPlaceOrderInfo peltaLinCouponPlaceOrderInfo;

        /// <summary>
        /// 购物车实例
        /// </summary>
        public ShoppingcartInstance ShoppingcartInstance { get; set; }

        /// <summary>
        /// 快速消费
        /// </summary>
        public bool UseFastConsume { get; set; }

        /// <summary>
        /// A custom code may be scanned again; any other code already added and used is refused.
        /// </summary>
        public bool BeforeScan(string code, out string couponName, out int quantity, out string msg)
        {
            var peltaLinCouponFastConsume = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
            V_Ticket shoppingcart = ShoppingcartInstance.Shoppingcart;
            quantity = 0;
            couponName = string.Empty;
            if (!peltaLinCouponFastConsume.OnValidate(code, Customer.Current, out peltaLinCouponPlaceOrderInfo, out msg))
            {
                return false;
            }
            if (peltaLinCouponPlaceOrderInfo.IsProductRange())
            {
                msg = "券活动商品存在多个，请自行添加商品，再到支付界面核销！";
                return false;
            }
            PromotionCoupon promotionCoupon = peltaLinCouponPlaceOrderInfo.PromotionCoupon;
            couponName = promotionCoupon?.Name;
            if (peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons == null || !peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.Any())
            {
                if (!IsCustomCode(promotionCoupon, code)
                    && shoppingcart.Coupons.Any(o => o.Code == promotionCoupon.Code) && shoppingcart.UsedCoupons.Any(o => o.Code == promotionCoupon.Code))
                {
                    msg = "券已添加，请勿重复操作！";
                    return false;
                }
                quantity = 1;
                return true;
            }

            var retainCoupons = new List<PromotionCoupon>();
            foreach (PromotionCoupon coupon in peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons)
            {
                if (shoppingcart.Coupons.Any(o => o.Code == coupon.Code) && shoppingcart.UsedCoupons.Any(o => o.Code == coupon.Code))
                {
                    peltaLinCouponPlaceOrderInfo.NewAddCoupon = false;
                }
                else
                {
                    retainCoupons.Add(coupon);
                }
            }
            quantity = retainCoupons.Count;
            if (quantity == 0)
            {
                msg = "券已添加，请勿重复操作！";
                return false;
            }
            peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons = retainCoupons;
            return true;
        }

        public bool OnScan(BaseWindowOwner owner, string code, int quantity, out string msg)
        {
            msg = string.Empty;
            if (peltaLinCouponPlaceOrderInfo == null) return false;

            V_Ticket shoppingcart = ShoppingcartInstance.Shoppingcart;
            var coupons = (peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons == null || !peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.Any())
                ? new List<PromotionCoupon> { peltaLinCouponPlaceOrderInfo.PromotionCoupon }
                : peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.Take(quantity).Where(o => !shoppingcart.Coupons.Any(p => p.Code == o.Code)).ToList();

            long peltaLinBatchId = UIdGenerator.CreateNew();
            if (peltaLinCouponPlaceOrderInfo.IsPromotionComboGroup)
            {
                var promotionComboGroup = InstanceFactory.Current.GetInstance<IPromotionComboRepository>().GetPromotionComboGroup(peltaLinCouponPlaceOrderInfo.PromotionComboGroupUid);
                if (promotionComboGroup == null)
                {
                    msg = "未能查询到券关联的套餐！";
                    return false;
                }
                var addPromotionComboGroupModel = new AddPromotionComboGroupModel
                {
                    PromotionComboGroup = promotionComboGroup,
                    Quantity = quantity,
                    PeltaLinCoupons = peltaLinCouponPlaceOrderInfo.NewAddCoupon ? coupons : null,
                    GroupBatchUid = peltaLinBatchId
                };
                owner?.SetToOther(addPromotionComboGroupModel);
                if (!ShoppingcartInstance.AddPromotionComboGroup(addPromotionComboGroupModel, ShoppingcartCheckoutMode.SyncCheckout, out msg))
                {
                    return false;
                }
                if (!peltaLinCouponPlaceOrderInfo.NewAddCoupon)
                {
                    ShoppingcartInstance.AppendCoupon(coupons, ShoppingcartCheckoutMode.SyncCheckout);
                }
            }
            else
            {
                long productUId = peltaLinCouponPlaceOrderInfo.PromotionProductScope.IncludeProductUids.FirstOrDefault();
                Product product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(productUId);
                if (product == null)
                {
                    msg = "未能查询到券关联的商品！";
                    return false;
                }
                var addProductModel = new AddProductModel(product, quantity, coupons);
                owner?.SetToOther(addProductModel.Owner);
                V_TicketItem shoppingcartItem;
                if (!ShoppingcartInstance.AddProductWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.SyncCheckout, out shoppingcartItem, out msg))
                {
                    return false;
                }
            }

            if (UseFastConsume)
            {
                var peltaLinCouponFastConsume = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
                if (!peltaLinCouponFastConsume.UseCoupon(peltaLinBatchId, coupons, out msg))
                {
                    return false;
                }
                var usedInfo = new PeltaLinCouponUsedInfo
                {
                    CashierUid = Cashier.Current.UId,
                    ConsumeDate = DateTime.Now,
                    ConsumeBatchId = peltaLinBatchId
                };
                foreach (PromotionCoupon coupon in coupons)
                {
                    coupon.UsedInfo = usedInfo;
                }
            }
            return true;
        }

        private bool IsCustomCode(PromotionCoupon promotionCoupon, string inputCode)
        {
            return promotionCoupon != null && promotionCoupon.enableCustomCode == 1 && !string.IsNullOrEmpty(promotionCoupon.customCode)
                && promotionCoupon.customCode == inputCode;
        }
    }
}
