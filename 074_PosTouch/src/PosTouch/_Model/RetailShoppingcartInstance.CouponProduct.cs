/*
 * Turns a scanned coupon code into cart items and, optionally, an immediate redemption. BeforeScan
 * validates the code, caches the resulting order info in a field and works out how many coupons
 * can still be added. OnScan must run after it: it reads that cached info, adds the product or
 * combo group with its coupons to the shared cart, and with UseFastConsume on it redeems the
 * coupons and appends the resulting payments. RemoveItemByCoupon reverses a scan by lowering the
 * quantity and re-appending coupons. Every path reads and writes the Coupons, UsedCoupons and
 * Payments lists of ShoppingcartInstance.Shoppingcart.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Payments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch._Model
{
    internal class CouponProductInput : IFastCouponScan
    {
        /// <summary>
        /// 购物车实例
        /// </summary>
        public ShoppingcartInstance ShoppingcartInstance { get; set; }

        /// <summary>
        /// 快速消费
        /// </summary>
        public bool UseFastConsume { get; set; }

        #region 私有
        /// <summary>
        /// Returns true only when the coupon has enableCustomCode == 1, a non-empty customCode, and
        /// that code equals the scanned input exactly. A custom code may be scanned again, so
        /// BeforeScan skips its duplicate check for it.
        /// </summary>
        private bool IsCustomCode(PromotionCoupon promotionCoupon, string inputCode)
        {
            if (!(promotionCoupon != null && promotionCoupon.enableCustomCode == 1 && !string.IsNullOrEmpty(promotionCoupon.customCode)) || promotionCoupon.customCode != inputCode)
            {//不是自定义码或自定义码验证错误
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// BeforeScan writes this through the validator's out parameter, and OnScan reads it, so
        /// OnScan depends on an earlier BeforeScan. BeforeScan may also shrink its
        /// OneCodeMultiCoupons list and clear NewAddCoupon before OnScan sees it.
        /// </summary>
        PeltaLinCouponPlaceOrderInfo peltaLinCouponPlaceOrderInfo;
        /// <summary>
        /// Returns true with quantity 1 for a single-coupon code. When one code maps to several
        /// coupons, quantity is the number of those coupons not yet both added and applied in the
        /// cart.
        /// </summary>
        public bool BeforeScan(string code, out string couponName, out int quantity, out string msg)
        {
            IPeltaLinCouponFastConsume peltaLinCouponFastConsume = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
            V_Ticket shoppingcart = ShoppingcartInstance.Shoppingcart;
            quantity = 0;
            couponName = string.Empty;

            // Because this is an out parameter, the cached order info is replaced on every call,
            // even when validation fails.
            if (!peltaLinCouponFastConsume.OnValidate(code, Customer.Current, out peltaLinCouponPlaceOrderInfo, out msg))
            {//校验失败
                return false;
            }
            //校验是否多商品，若多商品则不支持在购物车操作核销，须到收银界面核销
            if (peltaLinCouponPlaceOrderInfo.IsProductRange())
            {
                msg = "券活动商品存在多个，请自行添加商品，再到支付界面核销！";
                return false;
            }

            PromotionCoupon promotionCoupon = peltaLinCouponPlaceOrderInfo.PromotionCoupon;
            couponName = promotionCoupon?.Name;

            // For a single-coupon code, a non-custom code counts as a duplicate only when its Code
            // is in both the cart's Coupons and its UsedCoupons.
            if (peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons == null || peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.Count() == 0)
            {
                if (!IsCustomCode(promotionCoupon, code))
                {//不是自定义码，是否本次已扫码，已扫码直接提示，不需要增加数量
                    if (shoppingcart.Coupons.Any(o => o.Code == promotionCoupon.Code) && shoppingcart.UsedCoupons.Any(o => o.Code == promotionCoupon.Code))
                    {
                        msg = "券已添加，请勿重复操作！";
                        return false;
                    }
                }
                quantity = 1;
            }
            else
            {
                // For one code with several coupons, any coupon already in both cart lists is
                // dropped. For example, three coupons with one already applied gives quantity 2
                // and a two-item list.
                List<PromotionCoupon> retainCoupons = new List<PromotionCoupon>();
                foreach (PromotionCoupon coupon in peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons)
                {
                    if (shoppingcart.Coupons.Any(o => o.Code == coupon.Code) && shoppingcart.UsedCoupons.Any(o => o.Code == coupon.Code))
                    {//不是已存在的，且已添加，过滤
                        // A dropped coupon marks the info as not newly added. OnScan's combo-group
                        // path then adds the group without coupons and appends them separately.
                        peltaLinCouponPlaceOrderInfo.NewAddCoupon = false;
                    }
                    else
                    {
                        retainCoupons.Add(coupon);
                        quantity += 1;
                    }
                }
                if (quantity == 0)
                {
                    msg = "券已添加，请勿重复操作！";
                    return false;
                }
                // The trimmed list replaces the cached one, so OnScan works only with the retained
                // coupons.
                peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons = retainCoupons;
            }
            return true;
        }

        /// <summary>
        /// Returns false with an empty msg when BeforeScan has cached no info. Otherwise it adds
        /// the item and, with fast consume on, redeems the coupons and stamps them with usage info.
        /// </summary>
        public bool OnScan(BaseWindowOwner owner, string code, int quantity, out string msg)
        {
            decimal unpaidAmount = 0;
            msg = string.Empty;
            if (peltaLinCouponPlaceOrderInfo == null)
            {
                return false;
            }
            List<PromotionCoupon> allPeltaLinCoupons = new List<PromotionCoupon>();
            List<PromotionCoupon> retainCoupons = new List<PromotionCoupon>();
            V_Ticket shoppingcart = ShoppingcartInstance.Shoppingcart;
            PromotionCoupon promotionCoupon = peltaLinCouponPlaceOrderInfo.PromotionCoupon;
            if (peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons == null || peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.Count() == 0)
            {
                allPeltaLinCoupons.Add(promotionCoupon);
            }
            else
            {
                // limit is the smaller of the cached coupon count and the requested quantity. For
                // example, 3 coupons and quantity 2 gives 2.
                int limit = peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.ToList().Count >= quantity ? quantity : peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.ToList().Count;
                for (int i = 0; i < limit; i++)
                {
                    PromotionCoupon coupon = peltaLinCouponPlaceOrderInfo.OneCodeMultiCoupons.ToList()[i];
                    // Coupons not in the cart go to allPeltaLinCoupons for redemption. Coupons in
                    // Coupons but not yet in UsedCoupons are kept in retainCoupons. Coupons in
                    // both lists are skipped.
                    if (!shoppingcart.Coupons.Any(o => o.Code == coupon.Code))
                    {//券未添加过，正常获取，准备核销
                        allPeltaLinCoupons.Add(coupon);
                    }
                    else if (shoppingcart.Coupons.Any(o => o.Code == coupon.Code) && !shoppingcart.UsedCoupons.Any(o => o.Code == coupon.Code))
                    {
                        retainCoupons.Add(coupon);
                    }
                }
            }
            int total = retainCoupons.Count() + allPeltaLinCoupons.Count();

            // For example, quantity 2 with one new coupon and no retained one gives a total of 1,
            // so the request is rejected.
            if (quantity > total)
            {
                msg = "请求数量大于券数量，请检查！";
                return false;
            }

            IPeltaLinCouponFastConsume peltaLinCouponFastConsume = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
            // This one id becomes the combo group's GroupBatchUid, the redemption batch for
            // UseCoupon and the ConsumeBatchId in the usage info.
            long peltaLinBatchId = UIdGenerator.CreateNew();
            //区分商品、套餐
            if (peltaLinCouponPlaceOrderInfo.IsPromotionComboGroup)
            {//套餐
                IPromotionComboRepository promotionComboRepository = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();
                PromotionComboGroup promotionComboGroup = promotionComboRepository.GetPromotionComboGroup(peltaLinCouponPlaceOrderInfo.PromotionComboGroupUid);
                if (promotionComboGroup == null)
                {
                    msg = "未能查询到券关联的套餐！";
                    return false;
                }

                AddPromotionComboGroupModel addPromotionComboGroupModel = new AddPromotionComboGroupModel
                {
                    PromotionComboGroup = promotionComboGroup,
                    Quantity = quantity,
                    CustomerPassProductUid = null,
                    ThirdCouponInfo = null,
                    PeltaLinCoupons = peltaLinCouponPlaceOrderInfo.NewAddCoupon ? allPeltaLinCoupons : null,//来自扫码扫商品类型的券，新增时则给套餐添加券，若不是则购物车已经存在套餐，不给券
                    GroupBatchUid = peltaLinBatchId
                };
                owner.SetToOther(addPromotionComboGroupModel);
                if(!peltaLinCouponPlaceOrderInfo.NewAddCoupon)
                {//购物车已经存在套餐，则不需要增加数量
                    if (!ShoppingcartInstance.AddPromotionComboGroup(addPromotionComboGroupModel, ShoppingcartCheckoutMode.NotExist, out msg))
                    {//核销数量后，因为支付失败后会把已核销的券还原，所以券的剩余数量还保持支付之前，此时相加就变成总数量+旧数量，所以校验的时候不校验重复，上面已经校验
                        return false;
                    }
                    this.ShoppingcartInstance.AppendCoupon(allPeltaLinCoupons, ShoppingcartCheckoutMode.Exist);
                }
                else
                {//若是新增的则不用判断
                    if (!ShoppingcartInstance.AddPromotionComboGroup(addPromotionComboGroupModel, ShoppingcartCheckoutMode.Exist, out msg))
                    {//核销数量后，因为支付失败后会把已核销的券还原，所以券的剩余数量还保持支付之前，此时相加就变成总数量+旧数量，所以校验的时候不校验重复
                        return false;
                    }
                }
                // Only coupons the cart actually applied count here. If none of the new or
                // retained coupons reached UsedCoupons, the combo data is treated as inconsistent
                // and the scan fails.
                List<PromotionCoupon> allCoupons = (allPeltaLinCoupons.Concat(retainCoupons)).Where(o => ShoppingcartInstance.Shoppingcart.UsedCoupons.Any(p => o.Code == p.Code)).ToList();
                if (allCoupons.Count == 0)
                {
                    msg = LocalizeExtensions.Localize("套餐关联商品数据异常，请前往云后台核对关联商品/套餐信息，并重新保存。");
                    return false;
                }
            }
            else
            {//商品
                // Only the first product id in the scope is used, since BeforeScan rejects codes
                // whose IsProductRange is true.
                long productUId = peltaLinCouponPlaceOrderInfo.PromotionProductScope.IncludeProductUids.FirstOrDefault();
                IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
                Product product = productRepository.GetProductByUId(productUId);
                AddProductModel addProductModel = new AddProductModel(product, quantity, allPeltaLinCoupons);
                owner.SetToOther(addProductModel.Owner);
                if (!ShoppingcartInstance.AddProduct(addProductModel, ShoppingcartCheckoutMode.Exist, out msg))
                {
                    return false;
                }
            }

            // With fast consume on, the coupons are redeemed right here, once the item is in the
            // cart. Every failure from this point clears the cart items and coupon lists.
            if (UseFastConsume)
            {
                // An empty UsedCoupons list or an empty redemption list means the cart did not
                // apply the coupon.
                if (shoppingcart.UsedCoupons == null || shoppingcart.UsedCoupons.Count == 0 || allPeltaLinCoupons == null || allPeltaLinCoupons.Count == 0)
                {
                    msg = "券规则已失效，请检查！";
                    ClearCouponCache();
                    return false;
                }
                if (shoppingcart.UsedCoupons.Count < allPeltaLinCoupons.Count)
                {//如果不相等，券传参不能多于申请数量，否则核销会报错，所以此处会把重复的过滤
                    LoggerFactory.GetLogger().InfoFormat("ShoppingcartInstance.CouponProductInput 券生效数量小于核销数量，券号：{0}，生效数量：{1}，准备核销数量：{2}"
                              , code, shoppingcart.UsedCoupons.Count(), allPeltaLinCoupons.Count());
                    // Keeps only coupons whose Code the cart applied. For example, 3 to redeem
                    // with 2 applied leaves at most 2.
                    var codes = shoppingcart.UsedCoupons.Select(T => T.Code);
                    allPeltaLinCoupons = allPeltaLinCoupons.Where(T => codes.Contains(T.Code))?.ToList();

                    if (allPeltaLinCoupons == null||allPeltaLinCoupons.Count == 0)
                    {
                        msg = "券规则已失效，请检查！";
                        ClearCouponCache();
                        return false;
                    }
                }
                else if (shoppingcart.UsedCoupons.Count > allPeltaLinCoupons.Count)
                {//如果不相等，券传参可以少于申请数量，但这种可能会造成累计型券满减数据错误，所以用warn打印日志
                    LoggerFactory.GetLogger().InfoFormat("ShoppingcartInstance.CouponProductInput 券生效数量大于核销数量，券号：{0}，生效数量：{1}，准备核销数量：{2}"
                              , code, shoppingcart.UsedCoupons.Count(), allPeltaLinCoupons.Count());
                }
                // If redemption fails, ClearCouponCache runs, so the item added above does not
                // stay in the cart.
                if (!peltaLinCouponFastConsume.UseCoupon(peltaLinBatchId, allPeltaLinCoupons, out msg))
                {
                    ClearCouponCache();
                    return false;
                }

                // Payments are computed from the cart context after redemption. paidAmount is the
                // sum of their amounts, and unpaidAmount comes back from GetPayments.
                StoreOrderPaymentCaculateContext paymentCaculateContext = ShoppingcartInstance.GetPaymentCaculateContext();
                IEnumerable<TicketPayment> payments = peltaLinCouponFastConsume.GetPayments(PaymentEntrance.IndependentPayment, paymentCaculateContext, out unpaidAmount);
                decimal paidAmount = payments.Sum(o => o.Amount);
                if (shoppingcart.Payments == null)
                {
                    shoppingcart.Payments = new List<TicketPayment>();
                }
                shoppingcart.Payments.AddRange(payments);
                // All redeemed coupons share this one usage object, which carries the cashier, the
                // time, the batch id and both amounts.
                PeltaLinCouponUsedInfo peltaLinCouponUsedInfo = new PeltaLinCouponUsedInfo
                {
                    CashierUid = Cashier.Current.UId,
                    ConsumeDate = DateTime.Now,
                    ConsumeBatchId = peltaLinBatchId,
                    UnpaidAmount = unpaidAmount,
                    PaidAmount = paidAmount
                };
                foreach (PromotionCoupon item in allPeltaLinCoupons)
                {
                    item.UsedInfo = peltaLinCouponUsedInfo;
                }
            }
            return true;
        }
        /// <summary>
        /// Calls ClearItems on the cart instance and empties Coupons and UsedCoupons when they hold
        /// entries. Null lists are left as they are.
        /// </summary>
        private void ClearCouponCache()
        {
            ShoppingcartInstance.ClearItems();
            if (ShoppingcartInstance.Shoppingcart.UsedCoupons != null && ShoppingcartInstance.Shoppingcart.UsedCoupons.Count > 0)
                ShoppingcartInstance.Shoppingcart.UsedCoupons.Clear();
            if (ShoppingcartInstance.Shoppingcart.Coupons != null && ShoppingcartInstance.Shoppingcart.Coupons.Count > 0)
                ShoppingcartInstance.Shoppingcart.Coupons.Clear();
        }

        /// <summary>
        /// Reverses a coupon scan. It lowers the product or combo group by the number of removed
        /// coupons and appends the request's Coupons back into the cart. With fast consume on, it
        /// recomputes payments under the request's original batch id.
        /// </summary>
        public bool RemoveItemByCoupon(RemoveItemByCouponRequestModel requestModel, out string msg)
        {
            decimal unpaidAmount = 0;
            BaseWindowOwner owner = requestModel.Owner;
            long consumeBatchUid = requestModel.ConsumeBatchUid;
            IEnumerable<PromotionCoupon> removeCoupons = requestModel.RemoveCoupons;
            IEnumerable<PromotionCoupon> coupons = requestModel.Coupons;
            V_Ticket shoppingcart = ShoppingcartInstance.Shoppingcart;

            // All removed coupons must share one Uid, and a second distinct Uid rejects the
            // request. An empty list passes this check and is rejected below.
            if (removeCoupons.GroupBy(o => o.Uid).Count() > 1)
            {
                msg = "暂不支持多种类型券！";
                return false;
            }

            int peltaLinCouponCount = removeCoupons.Count();
            if (peltaLinCouponCount == 0)
            {
                msg = "没有券信息！";
                return false;
            }
            // The first coupon stands for all of them, since they share a Uid. Its item range
            // decides between the combo-group path and the product path.
            PromotionCoupon promotionCoupon = removeCoupons.FirstOrDefault();
            IPeltaLinCouponFastConsume peltaLinCouponFastConsume = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
            Customer customer = Customer.Current;
            var productRange = peltaLinCouponFastConsume.GetItemRange(customer, promotionCoupon.Code, promotionCoupon, out msg);
            PeltaLinCouponPlaceOrderInfo peltaLinCouponPlaceOrderInfo = new PeltaLinCouponPlaceOrderInfo(new PeltaLinCouponInfo
            {
                PromotionCoupon = promotionCoupon
            })
            {
                PromotionProductScope = productRange
            };
            //区分商品、套餐
            if (peltaLinCouponPlaceOrderInfo.IsPromotionComboGroup)
            {//套餐
                IPromotionComboRepository promotionComboRepository = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();
                PromotionComboGroup promotionComboGroup = promotionComboRepository.GetPromotionComboGroup(peltaLinCouponPlaceOrderInfo.PromotionComboGroupUid);
                if (promotionComboGroup == null)
                {
                    msg = "未能查询到券关联的套餐！";
                    return false;
                }

                RemovePromotionComboGroupModel removePromotionComboGroupModel = new RemovePromotionComboGroupModel
                {
                    PromotionComboGroupUid = peltaLinCouponPlaceOrderInfo.PromotionComboGroupUid,
                    GroupBatchUId= consumeBatchUid
                };
                owner.SetToOther(removePromotionComboGroupModel);
                if (shoppingcart.Coupons == null)
                {
                    shoppingcart.Coupons = new List<PromotionCoupon>();
                }
                // The request's Coupons are appended in NotExist mode first. The group is then
                // decreased by the removed count, so removing 2 coupons lowers its quantity by 2.
                this.ShoppingcartInstance.AppendCoupon(coupons, ShoppingcartCheckoutMode.NotExist);
                if (!ShoppingcartInstance.DecreaseQuantityPromotionComboGroup(removePromotionComboGroupModel, peltaLinCouponCount, ShoppingcartCheckoutMode.Exist, out msg))
                {
                    return false;
                }
            }
            else
            {//商品
                // Takes the first product id in the range, the same choice OnScan makes when
                // adding the product.
                long productUId = peltaLinCouponPlaceOrderInfo.PromotionProductScope.IncludeProductUids.FirstOrDefault();
                if (shoppingcart.Coupons == null)
                {
                    shoppingcart.Coupons = new List<PromotionCoupon>();
                }
                this.ShoppingcartInstance.AppendCoupon(coupons, ShoppingcartCheckoutMode.NotExist);
                if (!ShoppingcartInstance.DecreaseQuantity(productUId, peltaLinCouponCount, ShoppingcartCheckoutMode.Exist, out msg))
                {
                    return false;
                }
            }

            // Payments are recomputed and appended to the cart. UsedInfo is then set on the
            // request's Coupons, not on the removed ones, and reuses consumeBatchUid.
            if (UseFastConsume)
            {
                StoreOrderPaymentCaculateContext paymentCaculateContext = ShoppingcartInstance.GetPaymentCaculateContext();
                IEnumerable<TicketPayment> payments = peltaLinCouponFastConsume.GetPayments(PaymentEntrance.IndependentPayment, paymentCaculateContext, out unpaidAmount);
                decimal paidAmount = payments.Sum(o => o.Amount);
                if (shoppingcart.Payments == null)
                {
                    shoppingcart.Payments = new List<TicketPayment>();
                }
                shoppingcart.Payments.AddRange(payments);
                PeltaLinCouponUsedInfo peltaLinCouponUsedInfo = new PeltaLinCouponUsedInfo
                {
                    CashierUid = Cashier.Current.UId,
                    ConsumeDate = DateTime.Now,
                    ConsumeBatchId = consumeBatchUid,
                    UnpaidAmount = unpaidAmount,
                    PaidAmount = paidAmount
                };
                foreach (PromotionCoupon coupon in coupons)
                {
                    coupon.UsedInfo = peltaLinCouponUsedInfo;
                }
            }
            return true;
        }

    }
}
