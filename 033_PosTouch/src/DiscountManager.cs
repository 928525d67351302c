/*
 * Turns a point-of-sale ticket into a request for the discount library and turns the library's
 * answer back into ticket items. The private CalculateDiscount overloads gather the ticket items,
 * customer, cards, coupons, payments and settings into a DiscountContext holding one
 * NormalBasketItem per ticket item, store each item's own data in that basket item's PropertyBag,
 * then call DiscountService.Instance.calculateDiscount. The two internal
 * GetTicketItemByCalculateDiscount entry points hold the promotion cache read lock while they call
 * one of those overloads, then hand the result to buildTicketItems. buildTicketItems reads the
 * PropertyBag entries back by key to rebuild V_TicketItem objects with prices, discount details
 * and combo packages, while the entry points derive totals, coupon usage, a punch coupon and
 * timings. The keys written by the overloads and read by buildTicketItems must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Transactions;

using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

using cn.dalrerio.peltalin.checkout.discount;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PosTouch._BLL.Checkout;

namespace PosTouch
{
    /// <summary>
    /// Has only static members and no fields; everything shared between calls lives in
    /// GlobalProperty, PosClientContext, SecurityContext and the repositories resolved from
    /// ObjectsContainer on each call.
    /// </summary>
    internal class DiscountManager
    {
        /// <summary>
        /// Builds a full DiscountContext for one ticket and runs the discount library on it. Cards,
        /// payments, coupons, customer data, rounding and the whole-ticket adjustment come from the
        /// arguments, and the ticket's own selected shopping cards and coupons are used when the
        /// matching argument is null. The result is the library's raw DiscountResult; turning it
        /// back into ticket items is left to buildTicketItems through
        /// GetTicketItemByCalculateDiscount.
        /// </summary>
        private static cn.dalrerio.peltalin.checkout.discount.DiscountResult CalculateDiscount(V_Ticket vTicket, Customer customer, decimal discount, decimal? fixedTotalAmount, WipeZeroMode balance, bool isRefund = false, bool isChangeProduct = false, decimal? usePoint = null, IEnumerable<CouponCost> couponCosts = null, IEnumerable<IPayment> payments = null, IEnumerable<ShoppingCardDto> shoppingCards = null, IEnumerable<PrepaidCardDto> prepaidCards = null, decimal reductionAmount = 0m)
        {
            // Repositories are looked up anew on every call rather than kept in fields, so the
            // registrations current in ObjectsContainer are used each time.
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
            ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            IShoppingCardRuleRepository repository = ObjectsContainer.GetObject<IShoppingCardRuleRepository>();
            IProductExtendedPropertyRepository villageRepo = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>();


            // The library entry point is reached through a static Instance; the context built
            // below is passed to its calculateDiscount near the end of this method.
            cn.dalrerio.peltalin.checkout.discount.DiscountService instance = cn.dalrerio.peltalin.checkout.discount.DiscountService.Instance;
            cn.dalrerio.peltalin.checkout.vo.DiscountContext discountContext = new cn.dalrerio.peltalin.checkout.vo.DiscountContext();

            // Convert.ToInt32 on a string turns null into 0 and throws on text that is not a
            // number, so an account without a parent id yields a root user id of 0.
            discountContext.UserId = Convert.ToInt32(SecurityContext.Account.UserId);
            discountContext.RootUserId = Convert.ToInt32(SecurityContext.Account.ParentUserId);
            // Only the refund flag picks the sales type; every other call sells.
            discountContext.SalesType = isRefund ? cn.dalrerio.peltalin.checkout.vo.SalesType.Refund : cn.dalrerio.peltalin.checkout.vo.SalesType.Sell;


            // Each prepaid card is added to the credential with a copy of its rule in the
            // library's own types. Cards whose PrepaidCardRule is null are left out entirely, so
            // the library never sees them.
            if (prepaidCards != null)
            {
                foreach (PrepaidCardDto prepaidCard in prepaidCards)
                {
                    // The check looks at cards already added to this context, so a later entry in
                    // prepaidCards whose UId repeats an earlier one is dropped and the first
                    // occurrence wins.
                    if (discountContext.DiscountCredential.PrepaidCards.Any(o => o.Uid == prepaidCard.UId))
                    {
                        continue;
                    }
                    PrepaidCardRule rule1 = prepaidCard.PrepaidCardRule;
                    if (rule1 != null)
                    {
                        cn.dalrerio.peltalin.checkout.domain.PrepaidCardRule rule2 = new cn.dalrerio.peltalin.checkout.domain.PrepaidCardRule()
                        {
                            Uid = rule1.uid,
                            Name = rule1.name,
                            EnjoyCustomerDiscount = rule1.enjoyCustomerDiscount
                        };
                        // Items stays unset when the card has no selection rule items, so the
                        // library gets no list at all rather than an empty one.
                        if (prepaidCard.SelectionRuleItems != null && prepaidCard.SelectionRuleItems.Any())
                        {
                            rule2.Items = new List<cn.dalrerio.peltalin.checkout.domain.PrepaidCardProductSelectionRuleItem>();
                            foreach (PrepaidCardProductSelectionRuleItem item2 in prepaidCard.SelectionRuleItems)
                            {
                                rule2.Items.Add(new cn.dalrerio.peltalin.checkout.domain.PrepaidCardProductSelectionRuleItem()
                                {
                                    EntityKey = item2.EntityKey,
                                    EntityType = item2.EntityType,
                                    IncludeType = item2.IncludeType,
                                    RuleUid = item2.RuleUid,
                                    Uid = item2.Uid
                                });
                            }
                        }

                        // UseAmount and Balance are copied as given; unlike shopping cards below,
                        // no fallback from the use amount to the balance is applied.
                        discountContext.DiscountCredential.addPrepaidCard(new cn.dalrerio.peltalin.checkout.vo.PrepaidCard()
                        {
                            UseAmount = prepaidCard.UseAmount,
                            Balance = prepaidCard.Balance,
                            PrepaidCardRule = rule2,
                            RuleUid = prepaidCard.PrepaidCardRuleUid,
                            Uid = prepaidCard.UId
                        });
                    }
                }
            }




            // A non-null shoppingCards argument replaces the ticket's SelectedShoppingCards
            // completely; the two lists are never combined.
            if (vTicket.SelectedShoppingCards != null || shoppingCards != null)
            {
                shoppingCards = shoppingCards ?? vTicket.SelectedShoppingCards;

                // All rule uids are fetched in one repository call before the loop, and each card
                // then looks up its own rule in that list.
                var shoppingCardRules = repository.GetShoppingCardProductSelectionRules(shoppingCards.Select(T => T.ShoppingCardRuleUid).ToList());

                foreach (var sc in shoppingCards)
                {
                    // As with prepaid cards, a repeated UId in the input keeps only its first
                    // card.
                    if (discountContext.DiscountCredential.ShoppingCards.Any(o => o.Uid == sc.UId))
                    {
                        continue;
                    }

                    cn.dalrerio.peltalin.checkout.vo.ShoppingCard card = new cn.dalrerio.peltalin.checkout.vo.ShoppingCard()
                    {
                        Uid = sc.UId,
                        ShoppingCardRuleUid = sc.ShoppingCardRuleUid,
                        UseAmount = sc.UseAmount > 0 ? sc.UseAmount : sc.Balance,
                        Balance = sc.BalanceEx,
                    };

                    // When several rules share the rule uid, FirstOrDefault takes the first; a
                    // card whose rule is not found gets no SelectionRule.
                    var ruleItem = shoppingCardRules.FirstOrDefault(T => T.ShoppingCardRuleUid == sc.ShoppingCardRuleUid);
                    if (ruleItem != null)
                    {
                        card.SelectionRule = new cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRule()
                        {
                            Uid = ruleItem.Uid,
                            IsIncludeAll = ruleItem.IsIncludeAll,
                            Items = GetShoppingCardProductSelectionRuleItems(ruleItem.ShoppingCardProductSelectionRuleItems)
                        };
                    }

                    // Each basis entry is passed through with only its Uid and CategoryUid.
                    // sc.Basis is enumerated directly, so every card must carry a non-null Basis
                    // collection.
                    foreach (var basis in sc.Basis)
                    {
                        var model = new cn.dalrerio.peltalin.checkout.vo.ShoppingCardBasis();
                        model.Uid = basis.Uid;
                        model.CategoryUid = basis.CategoryUid;

                        card.addShoppingCardBasis(model);
                    }
                    discountContext.DiscountCredential.addShoppingCard(card);
                }
            }

            // The value 1 is set only for the restaurant industry version; other versions keep the
            // context's default.
            if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
            {
                discountContext.PassProductCalMethod = 1;
            }


            cn.dalrerio.peltalin.checkout.vo.Basket basket = new cn.dalrerio.peltalin.checkout.vo.Basket();
            IList<V_TicketItem> items = vTicket.Items;
            List<cn.dalrerio.peltalin.checkout.vo.BasketItem> basketItems = new List<cn.dalrerio.peltalin.checkout.vo.BasketItem>();

            // The ticket's expected promotion rule is extended by the combo-group matching below
            // and is later handed to the context as ExpectedRule.
            var rule = vTicket.ExpectedPromotionRule;
            var expectedMatchItems = new List<ExpectMatchItem>();
            var expectedCustomerPassProductUids = new List<long>();

            // Payment methods and additional rate prices are passed only when payments is given;
            // otherwise the context keeps its defaults for both.
            if (payments != null)
            {
                discountContext.AdditionalRatePriceItems = new List<cn.dalrerio.peltalin.checkout.vo.AdditionalRatePriceItem>();
                var paymethods = new List<cn.dalrerio.peltalin.checkout.vo.Paymethod>();
                foreach (IPayment payment in payments)
                {
                    // A package payment is expanded to one Paymethod per payment code, each
                    // carrying the whole PayAmount of the package. A package with two codes paying
                    // 50 therefore yields two entries of 50 each.
                    if (payment is IPaymentPackage)
                    {
                        foreach (int code in (payment as IPaymentPackage).PaymentCodes)
                        {
                            paymethods.Add(new cn.dalrerio.peltalin.checkout.vo.Paymethod()
                            {
                                Code = code,
                                Amount = payment.PayAmount
                            });
                        }
                    }
                    else
                    {
                        paymethods.Add(new cn.dalrerio.peltalin.checkout.vo.Paymethod()
                        {
                            Code = payment.GetPaymentCode(),
                            Amount = payment.PayAmount
                        });
                    }
                    // The additional rate price is set once per payment, always under the same key
                    // string.
                    discountContext.setAdditionalRatePriceItem("AdditionalRatePrice", payment.AdditionalRatePrice);
                }
                // The whole-ticket adjustment further down may replace this list with an empty
                // one, so these payment methods survive only in some of those cases.
                discountContext.Paymethods = paymethods;
            }
            // Shopping cards are always enabled for the library, even when no card was added
            // above.
            discountContext.DiscountCredential.ApplyShoppingCard = true;
            var productTagRepository = ObjectsContainer.GetObject<IProductTagRepository>();

            // Brands for all ticket products are fetched in one call and grouped by product uid,
            // with a null brand uid turned into 0. Each item later takes the first brand of its
            // group, or 0 when its product has no group.
            var brandData = ObjectsContainer.GetObject<IProductBrandRepository>().GetBrandsByProductUid(items.Select(o => o.ProductUId).ToArray()).GroupBy(o => o.ProductUid, o => o.BrandUid ?? 0).ToList();

            // Each ticket item becomes exactly one NormalBasketItem, in the same order; nothing in
            // this loop merges or drops items.
            foreach (var item in items)
            {
                cn.dalrerio.peltalin.checkout.vo.NormalBasketItem normalBasketItem = new cn.dalrerio.peltalin.checkout.vo.NormalBasketItem();
                // The tax-inclusive flag is a user config value read again for each item; only the
                // exact string "1" turns it on.
                normalBasketItem.SellPriceContainsTaxFee = userConfigRepository.EqualsValue(UserConfigKeys.SellPriceContainsTaxServiceFee, "1");

                // Reward points come from the product's common attribute, fetched per item by
                // product uid; the same attribute later feeds the PLU and scale-barcode checks.
                var productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(item.ProductUId);
                normalBasketItem.RewardPoint = productCommonAttribute.GetRewardPoint();
                normalBasketItem.RewardPointType = productCommonAttribute.GetRewardPointType();

                // Items without a BelongProduct get an empty Product so the property reads below
                // never dereference null; that Product is also what buildTicketItems later finds
                // under the BelongProduct key.
                Product product = item.BelongProduct ?? new Product();

                // Pass product uids found on the items are collected here and passed to the
                // context after the loop; a uid that appears on two items is added twice.
                if (item.CustomerPassProductUid != null && item.CustomerPassProductUid > 0)
                {
                    expectedCustomerPassProductUids.Add(item.CustomerPassProductUid.Value);
                }

                // Fixed price needs both a barcode and a disabled price change mode; the extended
                // property repository is not queried for products without a barcode because the &&
                // stops first.
                normalBasketItem.FixPrice = product.barcode != null && villageRepo.GetPriceChangeModeIsDisable(item.ProductUId);
                // DisableDiscount on the ticket item becomes ManualRecoveryPrice; buildTicketItems
                // reads it back and then adds a NONE discount detail.
                normalBasketItem.ManualRecoveryPrice = item.DisableDiscount;
                // Only these two hard-coded product uids are flagged as virtual fixed price; every
                // other product gets false.
                normalBasketItem.VirtualFixPrice = item.ProductUId == 999912388869479999 || item.ProductUId == 88881238886947888;
                // Items keep their existing BatchAddUid, so a batch identity survives
                // recalculation; a new uid is created only when the item has none, and
                // buildTicketItems writes it back as BatchAddUid.
                normalBasketItem.BatchUid = item.BatchAddUid ?? global::cn.dalrerio.peltalin.checkout.util.NumberUtil.createUid();
                // Customer discount and price come from the helpers below, which both step aside
                // when the user config and the ticket together disable the VIP discount.
                normalBasketItem.CustomerDiscount = CustomerDiscount(customer, item, vTicket);
                normalBasketItem.CustomerPrice = CustomerPrice(customer, item, vTicket);
                normalBasketItem.ManualDiscount = item.ManualDiscount;
                normalBasketItem.ProductUid = item.ProductUId;
                normalBasketItem.Quantity = item.Quantity;
                normalBasketItem.SellPrice = item.Price;
                // For an item bought as a pass product with a finite number of uses, the retail
                // price is prorated by the uses bought. With oriSellPrice 300, PassProduct.Times
                // 10 and BuyPassProductAvailableTimes 4 the retail price is 300 / 10 * 4 = 120.
                // Times of 0 or Int32.MaxValue, or no uses bought, keep the full oriSellPrice, so
                // the division never meets zero.
                if (item.BuyPassProductAvailableTimes != null && item.PassProduct != null && item.PassProduct.Times > 0
                    && item.PassProduct.Times != Int32.MaxValue && (item.BuyPassProductAvailableTimes ?? 0) > 0)
                {
                    normalBasketItem.RetailPrice = (product.oriSellPrice / item.PassProduct.Times) * item.BuyPassProductAvailableTimes;
                }
                else
                {
                    normalBasketItem.RetailPrice = product.oriSellPrice;
                }


                // In clothing retail only, an item consumed from a customer pass product is sold
                // at that pass product's price per use, replacing item.Price. A pass product
                // bought for 500 with 10 available times sells each use at 50. BuyPrice and
                // BuyAvailableTimes are read with .Value, so both must be set when the pass
                // product is found.
                if (item.CustomerPassProductUid != null && item.CustomerPassProductUid > 0
                    && PosClientContext.IndustryVersion == IndustryVersion.ClothingRetail)
                {
                    var customerPassProduct = CustomerPassProductService.GetCustomerPassProductByUId(item.CustomerPassProductUid.Value, true, true);
                    if (customerPassProduct != null)
                    {
                        normalBasketItem.SellPrice = customerPassProduct.BuyPrice.Value / customerPassProduct.BuyAvailableTimes.Value;
                    }
                }



                // A null isPoint becomes 0.
                normalBasketItem.IsPoint = (int)(product.isPoint ?? 0);
                normalBasketItem.Barcode = product.barcode;
                normalBasketItem.IsGift = product.isGift == 1;
                normalBasketItem.Name = product.name;
                normalBasketItem.CategoryUid = product.categoryUId;
                normalBasketItem.ProductTagUids = productTagRepository.GetTagIdByProductUId(product.uId).ToList();
                // The null-conditional chain gives 0 when the product has no group in brandData.
                normalBasketItem.ProductBrandUid = brandData?.FirstOrDefault(o => o.Key == item.ProductUId)?.FirstOrDefault() ?? 0L;

                // Null and empty are treated differently: a null setting takes the else branch
                // below, while an empty string takes the first branch and behaves there like "0".
                string selectionMethod = userConfigRepository.GetValue(UserConfigKeys.WholesaleModeSelectionMethod);

                if (selectionMethod != null)
                {
                    if (productRepository.IsWeighProduct(product.uId)
                        || (((product.barcode != null && product.barcode.Length == 7 && (selectionMethod == "0" || String.IsNullOrEmpty(selectionMethod)))
                            || (product.barcode != null && product.barcode.Length == 5 && selectionMethod != "0" && !String.IsNullOrEmpty(selectionMethod)))
                            && productCommonAttribute != null && !String.IsNullOrEmpty(productCommonAttribute.pluCode))
                        || (productCommonAttribute != null && (productCommonAttribute.isBarcodeScale ?? 0) == 1)
                        || (GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN != null && GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN.ContainsKey(product.uId))
                        || item.DisableMergeAndSplit)
                    {
                        normalBasketItem.DisableMergeAndSplit = 1;
                    }
                }
                else
                {
                    // Without a selection method only the 7-character PLU barcode rule applies;
                    // the other conditions match the branch above. DisableMergeAndSplit is only
                    // ever raised to 1 in this step, never reset.
                    if (productRepository.IsWeighProduct(product.uId)
                        || (product.barcode != null && product.barcode.Length == 7 && productCommonAttribute != null && !String.IsNullOrEmpty(productCommonAttribute.pluCode))
                        || (productCommonAttribute != null && (productCommonAttribute.isBarcodeScale ?? 0) == 1)
                        || (GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN != null && GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN.ContainsKey(product.uId))
                        || item.DisableMergeAndSplit)
                    {
                        normalBasketItem.DisableMergeAndSplit = 1;
                    }
                }

                if (item.Tags?.Count > 0)
                {
                    // A gift product with no manual discount counts as a free gift, which makes
                    // every one of its tags enjoy discount whatever the tag's own enjoyDiscount
                    // says.
                    bool isFreeGift = product.isGift == 1 && item.ManualDiscount == 0;
                    foreach (ProductAttribute tag in item.Tags)
                    {
                        // Each tag becomes an additional price item keyed by its uid as a string;
                        // buildTicketItems uses the same string to read back each tag's discounted
                        // price and money. attributeValue must convert to decimal, and a tag
                        // without a quantity counts as 1.
                        normalBasketItem.addAdditionalPriceItems(tag.uid.ToString(),
                            tag.packageUid,
                            Convert.ToDecimal(tag.attributeValue),
                            isFreeGift || tag.enjoyDiscount == 1,
                            tag.quantity ?? 1,
                            false);
                    }
                }

                // These PropertyBag entries carry the ticket item's own data through the library,
                // and buildTicketItems reads them back by the same key strings. Several are read
                // there with direct casts, such as IsPetDiagnosisOrderItem, Price, IsCaseProduct
                // and BelongHangOrderUId, so a key renamed or removed here breaks the rebuild.
                normalBasketItem.PropertyBag.PutProperty("GiveReason", item.GiveReason);
                normalBasketItem.PropertyBag.PutProperty("ticketItemNextConsumptionReminder", item.ticketItemNextConsumptionReminder);
                normalBasketItem.PropertyBag.PutProperty("SplitedCustomerPrice", item.SplitedCustomerPrice);
                // Null batch costs and null tags are stored as empty lists, so the values read
                // back for these two keys are never null.
                normalBasketItem.PropertyBag.PutProperty("batchCosts", item.batchCosts ?? new List<ProductBatchCost>());
                normalBasketItem.PropertyBag.PutProperty("Price", item.Price);
                normalBasketItem.PropertyBag.PutProperty("Name", item.Name);
                normalBasketItem.PropertyBag.PutProperty("IsCaseProduct", item.IsCaseProduct);
                normalBasketItem.PropertyBag.PutProperty("Remark", item.Remark);
                normalBasketItem.PropertyBag.PutProperty("Tags", item.Tags ?? new List<ProductAttribute>());
                normalBasketItem.PropertyBag.PutProperty("SplitKey", item.SplitKey);
                normalBasketItem.PropertyBag.PutProperty("GiftBatchId", item.GiftBatchId);
                normalBasketItem.PropertyBag.PutProperty("FollowGiftBatchId", item.FollowGiftBatchId);
                normalBasketItem.PropertyBag.PutProperty("SN", item.SN);
                normalBasketItem.PropertyBag.PutProperty("BuyPassProductAvailableTimes", item.BuyPassProductAvailableTimes);
                normalBasketItem.PropertyBag.PutProperty("AppointmentItemUid", item.AppointmentItemUid);
                normalBasketItem.PropertyBag.PutProperty("OrderBatchUid", item.OrderBatchUid);
                normalBasketItem.PropertyBag.PutProperty("PassProduct", item.PassProduct);
                normalBasketItem.PropertyBag.PutProperty("IsPetDiagnosisOrderItem", item.IsPetDiagnosisOrderItem);

                // These three values are also bundled in one object; buildTicketItems takes the
                // rebuilt item's CustomerPassProductUid and DisableMergeAndSplit from this object
                // rather than from separate keys.
                normalBasketItem.PropertyBag.PutProperty("IngoreProperty", new IngoreProperty
                {
                    ScanBatch = item.ScanBatch,
                    CustomerPassProductUid = item.CustomerPassProductUid,
                    DisableMergeAndSplit = item.DisableMergeAndSplit
                });

                // The group batch and pass product uids go into the bag only in split mode or for
                // scale-barcode or PLU products; in merge mode other items leave these keys out.
                if (settingRepository.EqualsValue(SystemSettingKey.MergeOrSplit, "1")
                    || (productCommonAttribute != null && productCommonAttribute.isBarcodeScale == 1)
                    || (productCommonAttribute != null && !string.IsNullOrEmpty(productCommonAttribute.pluCode)))
                {
                    normalBasketItem.PropertyBag.PutProperty("GroupBatchUId", item.GroupBatchUId);

                    normalBasketItem.PropertyBag.PutProperty("CustomerPassProductUid", item.CustomerPassProductUid);
                }

                // ScanBatch is always stored in this overload, outside the condition above.
                normalBasketItem.PropertyBag.PutProperty("ScanBatch", item.ScanBatch);
                normalBasketItem.PropertyBag.PutProperty("BelongHangOrderUId", item.BelongHangOrderUId);
                normalBasketItem.PropertyBag.PutProperty("PocketDetail", item.PocketDetail);//商品桶信息
                normalBasketItem.PropertyBag.PutProperty("BelongHangOrderItemUId", item.BelongHangOrderItemUId);
                normalBasketItem.PropertyBag.PutProperty("BelongProduct", product);
                normalBasketItem.PropertyBag.PutProperty("GuiderList", item.GuiderList);
                // Match data for merging and splitting is registered separately from the plain
                // properties; see SetPropertyMergeAndSplit.
                SetPropertyMergeAndSplit(discountContext,normalBasketItem, item);
                normalBasketItem.PropertyBag.PutProperty("ProductPackingOptionList", item.ProductPackingOptionList);
                // The tax fee rate is fetched per product from the repository.
                normalBasketItem.TaxFeeRate = productRepository.GetTaxFeeRateByProductUId(product.uId);
                // The original ticket item is stored whole so buildTicketItems can copy its
                // HangOrderItemInfo onto the rebuilt item.
                normalBasketItem.PropertyBag.PutProperty("shoppingcartItem", item);


                // Items of a promotion combo group are gathered by group uid and group batch uid,
                // so two adds of the same combo form two entries. PackageQuantity is the item's
                // Package.Qty, or 1 without a package, and is taken from the first item of each
                // entry.
                if (item.GroupUId > 0)
                {
                    ExpectMatchItem tempItem = null;
                    if (!expectedMatchItems.TryGetValue(o => o.PromotionComboGroupUId == item.GroupUId &&
                        o.PromotionComboGroupAddBatchUId == item.GroupBatchUId, out tempItem))
                    {
                        tempItem = new ExpectMatchItem
                        {
                            PromotionComboGroupUId = item.GroupUId,
                            PromotionComboGroupAddBatchUId = item.GroupBatchUId,
                            PackageQuantity = item.Package?.Qty ?? 1
                        };
                        expectedMatchItems.Add(tempItem);
                    }
                    // The item still goes into the basket below; the entry only keeps a second
                    // reference to it for matching.
                    tempItem.PackageBasketItems.Add(normalBasketItem);
                }
                basketItems.Add(normalBasketItem);
            }


            // Holds, per bind item, the sum of the package quantities of all combo entries that
            // resolved to it.
            Dictionary<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBindItem, int> bindItemCounts = new Dictionary<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBindItem, int>();

            foreach (var item in expectedMatchItems)
            {
                List<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem> newPackageBasketItems = new List<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem>();

                // Each grouped basket item is described to the matcher by batch, product and
                // quantity per package. In merge mode, for items that allow merge and split, the
                // quantity is divided by the package quantity: 6 units in a package of 3 become 2
                // per package. In split mode, or for items with DisableMergeAndSplit, the full
                // quantity is kept.
                item.PackageBasketItems.ForEach(d =>
                {
                    cn.dalrerio.peltalin.checkout.vo.NormalBasketItem model = d as cn.dalrerio.peltalin.checkout.vo.NormalBasketItem;
                    cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem item3 = new cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem()
                    {
                        BatchUid = model.BatchUid,
                        ProductUid = model.ProductUid,
                        Quantity = (model.DisableMergeAndSplit != 1 && settingRepository.EqualsValue(SystemSettingKey.MergeOrSplit, "0")) ? (model.Quantity / item.PackageQuantity) : model.Quantity,
                    };
                    newPackageBasketItems.Add(item3);
                });

                // Only combo groups present in GlobalProperty.CURRENTCOMBOGROPRODUCT become
                // expected matches; other grouped items reach the library only as ordinary basket
                // items.
                if (GlobalProperty.CURRENTCOMBOGROPRODUCT != null && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.PromotionComboGroupUId))
                {
                    //综合判断当前选中的suppler是否存在bindItem
                    var supp = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.PromotionComboGroupUId];
                    // The rule gets an entry for this combo group and supplier if none matches,
                    // and that entry gets a bind item for these basket items if none matches; the
                    // bind item returned is either the new one or the existing one.
                    var bindItem = rule.addIfNotMatch(cn.dalrerio.peltalin.checkout.vo.DiscountModelType.PromotionComboGroup, supp.supplierUId)
                                        .addBindItemIfNotMatch(new cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBindItem((int)item.PackageQuantity, newPackageBasketItems));

                    int matchCount;
                    if (!bindItemCounts.TryGetValue(bindItem, out matchCount))
                    {
                        matchCount = 0;
                    }
                    // Counts add up across entries resolving to the same bind item: two batches
                    // with package quantities 2 and 1 give 3.
                    bindItemCounts[bindItem] = matchCount + (int)item.PackageQuantity;
                }
            }

            // MatchCount is only ever raised to the summed count, never lowered, so a larger value
            // already on the bind item stays.
            foreach (var pair in bindItemCounts)
            {
                var count = pair.Value;
                if (pair.Key.MatchCount < count)
                {
                    pair.Key.MatchCount = count;
                }
            }


            basket.BasketItems = basketItems;
            discountContext.Basket = basket;

            // Point uses the usePoint argument when given, otherwise the customer's own points. A
            // customer without a category counts as point-enabled (1), and the birthday is passed
            // as a yyyy-MM-dd string or null.
            discountContext.Customer = new cn.dalrerio.peltalin.checkout.vo.Customer()
            {
                Uid = customer.UId,
                CustomerNumber = customer.Number,
                Point = usePoint ?? customer.Point,
                CustomerCategoryIsPoint = customer.CustomerCategory?.isPoint ?? 1,
                Birthday = customer.Birthday?.ToString("yyyy-MM-dd"),
                CustomerCategoryUid = customer.CustomerCategoryUId,
                EnableDiscount = GetCustomerEnableDiscount(customer),
                CustomerPassProductUsages = GetCustomerPassProductUsages(customer)
            };

            // Promotion limits are passed only when present, leaving the context's default
            // otherwise.
            if (customer.PromotionLimits != null)
            {
                discountContext.PromotionLimits = customer.PromotionLimits;
            }

            // Every collected pass product uid becomes one ExpectedCustomerPassProduct, duplicates
            // included.
            if (expectedCustomerPassProductUids != null)
            {
                discountContext.ExpectedCustomerPassProducts = expectedCustomerPassProductUids.Select(o => new cn.dalrerio.peltalin.checkout.vo.ExpectedCustomerPassProduct(o)).ToList();
            }

            // Coupons are cleared first so only the coupons listed here reach the library, each
            // with DateTime.MaxValue as its expiry.
            discountContext.DiscountCredential.Coupons.Clear();
            if (couponCosts != null)
            {
                foreach (CouponCost cost in couponCosts)
                {
                    // A cost with a PromotionCoupon uses that coupon's uid and code; otherwise a
                    // CouponCode supplies the promotion coupon uid and code. Costs with neither
                    // are skipped.
                    if (cost.PromotionCoupon != null)
                    {
                        PromotionCoupon promotionCoupon = cost.PromotionCoupon;
                        discountContext.DiscountCredential.addCouponCode(promotionCoupon.Uid, promotionCoupon.Code, new DateTime?(DateTime.MaxValue));
                    }
                    else if (cost.CouponCode != null)
                    {
                        CouponCode code = cost.CouponCode;
                        discountContext.DiscountCredential.addCouponCode(code.promotionCouponUid, code.code, new DateTime?(DateTime.MaxValue));
                    }
                }
            }
            else
            {
                // Without couponCosts the ticket's own Coupons are passed instead.
                foreach (PromotionCoupon coupon2 in vTicket.Coupons)
                {
                    discountContext.DiscountCredential.addCouponCode(coupon2.Uid, coupon2.Code, new DateTime?(DateTime.MaxValue));
                }
            }

            // Cash coupons always come from the ticket; there is no argument to override them.
            discountContext.DiscountCredential.CashCoupons.Clear();
            if (vTicket.CashCoupons.Count > 0)
            {
                foreach (CashCouponCode code3 in vTicket.CashCoupons)
                {
                    discountContext.DiscountCredential.addCashCouponCode(code3.id, code3.code, new DateTime?(DateTime.MaxValue));
                }
            }

            // Pass products and customer points follow the global flags, except that a positive
            // usePoint always turns points on.
            discountContext.ApplyPassProduct = GlobalProperty.ApplyPassProduct;
            if ((usePoint ?? 0M) > 0)
            {
                discountContext.ApplyCustomerPoint = true;
            }
            else
            {
                discountContext.ApplyCustomerPoint = GlobalProperty.ApplyCustomerPoint;
            }

            // Service fee rate, tax fee rate and balance-wipe pay method limits come from the user
            // option; when no option exists all three are set to null.
            var userOption = userOptionRepository.Get();

            discountContext.ServiceFeeRate = userOption?.ServiceFeeRate;
            discountContext.TaxFeeRate = userOption?.TaxFeeRate;
            discountContext.BalanceWipeLimitPayMethods = userOption?.BalanceWipeLimitPayMethods;


            // Product exchanges are never rounded; otherwise the wipe-zero mode is mapped through
            // ToRoundingType.
            if (isChangeProduct)
            {
                discountContext.RoundingType = cn.dalrerio.peltalin.checkout.vo.RoundingType.RoundNone;
            }
            else
            {
                discountContext.RoundingType = ToRoundingType(balance);
            }

            discountContext.ExpectedRule = rule;
            // An order date set in GlobalProperty.AdditionalOrderDateTime is used as the discount
            // date instead of the current time.
            discountContext.DiscountDate = GlobalProperty.AdditionalOrderDateTime ?? DateTime.Now;
            // Exactly one whole-ticket adjustment is set. A nonzero reductionAmount without a
            // fixed total becomes a deduction; otherwise, when there is no fixed total or customer
            // points are applied globally, the discount argument becomes EntireDiscount; only in
            // the remaining case is the fixed total used. For example reductionAmount 5 with
            // fixedTotalAmount null sets EntireDeductAmount 5, while fixedTotalAmount 88 without
            // the global point flag sets EntirePrice 88. Every branch except a discount of 100
            // replaces Paymethods with an empty list.
            if (reductionAmount != 0 && fixedTotalAmount == null)
            {
                discountContext.EntireDeductAmount = reductionAmount;
                discountContext.Paymethods = new List<cn.dalrerio.peltalin.checkout.vo.Paymethod>();
            }
            else if (((!fixedTotalAmount.HasValue || GlobalProperty.ApplyCustomerPoint)))
            {
                discountContext.EntireDiscount = discount;
                // A discount of exactly 100 keeps any payment methods set from payments; any other
                // value clears them.
                if (discount != new decimal(100))
                {
                    discountContext.Paymethods = new List<cn.dalrerio.peltalin.checkout.vo.Paymethod>();
                }
            }
            else
            {
                discountContext.EntirePrice = fixedTotalAmount;
                discountContext.Paymethods = new List<cn.dalrerio.peltalin.checkout.vo.Paymethod>();
            }


            // Setting "0" selects merge mode and any other value split mode; the same setting
            // decided the per-package quantities above.
            discountContext.MergeOrSplitType = settingRepository.EqualsValue(SystemSettingKey.MergeOrSplit, "0") ? cn.dalrerio.peltalin.checkout.vo.BasketItemDiscountMergeType.Merge : cn.dalrerio.peltalin.checkout.vo.BasketItemDiscountMergeType.Split;
            // Wholesale is set only when the client uses wholesale mode; otherwise the context
            // keeps its default sales mode.
            if (PosClientContext.UseWholesaleMode)
            {
                discountContext.SalesMode = cn.dalrerio.peltalin.checkout.vo.SalesMode.wholesale;
            }
            if (PosClientContext.UseTestMode)
            {
                LoggerFactory.GetLogger().Info("开始运算类库！");
            }

            // The library call is timed by tick counts, and the elapsed time is reported only when
            // positive, so a zero reading is not sent.
            var s1 = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            var result = instance.calculateDiscount(discountContext);
            var s2 = DataReportServicesFactory.DataReportService.SafeGetTickCount() - s1;

            if (s2 > 0)
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Store_Discount_Calculating, (long)s2);

            return result;
        }

        /// <summary>
        /// Runs the discount library for pass product use only: the context is marked
        /// IsOnlyPassProduct with the auto-match flag off, and the pass products expected are those
        /// given plus those found on the ticket items. No prepaid cards, shopping cards, coupon
        /// costs, point override or whole-ticket discount are passed, and the payment methods from
        /// payments are kept. The basket is built from the ticket items largely as in the other
        /// overload, with the differences noted below.
        /// </summary>
        private static cn.dalrerio.peltalin.checkout.discount.DiscountResult CalculateDiscount(V_Ticket vTicket, Customer customer, WipeZeroMode balance, List<long> customerPassProductUids, IEnumerable<IPayment> payments = null)
        {
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
            ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            IShoppingCardRuleRepository repository = ObjectsContainer.GetObject<IShoppingCardRuleRepository>();
            IProductExtendedPropertyRepository villageRepo = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>();


            cn.dalrerio.peltalin.checkout.discount.DiscountService instance = cn.dalrerio.peltalin.checkout.discount.DiscountService.Instance;
            cn.dalrerio.peltalin.checkout.vo.DiscountContext discountContext = new cn.dalrerio.peltalin.checkout.vo.DiscountContext();

            // int.Parse throws on a null or non-numeric account id, where the other overload's
            // Convert.ToInt32 turns null into 0.
            discountContext.UserId = int.Parse(SecurityContext.Account.UserId);
            discountContext.RootUserId = int.Parse(SecurityContext.Account.ParentUserId);
            discountContext.SalesType = cn.dalrerio.peltalin.checkout.vo.SalesType.Sell;
            discountContext.IsOnlyPassProduct = true;
            discountContext.PassProductShallAutoMatch = false;
            // This list is replaced after the basket is built by the union with the uids found on
            // the ticket items.
            if (customerPassProductUids != null)
            {
                discountContext.ExpectedCustomerPassProducts = customerPassProductUids.Select(o => new cn.dalrerio.peltalin.checkout.vo.ExpectedCustomerPassProduct(o)).ToList();
            }

            if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
            {
                discountContext.PassProductCalMethod = 1;
            }


            cn.dalrerio.peltalin.checkout.vo.Basket basket = new cn.dalrerio.peltalin.checkout.vo.Basket();
            IList<V_TicketItem> items = vTicket.Items;
            List<cn.dalrerio.peltalin.checkout.vo.BasketItem> basketItems = new List<cn.dalrerio.peltalin.checkout.vo.BasketItem>();

            var rule = vTicket.ExpectedPromotionRule;
            var expectedMatchItems = new List<ExpectMatchItem>();
            var expectedCustomerPassProductUids = new List<long>();

            // Here the payment methods are written straight into the context and no later step
            // clears them, unlike in the other overload.
            if (payments != null)
            {
                discountContext.AdditionalRatePriceItems = new List<cn.dalrerio.peltalin.checkout.vo.AdditionalRatePriceItem>();
                discountContext.Paymethods = new List<cn.dalrerio.peltalin.checkout.vo.Paymethod>();
                foreach (IPayment payment in payments)
                {
                    if (payment is IPaymentPackage)
                    {
                        foreach (int code in (payment as IPaymentPackage).PaymentCodes)
                        {
                            discountContext.Paymethods.Add(new cn.dalrerio.peltalin.checkout.vo.Paymethod()
                            {
                                Code = code,
                                Amount = payment.PayAmount
                            });
                        }
                    }
                    else
                    {
                        discountContext.Paymethods.Add(new cn.dalrerio.peltalin.checkout.vo.Paymethod()
                        {
                            Code = payment.GetPaymentCode(),
                            Amount = payment.PayAmount
                        });
                    }
                    discountContext.setAdditionalRatePriceItem("AdditionalRatePrice", payment.AdditionalRatePrice);
                }
            }
            // Shopping cards are enabled though none are added in this overload.
            discountContext.DiscountCredential.ApplyShoppingCard = true;
            var productTagRepository = ObjectsContainer.GetObject<IProductTagRepository>();


            var brandData = ObjectsContainer.GetObject<IProductBrandRepository>().GetBrandsByProductUid(items.Select(o => o.ProductUId).ToArray()).GroupBy(o => o.ProductUid, o => o.BrandUid ?? 0).ToList();

            foreach (var item in items)
            {
                cn.dalrerio.peltalin.checkout.vo.NormalBasketItem normalBasketItem = new cn.dalrerio.peltalin.checkout.vo.NormalBasketItem();
                normalBasketItem.SellPriceContainsTaxFee = userConfigRepository.EqualsValue(UserConfigKeys.SellPriceContainsTaxServiceFee, "1");

                var productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(item.ProductUId);
                normalBasketItem.RewardPoint = productCommonAttribute.GetRewardPoint();
                normalBasketItem.RewardPointType = productCommonAttribute.GetRewardPointType();
                // As in the other overload, a missing BelongProduct becomes an empty Product,
                // which buildTicketItems later reads under BelongProduct.
                Product product = item.BelongProduct ?? new Product();

                if (item.CustomerPassProductUid != null && item.CustomerPassProductUid > 0)
                {
                    expectedCustomerPassProductUids.Add(item.CustomerPassProductUid.Value);
                }

                normalBasketItem.FixPrice = product.barcode != null && villageRepo.GetPriceChangeModeIsDisable(item.ProductUId);
                normalBasketItem.ManualRecoveryPrice = item.DisableDiscount;
                normalBasketItem.VirtualFixPrice = item.ProductUId == 999912388869479999 || item.ProductUId == 88881238886947888;
                // Existing BatchAddUid values are kept so the rebuilt items keep their batch
                // identity.
                normalBasketItem.BatchUid = item.BatchAddUid ?? global::cn.dalrerio.peltalin.checkout.util.NumberUtil.createUid();
                normalBasketItem.CustomerDiscount = CustomerDiscount(customer, item, vTicket);
                normalBasketItem.CustomerPrice = CustomerPrice(customer, item, vTicket);
                normalBasketItem.ManualDiscount = item.ManualDiscount;
                normalBasketItem.ProductUid = item.ProductUId;
                normalBasketItem.Quantity = item.Quantity;
                normalBasketItem.SellPrice = item.Price;
                if (item.BuyPassProductAvailableTimes != null && item.PassProduct != null && item.PassProduct.Times > 0
                    && item.PassProduct.Times != Int32.MaxValue && (item.BuyPassProductAvailableTimes ?? 0) > 0)
                {
                    normalBasketItem.RetailPrice = (product.oriSellPrice / item.PassProduct.Times) * item.BuyPassProductAvailableTimes;
                }
                else
                {
                    normalBasketItem.RetailPrice = product.oriSellPrice;
                }

                if (item.CustomerPassProductUid != null && item.CustomerPassProductUid > 0
                    && PosClientContext.IndustryVersion == IndustryVersion.ClothingRetail)
                {
                    var customerPassProduct = CustomerPassProductService.GetCustomerPassProductByUId(item.CustomerPassProductUid.Value, true, true);
                    if (customerPassProduct != null)
                    {
                        normalBasketItem.SellPrice = customerPassProduct.BuyPrice.Value / customerPassProduct.BuyAvailableTimes.Value;
                    }
                }

                normalBasketItem.IsPoint = (int)(product.isPoint ?? 0);
                normalBasketItem.Barcode = product.barcode;
                normalBasketItem.IsGift = product.isGift == 1;
                normalBasketItem.Name = product.name;
                normalBasketItem.CategoryUid = product.categoryUId;
                normalBasketItem.ProductTagUids = productTagRepository.GetTagIdByProductUId(product.uId).ToList();
                normalBasketItem.ProductBrandUid = brandData?.FirstOrDefault(o => o.Key == item.ProductUId)?.FirstOrDefault() ?? 0L;

                string selectionMethod = userConfigRepository.GetValue(UserConfigKeys.WholesaleModeSelectionMethod);

                if (selectionMethod != null)
                {
                    // The same rules as in the other overload decide DisableMergeAndSplit; both
                    // copies must change together for the two calculations to treat an item alike.
                    if (productRepository.IsWeighProduct(product.uId)
                        || (((product.barcode != null && product.barcode.Length == 7 && (selectionMethod == "0" || String.IsNullOrEmpty(selectionMethod)))
                            || (product.barcode != null && product.barcode.Length == 5 && selectionMethod != "0" && !String.IsNullOrEmpty(selectionMethod)))
                            && productCommonAttribute != null && !String.IsNullOrEmpty(productCommonAttribute.pluCode))
                        || (productCommonAttribute != null && (productCommonAttribute.isBarcodeScale ?? 0) == 1)
                        || (GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN != null && GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN.ContainsKey(product.uId))
                        || item.DisableMergeAndSplit)
                    {
                        normalBasketItem.DisableMergeAndSplit = 1;
                    }
                }
                else
                {
                    if (productRepository.IsWeighProduct(product.uId)
                        || (product.barcode != null && product.barcode.Length == 7 && productCommonAttribute != null && !String.IsNullOrEmpty(productCommonAttribute.pluCode))
                        || (productCommonAttribute != null && (productCommonAttribute.isBarcodeScale ?? 0) == 1)
                        || (GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN != null && GlobalProperty.WEIGHIINGPRODUCT_AUTO_GEN.ContainsKey(product.uId))
                        || item.DisableMergeAndSplit)
                    {
                        normalBasketItem.DisableMergeAndSplit = 1;
                    }
                }

                if (item.Tags?.Count > 0)
                {
                    bool isFreeGift = product.isGift == 1 && item.ManualDiscount == 0;
                    foreach (ProductAttribute tag in item.Tags)
                    {
                        normalBasketItem.addAdditionalPriceItems(tag.uid.ToString(),
                            tag.packageUid,
                            Convert.ToDecimal(tag.attributeValue),
                            isFreeGift || tag.enjoyDiscount == 1,
                            tag.quantity ?? 1,
                            false);
                    }
                }

                normalBasketItem.PropertyBag.PutProperty("GiveReason", item.GiveReason);
                normalBasketItem.PropertyBag.PutProperty("ticketItemNextConsumptionReminder", item.ticketItemNextConsumptionReminder);
                normalBasketItem.PropertyBag.PutProperty("SplitedCustomerPrice", item.SplitedCustomerPrice);
                normalBasketItem.PropertyBag.PutProperty("batchCosts", item.batchCosts ?? new List<ProductBatchCost>());
                normalBasketItem.PropertyBag.PutProperty("Price", item.Price);
                normalBasketItem.PropertyBag.PutProperty("Name", item.Name);
                normalBasketItem.PropertyBag.PutProperty("IsCaseProduct", item.IsCaseProduct);
                normalBasketItem.PropertyBag.PutProperty("Remark", item.Remark);
                normalBasketItem.PropertyBag.PutProperty("Tags", item.Tags ?? new List<ProductAttribute>());
                normalBasketItem.PropertyBag.PutProperty("SplitKey", item.SplitKey);
                normalBasketItem.PropertyBag.PutProperty("GiftBatchId", item.GiftBatchId);
                normalBasketItem.PropertyBag.PutProperty("FollowGiftBatchId", item.FollowGiftBatchId);
                normalBasketItem.PropertyBag.PutProperty("SN", item.SN);
                normalBasketItem.PropertyBag.PutProperty("BuyPassProductAvailableTimes", item.BuyPassProductAvailableTimes);
                normalBasketItem.PropertyBag.PutProperty("AppointmentItemUid", item.AppointmentItemUid);
                normalBasketItem.PropertyBag.PutProperty("OrderBatchUid", item.OrderBatchUid);
                normalBasketItem.PropertyBag.PutProperty("PassProduct", item.PassProduct);
                normalBasketItem.PropertyBag.PutProperty("IsPetDiagnosisOrderItem", item.IsPetDiagnosisOrderItem);


                // The IngoreProperty bundle is needed here too, because buildTicketItems casts and
                // dereferences it for every item.
                normalBasketItem.PropertyBag.PutProperty("IngoreProperty", new IngoreProperty
                {
                    ScanBatch = item.ScanBatch,
                    CustomerPassProductUid = item.CustomerPassProductUid,
                    DisableMergeAndSplit = item.DisableMergeAndSplit
                });

                // Here ScanBatch is stored only in split mode or for scale-barcode or PLU
                // products; buildTicketItems checks for the key before reading it, so items
                // without it keep their default ScanBatch.
                if (settingRepository.EqualsValue(SystemSettingKey.MergeOrSplit, "1")
                    || (productCommonAttribute != null && productCommonAttribute.isBarcodeScale == 1)
                    || (productCommonAttribute != null && !string.IsNullOrEmpty(productCommonAttribute.pluCode)))
                {
                    normalBasketItem.PropertyBag.PutProperty("GroupBatchUId", item.GroupBatchUId);
                    normalBasketItem.PropertyBag.PutProperty("ScanBatch", item.ScanBatch);
                    normalBasketItem.PropertyBag.PutProperty("CustomerPassProductUid", item.CustomerPassProductUid);
                }

                // PocketDetail and the merge-and-split match data are not stored by this overload,
                // so buildTicketItems leaves PocketDetail unset for these items.
                normalBasketItem.PropertyBag.PutProperty("BelongHangOrderUId", item.BelongHangOrderUId);
                normalBasketItem.PropertyBag.PutProperty("BelongHangOrderItemUId", item.BelongHangOrderItemUId);
                normalBasketItem.PropertyBag.PutProperty("ProductPackingOptionList", item.ProductPackingOptionList);
                normalBasketItem.PropertyBag.PutProperty("BelongProduct", product);
                normalBasketItem.PropertyBag.PutProperty("GuiderList", item.GuiderList);

                normalBasketItem.TaxFeeRate = productRepository.GetTaxFeeRateByProductUId(product.uId);
                normalBasketItem.PropertyBag.PutProperty("shoppingcartItem", item);

                // Combo grouping and the bind item counting below follow the other overload step
                // for step.
                if (item.GroupUId > 0)
                {
                    ExpectMatchItem tempItem = null;
                    if (!expectedMatchItems.TryGetValue(o => o.PromotionComboGroupUId == item.GroupUId &&
                        o.PromotionComboGroupAddBatchUId == item.GroupBatchUId, out tempItem))
                    {
                        tempItem = new ExpectMatchItem
                        {
                            PromotionComboGroupUId = item.GroupUId,
                            PromotionComboGroupAddBatchUId = item.GroupBatchUId,
                            PackageQuantity = item.Package?.Qty ?? 1
                        };
                        expectedMatchItems.Add(tempItem);
                    }
                    tempItem.PackageBasketItems.Add(normalBasketItem);
                }
                basketItems.Add(normalBasketItem);
            }


            Dictionary<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBindItem, int> bindItemCounts = new Dictionary<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBindItem, int>();

            foreach (var item in expectedMatchItems)
            {
                List<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem> newPackageBasketItems = new List<cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem>();

                item.PackageBasketItems.ForEach(d =>
                {
                    cn.dalrerio.peltalin.checkout.vo.NormalBasketItem model = d as cn.dalrerio.peltalin.checkout.vo.NormalBasketItem;
                    cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem item3 = new cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBasketItem()
                    {
                        BatchUid = model.BatchUid,
                        ProductUid = model.ProductUid,
                        Quantity = (model.DisableMergeAndSplit != 1 && settingRepository.EqualsValue(SystemSettingKey.MergeOrSplit, "0")) ? (model.Quantity / item.PackageQuantity) : model.Quantity
                    };
                    newPackageBasketItems.Add(item3);
                });

                if (GlobalProperty.CURRENTCOMBOGROPRODUCT != null && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.PromotionComboGroupUId))
                {
                    //综合判断当前选中的suppler是否存在bindItem
                    var supp = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.PromotionComboGroupUId];
                    var bindItem = rule.addIfNotMatch(cn.dalrerio.peltalin.checkout.vo.DiscountModelType.PromotionComboGroup, supp.supplierUId)
                                        .addBindItemIfNotMatch(new cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingBindItem((int)item.PackageQuantity, newPackageBasketItems));

                    int matchCount;
                    if (!bindItemCounts.TryGetValue(bindItem, out matchCount))
                    {
                        matchCount = 0;
                    }
                    bindItemCounts[bindItem] = matchCount + (int)item.PackageQuantity;
                }
            }

            foreach (var pair in bindItemCounts)
            {
                var count = pair.Value;
                if (pair.Key.MatchCount < count)
                {
                    pair.Key.MatchCount = count;
                }
            }


            basket.BasketItems = basketItems;
            discountContext.Basket = basket;


            // Points are always the customer's own; this overload has no usePoint argument.
            discountContext.Customer = new cn.dalrerio.peltalin.checkout.vo.Customer()
            {
                Uid = customer.UId,
                CustomerNumber = customer.Number,
                Point = customer.Point,
                CustomerCategoryIsPoint = customer.CustomerCategory?.isPoint ?? 1,
                Birthday = customer.Birthday?.ToString("yyyy-MM-dd"),
                CustomerCategoryUid = customer.CustomerCategoryUId,
                EnableDiscount = GetCustomerEnableDiscount(customer),
                CustomerPassProductUsages = GetCustomerPassProductUsages(customer)
            };

            if (customer.PromotionLimits != null)
            {
                discountContext.PromotionLimits = customer.PromotionLimits;
            }

            if (expectedCustomerPassProductUids != null)
            {
                // The union drops duplicates, so given uids and item uids each appear once: given
                // [5, 7] and item uids [7, 9], the context expects 5, 7 and 9. A null
                // customerPassProductUids counts as empty.
                discountContext.ExpectedCustomerPassProducts = (customerPassProductUids ?? new List<long>()).Union(expectedCustomerPassProductUids).Select(o => new cn.dalrerio.peltalin.checkout.vo.ExpectedCustomerPassProduct(o)).ToList();
            }

            discountContext.DiscountCredential.Coupons.Clear();
            // Coupons come only from the ticket, and a null or empty Coupons list adds none.
            if (vTicket.Coupons?.Any() == true)
            {
                foreach (PromotionCoupon promotionCoupon in vTicket.Coupons)
                {
                    discountContext.DiscountCredential.addCouponCode(promotionCoupon.Uid, promotionCoupon.Code, new DateTime?(DateTime.MaxValue));
                }
            }

            discountContext.DiscountCredential.CashCoupons.Clear();
            if (vTicket.CashCoupons.Count > 0)
            {
                foreach (CashCouponCode code3 in vTicket.CashCoupons)
                {
                    discountContext.DiscountCredential.addCashCouponCode(code3.id, code3.code, new DateTime?(DateTime.MaxValue));
                }
            }

            discountContext.ApplyPassProduct = GlobalProperty.ApplyPassProduct;
            // Both flags come straight from the global settings, with no usePoint override.
            discountContext.ApplyCustomerPoint = GlobalProperty.ApplyCustomerPoint;

            var userOption = userOptionRepository.Get();

            discountContext.ServiceFeeRate = userOption?.ServiceFeeRate;
            discountContext.TaxFeeRate = userOption?.TaxFeeRate;
            discountContext.BalanceWipeLimitPayMethods = userOption?.BalanceWipeLimitPayMethods;

            // Rounding always follows the wipe-zero mode here, and no whole-ticket discount, price
            // or deduction is set.
            discountContext.RoundingType = ToRoundingType(balance);
            discountContext.ExpectedRule = rule;
            discountContext.DiscountDate = GlobalProperty.AdditionalOrderDateTime ?? DateTime.Now;
            discountContext.MergeOrSplitType = settingRepository.EqualsValue(SystemSettingKey.MergeOrSplit, "0") ? cn.dalrerio.peltalin.checkout.vo.BasketItemDiscountMergeType.Merge : cn.dalrerio.peltalin.checkout.vo.BasketItemDiscountMergeType.Split;
            if (PosClientContext.UseWholesaleMode)
            {
                discountContext.SalesMode = cn.dalrerio.peltalin.checkout.vo.SalesMode.wholesale;
            }
            if (PosClientContext.UseTestMode)
            {
                LoggerFactory.GetLogger().Info("开始运算类库！");
            }


            var s1 = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            var result = instance.calculateDiscount(discountContext);
            var s2 = DataReportServicesFactory.DataReportService.SafeGetTickCount() - s1;

            if (s2 > 0)
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Store_Discount_Calculating, (long)s2);

            return result;
        }

        /// <summary>
        /// Maps the wipe-zero mode to the library's rounding type; any mode without a case below
        /// yields RoundNone.
        /// </summary>
        public static cn.dalrerio.peltalin.checkout.vo.RoundingType ToRoundingType(WipeZeroMode balance)
        {
            cn.dalrerio.peltalin.checkout.vo.RoundingType result = cn.dalrerio.peltalin.checkout.vo.RoundingType.RoundNone;
            switch (balance)
            {
                case WipeZeroMode.WipeToOneNumeric:
                    result = cn.dalrerio.peltalin.checkout.vo.RoundingType.ExactToIntTenth;
                    break;
                case WipeZeroMode.WipeToTenNumeric:
                    result = cn.dalrerio.peltalin.checkout.vo.RoundingType.ExactToTenToFive;
                    break;
                case WipeZeroMode.WipeToHundredNumeric:
                    result = cn.dalrerio.peltalin.checkout.vo.RoundingType.ExactToTenToOne;
                    break;
                case WipeZeroMode.RoundNumeric:
                    result = cn.dalrerio.peltalin.checkout.vo.RoundingType.Round;
                    break;
                case WipeZeroMode.WipeZeroNumeric:
                    result = cn.dalrerio.peltalin.checkout.vo.RoundingType.Exact;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the discount rules the library reports as enabled for the context held by the
        /// ticket's DiscountResult, or null when the ticket, its result or that context is missing.
        /// No new calculation is run.
        /// </summary>
        public static cn.dalrerio.peltalin.checkout.vo.ExpectedMatchingRule GetCustomDiscountRules(V_Ticket ticket)
        {
            if (ticket == null || ticket.DiscountResult == null || ticket.DiscountResult.DiscountContext == null)
            {
                return null;
            }
            return cn.dalrerio.peltalin.checkout.discount.DiscountService.Instance.getEnableDiscountRules(ticket.DiscountResult.DiscountContext);
        }

        /// <summary>
        /// Gives the customer discount for one item. When the user config omits VIP discounts on
        /// non-discount goods and the ticket has customer discount disabled, it returns 100 without
        /// asking CustomerManagerEx; otherwise the product, item price and split customer price are
        /// passed on.
        /// </summary>
        private static decimal CustomerDiscount(Customer customer, V_TicketItem vItem, V_Ticket vTicket)
        {
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.OmitCustomerVipDiscountOnNonDiscountGoods, "1") && vTicket.CustomerDiscountDisabled)
            {
                return new decimal(100);
            }
            Product belongProduct = vItem.BelongProduct;
            return CustomerManagerEx.GetCustomerDiscount(customer, belongProduct, new decimal?(vItem.Price), vItem.SplitedCustomerPrice);
        }

        /// <summary>
        /// Copies the customer's validated pass product usages into the library's type field by
        /// field. A null customer or a null usage list yields an empty list, never null.
        /// </summary>
        private static List<cn.dalrerio.peltalin.checkout.vo.CustomerPassProductUsage> GetCustomerPassProductUsages(Customer customer)
        {
            var result = new List<cn.dalrerio.peltalin.checkout.vo.CustomerPassProductUsage>();
            if (customer == null)
                return result;

            var usages = customer.ValidateCustomerPassProducts;
            if (usages == null)
                return result;

            foreach (var item in usages)
            {
                result.Add(new cn.dalrerio.peltalin.checkout.vo.CustomerPassProductUsage
                {
                    availableTimes = item.availableTimes,
                    canNotUseReason = item.canNotUseReason,
                    canUse = item.canUse,
                    countStartTime = item.countStartTime,
                    customerPassproductUid = item.customerPassproductUid,
                    usageLimitTimes = item.usageLimitTimes,
                    usageLimitType = item.usageLimitType,
                    useTimesFromCountStartTime = item.useTimesFromCountStartTime
                });
            }
            return result;
        }

        /// <summary>
        /// Decides whether the customer may still get a discount on this ticket. A null customer, a
        /// customer without a category, or a category that does not limit discount times always
        /// may. Otherwise the daily limit and the validity-period limit are checked, and missing
        /// limit data also allows the discount.
        /// </summary>
        private static bool GetCustomerEnableDiscount(Customer customer)
        {
            if ((customer?.CustomerCategory?.isLimitDiscountTimes ?? 0) == 0)
                return true;

            // Null attached info or no discount-times record skips both checks and allows the
            // discount.
            var distimetime = customer?.AttachedInfoResult?.customerDistimeTime;

            if (distimetime != null)
            {
                if (distimetime.maxDiscountTimeInDay != null ||
                    distimetime.maxDiscountTimeInValidPeriod != null)
                {
                    // A day limit is reached when today's count is at least the limit, with a null
                    // count read as 0: a limit of 3 with 3 discounted tickets today returns false,
                    // with 2 it goes on. A day limit of 0 always blocks.
                    if (distimetime.maxDiscountTimeInDay != null &&
                        (distimetime.todayDiscountTicketNum ?? 0) >= (distimetime.maxDiscountTimeInDay ?? 0))
                    {
                        return false;
                    }

                    // With a period limit set, a remaining count of 0, below 0 or null blocks the
                    // discount; the limit value itself is not compared here.
                    if (distimetime.maxDiscountTimeInValidPeriod != null)
                    {
                        if ((distimetime.maxDiscountTimeRemaining ?? 0) <= 0)
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gives the customer price for one item, or null under the same VIP-omission rule as
        /// CustomerDiscount. Pass product times and the times bought default to 0 when absent.
        /// </summary>
        private static decimal? CustomerPrice(Customer customer, V_TicketItem vItem, V_Ticket vTicket)
        {
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.OmitCustomerVipDiscountOnNonDiscountGoods, "1") && vTicket.CustomerDiscountDisabled)
            {
                return new decimal?();
            }
            Product belongProduct = vItem.BelongProduct;
            return CustomerManagerEx.GetCustomerPrice(customer, belongProduct, new decimal?(vItem.Price), vItem.SplitedCustomerPrice, vItem.PassProduct?.Times ?? 0, vItem.BuyPassProductAvailableTimes ?? 0);
        }

        /// <summary>
        /// Runs the full discount calculation for a ticket and turns its result into a new list of
        /// ticket items sorted by Sort, filling the out values from the same result. The promotion
        /// cache read lock is held throughout and released in finally even when the calculation
        /// throws. Used coupons are matched back to the ticket's coupons or the given coupon costs,
        /// shopping card costs come from the result, and the total is reduced by the ticket's
        /// deposit.
        /// </summary>
        internal static List<V_TicketItem> GetTicketItemByCalculateDiscount(V_Ticket vTicket, Customer customer, decimal discount, WipeZeroMode balance, out decimal totalAmount, out decimal orderItemCount, out cn.dalrerio.peltalin.checkout.discount.DiscountResult discountResult, out List<PromotionCoupon> usedCoupons, out List<ShoppingCardCost> shoppingCardCosts, out V_CalculateDiscountResult calculateDiscountResult, bool isRefund = false, bool execSceneMarketing = false, bool isCaculateCashCoupon = false, bool isChangeProduct = false, decimal? fixedTotalAmount = null, decimal? usePoint = null, IEnumerable<CouponCost> couponCosts = null, IEnumerable<IPayment> payments = null, IEnumerable<ShoppingCardDto> shoppingCards = null, IEnumerable<PrepaidCardDto> prepaidCards = null, decimal reductionAmount = 0m)
        {
            // The start tick covers the whole method, so the time reported at the end includes the
            // library call, which CalculateDiscount also times on its own.
            var t1 = DataReportServicesFactory.DataReportService.SafeGetTickCount();

            // A thread connection to the Transaction database, with 1000 as the second argument,
            // is held for the whole calculation and disposed when the using block ends.
            using (var conn = DBThreadConnection.GetThreadConnection(Databases.Transaction, 1000))
            {
                try
                {
                    // Taking the read lock inside try lets the finally block release it on every
                    // exit path, including exceptions from the calculation or the rebuild.
                    DataProviders.PromotionCache.EnterReadLock();

                    var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();


                    LoggerFactory.GetLogger().Info("正在准备类库运算必须数据！");

                    // The out total starts at 0 and gets its final value only after the rebuild.
                    totalAmount = 0;

                    var result = new List<V_TicketItem>();
                    calculateDiscountResult = new V_CalculateDiscountResult();
                    // A fixedTotalAmount of null falls back to the FixedTotalAmount of the result
                    // object created just above.
                    discountResult = CalculateDiscount(vTicket, customer, discount, fixedTotalAmount ?? calculateDiscountResult.FixedTotalAmount, balance, isRefund, isChangeProduct, usePoint, couponCosts, payments, shoppingCards, prepaidCards, reductionAmount);
                    LoggerFactory.GetLogger().Info("类库运算结束！");

                    // For cash coupon calculation the result is replaced by the library's
                    // ApplyingCashCoupon alternative, and everything below, including the rebuilt
                    // items, then uses that alternative.
                    if (isCaculateCashCoupon)
                    {
                        discountResult = discountResult.DiscountOptimization.ApplyingCashCoupon;
                    }

                    usedCoupons = new List<PromotionCoupon>();

                    // A code may appear several times in UsedCouponCodes, and codeUsedTimes counts
                    // each: codes ["A", "A", "B"] give A 2 and B 1.
                    var codes = discountResult.UsedCouponCodes;
                    var codeUsedTimes = codes.GroupBy(o => o).ToDictionary(o => o.Key, o => o.Count());

                    // Used coupons are picked from the same source that fed the library: the
                    // ticket's coupons when couponCosts is null, otherwise the costs.
                    if (couponCosts == null)
                    {
                        foreach (PromotionCoupon coupon in vTicket.Coupons)
                        {
                            // A custom-code coupon is taken only while its code still has uses
                            // left, and each match consumes one: with A used twice and three
                            // ticket coupons coded A, the first two are taken. Contains is tested
                            // first, so the dictionary lookup never meets a missing code. Other
                            // coupons are taken whenever their code was used, with no counting.
                            if (coupon.enableCustomCode == 1 && codes.Contains(coupon.Code) && codeUsedTimes[coupon.Code] > 0)
                            {
                                usedCoupons.Add(coupon);
                                codeUsedTimes[coupon.Code]--;
                            }
                            else if (coupon.enableCustomCode != 1 && codes.Contains(coupon.Code))
                            {
                                usedCoupons.Add(coupon);
                            }
                        }
                    }
                    else
                    {
                        foreach (CouponCost cost in couponCosts)
                        {
                            PromotionCoupon coupon = cost.PromotionCoupon;
                            // Costs carrying only a CouponCode were passed to the library but are
                            // skipped here, since only a PromotionCoupon can go into usedCoupons.
                            if (coupon == null)
                            {
                                continue;
                            }
                            if (coupon.enableCustomCode == 1 && codes.Contains(coupon.Code) && codeUsedTimes[coupon.Code] > 0)
                            {
                                usedCoupons.Add(coupon);
                                codeUsedTimes[coupon.Code]--;
                            }
                            else if (coupon.enableCustomCode != 1 && codes.Contains(coupon.Code))
                            {
                                usedCoupons.Add(coupon);
                            }
                        }
                    }


                    // The rebuild fills result and counts order items; scene marketing matches are
                    // attached only when execSceneMarketing is set.
                    buildTicketItems(result, discountResult, out orderItemCount, execSceneMarketing);



                    // A punch coupon is returned only when it has a code. Its begin and end times
                    // are copied only when not zero, so a zero time leaves the new coupon's
                    // default.
                    cn.dalrerio.peltalin.checkout.vo.Coupon punchCoupon = discountResult.PunchCoupon;
                    if (punchCoupon != null && !string.IsNullOrEmpty(punchCoupon.Code))
                    {
                        PromotionCoupon coupon1 = new PromotionCoupon();
                        cn.dalrerio.peltalin.checkout.domain.PromotionCoupon promotionCoupon = punchCoupon.PromotionCoupon;
                        if (promotionCoupon.AvaliableBeginTime != TimeSpan.Zero)
                        {
                            coupon1.AvaliableBeginTime = promotionCoupon.AvaliableBeginTime;
                        }
                        if (promotionCoupon.AvaliableEndTime != TimeSpan.Zero)
                        {
                            coupon1.AvaliableEndTime = promotionCoupon.AvaliableEndTime;
                        }
                        coupon1.AvaliableQuantity = promotionCoupon.AvaliableQuantity;
                        coupon1.CodeLength = promotionCoupon.CodeLength;
                        coupon1.CouponTemplate = promotionCoupon.CouponTemplate;
                        coupon1.Description = promotionCoupon.Description;
                        coupon1.EndDate = new DateTime?(promotionCoupon.EndDate);
                        coupon1.Name = promotionCoupon.Name;
                        coupon1.StartDate = new DateTime?(promotionCoupon.StartDate);
                        coupon1.Uid = promotionCoupon.Uid;
                        coupon1.Code = punchCoupon.Code;
                        calculateDiscountResult.Coupon = coupon1;
                    }
                    else
                    {
                        calculateDiscountResult.Coupon = null;
                    }

                    shoppingCardCosts = new List<ShoppingCardCost>();

                    // Shopping card costs are built only when the ticket itself has selected
                    // cards; cards passed only through the shoppingCards argument give no costs.
                    // Each entry gets a new Id, and a missing real or usable amount counts as 0.
                    if (vTicket.SelectedShoppingCards != null && vTicket.SelectedShoppingCards.Any())
                    {
                        foreach (var card in discountResult.getShoppingCardUseMoney())
                        {
                            shoppingCardCosts.Add(new ShoppingCardCost
                            {
                                Id = UIdGenerator.CreateNew(),
                                Amount = card.RealUseAmount ?? 0M,
                                CanUseAmount = card.CanUseAmount ?? 0M,
                                ShoppingCardUId = card.Uid
                            });
                        }
                    }

                    // The deposit is subtracted from the library total: a total of 120 with a
                    // deposit of 20 gives 100, and a null deposit subtracts nothing.
                    totalAmount = discountResult.TotalAmount;

                    totalAmount -= (vTicket.Deposit ?? 0M);

                    calculateDiscountResult.Rounding = new decimal?(discountResult.Rounding);
                    calculateDiscountResult.CustomerRewardPoint = new decimal?(discountResult.CustomerRewardPoint);

                    calculateDiscountResult.TaxFee = Convert.ToDecimal(discountResult.TaxFee);
                    calculateDiscountResult.ServiceFee = Convert.ToDecimal(discountResult.ServiceFee);
                    // The applied points always come from the point optimization; the money from
                    // points comes from the result itself when points were applied globally or
                    // through usePoint, and from the optimization otherwise.
                    calculateDiscountResult.AppliedCustomerPoint = new decimal?(discountResult.DiscountOptimization.ApplyingCustomerPoint.AppliedCustomerPoint);
                    if (GlobalProperty.ApplyCustomerPoint || (usePoint ?? 0M) > 0)
                    {
                        calculateDiscountResult.AppliedCustomerMoneyFromPoint = new decimal?(discountResult.AppliedMoneyFromCustomerPoint);
                    }
                    else
                    {
                        calculateDiscountResult.AppliedCustomerMoneyFromPoint = new decimal?(discountResult.DiscountOptimization.ApplyingCustomerPoint.AppliedMoneyFromCustomerPoint);
                    }


                    // The comparator orders by Sort ascending, returning -1, 0 or 1.
                    // buildTicketItems numbers items 0, 1, 2 and so on in basket order, so the
                    // sort keeps that order.
                    result.Sort((left, right) =>
                    {
                        return left.Sort <= right.Sort ? (left.Sort != right.Sort ? -1 : 0) : 1;
                    });


                    if (PosClientContext.UseTestMode)
                    {
                        LoggerFactory.GetLogger().Info("类库运算结果已应用到单据中！");
                    }


                    // The whole-method time is reported only when positive.
                    var t2 = DataReportServicesFactory.DataReportService.SafeGetTickCount() - t1;
                    if (t2 > 0)
                    {
                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Store_Merge_Data, (long)t2);
                    }

                    return result;
                }
                finally
                {
                    DataProviders.PromotionCache.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Pass-product-only counterpart of the method above, built on the pass product overload of
        /// CalculateDiscount. It returns rebuilt items, the total minus deposit, rounding, fees,
        /// points and any punch coupon, but gives no used coupons or shopping card costs and never
        /// attaches scene marketing matches.
        /// </summary>
        internal static List<V_TicketItem> GetTicketItemByCalculateDiscount(V_Ticket vTicket, Customer customer, List<long> customerPassProductUids, WipeZeroMode balance, out decimal totalAmount, out decimal orderItemCount, out cn.dalrerio.peltalin.checkout.discount.DiscountResult discountResult, out V_CalculateDiscountResult calculateDiscountResult, IEnumerable<IPayment> payments = null)
        {
            var t1 = DataReportServicesFactory.DataReportService.SafeGetTickCount();

            using (var conn = DBThreadConnection.GetThreadConnection(Databases.Transaction, 1000))
            {
                // orderItemCount starts at 0 here and is overwritten by buildTicketItems.
                orderItemCount = 0;
                try
                {
                    DataProviders.PromotionCache.EnterReadLock();

                    LoggerFactory.GetLogger().Info("正在准备类库运算必须数据！");

                    var result = new List<V_TicketItem>();
                    calculateDiscountResult = new V_CalculateDiscountResult();
                    discountResult = CalculateDiscount(vTicket, customer, balance, customerPassProductUids, payments);
                    LoggerFactory.GetLogger().Info("类库运算结束！");

                    buildTicketItems(result, discountResult, out orderItemCount, false);

                    cn.dalrerio.peltalin.checkout.vo.Coupon punchCoupon = discountResult.PunchCoupon;
                    if (punchCoupon != null && !string.IsNullOrEmpty(punchCoupon.Code))
                    {
                        PromotionCoupon coupon1 = new PromotionCoupon();
                        cn.dalrerio.peltalin.checkout.domain.PromotionCoupon promotionCoupon = punchCoupon.PromotionCoupon;
                        if (promotionCoupon.AvaliableBeginTime != TimeSpan.Zero)
                        {
                            coupon1.AvaliableBeginTime = promotionCoupon.AvaliableBeginTime;
                        }
                        if (promotionCoupon.AvaliableEndTime != TimeSpan.Zero)
                        {
                            coupon1.AvaliableEndTime = promotionCoupon.AvaliableEndTime;
                        }
                        coupon1.AvaliableQuantity = promotionCoupon.AvaliableQuantity;
                        coupon1.CodeLength = promotionCoupon.CodeLength;
                        coupon1.CouponTemplate = promotionCoupon.CouponTemplate;
                        coupon1.Description = promotionCoupon.Description;
                        coupon1.EndDate = new DateTime?(promotionCoupon.EndDate);
                        coupon1.Name = promotionCoupon.Name;
                        coupon1.StartDate = new DateTime?(promotionCoupon.StartDate);
                        coupon1.Uid = promotionCoupon.Uid;
                        coupon1.Code = punchCoupon.Code;
                        calculateDiscountResult.Coupon = coupon1;
                    }
                    else
                    {
                        calculateDiscountResult.Coupon = null;
                    }

                    totalAmount = discountResult.TotalAmount;

                    totalAmount -= (vTicket.Deposit ?? 0M);

                    calculateDiscountResult.Rounding = new decimal?(discountResult.Rounding);
                    calculateDiscountResult.CustomerRewardPoint = new decimal?(discountResult.CustomerRewardPoint);

                    calculateDiscountResult.TaxFee = Convert.ToDecimal(discountResult.TaxFee);
                    calculateDiscountResult.ServiceFee = Convert.ToDecimal(discountResult.ServiceFee);
                    calculateDiscountResult.AppliedCustomerPoint = new decimal?(discountResult.DiscountOptimization.ApplyingCustomerPoint.AppliedCustomerPoint);
                    // Without a usePoint argument, only the global flag decides which amount of
                    // money from points is reported.
                    if (GlobalProperty.ApplyCustomerPoint)
                    {
                        calculateDiscountResult.AppliedCustomerMoneyFromPoint = new decimal?(discountResult.AppliedMoneyFromCustomerPoint);
                    }
                    else
                    {
                        calculateDiscountResult.AppliedCustomerMoneyFromPoint = new decimal?(discountResult.DiscountOptimization.ApplyingCustomerPoint.AppliedMoneyFromCustomerPoint);
                    }

                    result.Sort((left, right) =>
                    {
                        return left.Sort <= right.Sort ? (left.Sort != right.Sort ? -1 : 0) : 1;
                    });

                    if (PosClientContext.UseTestMode)
                    {
                        LoggerFactory.GetLogger().Info("类库运算结果已应用到单据中！");
                    }

                    var t2 = DataReportServicesFactory.DataReportService.SafeGetTickCount() - t1;
                    if (t2 > 0)
                    {
                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Store_Merge_Data, (long)t2);
                    }

                    return result;
                }
                finally
                {
                    DataProviders.PromotionCache.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Registers the item's matching data through putMatchData, separately from the plain
        /// PropertyBag values. The group batch uid is added only when the context is in split mode
        /// at the time of the call.
        /// </summary>
        private static void SetPropertyMergeAndSplit(cn.dalrerio.peltalin.checkout.vo.DiscountContext discountContext,cn.dalrerio.peltalin.checkout.vo.BasketItem basketItem, V_TicketItem item)
        {
            bool isSplit = discountContext.MergeOrSplitType == cn.dalrerio.peltalin.checkout.vo.BasketItemDiscountMergeType.Split;

            basketItem.PropertyBag.putMatchData("Remark", item.Remark);
            basketItem.PropertyBag.putMatchData("GiveReason", item.GiveReason);
            basketItem.PropertyBag.putMatchData("BuyPassProductAvailableTimes", item.BuyPassProductAvailableTimes);
            basketItem.PropertyBag.putMatchData("SN", item.SN);
            basketItem.PropertyBag.putMatchData("GuiderList", item.GuiderList);
            basketItem.PropertyBag.putMatchData("batchCosts", item.batchCosts);

            basketItem.PropertyBag.putMatchData("GiftBatchId", item.GiftBatchId);
            basketItem.PropertyBag.putMatchData("FollowGiftBatchId", item.FollowGiftBatchId);

            basketItem.PropertyBag.putMatchData("OrderBatchUid", item.OrderBatchUid);
            basketItem.PropertyBag.putMatchData("BatchAddUid", item.BatchAddUid);
            basketItem.PropertyBag.putMatchData("AppointmentItemUid", item.AppointmentItemUid);

            basketItem.PropertyBag.putMatchData("ScanBatch", item.ScanBatch);

            if (isSplit)
            {
                basketItem.PropertyBag.putMatchData("GroupBatchUId", item.GroupBatchUId);
            }
        }

        /// <summary>
        /// Turns every basket item of a discount result into a new V_TicketItem appended to result,
        /// in the result's order. Original item data is read back from each basket item's
        /// PropertyBag by the keys the CalculateDiscount overloads wrote, prices and discounts come
        /// from the library's basket item, and items of the same promotion combo group share one
        /// TicketItemPackage. orderItemCount adds 1 per timed or weighed product and the quantity
        /// for every other item.
        /// </summary>
        private static void buildTicketItems(List<V_TicketItem> result, cn.dalrerio.peltalin.checkout.discount.DiscountResult discountResult, out decimal orderItemCount, bool execSceneMarketing = false)
        {
            // Used as the manual discount when the library gives none, and as the rate of the NONE
            // detail for manually restored prices.
            const int FULLDISCOUNT = 100;
            IProductExtendedPropertyRepository repository = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>();
            int sort = 0;
            orderItemCount = 0;

            // Scene marketing matches are read only when requested; otherwise the variable stays
            // null and the matching step further down is skipped.
            cn.dalrerio.peltalin.checkout.domain.SceneMarketingRuleMatchResult sceneMarketingRuleMatchResult = null;
            if (execSceneMarketing)
            {
                sceneMarketingRuleMatchResult = discountResult.DiscountOptimization.SceneMarketingRuleMatchedBasketItems;
            }

            // The first map records pass product groups already credited to an item inside a
            // package; the second holds one package per combo discount group so all its items
            // share it.
            Dictionary<cn.dalrerio.peltalin.checkout.vo.DiscountCompositeGroup, bool> dictionary = new Dictionary<cn.dalrerio.peltalin.checkout.vo.DiscountCompositeGroup, bool>();
            Dictionary<cn.dalrerio.peltalin.checkout.vo.DiscountCompositeGroup, TicketItemPackage> dictionary2 = new Dictionary<cn.dalrerio.peltalin.checkout.vo.DiscountCompositeGroup, TicketItemPackage>();

            foreach (cn.dalrerio.peltalin.checkout.vo.BasketItem item in discountResult.DiscountBasketItems)
            {
                cn.dalrerio.peltalin.checkout.vo.NormalBasketItem normalBasketItem = item as cn.dalrerio.peltalin.checkout.vo.NormalBasketItem;

                TicketItemPackage ticketItemPackage = null;
                // A package is built only for a master group of type PromotionComboGroup, and only
                // the first time that group is seen; later items of the group get the stored
                // package through TryGetValue. The configuration is cast to PromotionComboGroup
                // for its uid, SKU code and name.
                var discountCompositeGroup = normalBasketItem.getMasterDiscountCompositeGroup();
                if (discountCompositeGroup != null && discountCompositeGroup.DiscountModel.DiscountModelType == cn.dalrerio.peltalin.checkout.vo.DiscountModelType.PromotionComboGroup && !dictionary2.TryGetValue(discountCompositeGroup, out ticketItemPackage))
                {
                    ticketItemPackage = new TicketItemPackage();
                    ticketItemPackage.PromotionRuleUid = discountCompositeGroup.DiscountModel.PromotionRuleConfiguration.PromotionRule.Uid;
                    ticketItemPackage.Uid = Guid.NewGuid().ToString("N");
                    ticketItemPackage.PromotionComboGroupUId = (((discountCompositeGroup.DiscountModel.PromotionRuleConfiguration) as cn.dalrerio.peltalin.checkout.domain.PromotionComboGroup)).Uid;
                    // Each package gets a fresh group batch uid, which is written onto its items
                    // below as GroupBatchUId.
                    ticketItemPackage.GroupBatchUId = UIdGenerator.CreateNew();
                    ticketItemPackage.Qty = discountCompositeGroup.UseCount;
                    ticketItemPackage.ThirdPartySkuCode = ((discountCompositeGroup.DiscountModel.PromotionRuleConfiguration) as cn.dalrerio.peltalin.checkout.domain.PromotionComboGroup).ThirdPartySkuCode;
                    ticketItemPackage.Price = discountCompositeGroup.getTotalMoney(cn.dalrerio.peltalin.checkout.vo.SubjectType.BasketItem);
                    // The per-package sell price is the group's total basket item money divided by
                    // the use count, rounded by the library: 59.80 over 2 uses gives 29.90. A use
                    // count of 0 or null leaves SellPrice null instead of dividing.
                    ticketItemPackage.SellPrice = (ticketItemPackage.Qty ?? 0) > 0 ? global::cn.dalrerio.peltalin.checkout.util.NumberUtil.getPriceAfterRound(ticketItemPackage.Price / ticketItemPackage.Qty) : (decimal?)null;
                    ticketItemPackage.Name = ((discountCompositeGroup.DiscountModel.PromotionRuleConfiguration) as cn.dalrerio.peltalin.checkout.domain.PromotionComboGroup).ComboName;
                    dictionary2[discountCompositeGroup] = ticketItemPackage;
                }



                // The bag is turned into a map once per item; the direct casts below need their
                // keys present with values of the cast type.
                Dictionary<string, object> map = normalBasketItem.PropertyBag.toMap();
                // In clothing retail Price is the basket item's SellPrice, which the overloads may
                // have set to a pass product's per-use price; other industries get back the
                // original item price from the bag. Sort numbers items in order from 0, and a null
                // ManualDiscount becomes FULLDISCOUNT.
                V_TicketItem model = new V_TicketItem()
                {
                    DisableDiscount = item.ManualRecoveryPrice,
                    ProductUId = item.ProductUid,
                    CustomerDiscount = item.CustomerDiscount ?? 0m,
                    ManualDiscount = item.ManualDiscount ?? FULLDISCOUNT,
                    SellPriceWithoutTax = normalBasketItem.SellPrice,
                    TaxFee = item.getTotalTaxMoney(null, null),
                    AdditionalPrice = normalBasketItem.getTotalAdditionalPriceWithTax(),
                    DiscountedAdditionalPrice = normalBasketItem.getTotalAdditionalPriceWithTax(),

                    IsPetDiagnosisOrderItem = (bool)map["IsPetDiagnosisOrderItem"],

                    Price = PosClientContext.IndustryVersion == IndustryVersion.ClothingRetail ? normalBasketItem.SellPrice : (decimal)map["Price"],
                    Name = map["Name"] as string,
                    IsCaseProduct = (int)map["IsCaseProduct"],
                    Discount = normalBasketItem.Discount,
                    Quantity = item.Quantity,
                    PromotionRuleUId = discountCompositeGroup != null ? discountCompositeGroup.DiscountModel.PromotionRuleConfiguration.PromotionRule.Uid : 0,
                    BatchAddUid = item.BatchUid,
                    GiftBatchId = map["GiftBatchId"] as string,
                    FollowGiftBatchId = map["FollowGiftBatchId"] as string,
                    BelongHangOrderUId = (long)map["BelongHangOrderUId"],
                    BelongHangOrderItemUId = (long)map["BelongHangOrderItemUId"],
                    AppointmentItemUid = (long?)map["AppointmentItemUid"] ?? 0,
                    ProductPackingOptionList = map["ProductPackingOptionList"] as List<ProductPackageOption>,
                    Remark = map["Remark"] as string,
                    BelongProduct = map["BelongProduct"] as Product,
                    GiveReason = map["GiveReason"] as string,
                    ticketItemNextConsumptionReminder = map["ticketItemNextConsumptionReminder"] as TicketNextConsumptionReminder,
                    SplitedCustomerPrice = map["SplitedCustomerPrice"] as decimal?,
                    PassProduct = map["PassProduct"] as PassProduct,
                    SN = map["SN"] as string,
                    BuyPassProductAvailableTimes = map["BuyPassProductAvailableTimes"] as decimal?,
                    SplitKey = map["SplitKey"] as string,
                    batchCosts = map["batchCosts"] as List<ProductBatchCost>,
                    GuiderList = map["GuiderList"] as List<SaleGuider>,
                    Sort = sort++
                };

                // OrderBatchUid and PocketDetail are copied only when present and non-null, so
                // items without them keep the defaults of the new V_TicketItem.
                if (map.ContainsKey("OrderBatchUid") && map["OrderBatchUid"] != null)
                {
                    model.OrderBatchUid = (long)map["OrderBatchUid"];
                }

                if (map.ContainsKey("PocketDetail") && map["PocketDetail"] != null)
                {
                    model.PocketDetail = map["PocketDetail"] as Pocket;
                }

                // ScanBatch is read only when the key exists, since the pass product overload
                // stores it for some items only. A present key must hold a Guid, because the value
                // is unboxed directly.
                if (map.ContainsKey("ScanBatch"))
                {
                    model.ScanBatch = (Guid)map["ScanBatch"];
                }
                // The "shoppingcartItem" entry is read with a direct cast and dereferenced. Every
                // basket item that reaches this loop needs that entry holding a V_TicketItem. The
                // two overloads of CalculateDiscount both add it for each item.
                V_TicketItem item2 = map["shoppingcartItem"] as V_TicketItem;
                model.HangOrderItemInfo = item2.HangOrderItemInfo;

                // IngoreProperty is dereferenced, so each basket item needs it in the bag.
                IngoreProperty ingoreProperty = map["IngoreProperty"] as IngoreProperty;
                model.CustomerPassProductUid = ingoreProperty.CustomerPassProductUid;
                model.DisableMergeAndSplit = ingoreProperty.DisableMergeAndSplit;
                // Promotional price and money, original totals and tax totals come from the
                // library's basket item; the original total is written to both the with-tax and
                // the without-tax field.
                model.PromotionalPrice = normalBasketItem.getSellPriceAfterDiscount();
                model.NonCouponDiscountMoney = item.getNonCouponDiscountMoney();
                model.PromotionalMoney = new decimal?(item.getTotalMoney());
                model.TotalOriginalPriceWithTax = new decimal?(item.getTotalOriginalPrice());
                model.TotalOriginalPriceWithoutTax = new decimal?(item.getTotalOriginalPrice());
                model.TotalTaxPrice = new decimal?(item.getTotalTaxPrice());
                cn.dalrerio.peltalin.checkout.vo.DiscountCompositeGroup appliedCustomerPassProductGroup = item.AppliedCustomerPassProductGroup;
                // Inside a package, only the first item met for a given pass product group gets
                // AppliedCustomerPassProductUid; later packaged items of that group get none.
                // Outside packages every item of the group gets it.
                if (appliedCustomerPassProductGroup != null)
                {
                    bool flag;
                    if (ticketItemPackage != null)
                    {
                        if (!dictionary.TryGetValue(appliedCustomerPassProductGroup, out flag))
                        {
                            model.AppliedCustomerPassProductUid = appliedCustomerPassProductGroup.DiscountModel.PromotionRuleConfiguration.CustomerPassProduct.Uid;
                            dictionary[appliedCustomerPassProductGroup] = true;
                        }
                    }
                    else
                    {
                        model.AppliedCustomerPassProductUid = appliedCustomerPassProductGroup.DiscountModel.PromotionRuleConfiguration.CustomerPassProduct.Uid;
                    }
                }
                if (ticketItemPackage != null)
                {
                    model.GroupUId = ticketItemPackage.PromotionComboGroupUId;
                    model.GroupBatchUId = ticketItemPackage.GroupBatchUId;
                    model.Package = ticketItemPackage;
                }


                // Discount details stay null when the library returns no composites, and otherwise
                // become a list with one entry per composite.
                List<TicketItemDiscountDetail> discountDetails = null;
                List<cn.dalrerio.peltalin.checkout.vo.DiscountComposite> discountComposites = item.groupDiscountComposites();
                if (discountComposites != null)
                {
                    discountDetails = new List<TicketItemDiscountDetail>();
                    foreach (cn.dalrerio.peltalin.checkout.vo.DiscountComposite discountComposite in discountComposites)
                    {
                        discountDetails.Add(new TicketItemDiscountDetail()
                        {
                            discountType = discountComposite.DiscountType.ToString(),
                            discountAmount = discountComposite.DiscountPrice,
                            discountTotalAmount = discountComposite.DiscountMoney,
                            credentialAmount = discountComposite.CredentialPrice,
                            credentialTotalAmount = discountComposite.CredentialMoney,
                            discountRate = discountComposite.Discount,
                            discountRuleUid = discountComposite.PromotionRuleUid,
                            promotionRuleUserId = discountComposite.PromotionRuleUserId,
                            customerPrivilegeCardItemId = discountComposite.CustomerPrivilegeCardItemId,
                        });
                    }
                    // A manually restored price adds a NONE entry with zero amounts and rate
                    // FULLDISCOUNT, but only when the composites list exists.
                    if (item.ManualRecoveryPrice)
                    {
                        discountDetails.Add(new TicketItemDiscountDetail
                        {
                            discountType = "NONE",
                            discountAmount = 0M,
                            discountTotalAmount = 0M,
                            credentialAmount = 0M,
                            credentialTotalAmount = 0M,
                            discountRate = FULLDISCOUNT
                        });
                    }
                    model.DiscountDetails = discountDetails;
                }
                // Tags are copied into new ProductAttribute objects, each given the discounted
                // price and money the library computed for that tag's uid string; only the listed
                // fields are copied.
                var tags = map["Tags"] as List<ProductAttribute>;
                if (tags != null)
                {
                    var tagList = new List<ProductAttribute>();
                    ProductAttribute tag = null;
                    foreach (ProductAttribute sourceTag in tags)
                    {
                        tag = new ProductAttribute();
                        tag.attributeGroup = sourceTag.attributeGroup;
                        tag.attributeName = sourceTag.attributeName;
                        tag.attributeValue = sourceTag.attributeValue;
                        tag.enjoyDiscount = sourceTag.enjoyDiscount;
                        tag.packageUid = sourceTag.packageUid;
                        tag.uid = sourceTag.uid;
                        tag.discountPrice = new decimal?(normalBasketItem.getTotalAdditionalPrice(null, null, sourceTag.uid.ToString()));
                        tag.discountMoney = new decimal?(normalBasketItem.getTotalAdditionalMoney(null, null, sourceTag.uid.ToString()));
                        tagList.Add(tag);
                    }
                    model.Tags = tagList;
                }

                // Each matching scene marketing rule is attached to every item whose product uid
                // occurs in its basket items, so two items of the same product get the same rules.
                // Result entries with a null rule are skipped.
                if (execSceneMarketing && sceneMarketingRuleMatchResult != null && sceneMarketingRuleMatchResult.Items != null && sceneMarketingRuleMatchResult.Items.Count > 0)
                {
                    var matchRules = new List<MatchSceneMarketingRule>();
                    foreach (cn.dalrerio.peltalin.checkout.domain.SceneMarketingRuleMatchResult.SceneMarketingRuleMatchResultItem resultItem in sceneMarketingRuleMatchResult.Items)
                    {
                        if (resultItem.BasketItems.Any(o => o.ProductUid == model.ProductUId) && resultItem.SceneMarketingRule != null)
                        {
                            matchRules.Add(new MatchSceneMarketingRule
                            {
                                RuleUId = resultItem.SceneMarketingRule.Uid,
                                RuleUserId = resultItem.SceneMarketingRule.UserId
                            });
                        }
                    }
                    model.MatchSceneMarketingRules = matchRules;
                }

                // For a product without a barcode, the buyPrice of the Product taken from the bag
                // is set to the promotional price. The barcode is read directly, so the bag must
                // hold a Product under BelongProduct.
                Product belongProduct = model.BelongProduct;
                if (belongProduct.barcode == null)
                {
                    belongProduct.buyPrice = model.PromotionalPrice;
                }
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                // Timed and weighed products count as one item each whatever their quantity: a
                // weighed item of 2.35 plus 3 bottles of another product gives an order item count
                // of 4.
                if (repository.GetTimingProduct(belongProduct.uId) != null || productRepository.IsWeighProduct(belongProduct.uId))
                {
                    orderItemCount += 1M;
                }
                else
                {
                    orderItemCount += model.Quantity;
                }
                result.Add(model);
            }
        }

        /// <summary>
        /// Copies shopping card selection rule items into the library's type. A null or empty input
        /// yields an empty list.
        /// </summary>
        private static List<cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRuleItem> GetShoppingCardProductSelectionRuleItems(List<ShoppingCardProductSelectionRuleItem> items)
        {
            var result = new List<cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRuleItem>();
            if (items == null || items.Count == 0)
            {
                return result;
            }

            foreach (var item in items)
            {
                result.Add(new cn.dalrerio.peltalin.checkout.vo.ShoppingCardProductSelectionRuleItem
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
    }
}
