/*
 * Turns a point-of-sale ticket, the current customer and the requested payments, coupons, cards
 * and order-level adjustments into a DiscountContext for the discount engine. Reset is the entry
 * point: it stops any running session, builds a fresh context, then fills it in a fixed order:
 * basket items, pass products, prepaid and shopping cards, payments, customer, coupons,
 * third-party coupons, privilege cards, order discount and promotion limits. Settings made through
 * the public properties and the SetUseThirdCoupons, SetThirdDiscountRules and rounding setters
 * only take effect at the next Reset. While the basket is built, combo and standard-package
 * groupings are written into the expected matching rule, and paid ticket lines are set aside for
 * GetPaidItems. Reset holds a lock on asyncState and a thread database connection for the whole
 * build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.discount;
using cn.dalrerio.peltalin.checkout.domain;
using cn.dalrerio.peltalin.checkout.util;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using PosTouch;
using PosCheckout.cn.dalrerio.peltalin.checkout.vo;
using DiscountType = cn.dalrerio.peltalin.checkout.vo.DiscountType;
using Customer = PeltaLin.Domain.Objects.Customer;
using CustomerPrivilegeCard = PeltaLin.Domain.Objects.CustomerPrivilegeCard;
using CustomerPassProduct = PeltaLin.Domain.Objects.CustomerPassProduct;
using Paymethod = cn.dalrerio.peltalin.checkout.vo.Paymethod;
using PrepaidCardRule = PeltaLin.Domain.Objects.PrepaidCardRule;
using ShoppingCardBasis = PeltaLin.Domain.Objects.ShoppingCardBasis;
using ShoppingCardProductSelectionRule = PeltaLin.Domain.Objects.ShoppingCardProductSelectionRule;
using ShoppingCardProductSelectionRuleItem = PeltaLin.Domain.Objects.ShoppingCardProductSelectionRuleItem;
using ShoppingcartExternalInfo = PosTouch.ShoppingcartExternalInfo;
using Product = PeltaLin.Domain.Objects.Product;
using PromotionLimit = cn.dalrerio.peltalin.checkout.vo.PromotionLimit;
using PromotionCoupon = PeltaLin.Domain.Objects.PromotionCoupon;

namespace PeltaLin.CheckoutManage
{
    /// <summary>
    /// Holds checkout request options between Reset calls and exposes the last built
    /// DiscountContext. Shoppingcart, Customer and DiscountContext are only replaced inside Reset,
    /// so they describe the most recent build.
    /// </summary>
    public class CheckoutRequestModel
    {
        /// <summary>
        /// Repositories are resolved once from ObjectsContainer when the model is constructed, so
        /// the container must be set up before any instance is created.
        /// </summary>
        private readonly ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        private readonly IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
        private readonly IUserConfigRepository configRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
        private readonly IProductExtendedPropertyRepository productExtendedPropertyRepository = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>();
        private readonly IProductTagRepository productTagRepository = ObjectsContainer.GetObject<IProductTagRepository>();
        private readonly IProductBrandRepository productBrandRepository = ObjectsContainer.GetObject<IProductBrandRepository>();
        private readonly IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        /// <summary>
        /// Cached wrap of the ticket's own coupons, built lazily by GetCouponsOrSelectedCoupons and
        /// cleared at each Reset so a new ticket is never served stale coupons.
        /// </summary>
        private IEnumerable<CouponCost> selectedCoupons;
        /// <summary>
        /// Set through SetUseThirdCoupons and read during Reset by both
        /// GetThirdCouponPromotionComboGroupBatchUid and UseThirdCoupons, so it must be set before
        /// Reset to take effect.
        /// </summary>
        private List<CommonCoupon> usedThirdCoupons;
        /// <summary>
        /// Copied onto the context as ThirdDiscountRules at every Reset, even when third-coupon
        /// processing is switched off by configuration.
        /// </summary>
        private List<ThirdDiscountRule> thirdDiscountRules;

        /// <summary>
        /// Defaults make SetOrderDiscount fall through to EntireDiscount with 100, and leave point
        /// use unset so the customer's whole balance is offered.
        /// </summary>
        public CheckoutRequestModel()
        {
            // 100 is the same value CustomerDiscount returns when customer discounts are disabled
            // on the ticket; it is what the engine receives as EntireDiscount unless an amount or
            // reduction is requested.
            RequestOrderDiscount = 100;
            RequestOrderAmount = null;
            RequestReductionAmount = Decimal.Zero;
            BuildShoppingcart = true;
            // Null means "use the customer's whole point balance" in GetUsePointOrAutoUsePoint;
            // zero means use none.
            UsePoint = null;
        }

        /// <summary>
        /// Selects SalesType.REFUND instead of SALE when the context is created.
        /// </summary>
        public bool RefundMode { get; set; }

        /// <summary>
        /// When set, wins over both the global and the per-request additional order date as the
        /// discount date.
        /// </summary>
        public DateTime? CheckoutTime { get; set; }

        public RoundingType? RoundingMode { get; set; }

        public RoundingType? ManualRoundingMode { get; set; }

        /// <summary>
        /// When non-null, CreateDiscountContext passes this fixed amount and skips both
        /// rounding-mode branches entirely.
        /// </summary>
        public decimal? RoundingMoney { get; set; }

        /// <summary>
        /// Replaced only by Reset, which reads its Items, coupons, cards and expected promotion
        /// rule to build the basket.
        /// </summary>
        public V_Ticket Shoppingcart { get; private set; }

        public Customer Customer { get; private set; }

        /// <summary>
        /// When false, ServiceFeeRate is left unset on the context; the tax rate is applied either
        /// way.
        /// </summary>
        public bool EnableUseServiceFeeRate { get; set; } = true;

        /// <summary>
        /// An explicit selection here overrides the ticket's own selected privilege cards in
        /// UsePrivilegeCards.
        /// </summary>
        public IEnumerable<CustomerPrivilegeCard> SelectedCustomerPirvilegeCards { get; set; }

        public decimal RequestOrderDiscount { get; set; }

        /// <summary>
        /// A non-null amount takes priority over both the reduction amount and the percentage in
        /// SetOrderDiscount.
        /// </summary>
        public decimal? RequestOrderAmount { get; set; }

        public decimal RequestReductionAmount { get; set; }

        public bool RequestFreeDiscount { get; set; }

        public bool RequestFreeAll { get; set; }

        public decimal? UsePoint { get; set; }

        public bool UsePointExchangeMoney { get; set; }

        /// <summary>
        /// When non-null, even if empty, it replaces the ticket's own coupons entirely.
        /// </summary>
        public IEnumerable<CouponCost> CouponCosts { get; set; }

        public IEnumerable<IPayment> Payments { get; set; }

        public IEnumerable<ShoppingCardDto> ShoppingCards { get; set; }

        public IEnumerable<PrepaidCardDto> PrepaidCards { get; set; }

        /// <summary>
        /// When non-null, used as-is instead of deriving pass products from the ticket items.
        /// </summary>
        public List<ExpectedCustomerPassProduct> CustomerPassProducts { get; set; }

        /// <summary>
        /// Returns an empty list rather than null when there is no customer or the customer has no
        /// limits, so the context always gets a list.
        /// </summary>
        private List<PromotionLimit> GetPromotionLimits()
        {
            return Customer?.PromotionLimits ?? new List<PromotionLimit>();
        }

        public bool EnableSceneMarketing { get; set; }

        /// <summary>
        /// Explicit ShoppingCards win; otherwise falls back to the ticket's selection, which
        /// requires Shoppingcart to be set by a prior Reset.
        /// </summary>
        public IEnumerable<ShoppingCardDto> GetShoppingCardsOrSelectedShoppingCards()
        {
            if (ShoppingCards == null)
            {
                return Shoppingcart.SelectedShoppingCards;
            }

            return ShoppingCards;
        }

        /// <summary>
        /// Explicit CouponCosts win. Otherwise the ticket's coupons are wrapped as CouponCost
        /// objects once and cached, so repeated calls during one Reset return the same instances.
        /// </summary>
        public IEnumerable<CouponCost> GetCouponsOrSelectedCoupons()
        {
            if (CouponCosts == null)
            {
                if (selectedCoupons == null)
                {
                    // ToList materialises the wrap so later enumerations do not create new
                    // CouponCost objects.
                    selectedCoupons = Shoppingcart.Coupons.Select(o => new CouponCost()
                    {
                        PromotionCoupon = o
                    }).ToList();
                }

                return selectedCoupons;
            }

            return CouponCosts;
        }

        /// <summary>
        /// Reads the user option on every call, so a changed wipe-zero setting is picked up at the
        /// next Reset.
        /// </summary>
        private RoundingType GetDefaultRoundingType()
        {
            var userOption = userOptionRepository.Get();

            return ToRoundingType(userOption.GetWipeZeroMode());
        }

        public void SetRoundingMoney(decimal? roundingMoney)
        {
            RoundingMoney = roundingMoney;
        }

        public void SetRoundingMode(WipeZeroMode balance)
        {
            RoundingMode = ToRoundingType(balance);
        }

        /// <summary>
        /// The cast maps by underlying numeric value, so WipeZeroMode and RoundingType must keep
        /// matching values for each member.
        /// </summary>
        public RoundingType ToRoundingType(WipeZeroMode balance)
        {
            return (RoundingType)balance;
        }

        public DateTime? AdditionalOrderDateTime { get; set; }

        /// <summary>
        /// Precedence: the global additional order date first, then this request's
        /// AdditionalOrderDateTime, then the current time. Reset assigns AdditionalOrderDateTime
        /// before creating the context so this read sees the new value.
        /// </summary>
        private DateTime GetDefaultDiscountDate()
        {
            if (GlobalProperty.AdditionalOrderDateTime != null)
            {
                return GlobalProperty.AdditionalOrderDateTime.Value;
            }

            return AdditionalOrderDateTime ?? DateTime.Now;
        }

        /// <summary>
        /// Reset locks on this object for the whole build; being internal, other code in the
        /// assembly can take the same lock to avoid reading a half-built context.
        /// </summary>
        internal readonly object asyncState = new object();

        /// <summary>
        /// Builds a context with a fresh session id and copies account, sales type, date, tax,
        /// service fee, rounding, point and pass-product flags, sales mode and the merge-or-split
        /// policy. Basket and credentials are added later by the Use/Set methods in Reset.
        /// </summary>
        private DiscountContext CreateDiscountContext(ShoppingcartExternalInfo externalInfo)
        {
            // The session id is what Abort passes to StopBySessionId, so each Reset gets its own
            // stoppable session.
            DiscountContext context = new DiscountContext()
            {
                SessionId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew()
            };
            var account = SecurityContext.Account;
            context.UserId = account.UserIdInt;
            context.RootUserId = account.ParentUserIdInt;
            // Only the EldeTo industry version sets a non-default pass product calculation method.
            if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion == IndustryVersion.EldeTo)
            {
                context.PassProductCalMethod = 1;
            }

            context.SalesType = RefundMode ? SalesType.REFUND : SalesType.SALE;
            // CheckoutTime wins; otherwise GetDefaultDiscountDate supplies the global, request or
            // current date.
            context.DiscountDate = CheckoutTime ?? GetDefaultDiscountDate();

            context.DiscountCredential.ApplyShoppingCard = true;

            var userOption = userOptionRepository.Get();
            var userOptionExtInfo = userOptionRepository.GetUserOptionExtInfo();
            // Both rates come from the same user option; a null option leaves the rates null
            // rather than failing.
            if (EnableUseServiceFeeRate)
            {
                context.ServiceFeeRate = userOption?.ServiceFeeRate;
            }
            context.TaxFeeRate = userOption?.TaxFeeRate;
            // Three exclusive rounding branches: a fixed RoundingMoney, then a manual mode with no
            // pay-method limits and the manual halve setting, then the requested or default
            // automatic mode with the configured pay-method limits and the auto halve setting. In
            // the first branch RoundingType and IsShareRounding are not set here.
            if (RoundingMoney != null)
            {
                context.RoundingMoney = RoundingMoney;
            }
            else if (ManualRoundingMode != null)
            {
                // The manual branch clears the pay-method limit list, while the automatic branch
                // copies it from the user option.
                context.BalanceWipeLimitPayMethods = string.Empty;
                context.RoundingType = ManualRoundingMode.GetValueOrDefault();
                context.IsShareRounding = userOptionExtInfo.GetManualBalanceWipeHalveMode();
            }
            else
            {
                context.BalanceWipeLimitPayMethods = userOption?.BalanceWipeLimitPayMethods;
                context.RoundingType = (RoundingMode ?? GetDefaultRoundingType());
                context.IsShareRounding = userOptionExtInfo.GetAutoBalanceWipeHalveMode();
            }
            // Values carried in the external info win over the global defaults;
            // GetUsePointOrAutoUsePoint may later force ApplyCustomerPoint to true.
            context.ApplyCustomerPoint = externalInfo?.ApplyCustomerPoint ?? GlobalProperty.ApplyCustomerPoint;
            context.ApplyPassProduct = externalInfo?.ApplyPassProduct ?? GlobalProperty.ApplyPassProduct;
            context.SalesMode = SalesMode.Retail;
            context.FreeDiscount = RequestFreeDiscount;
            context.FreeAll = RequestFreeAll;
            // Wholesale mode overrides the Retail default set just above.
            if (PosClientContext.UseWholesaleMode)
            {
                context.SalesMode = SalesMode.Wholesale;
            }

            // When the MERGE_PRODUCT setting compares equal to "0" the context is SPLIT, otherwise
            // MERGE; GetPropertyBag repeats the same mapping and must stay in step with it.
            bool isMergeProduct = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.MERGE_PRODUCT, "0", "");

            context.MergeOrSplitType = isMergeProduct
                                                   ? BasketItemDiscountMergeType.SPLIT
                                                   : BasketItemDiscountMergeType.MERGE;

            return context;
        }

        /// <summary>
        /// Returns 100.00m, the value used here for no customer discount, when the ticket disables
        /// customer discounts; otherwise the customer manager computes it from the product, price
        /// and split customer price.
        /// </summary>
        private decimal CustomerDiscount(Customer customer, V_TicketItem shoppingcartItem, V_Ticket shoppingcart)
        {
            if (shoppingcart.CustomerDiscountDisabled)
            {
                return 100.00m;
            }
            Product product = shoppingcartItem.BelongProduct;
            return CustomerManagerEx.GetCustomerDiscount(customer, product, shoppingcartItem.Price, shoppingcartItem.SplitedCustomerPrice);
        }

        /// <summary>
        /// Null means no customer price: returned when customer discounts are disabled or the
        /// product has a timing extended property. Otherwise pass product times and available times
        /// default to 0 when absent.
        /// </summary>
        private decimal? CustomerPrice(Customer customer, V_TicketItem vItem, V_Ticket vTicket)
        {
            if (vTicket.CustomerDiscountDisabled)
            {
                return null;
            }
            Product product = vItem.BelongProduct;
            if (productExtendedPropertyRepository.GetTimingProduct(product.uId) != null)
            {
                return null;
            }
            return CustomerManagerEx.GetCustomerPrice(customer, product, vItem.Price, vItem.SplitedCustomerPrice, vItem.PassProduct?.Times ?? 0, vItem.BuyPassProductAvailableTimes ?? 0);
        }

        /// <summary>
        /// Returns the points to apply: 0 without a real customer, else UsePoint or the whole
        /// balance, capped at the balance. For example UsePoint null with 120 points gives 120;
        /// UsePoint 200 with 150 points gives 150. It also writes ApplyPointExchangeMoney and
        /// possibly ApplyCustomerPoint onto the context, so it has side effects.
        /// </summary>
        private decimal? GetUsePointOrAutoUsePoint(DiscountContext discountContext)
        {
            if (Customer == null || Customer.UId == 0)
            {
                return 0;
            }

            // A zero UsePoint does not force ApplyCustomerPoint, so the flag set in
            // CreateDiscountContext stands.
            if (UsePoint > 0)
            {
                //选择固定积分使用的情况下需要把ApplyCustomerPoint变成true，否则引擎会自动把积分使用赋值为0；
                discountContext.ApplyCustomerPoint = true;
            }
            // Null UsePoint falls back to the full point balance.
            var usePoint = UsePoint ?? Customer.Point;

            //设置是否积分兑换礼品
            discountContext.ApplyPointExchangeMoney = UsePointExchangeMoney;  

            // Clamp so the engine is never asked to spend more points than the customer holds.
            if (usePoint > Customer.Point)
            {
                usePoint = Customer.Point;
            }

            return usePoint;
        }

        /// <summary>
        /// Stops the engine session of the current context, if any; Reset calls this before
        /// building a replacement.
        /// </summary>
        public void Abort()
        {
            if (DiscountContext != null)
            {
                DiscountController.Instance.StopBySessionId(DiscountContext.SessionId);
            }
        }

        /// <summary>
        /// Assigned at the start of each Reset, before the basket and credentials are filled, so
        /// readers outside the asyncState lock can see it partly built.
        /// </summary>
        public DiscountContext DiscountContext { get; private set; }

        public CombineCouponResult CombineCouponResult { get; set; }

        public ExpectedMatchingRule ExpectRule { get; set; }
        public bool BuildShoppingcart { get; set; }

        /// <summary>
        /// Passing null clears the manual mode so CreateDiscountContext falls back to RoundingMode
        /// or the user option default.
        /// </summary>
        public void SetManualRoundingMode(WipeZeroMode? wipeZeroMode)
        {
            if (wipeZeroMode == null)
            {
                ManualRoundingMode = null;
            }
            else
            {
                ManualRoundingMode = ToRoundingType((WipeZeroMode)wipeZeroMode);
            }
        }

        /// <summary>
        /// Stored only; used at the next Reset.
        /// </summary>
        public void SetUseThirdCoupons(List<CommonCoupon> usedCoupons)
        {
            usedThirdCoupons = usedCoupons;
        }

        /// <summary>
        /// Stored only; assigned to the context's ThirdDiscountRules at the next Reset.
        /// </summary>
        public void SetThirdDiscountRules(List<ThirdDiscountRule> rules)
        {
            thirdDiscountRules = rules;
        }

        /// <summary>
        /// Replaced wholesale at the end of SetBasketItems with the ticket lines marked paid, which
        /// are kept out of the basket.
        /// </summary>
        private List<V_TicketItem> _paidItems = new List<V_TicketItem>();

        /// <summary>
        /// 返回之前服务器返回的已经支付的菜
        /// </summary>
        /// <returns></returns>
        public IEnumerable<V_TicketItem> GetPaidItems()
        {
            return _paidItems;
        }

        public void Reset(ShoppingcartExternalInfo externalInfo)
        {
            Reset(externalInfo.CURRENTTICKET, externalInfo.CURRENTCUSTOMER, externalInfo);
        }

        public void Reset(V_Ticket shoppingcart, Customer customer)
        {
            Reset(shoppingcart, customer, null);
        }

        public decimal PartialPaidUnpaidAmount { get; set; }
        public decimal PartialPaidAmount { get; set; }
        public decimal PartialPaidOriginalAmount { get; set; }

        /// <summary>
        /// Rebuilds all state for a ticket and customer. Order matters: AdditionalOrderDateTime
        /// before context creation for the discount date; Shoppingcart and Customer before
        /// SetBasket, because basket items read both; the coupon cache is cleared so coupons are
        /// rebuilt from the new ticket.
        /// </summary>
        public void Reset(V_Ticket shoppingcart, Customer customer, ShoppingcartExternalInfo externalInfo)
        {
            // Stop the previous engine session before its context is replaced.
            if (DiscountContext != null)
            {
                Abort();
            }

            lock (asyncState)
            {
                using (DBThreadConnection.GetThreadConnection(PeltaLin.Domain.Objects.Databases.Default, 1000))
                {
                    // Null external info clears any earlier additional order date instead of
                    // keeping it.
                    AdditionalOrderDateTime = externalInfo?.AdditionalOrderDateTime;
                    DiscountContext discountContext = DiscountContext = CreateDiscountContext(externalInfo);

                    // Forces GetCouponsOrSelectedCoupons to rewrap coupons from the ticket
                    // assigned next.
                    this.selectedCoupons = null;
                    Shoppingcart = shoppingcart;
                    Customer = customer;

                    // SetBasket runs first so the expected rule and paid items are ready;
                    // UseCustomer runs after card and payment setup and before coupons; the order
                    // discount and promotion limits come last.
                    SetBasket(discountContext);
                    UseCustomerPassProduct(discountContext);
                    UsePrepaidCards(discountContext);
                    UseShoppingCards(discountContext);
                    UsePayments(discountContext);
                    UseCustomer(discountContext);
                    UseCoupons(discountContext);
                    UseCashCoupons(discountContext);
                    UseThirdCoupons(discountContext);
                    UsePrivilegeCards(discountContext);
                    SetOrderDiscount(discountContext);
                    SetPromotionLimits(discountContext);
                }
            }
        }

        /// <summary>
        /// Wraps the basket items built from the ticket into a new Basket on the context.
        /// </summary>
        private void SetBasket(DiscountContext discountContext)
        {
            var basket = new Basket();
            basket.BasketItems = SetBasketItems(discountContext);
            discountContext.Basket = basket;
        }

        /// <summary>
        /// Precedence: a non-null RequestOrderAmount becomes EntirePrice; otherwise a non-zero
        /// RequestReductionAmount becomes EntireDeductAmount; otherwise RequestOrderDiscount
        /// becomes EntireDiscount. For example amount null and reduction 5 sends a deduction of 5,
        /// while amount 80 with reduction 5 sends only the price 80.
        /// </summary>
        private void SetOrderDiscount(DiscountContext discountContext)
        {
            if (RequestReductionAmount != Decimal.Zero && RequestOrderAmount == null)
            {
                discountContext.EntireDeductAmount = RequestReductionAmount;
            }
            else if (RequestOrderAmount == null)
            {
                discountContext.EntireDiscount = RequestOrderDiscount;
            }
            else
            {
                discountContext.EntirePrice = RequestOrderAmount;
            }
        }

        /// <summary>
        /// Builds basket items for unpaid lines and, along the way, records combo and
        /// standard-package groupings in the expected matching rule. A first pass totals quantities
        /// per combo product, a second pass creates items and bindings, and a final step re-adds
        /// bindings taken off the rule that no current group re-created.
        /// </summary>
        private List<BasketItem> SetBasketItems(DiscountContext discountContext)
        {
			List<BasketItem> basketItems = new List<BasketItem>();
            IList<V_TicketItem> orderItems = Shoppingcart.Items;
            // Later assignments win: the ticket's rule, then ExpectRule, then
            // CombineCouponResult's rule.
            ExpectedMatchingRule expectRule = Shoppingcart.ExpectedPromotionRule;
            if (ExpectRule != null) expectRule = ExpectRule;
            if (CombineCouponResult != null) expectRule = CombineCouponResult.ExpectRule;

            // Brand lookup for every ticket product in one query, grouped by product uid;
            // CreateBasketItem takes the first brand of each group.
            List<IGrouping<long, long>> brandUIds = productBrandRepository.GetBrandsByProductUid(orderItems.Select(o => o.ProductUId).ToArray()).GroupBy(o => o.ProductUid, o => o.BrandUid.GetValueOrDefault()).ToList();

            // The returned PROMOTION_COMBO bind items are kept for the closing
            // UsePromotionComboGroup call; the packageFixedPrice result is not kept.
            var bindItemDict = expectRule.clearExpectBindItem(DiscountModelType.PROMOTION_COMBO);
            expectRule.clearExpectBindItem(DiscountModelType.packageFixedPrice);

            //组合商品数量统一化，用于一一对应
            var groupItemsQuantity = new List<PackageProductQuantity>();

            // Sums quantities per product, combo group and group batch, including paid lines, so
            // combo matching sees whole-group totals. For example two lines of one product in the
            // same group batch with quantities 1 and 2 give 3.
            foreach (var item in orderItems)
            {
                //商品必须在组合内部
                if (item.GroupUId > 0)
                {
                    var groupBatchUId = item.Package?.OldGroupBatchUId ?? item.GroupBatchUId;
                    var packageProduct = groupItemsQuantity.FirstOrDefault(o => o.ProductUid == item.ProductUId && o.PromotionComboGroupUId == item.GroupUId && o.GroupBatchUId == groupBatchUId);
                    if (packageProduct == null)
                    {
                        packageProduct = new PackageProductQuantity()
                        {
                            GroupBatchUId = groupBatchUId,
                            ProductUid = item.ProductUId,
                            PromotionComboGroupUId = item.GroupUId
                        };
                        groupItemsQuantity.Add(packageProduct);
                    }
                    packageProduct.ProductQuantity += item.Quantity;
                }
            }
            // Group batch uids carried by the used third-party coupons, as strings; empty when the
            // feature is off or no coupons were set.
            var thirdCouponGroupUids = GetThirdCouponPromotionComboGroupBatchUid();
            var includeThisItemGroupBatchUid = new List<long>();

            var paidItems = new List<V_TicketItem>();
            foreach (var item in orderItems)
            {
                // Paid lines are neither priced nor bound to rules; they are only collected for
                // GetPaidItems.
                if (item.IsPaid)
                {
                    paidItems.Add(item);
                    continue;
                }
                BasketItem basketItem = CreateBasketItem(discountContext, item, brandUIds);
                TicketItemPackage package = GetPackageInfo(item);
                // A package whose ExpectQty is 0 would be skipped by UsePromotionComboGroup;
                // giving it its Qty when a third-party coupon names its group batch makes it take
                // part in combo matching.
                if (package != null && thirdCouponGroupUids != null && thirdCouponGroupUids.Any())
                {
                    if (package.ExpectQty == 0)
                    {
                        if (thirdCouponGroupUids.Contains(package.GroupBatchUId.ToString()))
                        {
                            package.ExpectQty = package.Qty;
                        }
                    }
                }
                // Both calls return early when the item has no combo package or standard package
                // respectively, so most items only pass through.
                UsePromotionComboGroup(discountContext, expectRule, package, basketItem, item, groupItemsQuantity);
                UseStandardPackageGroup(discountContext, expectRule, basketItem, item, groupItemsQuantity);
                basketItems.Add(basketItem);

                #region 保存一个组合批次UID，用于组合促销的计算  2014-8-8  计算组合商品数量的时候用
                // The old group batch uid takes precedence so split batches are recorded under
                // their original group; 0 means the line is in no group.
                var groupBatchUId = item.Package?.OldGroupBatchUId ?? item.GroupBatchUId;
                if (groupBatchUId != 0 && !includeThisItemGroupBatchUid.Contains(groupBatchUId))
                {
                    //将当前可以查找到item的GroupBatchUId加进去
                    includeThisItemGroupBatchUid.Add(groupBatchUId);
                }

                #endregion
            }

            #region 促销组合需要一一对应计算bindItem的组合商品数量 2012-4-13
            // Runs once after all items, since it divides real quantities by the final MatchCount
            // values and re-adds kept bind items.
            UsePromotionComboGroup(includeThisItemGroupBatchUid, expectRule, bindItemDict);
            #endregion

            // The context gets the rule updated by the bindings above, even when it came from
            // ExpectRule or CombineCouponResult.
            discountContext.ExpectedRule = expectRule;
            this._paidItems = paidItems;
			return basketItems;
		}

        /// <summary>
        /// 循环结束的时候 但凡漏掉的预期商品，给它一个0个数用于规则匹配
        /// </summary>
        /// <param name="groupBatchUids"></param>
        /// <param name="expectedPromotionRule"></param>
        /// <param name="bindItemDict"></param>
        private void UsePromotionComboGroup(IEnumerable<long> groupBatchUids, ExpectedMatchingRule expectedPromotionRule,
            Dictionary<ExpectedMatchingRuleItem, List<ExpectedMatchingBindItem>> bindItemDict)
        {
            #region 对实际商品数量做统一处理  es89
            // Turns accumulated real quantities into per-combo values: each entry is divided by
            // its bind item's MatchCount, skipping a count of 0. For example 6 recorded across a
            // MatchCount of 3 becomes 2.
            foreach (var rulesItem in expectedPromotionRule.ExpectedRuleItems)
            {
                foreach (var bindItem in rulesItem.BindItems)
                {
                    if (bindItem.PromotionComboRealQtys != null)
                    {
                        foreach (var productUid in bindItem.PromotionComboRealQtys.Keys.ToArray())
                        {
                            //按照组合批次/组合数算出公用的商品数
                            if (bindItem.MatchCount != 0)
                            {
                                // ToArray above copies the keys so the dictionary can be written
                                // while iterating them.
                                bindItem.PromotionComboRealQtys[productUid] = bindItem.PromotionComboRealQtys[productUid] / bindItem.MatchCount;
                            }
                        }
                    }
                }
            }
            #endregion


            // Re-adds bind items kept from the rule before it was cleared, but only those whose
            // groupBatchUid is missing or names a group batch that no basket item carried in this
            // pass.
            foreach (var entity in bindItemDict)
            {
                // Ensures a rule item exists for the kept bind item's discount type and rule uid
                // before adding to it.
                var matchItem = expectedPromotionRule.addIfNotMatch(entity.Key.DiscountType, entity.Key.RuleUid);
                foreach (var bindItem in entity.Value)
                {
                    var groupUid = bindItem.PropertyBag.getProperty("groupBatchUid");
                    // The cast to long requires the stored groupBatchUid to be a boxed long.
                    if (groupUid == null || !groupBatchUids.Any(o => o == (long)groupUid))
                    {
                        //ES-156 【服饰鞋包】【限制出售促销规则】业务无法正常实现
                        if (matchItem.matchBindItem(bindItem) == null)
                        {
                            matchItem.BindItems.Add(bindItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the line's own package when present; otherwise synthesizes one for grouped lines
        /// with a product, with quantity 1. Ungrouped lines and lines without a product get null,
        /// which later disables combo binding for them.
        /// </summary>
        private TicketItemPackage GetPackageInfo(V_TicketItem shoppingcartItem)
        {
            const int packageQuantity = 1; //由于客户端已经将（多组）组合商品数量进行合并处理，现在不需要判断是单或多组合，以及对应的数量（默认为1）

            if (shoppingcartItem.Package != null)
                return shoppingcartItem.Package;

            if (shoppingcartItem.GroupUId == 0)
                return null;

            Product product = shoppingcartItem.BelongProduct;
            if (product == null)
                return null;

            // Package is null on this path, so the rule uid always comes from the product's
            // supplierUId.
            return new TicketItemPackage
            {
                Uid = shoppingcartItem.GroupBatchUId.ToString("N"),
                PromotionRuleUid = shoppingcartItem.Package?.PromotionRuleUid ?? product.supplierUId,
                PromotionComboGroupUId = shoppingcartItem.GroupUId,
                GroupBatchUId = shoppingcartItem.GroupBatchUId,
                Qty = packageQuantity
            };
        }

        /// <summary>
        /// Maps one unpaid ticket line to a NormalBasketItem: product data, batch costs, brand, tax
        /// and reward settings, quantity, manual price fields, customer discount and price, then
        /// attributes, pass product pricing, merge rules and the property bag, in that order.
        /// </summary>
        private BasketItem CreateBasketItem(DiscountContext discountContext, V_TicketItem item, IEnumerable<IGrouping<long, long>> brandUIds)
        {
            NormalBasketItem basketItem = new NormalBasketItem();
            Product product = item.BelongProduct ?? new Product();

            basketItem.ProductUid = item.ProductUId;

            // Lines without a batch-add uid get a fresh uid, so each such line is distinct for
            // binding and de-duplication.
            basketItem.BatchUid = item.BatchAddUid ?? NumberUtil.createUid();

            basketItem.Barcode = product.barcode;
            basketItem.CategoryUid = product.categoryUId;
            basketItem.Name = product.name;
            // The tag lookup uses the product record's uid, which is 0-valued on the empty Product
            // used when the line has no product.
            basketItem.ProductTagUids = productTagRepository.GetTagIdByProductUId(product.uId); //2015-4-16
            //使用第三方优惠券的商品不参与组合自动匹配
            basketItem.NotAutoMatchCombo = item.UseThirdCoupon != null;

            var productBatchCosts = new List<ProductBatchCostVo>();
            if (item.batchCosts != null)
            {
                foreach (var productBatchCost in item.batchCosts)
                {
                    productBatchCosts.Add(new ProductBatchCostVo()
                    {
                        BatchUid = productBatchCost.batchUid,
                        BatchNo = productBatchCost.batchNo,
                        Quantity = productBatchCost.cost
                    });
                }
            }
            basketItem.ProductBatchCosts = productBatchCosts;

            if (brandUIds != null)
            {
                // The first brand of the product's group, or 0 when the product has none.
                basketItem.ProductBrandUid = brandUIds.FirstOrDefault(o => o.Key == item.ProductUId)?.FirstOrDefault() ?? 0;
            }

            basketItem.SellPriceContainsTaxFee = configRepository.EqualsValue(UserConfigKeys.SELLPRICECONTAINSTAXFEE, "1");

            // Reward points and type come from the product's common attribute, which
            // SetMergeAndSplit also uses.
            ProductCommonAttribute productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(item.ProductUId);
            basketItem.RewardPoint = productCommonAttribute.GetRewardPoint();
            basketItem.RewardPointType = productCommonAttribute.GetRewardPointType();			

			basketItem.Quantity = item.Quantity;

            //商品是计量商品但手工输入的情况，会进入改价模式；运费属性商品也是
            basketItem.FixPrice = !string.IsNullOrEmpty(product.barcode) && productExtendedPropertyRepository.GetPriceChangeModeIsDisable(item.ProductUId) || item.ProductUId == 999912388869479999L || item.ProductUId == 88881238886947888L;
            basketItem.ManualRecoveryPrice = item.DisableDiscount;
            // Both values depend on Customer and Shoppingcart, which Reset assigns before
            // SetBasket runs.
            basketItem.CustomerDiscount = CustomerDiscount(Customer, item, Shoppingcart);
            basketItem.CustomerPrice = CustomerPrice(Customer, item, Shoppingcart);
            basketItem.ManualDiscount = item.ManualDiscount;
            basketItem.ManualPrice = item.ManualPrice;
            basketItem.ManualAmount = item.ManualAmount;
             // Base sell price; UseCustomerPassProduct below may overwrite it, so it must be set
             // first.
             basketItem.SellPrice = item.Price;

             basketItem.IsPoint = (int)(product.isPoint ?? 0);
            basketItem.IsGift = (product.isGift == 1);
            basketItem.TaxFeeRate = productRepository.GetTaxFeeRateByProductUId(product.uId);
            basketItem.ManualGift = item.IsGive;

            //修复支付的时候支付价格被修改后服务端计算支付优惠金额引起的计算混乱
            if (item.PaidAmount != null)
            {
                // Paid state and amount are copied only when a paid amount exists, leaving the
                // item's defaults otherwise.
                basketItem.PaidState = item.PaidState;
                basketItem.PaidAmount = item.PaidAmount.GetValueOrDefault();
            }

            // Runs after the base price fields because UseCustomerPassProduct can replace
            // SellPrice.
            UseProductAttributes(discountContext, basketItem, item);
            UseCustomerPassProduct(discountContext, basketItem, item);

            SetMergeAndSplit(discountContext, basketItem, item, productCommonAttribute);

            SetBasketItemPropertyBag(discountContext, basketItem, item);
            return basketItem;
        }

        /// <summary>
        /// Adds one additional price item per attribute tag. The value computed as price is a
        /// quantity: attribute quantity times line quantity, or times the linked-table count for
        /// fixed-price attributes, raised to minSellQuantity when that is larger.
        /// </summary>
        private void UseProductAttributes(DiscountContext discountContext, NormalBasketItem basketItem, V_TicketItem item)
        {
            Product product = item.BelongProduct ?? new Product();

            var tags = item.Tags;
            if (tags != null && tags.Count > 0)
            {
                //赠品且未手工打折
                bool isGiftPrompt = (product.isGift == 1) && (item.ManualDiscount == 0);
                foreach (ProductAttribute attribute in tags)
                {
                    // Stays 1 unless the Chinese-food client has more than one linked table on the
                    // line.
                    decimal realQuantity = Decimal.One;
                    // 连台时按连台数量计算
                    if (PosClientContext.IsChineseFood && item.LorroDorTableInfos != null && item.LorroDorTableInfos.Count > 1)
                    {
                        realQuantity = item.LorroDorTableInfos.Count;
                    }

                    // QUCIK 2015-02-03 加料商品定价模式 (0 正常模式, 1 套餐附加模式, 2 属性套餐模式)
                    decimal price = attribute.quantity.GetValueOrDefault(1) * item.Quantity;
                    // Example: attribute quantity 2 on a line of 3 gives 6; with minSellQuantity 8
                    // it becomes 8; a fixed-price attribute with 3 linked tables gives 2 × 3 = 6,
                    // ignoring the line quantity.
                    if (attribute.fixedPrice == 1)
                    {
                        price = attribute.quantity.GetValueOrDefault(1) * realQuantity;
                    }
                    else if (attribute.minSellQuantity > price)
                    {
                        // 加料商品最少数量 大于 计算数量的处理
                        price = attribute.minSellQuantity.Value;
                    }

                    // The attribute shares in discounts when the line is an undiscounted gift or
                    // the attribute itself enjoys discount.
                    basketItem.addAdditionalPriceItems(attribute.uid.ToString(), attribute.packageUid,
                        Convert.ToDecimal(attribute.attributeValue), isGiftPrompt || attribute.enjoyDiscount == 1, price, attribute.fixedPrice == 1);
                }

            }
        }

        /// <summary>
        /// Only for the Leisure industry version and a positive pass product uid: the sell price
        /// becomes the pass purchase price spread over its uses, for example 100 over 10 uses gives
        /// 10.
        /// </summary>
        private void UseCustomerPassProduct(DiscountContext discountContext, NormalBasketItem basketItem, V_TicketItem item)
        {
            if (item.CustomerPassProductUid != null && item.CustomerPassProductUid > 0)
            {
                //次卡商品按次卡购买价格平均到每次计算售价
                if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                {
                    CustomerPassProduct cpp = CustomerPassProductService.GetCustomerPassProductByUId(item.CustomerPassProductUid.Value, true, true);
                    if (cpp != null)
                    {
                        basketItem.SellPrice = cpp.BuyPrice.Value / cpp.BuyAvailableTimes.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the property bag match data, then marks the item DisableMergeAndSplit = 1 for the
        /// listed cases. Each early return leaves later checks unrun; an item without a barcode
        /// keeps its default flag.
        /// </summary>
        private void SetMergeAndSplit(DiscountContext discountContext, BasketItem basketItem, V_TicketItem item, ProductCommonAttribute productCommonAttribute)
        {
            // Property bag data is written for every item, before any early return.
            SetPropertyMergeAndSplit(discountContext, basketItem, item);

            // This product uid is never merged or split, whatever its barcode.
            if (item.ProductUId == 9998)
            {
                basketItem.DisableMergeAndSplit = 1;
                return;
            }

            Product product = item.BelongProduct??new Product();

            if (string.IsNullOrEmpty(product.barcode)) return;
            //扫码买单单据不合并
            if (item.DisableMergeAndSplit)
            {
                basketItem.DisableMergeAndSplit = 1;
                return;
            }

            #region  ES-169 满多少套用预期商品数量，是组合的情况下则不合并
            // Unlike the checks around it, this one does not return, so the weighing and PLU
            // checks still run.
            if (item.Package?.ThirdCouponInfo != null)
                basketItem.DisableMergeAndSplit = 1;

            #endregion

            #region  称量条码不参与合并
            if (productRepository.IsWeighProduct(product.uId))
            {
                basketItem.DisableMergeAndSplit = 1;
                return;
            }

            if (product.attribute9 == "3")
            {
                var portionItemUid = productRepository.GetWeighPortionItemUid(product.uId);
                if (portionItemUid > 0)
                {
                    basketItem.DisableMergeAndSplit = 1;
                    return;
                }
            }

            #region  ES-1047自动生成的计重商品也不参与合并
            if (GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN != null)
            {
                if (GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN.ContainsKey(product.uId))
                {
                    basketItem.DisableMergeAndSplit = 1;
                    return;
                }
            }

            if (productCommonAttribute != null)
            {
                if (productCommonAttribute.isBarcodeScale == 1)
                {
                    basketItem.DisableMergeAndSplit = 1;
                    return;
                }
            }
            #endregion
            #endregion
            // barcodeSetting is true unless EqualsValue reports the manual scale barcode setting
            // as "0"; it decides which barcode length counts as a PLU-style code.
            bool barcodeSetting = !configRepository.EqualsValue(UserConfigKeys.Is_ScaleProduct_Manual_BarcodeIsNot, "0", "0");
            bool isNormalPluCode = (productCommonAttribute != null && !string.IsNullOrEmpty(productCommonAttribute.pluCode));

            // With a PLU code, a 7-character barcode is kept unmerged when the setting is off, and
            // a 5-character one when it is on.
            if (isNormalPluCode && !barcodeSetting && product.barcode.Length == 7)
            {
                basketItem.DisableMergeAndSplit = 1;
            }
            else if (isNormalPluCode && barcodeSetting && product.barcode.Length == 5)
            {
                basketItem.DisableMergeAndSplit = 1;
            }

            // Lines that use a third-party coupon are never merged or split.
            if (item.UseThirdCoupon != null)
            {
                basketItem.DisableMergeAndSplit = 1;
                return;
            }
        }

        /// <summary>
        /// Passes true only for the MERGE policy, which adds the batch and group keys to the match
        /// data.
        /// </summary>
        private void SetPropertyMergeAndSplit(DiscountContext discountContext, BasketItem basketItem, V_TicketItem item)
        {
            var disableMerge = discountContext.MergeOrSplitType == BasketItemDiscountMergeType.MERGE;
            SetPropertyMergeAndSplit(disableMerge, basketItem.PropertyBag, item);
        }

        /// <summary>
        /// Builds the same match data outside a context by reading MERGE_PRODUCT directly with the
        /// mapping used in CreateDiscountContext.
        /// </summary>
        public PropertyBag GetPropertyBag(V_TicketItem item)
        {
            bool isMergeProduct = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.MERGE_PRODUCT, "0", "");

            var disableMerge = 
                                                   isMergeProduct
                                                   ? BasketItemDiscountMergeType.SPLIT
               : BasketItemDiscountMergeType.MERGE;

            PropertyBag propertyBag = new PropertyBag();
            SetPropertyMergeAndSplit(disableMerge == BasketItemDiscountMergeType.MERGE, propertyBag, item);
            return propertyBag;
        }

        /// <summary>
        /// Writes the line's identifying data as match data, so items that differ in any of these
        /// keys stay distinct when the engine compares them. Under MERGE, scan batch, group batch
        /// and additional info are also compared.
        /// </summary>
        private void SetPropertyMergeAndSplit(bool disableMerge, PropertyBag propertyBag, V_TicketItem item)
        {
            propertyBag.putMatchData("Remark", item.Remark);
            propertyBag.putMatchData("GiveReason", item.GiveReason);
            // ES-2817 服务订单的次数卡需要填到订单数据项里，保存到服务订单中，这样编辑时可以直接获取次数卡次数，不用重新扣减库存
            propertyBag.putMatchData("BuyPassProductAvailableTimes", item.BuyPassProductAvailableTimes);
            propertyBag.putMatchData("SN", item.SN);
            propertyBag.putMatchData("ThridCouponInfo", item.UseThirdCoupon);
            propertyBag.putMatchData("GuiderList", item.GuiderList);
            propertyBag.putMatchData("GiftBatchId", item.GiftBatchId);
            propertyBag.putMatchData("FollowGiftBatchId", item.FollowGiftBatchId);
            // The hang-order item uid is left out for the ShowPos industry version.
            if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion != PeltaLin.Domain.Objects.IndustryVersion.ShowPos)
            {
                propertyBag.putMatchData("BelongHangOrderItemUId", item.BelongHangOrderItemUId);
            }
            propertyBag.putMatchData("AppointmentItemUid", item.AppointmentItemUid);
            propertyBag.putMatchData("PocketUid", item.PocketDetail?.PocketUid ?? 0);
            propertyBag.putMatchData("FixedChargePack", item.FixedChargePack);
            propertyBag.putMatchData("AdditionalInfos", item.AdditionalInfos);
            propertyBag.putMatchData("IsGive", item.IsGive);
            propertyBag.putMatchData("IsProductPacked", item.IsProductPacked);
            propertyBag.putMatchData("IsGroupProductPacked", item.Package?.IsProductPacked); // 组合起来打包的组合商品组

            // The old group batch uid takes precedence so a split group still matches on its
            // original batch.
            if (disableMerge)
            {
                propertyBag.putMatchData("ScanBatch", item.ScanBatch); //okay 2014-11-14
                // ES-157 【服饰鞋包】新增优惠券使得最强赠送的促销活动赠送处理失效
                propertyBag.putMatchData("GroupBatchUId", item.Package?.OldGroupBatchUId ?? item.GroupBatchUId);
                propertyBag.putMatchData("AdditionalInfo", item.AdditionalInfo); // okay 2014-12-10
            }
        }

        /// <summary>
        /// Keeps a reference to the source ticket line as a plain property, not match data, so it
        /// does not affect merging.
        /// </summary>
        private void SetBasketItemPropertyBag(DiscountContext discountContext, BasketItem basketItem, V_TicketItem item)
        {
            basketItem.PropertyBag.putProperty("shoppingcartItem", new PropertyMergeData(item));
        }

        /// <summary>
        /// Without a real customer the context gets an empty customer object, not null.
        /// </summary>
        private void UseCustomer(DiscountContext discountContext)
        {
            if (Customer == null || Customer.UId == 0)
            {
                discountContext.Customer = new cn.dalrerio.peltalin.checkout.vo.Customer();
                return;
            }
            Customer customer = Customer;
            // Point calls GetUsePointOrAutoUsePoint, which also sets point flags on the context;
            // CustomerCategoryIsPoint defaults to 1 when there is no category.
            discountContext.Customer = new cn.dalrerio.peltalin.checkout.vo.Customer()
            {
                Uid = customer.UId,
                CustomerNumber = customer.Number,
                Point = GetUsePointOrAutoUsePoint(discountContext),
                TotalPoint = customer.Point,
                CustomerCategoryIsPoint = customer.CustomerCategory?.isPoint ?? 1,
                Birthday = customer.Birthday?.ToString("yyyy-MM-dd"),
                CustomerCategoryUid = customer.CustomerCategoryUId,
                EnableDiscount = GetCustomerEnableDiscount(customer),
                CustomerPassProductUsages = GetCustomerPassProductUsages(customer)
            };
        }

        /// <summary>
        /// True unless the category limits discount times and a limit is reached: today's ticket
        /// count at or above the daily maximum, or no remaining count when a valid-period maximum
        /// exists. For example a daily maximum of 3 with 3 tickets today gives false. Without limit
        /// data it returns true.
        /// </summary>
        private static bool GetCustomerEnableDiscount(Customer customer)
        {
            if ((customer?.CustomerCategory?.isLimitDiscountTimes ?? 0) == 0)
            {
                return true;
            }

            var customerDistimeTime = customer?.AttachedInfoResult?.customerDistimeTime;
            if (customerDistimeTime != null)
            {
                if (customerDistimeTime.maxDiscountTimeInDay != null
                    || customerDistimeTime.maxDiscountTimeInValidPeriod != null)
                {
                    if (customerDistimeTime.maxDiscountTimeInDay != null)
                    {
                        if ((customerDistimeTime.todayDiscountTicketNum ?? 0) >=
                            (customerDistimeTime.maxDiscountTimeInDay ?? 0))
                        {
                            return false;
                        }
                    }

                    if (customerDistimeTime.maxDiscountTimeInValidPeriod != null)
                    {
                        // A missing remaining count is treated as 0, so a valid-period limit with
                        // no remaining data disables discounts.
                        if ((customerDistimeTime.maxDiscountTimeRemaining ?? 0) <= 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the customer's validated pass products field by field; null customer or list
        /// gives an empty list.
        /// </summary>
        private static List<CustomerPassProductUsage> GetCustomerPassProductUsages(Customer customer)
        {
            var result = new List<CustomerPassProductUsage>();
            if (customer == null)
            {
                return result;
            }
            var passProducts = customer.ValidateCustomerPassProducts;
            if (passProducts == null)
            {
                return result;
            }

            foreach (var validateCustomerPassProduct in passProducts)
            {
                result.Add(new CustomerPassProductUsage()
                {
                    availableTimes = validateCustomerPassProduct.availableTimes,
                    canNotUseReason = validateCustomerPassProduct.canNotUseReason,
                    canUse = validateCustomerPassProduct.canUse,
                    countStartTime = validateCustomerPassProduct.countStartTime,
                    customerPassproductUid = validateCustomerPassProduct.customerPassproductUid,
                    usageLimitTimes = validateCustomerPassProduct.usageLimitTimes,
                    usageLimitType = validateCustomerPassProduct.usageLimitType,
                    useTimesFromCountStartTime = validateCustomerPassProduct.useTimesFromCountStartTime
                });
            }

            return result;
        }

        /// <summary>
        /// Explicit CustomerPassProducts win. Otherwise one entry per distinct pass product uid is
        /// derived from the ticket, using the package's applied uid when non-zero and the line's
        /// own uid otherwise; two lines with the same uid give one entry.
        /// </summary>
        private void UseCustomerPassProduct(DiscountContext discountContext)
        {
            List<ExpectedCustomerPassProduct> expectedCustomerPassProducts = new List<ExpectedCustomerPassProduct>();
            if (CustomerPassProducts == null)
            {
                if (Shoppingcart.Items == null)
                {
                    discountContext.ExpectedCustomerPassProducts = new List<ExpectedCustomerPassProduct>();
                    return;
                }

                foreach (var item in Shoppingcart.Items)
                {
                    if (item.Package != null && item.Package.AppliedCustomerPassProductUid != 0)
                    {
                        if (!expectedCustomerPassProducts.Any(o => o.CustomerPassProductUid == item.Package.AppliedCustomerPassProductUid))
                            expectedCustomerPassProducts.Add(new ExpectedCustomerPassProduct(item.Package
                                .AppliedCustomerPassProductUid));
                    }
                    else if (item.CustomerPassProductUid > 0)
                    {
                        if (expectedCustomerPassProducts.All(o => o.CustomerPassProductUid != item.CustomerPassProductUid))
                            expectedCustomerPassProducts.Add(new ExpectedCustomerPassProduct(item
                                .CustomerPassProductUid.Value));
                    }
                }
            }
            else
            {
                expectedCustomerPassProducts = CustomerPassProducts;
            }

            // ToList gives the context its own list, so later changes to CustomerPassProducts do
            // not reach it.
            discountContext.ExpectedCustomerPassProducts = expectedCustomerPassProducts.ToList();
        }

        private void UseCashCoupons(DiscountContext discountContext)
        {
        }

        /// <summary>
        /// Applies explicit or ticket coupons through the internal overload, which clears earlier
        /// coupons first.
        /// </summary>
        private void UseCoupons(DiscountContext discountContext)
        {
            var couponCosts = GetCouponsOrSelectedCoupons();
            UseCoupons(discountContext, couponCosts);            
        }
        /// <summary>
        /// 处理第三方优惠券
        /// </summary>
        private Dictionary<CommonCouponItem, ThirdDiscount> UseThirdCouponsForFastScanCoupon()
        {
            // Builds one ThirdDiscount per distinct coupon item: first from lines tagged with a
            // third-party coupon, then from combo packages carrying coupon info. Results are keyed
            // by CommonCouponItem so UseThirdCoupons can leave these coupons out of its own pass.
            var fastScanCoupons = new Dictionary<CommonCouponItem, ThirdDiscount>();
            #region ES-906 伪代码 满多少套用预期商品数量   必传 同时 支付的时候也把第三方优惠券的规则id上传
            //先把在快捷购物车上打上第三方优惠券信息的单独处理，这里是快速处理，后面的代码是慢速处理
            foreach (var couponGroup in Shoppingcart.Items.Where(o => o.UseThirdCoupon != null).GroupBy(o => o.UseThirdCoupon).ToList())
            {
                // Lines are grouped by their coupon info object, so lines sharing one coupon are
                // summed together.
                ThirdCouponInfo thirdCouponInfo = couponGroup.Key;
                if (thirdCouponInfo != null)
                {
                    var common = thirdCouponInfo.CommonCouponItem;
                    if (common != null)
                    {
                        // Groups whose first product is missing or has quantity 0 are skipped,
                        // which avoids dividing by zero.
                        var firstProduct = thirdCouponInfo.Products.FirstOrDefault();
                        //没有范围商品
                        if (firstProduct != null && firstProduct.Quantity != 0)
                        {

                            // Times the coupon applies is the group's total quantity divided by
                            // the first product's quantity, truncated. For example 5 units with 2
                            // per use gives 2.
                            int maxConsume = (int)(couponGroup.Sum(o => o.Quantity) / firstProduct.Quantity);

                            var discountAmount = common.discountAmount;
                            // When the count differs from the coupon's own maxConsume, the amount
                            // is rebuilt per use: 2 uses at 10 each gives 20, and bookAmount is
                            // added on top.
                            if (common.maxConsume != maxConsume)
                            {
                                discountAmount = thirdCouponInfo.OneCouponDiscountAmount * maxConsume;
                            }
                            ThirdDiscount thirdDiscount = new ThirdDiscount()
                            {
                                discountAmount = discountAmount + common.bookAmount,
                                incomeAmount = discountAmount + common.bookAmount,
                                discountCode = common.discountCode,
                                discountGroupName = common.couponGroupName,
                                discountName = common.couponName,
                                discountType = common.discountType,
                                discountTimes = maxConsume,
                                discountRuleUid = 0,
                                promotionRuleUserId = 0,
                                items = new List<ThirdDiscountItem>()
                            };

                            foreach (var item in couponGroup)
                            {
                                thirdDiscount.items.Add(new ThirdDiscountProductItem()
                                {
                                    productUid = item.ProductUId,
                                    quantity = item.Quantity,
                                    sellPrice = item?.BelongProduct?.sellPrice ?? 0,
                                    batchUid = item.BatchAddUid ?? 0
                                });
                            }
                           
                            // A later group with the same coupon item replaces the earlier entry.
                            fastScanCoupons[common] = thirdDiscount;
                        }
                    }
                }
            }

            //ES-988 伪代码 满多少套用预期商品数量  必传 前几步都是基于快购物车模式的 现在这个是基于快购物车的组合优惠券的
            //迭代目前所有的item 将组合类型的 全部塞到折扣规则里
            foreach (var item in Shoppingcart.Items.Where(o => o.Package != null && o.Package.ThirdCouponInfo != null).ToList())
            {
                // Package-level coupons: each combo line is added under its coupon, reusing a
                // discount already built above for the same coupon item.
                ThirdCouponInfo thirdCouponInfo = item.Package.ThirdCouponInfo;
                var common = thirdCouponInfo.CommonCouponItem;
                if (common != null)
                {
                    if (!fastScanCoupons.TryGetValue(common, out ThirdDiscount thirdDiscount))
                    {
                        var discountAmount = common.discountAmount;

                        // Uses the package quantity, or 1 when it is absent, truncated to an int.
                        int maxConsume = (int)(item.Package.Qty ?? 1);

                        if (common.maxConsume != maxConsume)
                        {
                            discountAmount = thirdCouponInfo.OneCouponDiscountAmount * maxConsume;
                        }
                        thirdDiscount = new ThirdDiscount()
                        {
                            discountAmount = discountAmount + common.bookAmount,
                            incomeAmount = discountAmount + common.bookAmount,
                            discountCode = common.discountCode,
                            discountGroupName = common.couponGroupName,
                            discountName = common.couponName,
                            discountType = common.discountType,
                            discountTimes = maxConsume,
                            discountRuleUid = 0,
                            promotionRuleUserId = 0,
                            items = new List<ThirdDiscountItem>()
                        };
                        fastScanCoupons[common] = thirdDiscount;
                    }

                    // One combo entry per group uid and group batch uid; the first line of a batch
                    // sets its quantity and original sell price.
                    var found = thirdDiscount.items.TryGetValue(discountItem => discountItem is ThirdDiscountComboItem o && o.promotionComboGroupUId == item.GroupUId && o.promotionComboGroupBatchUid == item.GroupBatchUId, out ThirdDiscountComboItem comboItem);
                    if (!found)
                    {
                        comboItem = new ThirdDiscountComboItem()
                        {
                            promotionComboGroupBatchUid = item.GroupBatchUId,
                            promotionComboGroupUId = item.GroupUId,
                            quantity = item.Package.Qty.GetValueOrDefault(),
                            products = new List<ThirdDiscountProductItem>(),
                            sellPrice = item.Package.OriSellPrice
                        };
                        thirdDiscount.items.Add(comboItem);
                    }

                    // Each line is listed under the combo with the product's catalogue sell price,
                    // or 0 without a product.
                    comboItem.products.Add(new ThirdDiscountProductItem()
                    {
                        productUid = item.ProductUId,
                        quantity = item.Quantity,
                        sellPrice = item?.BelongProduct?.sellPrice ?? 0,
                        batchUid = item.BatchAddUid ?? 0
                    });
                }
            }
            #endregion
            return fastScanCoupons;
        }

        /// <summary>
        /// 当使用到优惠券19类型：“满X元赠促成商品Y”时，需要填入“组合商品活动成交批次”字段。
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> GetThirdCouponPromotionComboGroupBatchUid()
        {
            // Returns the group batch uids named by the used third-party coupons, flattened across
            // coupons; empty when the combo-with-free-products setting is "0" or no coupons were
            // set.
            if (InstanceFactory.Current.GetInstance<IUserConfigRepository>().EqualsValue(UserConfigKeys.EnableUsingCouponTypeComboWithFreeProducts上传批次uid, "0", "0"))
            {
                return new string[0];
            }

            if (usedThirdCoupons == null || usedThirdCoupons.Count == 0)
            {
                return new string[0];
            }

            return usedThirdCoupons.SelectMany(o => o.CommonCouponItem.DiscountInfoList.Select(p => p.promotionComboGroupBatchUid)).ToList();
        }

        /// <summary>
        /// 两个处理点 快购物车的 券 非快购物车的券
        /// </summary>
        /// <param name="discountContext"></param>
        private void UseThirdCoupons(DiscountContext discountContext)
        {
            // Rules are assigned before the configuration check, so they reach the context even
            // when third-coupon processing is off.
            discountContext.ThirdDiscountRules = this.thirdDiscountRules;
            //判断是否开启了优惠券19类型：“满X元赠促成商品Y”的配置，并对使用了优惠券的单上传组合商品的批次号。
            if (InstanceFactory.Current.GetInstance<IUserConfigRepository>().EqualsValue(UserConfigKeys.EnableUsingCouponTypeComboWithFreeProducts上传批次uid, "0", "0"))
            {
                // With the setting off, ThirdDiscounts is left as the new context's default.
                return;
            }
            var thirds = new List<ThirdDiscount>();

            #region ES-906 伪代码 满多少套用预期商品数量   必传 
            //先把在快捷购物车上打上第三方优惠券信息的单独处理，这里是快速处理，后面的代码是慢速处理
            var fastScanCoupons = UseThirdCouponsForFastScanCoupon();
            // Coupons handled from ticket tags go in first; the loop below only builds coupons not
            // already keyed there.
            thirds.AddRange(fastScanCoupons.Values);
            if (usedThirdCoupons != null && usedThirdCoupons.Count != 0)
            {
                // Coupons are turned into payment discounts, and only non-null "goods" discounts
                // that list products are converted.
                IEnumerable<PaymentDiscount> discountInfos = usedThirdCoupons.Where(o => !fastScanCoupons.ContainsKey(o.CommonCouponItem)).Select(o => o.BuildPaymentDiscount()).ToList();
                foreach (PaymentDiscount info in discountInfos)
                {
                    if (info == null || info.type != "goods"
                        || info.DiscountProducts == null)
                    {
                        continue;
                    }

                    // Times default to 1 when the payment discount does not state them.
                    ThirdDiscount thirdDiscount = new ThirdDiscount()
                    {
                        discountAmount = info.discountAmount + info.bookAmount,
                        incomeAmount = info.discountAmount + info.bookAmount,
                        discountCode = info.discountCode,
                        discountGroupName = info.discountGroupName,
                        discountName = info.discountName,
                        discountType = info.discountType,
                        discountTimes = info.discountTimes.GetValueOrDefault(1),
                        discountRuleUid = 0,
                        promotionRuleUserId = 0,
                        items = new List<ThirdDiscountItem>()
                    };
                    // Groups discount products by combo group uid and group batch uid, so each
                    // combo is expanded once.
                    var comboGroup = (from discountProduct in info.DiscountProducts
                                      group discountProduct by new ThirdDiscountGroup(discountProduct.promotionComboGroupUId, discountProduct.promotionComboGroupBatchUid));

                    var comboItemList = new List<ThirdDiscountComboItem>();
                    foreach (var discountGroup in comboGroup)
                    {
                        // For a combo group, the lines added are the ticket lines in that group
                        // and batch, not the coupon's own product list, under one combo entry per
                        // batch.
                        if (discountGroup.Key.promotionComboGroupUId > 0)
                        {
                            //组合商品按购物车中同组合批次的商品上传
                            foreach (var item in Shoppingcart.Items)
                            {
                                if (item.GroupUId != discountGroup.Key.promotionComboGroupUId || item.GroupBatchUId != discountGroup.Key.promotionComboGroupBatchUid)
                                {
                                    continue;
                                }

                                if (!comboItemList.TryGetValue(o => o.promotionComboGroupUId == item.GroupUId && o.promotionComboGroupBatchUid == item.GroupBatchUId, out ThirdDiscountComboItem comboItem))
                                {
                                    comboItem = new ThirdDiscountComboItem()
                                    {
                                        promotionComboGroupBatchUid = item.GroupBatchUId,
                                        promotionComboGroupUId = item.GroupUId,
                                        quantity = (item.Package ?? new TicketItemPackage()).Qty.GetValueOrDefault(),
                                        products = new List<ThirdDiscountProductItem>(),
                                        sellPrice = (item.Package ?? new TicketItemPackage()).OriSellPrice
                                    };
                                    thirdDiscount.items.Add(comboItem);
                                    comboItemList.Add(comboItem);
                                }

                                comboItem.products.Add(new ThirdDiscountProductItem()
                                {
                                    productUid = item.ProductUId,
                                    quantity = item.Quantity,
                                    sellPrice = item?.BelongProduct?.sellPrice ?? 0,
                                    batchUid = item.BatchAddUid.GetValueOrDefault()
                                });
                            }
                            continue;
                        }

                        // For plain products the coupon's own quantities and batch uids are used;
                        // the sell price comes from the first ticket line with that product, or 0.
                        foreach (var innerItem in discountGroup)
                        {
                            var item = Shoppingcart.Items.FirstOrDefault(o => o.ProductUId == innerItem.productUid);
                            thirdDiscount.items.Add(new ThirdDiscountProductItem()
                            {
                                productUid = innerItem.productUid.GetValueOrDefault(),
                                quantity = innerItem.quantity,
                                sellPrice = item?.BelongProduct?.sellPrice??0,
                                batchUid = innerItem.BatchAddUid.GetValueOrDefault()
                            });
                        }
                    }
                    thirds.Add(thirdDiscount);
                }
            }

            #endregion
            // Fast-path and converted coupons together replace the context's third discounts.
            discountContext.ThirdDiscounts = thirds;
        }

        /// <summary>
        /// Clears the coupon credentials first, so each call replaces the previous set; null
        /// coupons leave none. Being internal, it can be called again on an existing context.
        /// </summary>
        internal void UseCoupons(DiscountContext discountContext, IEnumerable<CouponCost> couponCosts)
        {
            discountContext.DiscountCredential.Coupons.Clear();
            if (couponCosts == null)
            {
                return;
            }
            foreach (var couponCost in couponCosts)
            {
                if (couponCost.PromotionCoupon != null)
                {
                    PromotionCoupon ticketCoupon = couponCost.PromotionCoupon;
                    // Code fallback order: the coupon's own code, then the scanned code, then the
                    // attached coupon code.
                    string couponCode = ticketCoupon.Code;
                    if (string.IsNullOrEmpty(couponCode))
                    {
                        couponCode = couponCost.ScanCode;
                    }
                    if (string.IsNullOrEmpty(couponCode))
                    {
                        couponCode = couponCost.CouponCode?.code;
                    }
                    // The price is the third-party pay amount plus platform amount when either is
                    // set, with a missing part counted as 0; for example 8 and null give 8. With
                    // neither set it stays null.
                    decimal? price = null;
                    if (ticketCoupon.ThirdPartCouponPayAmount != null || ticketCoupon.ThirdPartCouponPlatformAmount != null)
                    {
                        price = ticketCoupon.ThirdPartCouponPayAmount.GetValueOrDefault()
                                + ticketCoupon.ThirdPartCouponPlatformAmount.GetValueOrDefault();
                    }
                    var thirdPartCouponSourceType = ticketCoupon.ThirdPartCouponSourceType.ToString();
                    // Every coupon is registered with DateTime.MaxValue as its date.
                    discountContext.DiscountCredential.addCouponCode(ticketCoupon.Uid, couponCode, DateTime.MaxValue, price, thirdPartCouponSourceType);
                }
                else if (couponCost.CouponCode != null)
                {
                    // Entries with only a coupon code use its promotion coupon uid and no price;
                    // entries with neither are skipped.
                    var couponCode = couponCost.CouponCode;
                    discountContext.DiscountCredential.addCouponCode(couponCode.promotionCouponUid, couponCode.code, DateTime.MaxValue, null, couponCode.sourceType.ToString());
                }                
            }
        }

        /// <summary>
        /// Without a real customer both limit and card credentials are cleared. With a customer but
        /// no selection, the context is left unchanged.
        /// </summary>
        private void UsePrivilegeCards(DiscountContext discountContext)
        {
            if (Customer == null || Customer.UId == 0)
            {
                discountContext.CustomerPrivilegeLimits.Clear();
                discountContext.DiscountCredential.CustomerPrivilegeCards.Clear();
                return;
            }

            // The explicit selection overrides the ticket's selection.
            var selectedCards = SelectedCustomerPirvilegeCards ?? Shoppingcart.SelectedCustomerPirvilegeCards;
            if (selectedCards != null)
            {
                List<long> ruleUids =
                    selectedCards.Select(o => o.cardRuleUid).ToList();

                // Rules and rule items for all selected cards are fetched in one call each, then
                // matched per card by rule uid.
                List<PrivilegeCardRuleItem> cardRuleItems = CustomerPrivilegeCardRuleProvider.GetRuleItems(ruleUids);
                List<CustomerPrivilegeCardRule> rules = CustomerPrivilegeCardRuleProvider.GetRules(ruleUids);

                List<CustomerPrivilegeLimit> customerPrivilegeLimits = new List<CustomerPrivilegeLimit>();
                List<cn.dalrerio.peltalin.checkout.vo.CustomerPrivilegeCard> customerPrivilegeCards = new List<cn.dalrerio.peltalin.checkout.vo.CustomerPrivilegeCard>();
                foreach (CustomerPrivilegeCard card in selectedCards)
                {
                    // Cards belonging to another customer are ignored.
                    if (card.customerUid == Customer.UId)
                    {
                        var rule = rules.FirstOrDefault(o => o.Uid == card.cardRuleUid);
                        var ruleItems = cardRuleItems.Where(o => o.cardRuleUid == card.cardRuleUid).ToList();

                        // Card-level limit, marked by CardItemId 0 and PromotionRuleUid 0;
                        // item-level limits are added below.
                        CustomerPrivilegeLimit cpl = new CustomerPrivilegeLimit()
                        {
                            CardItemId = 0,
                            CardUid = card.uid,
                            PromotionRuleUid = 0,
                            CustomerTotalTimes = card.alreadyUseTimes ?? 0,
                            DayTotalTimes = card.GetDayTotalTimes(),
                            WeekTotalTimes = card.GetWeekTotalTimes(),
                            MonthTotalTimes = card.GetMonthTotalTimes(),
                            DayTotalTickets = card.GetDayTotalTickets(),
                            WeekTotalTickets = card.GetWeekTotalTickets(),
                            MonthTotalTickets = card.GetMonthTotalTickets()
                        };
                        customerPrivilegeLimits.Add(cpl);

                        cn.dalrerio.peltalin.checkout.vo.CustomerPrivilegeCard cpc = new cn.dalrerio.peltalin.checkout.vo.CustomerPrivilegeCard()
                        {
                            uid = card.uid,
                            cardRuleUid = card.cardRuleUid,
                            avaliableStartTime = card.avaliableStartTime,
                            avaliableEndTime = card.avaliableEndTime,
                            originalPrice = card.originalPrice,
                            buyPrice = card.buyPrice,
                            avaliableTimes = card.canUseTimes,
                            usageLimitTimes = card.usageLimitTimes ?? 0,
                            usageLimitType = card.usageLimitType ?? 0,
                            usageLimitTickets = card.usageLimitTicketsNum ?? 0,
                            maxDiscountAmount = rule?.MaxDiscountAmount,
                            items = card.items.Select(o =>
                            {
                                var customerPrivilegeCardItem = new cn.dalrerio.peltalin.checkout.vo.CustomerPrivilegeCardItem()
                                {
                                    id = (long)o.id,
                                    uid = o.uid,
                                    cardUid = o.cardUid,
                                    targetRuleUid = o.targetRuleUid,
                                    type = o.type,
                                    avaliableStartTime = o.avaliableStartTime,
                                    avaliableEndTime = o.avaliableEndTime,
                                    avaliableTimes = o.canUseTimes,
                                    usageLimitTimes = o.usageLimitTimes ?? 0,
                                    usageLimitType = o.usageLimitType ?? 0
                                };

                                // Added inside the Select, so each card item also adds its own
                                // limit; ToList runs the projection immediately.
                                customerPrivilegeLimits.Add(new CustomerPrivilegeLimit()
                                {
                                    CardItemId = o.id,
                                    CardUid = card.uid,
                                    PromotionRuleUid = o.targetRuleUid,
                                    CustomerTotalTimes = o.alreadyUseTimes ?? 0,
                                    DayTotalTimes = o.GetDayTotalTimes(),
                                    WeekTotalTimes = o.GetWeekTotalTimes(),
                                    MonthTotalTimes = o.GetMonthTotalTimes()
                                });
                                // A card item whose rule item is missing is given null by
                                // FirstOrDefault.
                                var cardRuleItem = ruleItems.FirstOrDefault(p => p.id == (long)o.cardRuleItemId);
                                customerPrivilegeCardItem.setRuleItem(cardRuleItem);

                                return customerPrivilegeCardItem;
                            }).ToList()
                        };
                        customerPrivilegeCards.Add(cpc);
                    }
                }

                // Replaces both lists, so only cards from this selection remain.
                discountContext.CustomerPrivilegeLimits = customerPrivilegeLimits;
                discountContext.DiscountCredential.CustomerPrivilegeCards.Clear();
                discountContext.DiscountCredential.CustomerPrivilegeCards.AddRange(customerPrivilegeCards);
            }
        }

        /// <summary>
        /// Turns payments into pay methods; without payments the context gets an empty list.
        /// </summary>
        private void UsePayments(DiscountContext discountContext)
        {
            if (Payments == null)
            {
                discountContext.Paymethods = new List<Paymethod>();
                return;
            }
            List<Paymethod> paymethods = new List<Paymethod>();
            foreach (IPayment payment in Payments)
            {
                // Only payments that provide a wipe-zero exclude amount contribute one; others
                // give 0.
                var paidAmount = (payment as IWipeZeroExcludeAmountProvider)?.GetWipeZeroExcludeAmount() ?? Decimal.Zero;
                if (payment is IPaymentPackage)
                {
                    // A payment package adds one pay method per code, each with the package's full
                    // PayAmount: two codes on a 50 payment give two entries of 50.
                    foreach (int paymentCode in (payment as IPaymentPackage).PaymentCodes)
                    {
                        paymethods.Add(new Paymethod()
                        {
                            Code = paymentCode,
                            Amount = payment.PayAmount,
                            PaidAmount = paidAmount
                        });
                    }
                }
                else
                {
                    paymethods.Add(new Paymethod()
                    {
                        Code = payment.GetPaymentCode(),
                        Amount = payment.PayAmount,
                        PaidAmount = paidAmount
                    });
                }
            }
            discountContext.Paymethods = paymethods;
        }

        /// <summary>
        /// Adds the explicit or ticket-selected shopping cards with their product selection rule
        /// and basis; null leaves the credentials untouched.
        /// </summary>
        private void UseShoppingCards(DiscountContext discountContext)
        {
            var shoppingCards = GetShoppingCardsOrSelectedShoppingCards();
            if (shoppingCards == null)
            {
                return;
            }
            List<long> ruleUids = (from T in shoppingCards
                                   select T.ShoppingCardRuleUid).ToList();
            // Selection rules for all cards are loaded in one query and matched per card by rule
            // uid.
            IEnumerable<ShoppingCardProductSelectionRule> rules = ObjectsContainer.GetObject<IShoppingCardRuleRepository>().GetShoppingCardProductSelectionRules(ruleUids);
            foreach (ShoppingCardDto sc in shoppingCards)
            {
                // A card whose uid is already registered is skipped, so duplicates in the list are
                // added once.
                if (discountContext.DiscountCredential.ShoppingCards.Any(o => o.Uid == sc.UId))
                {
                    continue;
                }
                // A positive UseAmount is used as is; otherwise the whole balance is offered, for
                // example 0 with a balance of 30 gives 30.
                cn.dalrerio.peltalin.checkout.vo.ShoppingCard card = new cn.dalrerio.peltalin.checkout.vo.ShoppingCard()
                {
                    Uid = sc.UId,
                    ShoppingCardRuleUid = sc.ShoppingCardRuleUid,
                    UseAmount = sc.UseAmount > Decimal.Zero ? sc.UseAmount : (decimal?)sc.Balance,
                    Balance = sc.BalanceEx
                };
                ShoppingCardProductSelectionRule rule = rules.FirstOrDefault(T => T.ShoppingCardRuleUid == sc.ShoppingCardRuleUid);
                if (rule != null)
                {
                    card.SelectionRule = new cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRule()
                    {
                        Uid = rule.Uid,
                        IsIncludeAll = rule.IsIncludeAll,
                        Items = GetShoppingCardProductSelectionRuleItems(rule.ShoppingCardProductSelectionRuleItems)
                    };
                }
                // Each basis contributes its uid and category uid only.
                foreach (ShoppingCardBasis basis in sc.Basis)
                {
                    cn.dalrerio.peltalin.checkout.vo.ShoppingCardBasis disBasis = new cn.dalrerio.peltalin.checkout.vo.ShoppingCardBasis();
                    disBasis.Uid = basis.Uid;
                    disBasis.CategoryUid = basis.CategoryUid;
                    card.addShoppingCardBasis(disBasis);
                }
                discountContext.DiscountCredential.addShoppingCard(card);
            }
        }

        /// <summary>
        /// Copies rule items into the engine's type; null or empty input gives an empty list.
        /// </summary>
        private List<cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRuleItem> GetShoppingCardProductSelectionRuleItems(
            List<ShoppingCardProductSelectionRuleItem> items)
        {
            var result = new List<cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRuleItem>();
            if (items == null || items.Count == 0)
            {
                return result;
            }

            foreach (var item in items)
            {
                result.Add(new cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRuleItem()
                {
                    Uid = item.Uid,
                    ProductSelectionRuleUid = item.ProductSelectionRuleUid,
                    EntityKey = item.EntityKey,
                    EntityType = item.EntityType,
                    IncludeType = item.IncludeType
                });
            }

            return result;
        }

        /// <summary>
        /// Registers prepaid cards with their rule and product selection items; null leaves the
        /// credentials untouched.
        /// </summary>
        private void UsePrepaidCards(DiscountContext discountContext)
        {
            if (PrepaidCards == null)
            {
                return;
            }
            foreach (PrepaidCardDto prepaidCardDto in PrepaidCards)
            {
                // Cards already registered by uid are skipped.
                if (discountContext.DiscountCredential.PrepaidCards.Any(o=>o.Uid == prepaidCardDto.UId))
                {
                    continue;
                }
                PrepaidCardRule originalRule = prepaidCardDto.PrepaidCardRule;
                // Cards without a rule are not registered at all.
                if (originalRule != null)
                {
                    var prepaidCardRule = new cn.dalrerio.peltalin.checkout.domain.PrepaidCardRule()
                    {
                        Uid = originalRule.uid,
                        Name = originalRule.name,
                        EnjoyCustomerDiscount = originalRule.enjoyCustomerDiscount
                    };
                    if (prepaidCardDto.SelectionRuleItems != null && prepaidCardDto.SelectionRuleItems.Any())
                    {
                        prepaidCardRule.Items = new List<cn.dalrerio.peltalin.checkout.domain.PrepaidCardProductSelectionRuleItem>();
                        foreach (var item in prepaidCardDto.SelectionRuleItems)
                        {
                            prepaidCardRule.Items.Add(new cn.dalrerio.peltalin.checkout.domain.PrepaidCardProductSelectionRuleItem()
                            {
                                EntityKey = item.EntityKey,
                                EntityType = item.EntityType,
                                IncludeType = item.IncludeType,
                                RuleUid = item.RuleUid,
                                Uid = item.Uid
                            });
                        }
                    }
                    // Item lists are attached only when the card has selection items; otherwise
                    // Items keeps the rule's default.
                    discountContext.DiscountCredential.addPrepaidCard(new cn.dalrerio.peltalin.checkout.vo.PrepaidCard()
                    {
                        UseAmount = prepaidCardDto.UseAmount,
                        Balance = prepaidCardDto.Balance,
                        PrepaidCardRule = prepaidCardRule,
                        RuleUid = prepaidCardDto.PrepaidCardRuleUid,
                        Uid = prepaidCardDto.UId
                    });
                }
            }
        }

        /// <summary>
        /// Always assigns a list, empty when there is no customer.
        /// </summary>
        private void SetPromotionLimits(DiscountContext discountContext)
        {
            discountContext.PromotionLimits = GetPromotionLimits();
        }

        /// <summary>
        /// Binds one combo line to a PROMOTION_COMBO bind item keyed by its original group batch
        /// uid. Lines with no package, a rule uid of 0 or an ExpectQty of 0 are skipped.
        /// </summary>
        private void UsePromotionComboGroup(DiscountContext discountContext, ExpectedMatchingRule expectedMatchingRule,
            TicketItemPackage package, BasketItem basketItem, V_TicketItem shoppingcartItem, IEnumerable<PackageProductQuantity> packageProducts)
        {
            if (package == null || package.GetPromotionRuleUid() == 0 || package.ExpectQty == 0)
            {
                return;
            }

            // The old group batch uid takes precedence, so split batches join their original
            // group's bind item.
            var itemGroupBatchUId = package.OldGroupBatchUId ?? package.GroupBatchUId;

            ExpectedMatchingRuleItem expectedMatchingRuleItem = expectedMatchingRule.addIfNotMatch(DiscountModelType.PROMOTION_COMBO, package.GetPromotionRuleUid());

            //只找类似的组合批次UID
            ExpectedMatchingBindItem matchBindItem = null;

            // Example: a first line in batch 10 with ExpectQty 1 creates a bind item with
            // MatchCount 1 and children [10]; a line in batch 11 whose old batch is 10 raises
            // MatchCount to 2 and adds 11; a later line already in 11 changes nothing.
            foreach (ExpectedMatchingBindItem bindItem in expectedMatchingRuleItem.BindItems)
            {
                // The casts require these properties to hold a boxed long and a List<long>, as
                // written when the bind item is created below.
                var groupUid = (long?)bindItem.PropertyBag.getProperty("groupBatchUid");
                var groupChildBatchUids = (List<long>)bindItem.PropertyBag.getProperty("groupChildBatchUids");

                if (groupUid == itemGroupBatchUId)
                {
                    if (groupChildBatchUids.Contains(package.GroupBatchUId))
                    {
                        matchBindItem = bindItem;
                        break;
                    }
                    else
                    {
                        matchBindItem = bindItem;
                        matchBindItem.MatchCount += (int)(package.ExpectQty ?? 1);
                        groupChildBatchUids.Add(shoppingcartItem.GroupBatchUId);
                        break;
                    }
                }
            }

            // A new bind item records its group batch, child batches and group uid, plus the
            // package's coupon info, extension and packing flag.
            if (matchBindItem == null)
            {
                matchBindItem = new ExpectedMatchingBindItem();
                matchBindItem.MatchCount = (int)(package.ExpectQty ?? 1);
                matchBindItem.PropertyBag.putProperty("groupBatchUid", itemGroupBatchUId);
                var groupChildBatchUids = new List<long>();
                matchBindItem.PropertyBag.putProperty("groupChildBatchUids", groupChildBatchUids);
                groupChildBatchUids.Add(shoppingcartItem.GroupBatchUId);
                matchBindItem.PropertyBag.putProperty("groupUid", shoppingcartItem.GroupUId);

                if (!matchBindItem.PropertyBag.hasProperty("ThirdCouponInfo"))
                {
                    matchBindItem.PropertyBag.putProperty("ThirdCouponInfo", package.ThirdCouponInfo);
                }

                if (!matchBindItem.PropertyBag.hasProperty("TicketItemPackageExtend"))
                {
                    matchBindItem.PropertyBag.putProperty("TicketItemPackageExtend", package.TicketItemPackageExtend);
                }

                if (!matchBindItem.PropertyBag.hasProperty("IsProductPacked"))
                {
                    matchBindItem.PropertyBag.putProperty("IsProductPacked", package.IsProductPacked);
                }

                expectedMatchingRuleItem.BindItems.Add(matchBindItem);
            }

            // Runs for every bound line, including reused bind items; AddPromotionComboGroupItem
            // itself avoids duplicates.
            AddPromotionComboGroupItem(matchBindItem, basketItem, shoppingcartItem, package, packageProducts);
        }

        /// <summary>
        /// Binds a line in a standard package to one packageFixedPrice bind item per group batch
        /// uid; lines without a package or with package quantity 0 are skipped.
        /// </summary>
        private void UseStandardPackageGroup(DiscountContext discountContext, ExpectedMatchingRule expectedMatchingRule,
            BasketItem basketItem, V_TicketItem shoppingcartItem, IEnumerable<PackageProductQuantity> packageProducts)
        {
            TicketItemStandardPackage package = shoppingcartItem.StandardPackage;
            if (package == null || package.Qty == decimal.Zero)
            {
                return;
            }

            ExpectedMatchingRuleItem expectedMatchingRuleItem = expectedMatchingRule.addIfNotMatch(DiscountModelType.packageFixedPrice, package.PromotionRuleUid);

            ExpectedMatchingBindItem matchBindItem = null;

            foreach (ExpectedMatchingBindItem bindItem in expectedMatchingRuleItem.BindItems)
            {
                var groupUid = (long?)bindItem.PropertyBag.getProperty("groupBatchUid");

                if (groupUid == shoppingcartItem.GroupBatchUId)
                {
                    matchBindItem = bindItem;
                    break;
                }
            }

            if (matchBindItem == null)
            {
                // The first line of a batch creates the bind item; its price is the package's
                // original amount when positive, else its price.
                matchBindItem = new ExpectedMatchingBindItem();
                // 标准套餐形式商品的的快照价格
                matchBindItem.ExpectPrice = package.OriginalAmount > decimal.Zero ? package.OriginalAmount : package.Price;
                // The package quantity is truncated to an int for the match count.
                matchBindItem.MatchCount = (int)package.Qty;
                matchBindItem.PropertyBag.putProperty("groupBatchUid", shoppingcartItem.GroupBatchUId);

                expectedMatchingRuleItem.BindItems.Add(matchBindItem);
            }

            // Each basket item is added once, with its quantity per package: 6 units in a package
            // of quantity 2 gives 3.
            if (!matchBindItem.TryGetItem(basketItem, out var _))
            {
                ExpectedMatchingBasketItem expectedMatchingBasketItem = new ExpectedMatchingBasketItem(basketItem.BatchUid, basketItem.ProductUid, basketItem.Quantity / package.Qty);
                matchBindItem.addBasketItem(expectedMatchingBasketItem);
            }
        }

        /// <summary>
        /// Adds a basket item to a combo bind item with its quantity per combo, taken from the
        /// first-pass totals divided by the line's package quantity. For example a total of 4 with
        /// package quantity 2 gives 2.
        /// </summary>
        private void AddPromotionComboGroupItem(ExpectedMatchingBindItem expectedMatchingRuleItem, BasketItem basketItem, V_TicketItem shoppingcartItem,
            TicketItemPackage package, IEnumerable<PackageProductQuantity> packageProducts)
        {
            // Must use the same old-or-current batch uid as the first-pass totals, or the lookup
            // finds nothing and the quantity is 0.
            var itemGroupBatchUId = package.OldGroupBatchUId ?? shoppingcartItem.GroupBatchUId;

            //每个组合商品最低数量通过
            decimal minProductQty = packageProducts.FirstOrDefault(o => o.PromotionComboGroupUId == package.PromotionComboGroupUId
                && o.GroupBatchUId == itemGroupBatchUId && o.ProductUid == basketItem.ProductUid)?.ProductQuantity ?? 0;

            //实际成交商品数量 除以 组合数
            decimal realQty = minProductQty / (shoppingcartItem.Package?.Qty ?? 1);

            // The source product uid of a replaced package item, or 0.
            var sourceProductUid = shoppingcartItem.AdditionalInfo?.PackageReplaceItemInfo?.SourceProductUid ?? 0;
            var modifyquantity = shoppingcartItem.AdditionalInfo?.PackageRequiredItemModifyQuantity;
            // Accumulates the line quantity per combo uid; the closing UsePromotionComboGroup call
            // divides these totals by MatchCount.
            if (modifyquantity != null)
            {
                if (expectedMatchingRuleItem.PromotionComboRealQtys == null)
                {
                    expectedMatchingRuleItem.PromotionComboRealQtys = new Dictionary<long, decimal>();
                }
                decimal beforeQ = 0;
                expectedMatchingRuleItem.PromotionComboRealQtys.TryGetValue(modifyquantity.PromotionComboUId, out beforeQ);
                expectedMatchingRuleItem.PromotionComboRealQtys[modifyquantity.PromotionComboUId] = beforeQ + shoppingcartItem.Quantity;
            }

            //商品退款时，批次UID等于商品UID，表示每个退款商品都是不同的分支，互相不参与匹配，便于退款商品在规则内正确匹配
            if (basketItem.BatchUid == basketItem.ProductUid)
            {
                // Refund lines are added every time, without the duplicate check, with the full
                // total rather than the per-combo quantity, and switch the bind item to COUPON
                // matching.
                ExpectedMatchingBasketItem newItem2 = new ExpectedMatchingBasketItem(basketItem.BatchUid, basketItem.ProductUid, sourceProductUid, minProductQty);
                newItem2.MatchType = ExpectMatchBasketType.COUPON;
                if (expectedMatchingRuleItem.MatchType != ExpectMatchBasketType.COUPON)
                {
                    expectedMatchingRuleItem.MatchType = ExpectMatchBasketType.COUPON;
                }
                expectedMatchingRuleItem.addBasketItem(newItem2);
                return;
            }

            // Other lines are added only once per bind item.
            if (expectedMatchingRuleItem.TryGetItem(basketItem, out var _))
            {
                return;
            }

            ExpectedMatchingBasketItem newItem = new ExpectedMatchingBasketItem(basketItem.BatchUid, basketItem.ProductUid, sourceProductUid, realQty);

            expectedMatchingRuleItem.addBasketItem(newItem);
        }

        /// <summary>
        /// 移除购物车中的服务费商品
        /// </summary>
        /// <param name="shoppingcart"></param>
        public void RemoveServiceFeeItem(V_Ticket shoppingcart)
        {
            // Only the Chinese-food client removes these lines, and only when the
            // SERVICE_FEE_DELETED setting is "1". Reset builds the basket from Items, so this must
            // run before Reset for the basket to reflect the removal.
            if (!PeltaLin.Domain.Objects.PosClientContext.IsChineseFood)
                return;

            if (shoppingcart == null || shoppingcart.Items == null)
                return;

            var enableServiceFee = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(PeltaLin.Domain.Objects.SystemSettingKey.SERVICE_FEE_DELETED, "0");
            if (enableServiceFee == "1")
            {
                // Lines with this product uid are removed from the ticket passed in, and its
                // service fee infos are cleared.
                shoppingcart.Items.RemoveAll(T => T.ProductUId == 88881238886947888L);

                //清除服务费信息
                shoppingcart.ServiceFeeInfos = null;
            }
        }

        /// <summary>
        /// Acts on the context of the last Reset; before any Reset, DiscountContext is null.
        /// </summary>
        public void DisableDiscountItem(DiscountDisplayItem discountItem)
        {
            DiscountDisplayor.Instance.handleDisableItem(DiscountContext, discountItem);
        }
    }
}
