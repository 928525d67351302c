/*
 * Builds a checkout response from a request and the result of a discount calculation. The
 * constructor stores both and, unless the discount context is missing or stopped or the request
 * does not ask for a cart, calls SetDiscountFields. That method copies the totals, creates the
 * outgoing coupon and the point-to-money pairs, analyses order-level discounts and turns each
 * discount basket item into a V_TicketItem. Combo and fixed-price package objects are cached per
 * composite group, so all items of one group share one package object. The remaining public
 * methods read the result and request on demand; GetCalculateDiscountResult can also rebuild the
 * shared context's pay methods to recompute reward points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.discount;
using cn.dalrerio.peltalin.checkout.domain;
using cn.dalrerio.peltalin.checkout.util;
using cn.dalrerio.peltalin.checkout.vo;
using PosCheckout.cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Domain.Objects;
using static PeltaLin.Domain.Objects.Ticket;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch;
using PromotionCoupon = PeltaLin.Domain.Objects.PromotionCoupon;
using PromotionComboGroup = cn.dalrerio.peltalin.checkout.domain.PromotionComboGroup;

namespace PeltaLin.CheckoutManage
{
    /// <summary>
    /// The computed properties are set only inside the constructor path, and the two package caches
    /// are filled during item building and never cleared.
    /// </summary>
    public class CheckoutResponseModel : ICheckoutResponseModel
    {
        /// <summary>
        /// DiscountType value, compared after an int cast in SetDiscountDetails; a composite of
        /// this type takes its type string from its ThirdDiscount instead of from the enum name.
        /// </summary>
        private const int ThirdPartyDiscountModelType = -10;

        private CheckoutRequestModel requestModel;
        private DiscountResult discountResult;
        private DiscountContext discountContext;

        private IProductExtendedPropertyRepository productExtendedPropertyRepository =
            ObjectsContainer.GetObject<IProductExtendedPropertyRepository>();

        /// <summary>
        /// Holds one combo package per composite group, so every basket item of the same group gets
        /// the same TicketItemPackage object and the same GroupBatchUId instead of a new one per
        /// item.
        /// </summary>
        private Dictionary<DiscountCompositeGroup, TicketItemPackage> ticketItemPackageDict =
            new Dictionary<DiscountCompositeGroup, TicketItemPackage>();

        /// <summary>
        /// Same caching as ticketItemPackageDict, but for fixed-price standard packages.
        /// </summary>
        private Dictionary<DiscountCompositeGroup, TicketItemStandardPackage> ticketItemStandardPackageDict =
            new Dictionary<DiscountCompositeGroup, TicketItemStandardPackage>();

        /// <summary>
        /// Used only when counting cart items, to read scale and timing attributes of each product.
        /// </summary>
        private IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
        /// <summary>
        /// Fetches categories for all basket products in a single call in BuildShoppingcartItems.
        /// </summary>
        private ICateRepository cateRepository = ObjectsContainer.GetObject<ICateRepository>();

        /// <summary>
        /// When the context is invalid or BuildShoppingcartItems is false in the request, every
        /// computed property keeps its default (zero or null), and methods such as GetUnpaidAmount
        /// then start from a zero OrderAmount.
        /// </summary>
        public CheckoutResponseModel(CheckoutRequestModel requestModel, DiscountResult discountResult)
        {
            this.requestModel = requestModel;
            this.discountResult = discountResult;
            // Invalid reads this field, so it must be assigned before the check on the next line.
            discountContext = discountResult.DiscountContext;
            if (Invalid() || !requestModel.BuildShoppingcart) return;
            SetDiscountFields();
        }

        #region Properties

        public CheckoutRequestModel RequestModel
        {
            get { return requestModel; }
        }

        public DiscountResult DiscountResult
        {
            get { return discountResult; }
        }

        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal OrderAmount { get; private set; }

        /// <summary>
        /// 零头
        /// </summary>
        public decimal? Rounding { get; private set; }

        public decimal? CustomerRewardPoint { get; private set; }

        public decimal TaxFee { get; private set; }

        public decimal ServiceFee { get; private set; }

        public List<V_TicketItem> ShoppintcartItems { get; private set; }

        public KeyValuePair<decimal, decimal>? CustomerMoneyFromPoint { get; private set; }

        /// <summary>
        /// 优惠后待支付积分对应使用金额
        /// </summary>
        public KeyValuePair<decimal, decimal>? OptimizationCustomerMoneyFromPoint { get; private set; }

        /// <summary>
        /// 购物车商品个数
        /// </summary>
        public decimal ItemCount { get; private set; }

        public PromotionCoupon OutCoupon { get; private set; }

        public decimal? ShippingFeeOrign { get; private set; }

        public List<TicketDiscountDetail> TicketDiscountDetails { get; private set; }

        #endregion

        /// <summary>
        /// True when there is no context or the engine set IsStopCalculate; it reads the context
        /// each time, which is why it is checked again at several later steps.
        /// </summary>
        public bool Invalid()
        {
            return discountContext == null || discountContext.IsStopCalculate;
        }

        /// <summary>
        /// 获取使用的优惠券
        /// </summary>
        public List<PromotionCoupon> GetUsedCoupons()
        {
            // Walks the request's coupons in order and keeps those whose code appears among the
            // codes the discount result actually used.
            var coupons = new List<PromotionCoupon>();

            var usedCouponCodes = discountResult.UsedCouponCodes;
            // Counts how often each code was used, e.g. used codes [A, A, B] give A→2 and B→1.
            var codeCountDict = usedCouponCodes.GroupBy(couponCode => couponCode)
                .ToDictionary(o => o.Key, o => o.Count());
            foreach (var couponCost in requestModel.GetCouponsOrSelectedCoupons())
            {
                var coupon = couponCost.PromotionCoupon;
                if (coupon == null) continue;

                // Coupons with enableCustomCode 1 can share a code, so each kept one uses up one
                // count; with used codes [A, A] and three such request coupons coded A, only the
                // first two are kept. The Contains test guarantees the key exists before the
                // indexer runs.
                if (coupon.enableCustomCode == 1 && usedCouponCodes.Contains(coupon.Code) && codeCountDict[coupon.Code] > 0)
                {
                    coupons.Add(coupon);
                    codeCountDict[coupon.Code]--;
                }
                else if (coupon.enableCustomCode != 1 && usedCouponCodes.Contains(coupon.Code))
                {
                    coupons.Add(coupon);
                }


            }

            return coupons;
        }

        /// <summary>
        /// 获取使用的优惠券详细信息
        /// </summary>
        public List<CouponDiscount> GetUsedCouponDiscountDetails()
        {
            // A null list from the result becomes an empty list, so callers can iterate without a
            // null check.
            return discountResult.getUsedCouponDiscounts() ?? new List<CouponDiscount>();
        }

        /// <summary>
        /// 获取出的优惠券
        /// </summary>
        public PromotionCoupon GetOutCoupon()
        {
            // Returns null when the result has no punched coupon or its code is null or empty.
            var coupon = discountResult.PunchCoupon;
            if (coupon == null || string.IsNullOrEmpty(coupon.Code)) return null;
            // Builds a new coupon that copies selected fields from the coupon template rather than
            // returning the template itself.
            var outCoupon = new PromotionCoupon();
            var promotionCoupon = coupon.PromotionCoupon;
            // The time-of-day window is copied only when it is non-zero, so a zero TimeSpan on the
            // template leaves the new object's own default.
            if (promotionCoupon.AvaliableBeginTime != TimeSpan.Zero)
            {
                outCoupon.AvaliableBeginTime = promotionCoupon.AvaliableBeginTime;
            }

            if (promotionCoupon.AvaliableEndTime != TimeSpan.Zero)
            {
                outCoupon.AvaliableEndTime = promotionCoupon.AvaliableEndTime;
            }

            outCoupon.AvaliableQuantity = promotionCoupon.AvaliableQuantity;
            outCoupon.CodeLength = promotionCoupon.CodeLength;
            outCoupon.CouponTemplate = promotionCoupon.CouponTemplate;
            outCoupon.Description = promotionCoupon.Description;
            outCoupon.EndDate = promotionCoupon.EndDate;
            outCoupon.Name = promotionCoupon.Name;
            outCoupon.StartDate = promotionCoupon.StartDate;
            outCoupon.Uid = promotionCoupon.Uid;
            // The code comes from the punched coupon, not from the template.
            outCoupon.Code = coupon.Code;
            return outCoupon;
        }

        /// <summary>
        /// 获取使用的预存卡
        /// </summary>
        public List<PrepaidCardCost> GetUsedPrepaidCards()
        {
            // Maps each prepaid card the result charged into a cost entry; a null result list
            // yields an empty list.
            var prepaidCards = DiscountResult.getPrepaidCardUseMoney();
            if (prepaidCards == null)
            {
                prepaidCards = new List<PrepaidCard>();
            }

            // Despite its name this is a list; card numbers are found by a linear search on UId.
            var prepaidCardDict = requestModel.PrepaidCards ?? new List<PrepaidCardDto>();
            var prepaidCardCosts = new List<PrepaidCardCost>();
            foreach (var prepaidCard in prepaidCards)
            {
                // Each entry gets a fresh id. Null real-use or usable amounts become 0, and the
                // card number is null when the request holds no card with that uid.
                prepaidCardCosts.Add(new PrepaidCardCost
                {
                    amount = prepaidCard.RealUseAmount ?? 0,
                    CanUseAmount = prepaidCard.CanUseAmount ?? 0,
                    id = UIdGenerator.CreateNew(),
                    prepaidCardUid = prepaidCard.Uid,
                    balance = prepaidCard.Balance,
                    CardNo = prepaidCardDict.FirstOrDefault(o => o.UId == prepaidCard.Uid)?.CardNumber
                });
            }

            return prepaidCardCosts;
        }


        /// <summary>
        /// 获取使用的储值卡
        /// </summary>
        public List<ShoppingCardCost> GetUsedshoppingCards()
        {
            // Maps each shopping card the result charged into a cost entry with a fresh id and
            // null amounts replaced by 0.
            var shoppingCards = new List<ShoppingCardCost>();

            var shoppingCardDtos = requestModel.GetShoppingCardsOrSelectedShoppingCards();

            // When the request has no shopping cards, an empty list is returned without consulting
            // the discount result.
            if (shoppingCardDtos == null || !shoppingCardDtos.Any())
            {
                return shoppingCards;
            }

            foreach (var shoppingCard in DiscountResult.getShoppingCardUseMoney())
            {
                shoppingCards.Add(new ShoppingCardCost
                {
                    Id = UIdGenerator.CreateNew(),
                    Amount = shoppingCard.RealUseAmount ?? 0,
                    CanUseAmount = shoppingCard.CanUseAmount ?? 0,
                    ShoppingCardUId = shoppingCard.Uid
                });
            }

            return shoppingCards;
        }

        /// <summary>
        /// 获取未支付金额
        /// </summary>
        public decimal GetUnpaidAmount()
        {
            // Unpaid amount is OrderAmount minus the pass-product discount with tax, minus the
            // deposit (a null deposit counts as 0); e.g. 100 − 10 − 20 = 70.
            var orderAmount = OrderAmount - discountResult.PassProductDiscountTotalAmountWithTax;
            var deposit = requestModel.Shoppingcart.Deposit.GetValueOrDefault();
            return orderAmount - deposit;
        }

        public decimal GetOrderAmount()
        {
            // Adds amounts from earlier partial payments, both the paid part and the still unpaid
            // part, to the result's total that excludes the pass discount.
            return discountResult.TotalAmountWithoutPassDiscount + requestModel.PartialPaidAmount +
                   requestModel.PartialPaidUnpaidAmount;
        }

        public decimal GetWipeZero()
        {
            // The full rounding amount, whether or not it is shared.
            return discountResult.Rounding;
        }

        public decimal GetUnsharedWipeZero()
        {
            // Exactly one of this and GetSharedWipeZero returns the rounding and the other returns
            // 0; e.g. rounding 0.30 without sharing gives 0.30 here and 0 there.
            return discountContext.IsShareRounding ? 0 : discountResult.Rounding;
        }

        public decimal GetSharedWipeZero()
        {
            return discountContext.IsShareRounding ? discountResult.Rounding : 0;
        }

        /// <summary>
        /// Scalar totals, the outgoing coupon and the point pairs are set first. The discount
        /// details and cart items are built only if the context is still valid; otherwise they stay
        /// null.
        /// </summary>
        private void SetDiscountFields()
        {
            OrderAmount = GetOrderAmount();
            Rounding = discountResult.Rounding;
            CustomerRewardPoint = discountResult.CustomerRewardPoint;
            TaxFee = discountResult.TaxFee;
            ServiceFee = discountResult.ServiceFee;
            OutCoupon = GetOutCoupon();
            SetCustomerMoneyFromPoint();
            if (Invalid()) return;
            // Must run before the cart items are built and before GetCalculateDiscountResult,
            // because it also sets ShippingFeeOrign.
            BuildOrderDiscountDetails();
            decimal shoppingOrderItemCount;
            ShoppintcartItems =
                BuildShoppingcartItems(requestModel.EnableSceneMarketing, out shoppingOrderItemCount);
            ItemCount = shoppingOrderItemCount;
        }

        /// <summary>
        /// Each pair holds (points applied, money those points cover). The request-based pair is
        /// set only when the request carries UsePoint, while the optimisation pair is always taken
        /// from the optimiser's ApplyingCustomerPoint result.
        /// </summary>
        public void SetCustomerMoneyFromPoint()
        {
            if (requestModel.UsePoint != null)
            {
                CustomerMoneyFromPoint = GetCustomerMoneyFromPointWithDiscountResult(discountResult);
            }

            OptimizationCustomerMoneyFromPoint =
                GetCustomerMoneyFromPointWithDiscountResult(discountResult.DiscountOptimization
                    .ApplyingCustomerPoint);
        }

        /// <summary>
        /// The parameter shadows the field, so the pair comes from whichever result is passed in.
        /// </summary>
        private KeyValuePair<decimal, decimal> GetCustomerMoneyFromPointWithDiscountResult(
            DiscountResult discountResult)
        {
            var point = discountResult.AppliedCustomerPoint;
            var moneyFromPoint = discountResult.AppliedMoneyFromCustomerPoint;

            return new KeyValuePair<decimal, decimal>(point, moneyFromPoint);
        }

        /// <summary>
        /// Returns the list and count cached by the constructor and computes nothing; both are null
        /// and 0 when no cart was built.
        /// </summary>
        public List<V_TicketItem> GetShoppingcartItems(out decimal orderItemCount)
        {
            orderItemCount = ItemCount;
            return ShoppintcartItems;
        }

        /// <summary>
        /// 获取购物车商品
        /// </summary>
        private List<V_TicketItem> BuildShoppingcartItems(bool enableSceneMarketing, out decimal orderItemCount)
        {
            // Gives items sequential Sort values starting at 0 and sums their counted quantity
            // into orderItemCount. Scene marketing matches are attached only when
            // enableSceneMarketing is true.
            var showOrder = 0;
            orderItemCount = 0;
            var shoppingcartItemList = new List<V_TicketItem>();
            SceneMarketingRuleMatchResult sceneMarketingRuleMatchResult = null;
            if (enableSceneMarketing)
            {
                sceneMarketingRuleMatchResult = discountResult.DiscountOptimization.SceneMarketingRuleMatchedBasketItems;
            }

            if (Invalid()) return shoppingcartItemList;

            // Loads categories for all basket products in one batch, which
            // GetShoppingcartItemCount then searches per item.
            var cates = cateRepository.GetCateByProductUIds(discountResult.DiscountBasketItems
                .Select(o => o.ProductUid).ToArray());
            foreach (var item in discountResult.DiscountBasketItems)
            {
                // If the context becomes invalid mid-loop, the items built so far are kept and
                // returned.
                if (Invalid()) break;
                var compositeGroup = item.getMasterDiscountCompositeGroup();
                // Every basket item must be a NormalBasketItem; the direct cast throws otherwise.
                var shoppingcartItem = SetShoppingcartItem((NormalBasketItem)item, compositeGroup);
                SetMatchSceneMarketingRules(shoppingcartItem, sceneMarketingRuleMatchResult);
                shoppingcartItemList.Add(shoppingcartItem);
                // Sort is set after Add; this still works because the list holds the same object.
                shoppingcartItem.Sort = showOrder++;
                orderItemCount += GetShoppingcartItemCount(shoppingcartItem, cates);
            }

            // Paid items from earlier partial payments are appended without a Sort value and are
            // not included in orderItemCount.
            shoppingcartItemList.AddRange(requestModel.GetPaidItems());
            return shoppingcartItemList;
        }

        /// <summary>
        /// Returns how much an item adds to the cart's item count: usually its quantity, but 1 or 0
        /// for the product kinds below.
        /// </summary>
        private decimal GetShoppingcartItemCount(V_TicketItem shoppingcartItem, IEnumerable<Cate> cates)
        {
            // For product uid 9998, the count is 1 when NotBarcodeProductType is 2, and its
            // quantity otherwise.
            if (shoppingcartItem.ProductUId == 9998L)
            {
                var notBarcodeProductType = (int?)shoppingcartItem.BelongProduct?.NotBarcodeProductType;
                if (notBarcodeProductType == 2)
                {
                    return 1;
                }

                return shoppingcartItem.Quantity;
            }

            // This product uid contributes nothing to the count.
            if (shoppingcartItem.ProductUId == 999912388869479999L)
            {
                return 0;
            }

            var p = productRepository.GetProductCommonAttributeByProductUId(shoppingcartItem.ProductUId);
            var isWeighProduct = productRepository.IsWeighProduct(shoppingcartItem.ProductUId);
            var cate = cates.FirstOrDefault(o => o.ProductUId == shoppingcartItem.ProductUId);
            // A barcode-scale product that is neither timed nor weighed and whose category has
            // isCounting 0 counts as one item; e.g. a quantity of 2.5 adds 1.
            if (!p.GetIsTimingProduct() && !isWeighProduct && p?.isBarcodeScale == 1 && cate?.isCounting == 0)
            {
                return 1;
            }

            return shoppingcartItem.Quantity;
        }


        /// <summary>
        /// 设置购物车商品属性
        /// </summary>
        private V_TicketItem SetShoppingcartItem(NormalBasketItem basketItem, DiscountCompositeGroup compositeGroup)
        {
            // Order matters here. Values assigned after CopyForm override anything it copied.
            // SetBuyPriceForNoneBarcode reads PromotionalPrice, so it follows that assignment.
            // SetStandardPackageInfo runs after SetPackageInfo, so its group ids win when both
            // exist. SetUsedCustomerPassProduct reads Package, so it follows SetPackageInfo.
            var shoppingcartItem = new V_TicketItem();
            var product = shoppingcartItem.BelongProduct;
            shoppingcartItem.PromotionalPrice = basketItem.getSellPriceAfterDiscount();
            shoppingcartItem.PromotionalMoney = basketItem.getTotalMoney();
            shoppingcartItem.Price = basketItem.SellPrice;
            shoppingcartItem.Quantity = basketItem.Quantity;
            shoppingcartItem.NonCouponDiscountMoney = basketItem.getNonCouponDiscountMoney();
            SetItemPropertyFromOldItem(basketItem, shoppingcartItem);
            SetBuyPriceForNoneBarcode(shoppingcartItem);
            SetPackageInfo(shoppingcartItem, compositeGroup);
            SetStandardPackageInfo(shoppingcartItem, compositeGroup);
            SetUsedCustomerPassProduct(basketItem, shoppingcartItem);
            SetDiscountDetails(basketItem, shoppingcartItem);
            SetProductAttributeDiscount(basketItem, shoppingcartItem);
            shoppingcartItem.ProductUId = basketItem.ProductUid;
            // 0 marks an item that belongs to no composite group.
            shoppingcartItem.PromotionRuleUId =
                compositeGroup == null ? 0 : compositeGroup.DiscountModel.PromotionRuleConfiguration.PromotionRule.Uid;
            shoppingcartItem.BatchAddUid = basketItem.BatchUid;
            shoppingcartItem.DisableDiscount = basketItem.ManualRecoveryPrice;
            shoppingcartItem.Discount = basketItem.Discount;
            // Absent values default to a customer discount of 0 and a manual discount of 100.
            shoppingcartItem.CustomerDiscount = basketItem.CustomerDiscount ?? 0;
            shoppingcartItem.ManualDiscount = basketItem.ManualDiscount ?? 100;
            shoppingcartItem.ManualPrice = basketItem.ManualPrice;
            shoppingcartItem.ManualAmount = basketItem.ManualAmount;
            shoppingcartItem.SellPriceWithoutTax = basketItem.SellPrice;
            shoppingcartItem.TaxFee = basketItem.getTotalTaxMoney();
            shoppingcartItem.AdditionalPrice = basketItem.getTotalAdditionalPriceWithTax();
            // The discounted additional price starts equal to the undiscounted one; per-attribute
            // discounted prices are set in Tags instead.
            shoppingcartItem.DiscountedAdditionalPrice = shoppingcartItem.AdditionalPrice;
            shoppingcartItem.TotalOriginalPriceWithTax = basketItem.getTotalOriginalPrice();
            shoppingcartItem.TotalOriginalPriceWithoutTax = basketItem.getTotalOriginalPrice();
            shoppingcartItem.TotalTaxPrice = basketItem.getTotalTaxPrice();
            shoppingcartItem.TotalOriginalMoney = basketItem.getTotalOriginalMoney();
            shoppingcartItem.TotalBusiDiscountMoney = basketItem.getTotalBusiDiscountMoney();
            shoppingcartItem.TotalBusiDiscountPrice = basketItem.getTotalBusiDiscountPrice();
            shoppingcartItem.TotalBusiMoney = basketItem.getTotalBusiMoneyExceptFinaOffset();
            shoppingcartItem.TotalBusiPrice = basketItem.getTotalBusiPriceExceptFinaOffset();
            shoppingcartItem.TotalUnpaidAmount = basketItem.getTotalBusiMoneyWithoutExceptFinaOffset();

            return shoppingcartItem;
        }

        /// <summary>
        /// Only items with no product, a null barcode or the "NullCodeProduct" marker get buyPrice
        /// set to the promotional price. A missing product is created and attached for this, and
        /// items with a real barcode keep their buyPrice.
        /// </summary>
        private void SetBuyPriceForNoneBarcode(V_TicketItem shoppingcartItem)
        {
            var product = shoppingcartItem.BelongProduct;
            if (product == null || product.barcode == null || product.barcode == "NullCodeProduct")
            {
                if (product == null)
                {
                    product = new Product();
                    shoppingcartItem.BelongProduct = product;
                }

                product.buyPrice = shoppingcartItem.PromotionalPrice;
            }
        }

        /// <summary>
        /// Reads the first entry of the "shoppingcartItem" merge data in the basket item's property
        /// bag. If that entry or any additional price item is missing, Tags keeps whatever CopyForm
        /// set.
        /// </summary>
        private void SetProductAttributeDiscount(NormalBasketItem basketItem, V_TicketItem shoppingcartItem)
        {
            var propertyMergeData = basketItem.PropertyBag.getProperty("shoppingcartItem") as PropertyMergeData;
            if (propertyMergeData == null || propertyMergeData.Data == null || !propertyMergeData.Data.Any())
            {
                return;
            }

            var v_TicketItem = propertyMergeData.Data.FirstOrDefault() as V_TicketItem;
            if (v_TicketItem == null || !basketItem.AdditionalPriceItems.Any())
            {
                return;
            }

            // Keeps only tags whose packageUid matches one of the item's additional price items. A
            // null Tags list still replaces the copied Tags with an empty list.
            var tags = v_TicketItem.Tags?.FindAll(o => basketItem.AdditionalPriceItems.Any(p => p.PackageUid == o.packageUid));
            var attributes = new List<ProductAttribute>();
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    // Each tag is cloned before its prices change, so the source item's tags stay
                    // untouched.
                    var temp = tag.Clone();
                    var attrDiscountedPrice = basketItem.AdditionalPriceItems
                        .FirstOrDefault(o => o.Key == tag.uid.ToString())
                        ?.getOneDiscountedPrice();
                    // The unit discounted price comes from the additional price item keyed by the
                    // tag uid's string form. When no such item exists, it falls back to the total
                    // additional price for that key.
                    temp.discountPrice =
                        attrDiscountedPrice ?? basketItem.getTotalAdditionalPrice(null, null, tag.uid.ToString());
                    temp.discountMoney =
                        basketItem.getTotalAdditionalMoney(null, null, tag.uid.ToString());
                    attributes.Add(temp);
                }
            }

            shoppingcartItem.Tags = attributes;
        }

        /// <summary>
        /// Adds one detail per grouped discount composite. A null composite list leaves the item
        /// with an empty detail list.
        /// </summary>
        private void SetDiscountDetails(BasketItem basketItem, V_TicketItem shoppingcartItem)
        {
            var _100 = 100;
            var details = new List<TicketItemDiscountDetail>();
            var discountComposites = basketItem.groupDiscountComposites();
            if (discountComposites != null)
            {
                foreach (var discountComposite in discountComposites)
                {
                    details.Add(new TicketItemDiscountDetail
                    {
                        discountType = (int)discountComposite.DiscountType == ThirdPartyDiscountModelType
                            ? discountComposite.ThirdDiscount.discountType
                            : discountComposite.DiscountType.ToString(),
                        discountAmount = discountComposite.DiscountPrice,
                        discountTotalAmount = discountComposite.DiscountMoney,
                        credentialAmount = discountComposite.CredentialPrice,
                        credentialTotalAmount = discountComposite.CredentialMoney,
                        discountRate = discountComposite.Discount,
                        discountRuleUid = discountComposite.PromotionRuleUid,
                        promotionRuleUserId = discountComposite.PromotionRuleUserId,
                        customerPrivilegeCardItemId = discountComposite.CustomerPrivilegeCardItemId,
                        isOpenIncome = discountComposite.IsOpenIncome,
                        isCoupon = discountComposite.IsOpenIncome,
                        isThirdRuleDiscount = discountComposite.ThirdDiscount != null &&
                                              discountComposite.ThirdDiscount.ruleItem != null,
                        thirdDiscount = discountComposite.ThirdDiscount
                    });
                }

                // An item restored to its original price by hand also gets a "NONE" detail with
                // zero amounts and rate 100, added only when the composite list is not null.
                if (basketItem.ManualRecoveryPrice)
                {
                    details.Add(new TicketItemDiscountDetail
                    {
                        discountType = "NONE",
                        discountAmount = 0,
                        discountTotalAmount = 0,
                        credentialAmount = 0,
                        credentialTotalAmount = 0,
                        discountRate = _100
                    });
                }
            }

            shoppingcartItem.DiscountDetails = details;
        }

        private void SetPackageInfo(V_TicketItem shoppingcartItem, DiscountCompositeGroup compositeGroup)
        {
            // Package is assigned even when null, which clears any value copied from the old item;
            // group ids change only when a package exists.
            var 套餐信息 = InitPackageInfo(compositeGroup);
            shoppingcartItem.Package = 套餐信息;
            if (套餐信息 != null)
            {
                shoppingcartItem.GroupUId = 套餐信息.PromotionComboGroupUId;
                shoppingcartItem.GroupBatchUId = 套餐信息.GroupBatchUId;
            }
        }

        /// <summary>
        /// Returns null for no group or a group that is not PROMOTION_COMBO. For a group already
        /// cached, TryGetValue supplies the shared package and the block is skipped, so later items
        /// reuse the first item's package and batch uid.
        /// </summary>
        private TicketItemPackage InitPackageInfo(DiscountCompositeGroup compositeGroup)
        {
            TicketItemPackage ticketItemPackage = null;
            if (compositeGroup != null && compositeGroup.DiscountModel.DiscountModelType == DiscountModelType.PROMOTION_COMBO
                                       && !ticketItemPackageDict.TryGetValue(compositeGroup, out ticketItemPackage))
            {
                var expectedMatchedRuleItem = compositeGroup.ExpectedRuleItems.FirstOrDefault(o =>
                    o.ExpectedRuleItem.DiscountType == DiscountModelType.PROMOTION_COMBO);
                ticketItemPackage = new TicketItemPackage();
                var promotionComboGroup = (PromotionComboGroup)compositeGroup.DiscountModel.PromotionRuleConfiguration;
                ticketItemPackage.PromotionRuleUid = compositeGroup.DiscountModel.PromotionRuleConfiguration
                    .PromotionRule.Uid;
                ticketItemPackage.Uid = Guid.NewGuid().ToString("N");
                ticketItemPackage.PromotionComboGroupUId = promotionComboGroup.Uid;
                ticketItemPackage.GroupBatchUId = UIdGenerator.CreateNew();
                ticketItemPackage.Qty = compositeGroup.UseCount;
                ticketItemPackage.ThirdPartySkuCode = promotionComboGroup.ThirdPartySkuCode;
                // Price is the group's total money, and SellPrice is Price divided by UseCount,
                // rounded by NumberUtil.getPriceAfterRound; e.g. 59.97 over 3 gives 19.99.
                // SellPrice is null when the count is 0.
                ticketItemPackage.Price = compositeGroup.getTotalMoney(default(SubjectType));
                ticketItemPackage.SellPrice = ticketItemPackage.Qty > 0
                    ? (decimal?)NumberUtil.getPriceAfterRound(ticketItemPackage.Price / ticketItemPackage.Qty)
                    : null;
                ticketItemPackage.OriSellPrice = promotionComboGroup.ComboPrice;
                ticketItemPackage.Name = promotionComboGroup.ComboName;
                ticketItemPackage.ExpectQty = compositeGroup.getExpectedQuantity();
                // The package is cached before the split/merge and bind-item steps; later changes
                // are still seen by all items because they share the reference.
                ticketItemPackageDict[compositeGroup] = ticketItemPackage;
                // When the matched rule item carries a package from an earlier calculation, each
                // group item info with a quantity merges or splits its data from that package into
                // the new one.
                if (expectedMatchedRuleItem?.ExpectedRuleItem != null)
                {
                    var expectedTicketItemPackage = expectedMatchedRuleItem.ExpectedRuleItem.PropertyBag
                        .getProperty("TicketItemPackage") as TicketItemPackage;
                    if (expectedTicketItemPackage != null)
                    {
                        foreach (var item in expectedTicketItemPackage.GroupItemAdditionalInfos)
                        {
                            if (item is IShoppingcartGroupItemAdditionalInfoWithQuantity shoppingcartGroupItemAdditionalInfoWithQuantity)
                            {
                                shoppingcartGroupItemAdditionalInfoWithQuantity.CheckoutGroupSplitMerge(
                                    ticketItemPackage, expectedTicketItemPackage, compositeGroup,
                                    expectedMatchedRuleItem.ExpectedRuleItem.PropertyBag);
                            }
                        }
                    }
                }

                // Only the first bind item of the matched rule supplies coupon, extension, packing
                // and old batch data.
                var expectedMatchingBindItem =
                    expectedMatchedRuleItem?.BindItemDict?.FirstOrDefault().Key;
                if (expectedMatchingBindItem != null)
                {
                    ticketItemPackage.ThirdCouponInfo =
                        expectedMatchingBindItem.PropertyBag.getProperty("ThirdCouponInfo") as
                            ThirdCouponInfo;
                    ticketItemPackage.TicketItemPackageExtend =
                        expectedMatchingBindItem.PropertyBag.getProperty("TicketItemPackageExtend") as
                            TicketItemPackageExtend;
                    ticketItemPackage.IsProductPacked =
                        ((bool?)expectedMatchingBindItem.PropertyBag.getProperty("IsProductPacked")).GetValueOrDefault();
                    var oldGroupBatchUId = (long?)expectedMatchingBindItem.PropertyBag.getProperty("groupBatchUid");
                    // When the bind item matched as many times as the group is now used, the old
                    // batch uid is reused (or the new one kept if absent). Otherwise, for a bind
                    // item matched outside the normal basket, the new uid stays and the old one
                    // goes to OldGroupBatchUId.
                    if (expectedMatchingBindItem.MatchCount == compositeGroup.UseCount)
                    {
                        ticketItemPackage.GroupBatchUId = oldGroupBatchUId ?? ticketItemPackage.GroupBatchUId;
                    }
                    else if (expectedMatchingBindItem.MatchType != ExpectMatchBasketType.NORMAL_BASKET)
                    {
                        ticketItemPackage.OldGroupBatchUId =
                            oldGroupBatchUId ?? ticketItemPackage.GroupBatchUId;
                    }
                }
            }

            return ticketItemPackage;
        }

        private void SetStandardPackageInfo(V_TicketItem shoppingcartItem, DiscountCompositeGroup compositeGroup)
        {
            // StandardPackage and group ids are written only when a package exists. They then
            // override the ids SetPackageInfo may have set, and otherwise leave the copied values.
            var 海鲜套餐信息 = InitStandardPackageInfo(compositeGroup);
            if (海鲜套餐信息 != null)
            {
                shoppingcartItem.StandardPackage = 海鲜套餐信息;
                shoppingcartItem.GroupUId = 海鲜套餐信息.PromotionComboGroupUId;
                shoppingcartItem.GroupBatchUId = 海鲜套餐信息.GroupBatchUId;
            }
        }

        /// <summary>
        /// Handles only packageFixedPrice groups, with the same per-group caching as
        /// InitPackageInfo. Qty is the expected quantity, and SellPrice is Price / Qty without
        /// rounding.
        /// </summary>
        private TicketItemStandardPackage InitStandardPackageInfo(DiscountCompositeGroup compositeGroup)
        {
            TicketItemStandardPackage ticketItemStandardPackage = null;
            if (compositeGroup != null && compositeGroup.DiscountModel.DiscountModelType ==
                DiscountModelType.packageFixedPrice && !ticketItemStandardPackageDict.TryGetValue(compositeGroup,
                    out ticketItemStandardPackage))
            {
                ticketItemStandardPackage = new TicketItemStandardPackage();
                ticketItemStandardPackage.PromotionRuleUid =
                    compositeGroup.DiscountModel.PromotionRuleConfiguration.PromotionRule.Uid;
                // A standard package records no combo group uid, so items in it get GroupUId 0.
                ticketItemStandardPackage.PromotionComboGroupUId = 0;
                ticketItemStandardPackage.GroupBatchUId = UIdGenerator.CreateNew();
                ticketItemStandardPackage.Qty = compositeGroup.getExpectedQuantity();
                ticketItemStandardPackage.Price = compositeGroup.getTotalMoney();
                ticketItemStandardPackage.SellPrice = ticketItemStandardPackage.Price / ticketItemStandardPackage.Qty;
                ticketItemStandardPackage.Name = "宴会套餐";
                var expectedMatchedRuleItem = compositeGroup.ExpectedRuleItems?.FirstOrDefault(t =>
                    t.ExpectedRuleItem != null && t.ExpectedRuleItem.DiscountType == 
                                                             DiscountModelType.packageFixedPrice);
                // OriginalAmount comes from the expected price of the first bind item of the first
                // matching rule item; it stays unset when none exists.
                if (expectedMatchedRuleItem != null)
                {
                    var expectedMatchingBindItem = expectedMatchedRuleItem.
                        ExpectedRuleItem?.BindItems?.FirstOrDefault();
                    if (expectedMatchingBindItem != null)
                    {
                        ticketItemStandardPackage.OriginalAmount = expectedMatchingBindItem.ExpectPrice;
                    }
                }
                ticketItemStandardPackageDict[compositeGroup] = ticketItemStandardPackage;

            }

            return ticketItemStandardPackage;
        }
        /// <summary>
        /// Collects a rule for every match result item that contains a basket item with the same
        /// product uid, so all cart lines of one product get the same rules. The item is left
        /// untouched when there are no results.
        /// </summary>
        private void SetMatchSceneMarketingRules(V_TicketItem shoppingcartItem,
            SceneMarketingRuleMatchResult sceneMarketingRuleMatchResult)
        {
            if (sceneMarketingRuleMatchResult != null && sceneMarketingRuleMatchResult.Items != null &&
                sceneMarketingRuleMatchResult.Items.Count > 0)
            {
                List<MatchSceneMarketingRule> matchSceneMarketingRules = new List<MatchSceneMarketingRule>();
                foreach (var sceneMarketingRuleMatchResultItem in sceneMarketingRuleMatchResult.Items)
                {
                    if (sceneMarketingRuleMatchResultItem.BasketItems.Any(o =>
                            o.ProductUid == shoppingcartItem.ProductUId) &&
                        sceneMarketingRuleMatchResultItem.SceneMarketingRule != null)
                    {
                        matchSceneMarketingRules.Add(new MatchSceneMarketingRule
                        {
                            RuleUId = sceneMarketingRuleMatchResultItem.SceneMarketingRule.Uid,
                            RuleUserId = sceneMarketingRuleMatchResultItem.SceneMarketingRule.UserId
                        });
                    }
                }

                shoppingcartItem.MatchSceneMarketingRules = matchSceneMarketingRules;
            }
        }

        /// <summary>
        /// Does the same for already built ticket items, always reading the optimiser's result
        /// whatever EnableSceneMarketing says. Each item gets a fresh list, possibly empty, that
        /// replaces its previous one.
        /// </summary>
        public void SetMatchSceneMarketingRules(IEnumerable<TicketItem> ticketItems)
        {
            var sceneMarketingRuleMatchResult =
                discountResult.DiscountOptimization.SceneMarketingRuleMatchedBasketItems;
            if (sceneMarketingRuleMatchResult != null && sceneMarketingRuleMatchResult.Items != null &&
                sceneMarketingRuleMatchResult.Items.Count > 0)
            {
                foreach (var ticketItem in ticketItems)
                {
                    List<MatchSceneMarketingRule> matchSceneMarketingRules = new List<MatchSceneMarketingRule>();
                    foreach (var sceneMarketingRuleMatchResultItem in sceneMarketingRuleMatchResult.Items)
                    {
                        if (sceneMarketingRuleMatchResultItem.BasketItems.Any(o =>
                                o.ProductUid == ticketItem.ProductUId) &&
                            sceneMarketingRuleMatchResultItem.SceneMarketingRule != null)
                        {
                            matchSceneMarketingRules.Add(new MatchSceneMarketingRule
                            {
                                RuleUId = sceneMarketingRuleMatchResultItem.SceneMarketingRule.Uid,
                                RuleUserId = sceneMarketingRuleMatchResultItem.SceneMarketingRule.UserId
                            });
                        }
                    }

                    ticketItem.MatchSceneMarketingRules = matchSceneMarketingRules;
                }
            }
        }

        /// <summary>
        /// Records the customer pass product applied to this item. For package items the uid is set
        /// on the shared package and on the item only while the package has none, so later items of
        /// the same package do not get their own uid set.
        /// </summary>
        private void SetUsedCustomerPassProduct(BasketItem basketItem, V_TicketItem shoppingcartItem)
        {
            var compositeGroup = basketItem.AppliedCustomerPassProductGroup;
            if (compositeGroup != null)
            {
                var package = shoppingcartItem.Package;
                var uid = compositeGroup.DiscountModel.PromotionRuleConfiguration.CustomerPassProduct.Uid;
                if (package != null)
                {
                    if (package.AppliedCustomerPassProductUid == 0)
                    {
                        shoppingcartItem.AppliedCustomerPassProductUid = uid;
                        package.AppliedCustomerPassProductUid = uid;
                    }
                }
                else
                {
                    shoppingcartItem.AppliedCustomerPassProductUid = uid;
                }
            }
        }

        private void SetItemPropertyFromOldItem(NormalBasketItem basketItem, V_TicketItem shoppingcartItem)
        {
            shoppingcartItem.CopyForm(basketItem);
        }

        /// <summary>
        /// The point pair prefers the request-based pair, then the optimisation pair, then (0, 0).
        /// </summary>
        public V_CalculateDiscountResult GetCalculateDiscountResult(
            List<IPayment> selectedPayments = null)
        {
            var customerMoneyFromPoint =
                CustomerMoneyFromPoint ?? OptimizationCustomerMoneyFromPoint ?? default(KeyValuePair<decimal, decimal>);
            if (selectedPayments != null)
            {
                // Passing payments mutates the shared discount context and replaces
                // CustomerRewardPoint, so later calls without payments return the recalculated
                // value.
                var pointCalculator = new CustomerPointCalculator(discountContext, discountResult);
                // Pay methods are rebuilt from the selected payments so that reward points are
                // worked out from them. For a payment package, each successful payment is added
                // with its own PayAmount.
                discountContext.Paymethods.Clear();
                foreach (var selectedPayment in selectedPayments)
                {
                    if (selectedPayment is IPaymentPackage paymentPackage)
                    {
                        // A package with null SuccessPayments adds no pay method.
                        if (paymentPackage.SuccessPayments != null)
                        {
                            foreach (var payment in paymentPackage.SuccessPayments)
                            {
                                discountContext.Paymethods.Add(new Paymethod
                                {
                                    Code = payment.GetPaymentCode(), Amount = payment.PayAmount
                                });
                            }
                        }
                    }
                    else
                    {
                        discountContext.Paymethods.Add(new Paymethod
                        {
                            Code = selectedPayment.GetPaymentCode(), Amount = selectedPayment.PayAmount
                        });
                    }

                }

                // Replaces the reward point set in the constructor with one based on the rebuilt
                // pay methods.
                CustomerRewardPoint = pointCalculator.calculatePoint();
            }

            return new V_CalculateDiscountResult
            {
                Rounding = Rounding,
                ServiceFee = ServiceFee,
                TaxFee = TaxFee,
                CustomerRewardPoint = CustomerRewardPoint,
                Coupon = OutCoupon,
                AppliedCustomerPoint = customerMoneyFromPoint.Key,
                AppliedCustomerMoneyFromPoint = customerMoneyFromPoint.Value,
                ShippingFeeOrign = ShippingFeeOrign
            };
        }

        /// <summary>
        /// 获取一组最优优惠券组合
        /// </summary>
        public IEnumerable<CombineResult> GetOptimalCoupons(List<CouponDto> coupons, out bool isOverLimit)
        {
            // Converts the DTOs into engine coupons and lets the optimiser return its
            // combinations; isOverLimit is set by the optimiser.
            var discountCoupons = coupons.Select(o => new Coupon
                { Code = o.Code, ExpiredDate = o.EndTime, PromotionCouponUid = o.CouponUId }).ToList();
            return discountResult.DiscountOptimization.getCombineCouponRules(discountCoupons, out isOverLimit);

        }

        /// <summary>
        /// 获取消费达标集合
        /// </summary>
        public List<PromotionMatch> GetPromotionMatchs()
        {
            // Delegates to the shared calculator with this response's context and result.
            return PromotionMatchCalculator.Instance.calculate(discountContext, discountResult);
        }

        /// <summary>
        /// 获取优惠明细项集合
        /// </summary>
        public List<DiscountDisplayItem> GetDiscountItems()
        {
            // Delegates to the shared displayer with this response's context and result.
            return DiscountDisplayor.Instance.getDisplays(discountContext, discountResult);
        }

        public decimal GetOriginalAmount()
        {
            // Adds the original amount of earlier partial payments to the basket's original total.
            return DiscountResult.TotalBasketOriginalAmount + requestModel.PartialPaidOriginalAmount;
        }

        private void BuildOrderDiscountDetails()
        {
            // Turns each discount analysis into an order-level detail. isOpenIncome and isCoupon
            // are true exactly when the finance offset amount is non-zero.
            var discountAnalysor = new DiscountAnalysor(discountContext, discountResult);
            var discounts = discountAnalysor.analyze();
            List<TicketDiscountDetail> ticketDiscountDetails = new List<TicketDiscountDetail>();
            foreach (var discountAnalysis in discounts)
            {
                ticketDiscountDetails.Add(new TicketDiscountDetail
                {
                    activityName = discountAnalysis.ActivityName,
                    activityType = (int)discountAnalysis.ActivityType,
                    promotionRuleUserId = discountAnalysis.RuleUserId,
                    promotionRuleUid = discountAnalysis.RuleUid,
                    discountTimes = discountAnalysis.UsedTimes,
                    discountTotalAmount = discountAnalysis.DiscountAmount,
                    customerPrivilegeCardItemId = discountAnalysis.CustomerPrivilegeCardItemId,
                    BusiDiscountMoneyOfFinaOffset = discountAnalysis.BusiDiscountMoneyOfFinaOffset,
                    isOpenIncome = discountAnalysis.BusiDiscountMoneyOfFinaOffset != default(decimal),
                    isCoupon = discountAnalysis.BusiDiscountMoneyOfFinaOffset != default(decimal)
                });
                // For an activity of type 物流运费, the analysis's original amount is stored in
                // ShippingFeeOrign; if there are several, the last one wins.
                if (discountAnalysis.ActivityType == ActivityType.物流运费)
                {
                    ShippingFeeOrign = discountAnalysis.OriginalAmount;
                }
            }
            TicketDiscountDetails = ticketDiscountDetails;
        }

        /// <summary>
        /// 获取收入的优惠金额
        /// </summary>
        public decimal GetTotalBusiDiscountMoney()
        {
            // Read straight from the discount result on each call; nothing is cached.
            return DiscountResult.getTotalBusiDiscountMoneyOfFinaOffset();
        }

        /// <summary>
        /// 获取收入不包含优惠金额
        /// </summary>
        public decimal GetTotalBusiMoney()
        {
            // Read straight from the discount result on each call; nothing is cached.
            return DiscountResult.getTotalBusiMoneyExceptFinaOffset();
        }
    }
}
