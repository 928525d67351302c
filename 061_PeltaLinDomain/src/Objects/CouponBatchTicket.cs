/*
 * Splits a cart ticket that mixes normal items with coupon-batch items into separate calculation
 * tickets, then recombines their amounts and coupons. CreateNormalCalculationTicket removes batch
 * items along with the coupons and payments linked to them, and CreateCouponBatchTicket fills a
 * cleared ticket with one batch's items, coupons, payments and amounts. Amount helpers read the
 * CouponPendingAmount and CouponPaymentUids that StampSettlement writes on each batch item, so a
 * batch must be stamped before its amounts are read. The remaining classes route carts, keep
 * coupon items out of per-person math and merge batch coupon records into pending-order data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class CouponBatchTicketPolicy
    {
        //We build a temporary amount context for currently applicable batches.
        //The full ticket remains responsible for every historical batch.
        public static V_Ticket CreateBatchTicket(V_Ticket source)
        {
            // A null source still yields a usable empty ticket; otherwise the clone keeps scalar
            // header fields such as table or store data, and everything below resets what must not
            // leak into the batch context.
            var output = source == null ? new V_Ticket() : source.DoMemberwiseClone();
            // Swaps the source Uid for the one a freshly constructed V_Ticket is given, so the
            // projection does not reuse the source ticket's Uid.
            output.Uid = new V_Ticket().Uid;
            output.OrderTradeNo = null;
            // Collections get fresh empty lists rather than null, so callers can add items,
            // coupons and payments without null checks.
            output.Items = new List<V_TicketItem>();
            output.Coupons = new List<PromotionCoupon>();
            output.UsedCoupons = new List<PromotionCoupon>();
            output.Payments = new List<TicketPayment>();
            output.UsedCouponInfoList = null;
            output.SelectedShoppingCards = null;
            output.SelectedCustomerPirvilegeCards = null;
            output.ShoppingCardCostList = null;
            output.TicketDiscountDetails = null;
            output.DiscountResult = null;
            output.OrderDiscountInfo = null;
            output.DiscountContextSnapshot = null;
            output.PaymentSnapshot = null;
            output.FreePayment = null;
            output.AppointmentPayments = null;
            output.ServiceFeeInfos = null;
            output.paidPendingOrderExtends = null;
            output.orderThirdCouponInfos = null;
            output.peltalinCouponInfos = null;
            output.ExpectedPromotionRule = null;
            output.LockTotalAmount = null;
            output.Discount = null;
            output.Deposit = null;
            // Monetary totals are zeroed here; CreateCouponBatchTicket later recomputes
            // TotalAmount, UnpaidAmount, OriginalTotalAmount and Quantity from the batch items.
            output.TotalAmount = 0;
            output.UnpaidAmount = 0;
            output.PaidAmount = 0;
            output.OriginalTotalAmount = 0;
            output.Quantity = 0;
            output.TotalBusiDiscountMoney = null;
            output.TotalBusiMoney = null;
            output.PartialPaidAmount = 0;
            output.PartialPaidUnpaidAmount = 0;
            return output;
        }

        public static V_Ticket CreateNormalCalculationTicket(V_Ticket composite)
        {
            // With no composite there is nothing to filter, so an empty ticket is returned instead
            // of null.
            if (composite == null)
            {
                return new V_Ticket();
            }
            // Codes and payment uids are collected from the batch items before cloning, because
            // the clone's lists are replaced and the batch items would no longer be reachable
            // through it.
            var couponItems = composite.Items.Where(IsBatchCouponItem).ToList();
            var couponCodes = GetCouponCodes(couponItems);
            var couponPaymentUids = GetCouponPaymentUids(couponItems);
            var output = composite.DoMemberwiseClone();
            output.Items = composite.Items.Where(o => !IsBatchCouponItem(o)).ToList();
            // Coupons without a code, and null entries, stay on the normal ticket; only coupons
            // whose code matches a batch item's code, ignoring case, are removed.
            output.Coupons = FilterNormalCoupons(composite.Coupons, couponCodes);
            output.UsedCoupons = FilterNormalCoupons(composite.UsedCoupons, couponCodes);
            // A null payment list stays null, and null payments are kept; only payments whose UId
            // appears in some batch item's CouponPaymentUids are dropped.
            output.Payments = composite.Payments == null ? null : composite.Payments
                .Where(o => o == null || !couponPaymentUids.Contains(o.UId))
                .ToList();
            return output;
        }

        public static IEnumerable<long> GetBatchUids(IEnumerable<V_TicketItem> items)
        {
            // Several items can share one batch, so Distinct leaves one uid per batch; for
            // example, items from batches 5, 5 and 8 give [5, 8].
            return (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(IsBatchCouponItem)
                .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                .Distinct()
                .ToList();
        }

        //This explicit projection avoids copying normal items, payments or third
        //coupons when a coupon batch is checked out or queued independently.
        public static V_Ticket CreateCouponBatchTicket(V_Ticket composite, long batchUid)
        {
            var output = CreateBatchTicket(composite);
            // A zero or negative batchUid cannot match a batch, so the caller gets the cleared
            // ticket with no items.
            if (composite == null || batchUid <= 0)
            {
                return output;
            }
            // Only items that are batch items and belong to the requested batch are kept; items
            // from other batches in the same cart are left out.
            var items = (composite.Items ?? new List<V_TicketItem>())
                .Where(o => IsBatchCouponItem(o)
                    && CouponShoppingcartItemPolicy.GetBatchUid(o) == batchUid)
                .ToList();
            var codes = GetCouponCodes(items);
            var paymentUids = GetCouponPaymentUids(items);
            output.Items = items;
            // Unlike the normal projection, null payments are excluded here because the batch
            // ticket carries only the payments listed in its items' coupon info.
            output.Payments = (composite.Payments ?? new List<TicketPayment>())
                .Where(o => o != null && paymentUids.Contains(o.UId))
                .ToList();
            output.Coupons = FilterCouponBatchCoupons(composite.Coupons, codes);
            output.UsedCoupons = FilterCouponBatchCoupons(composite.UsedCoupons, codes);
            // The batch's payable total is its stamped pending amount, not price times quantity;
            // with nothing paid yet in this context, unpaid equals total.
            output.TotalAmount = GetCouponPendingAmount(items);
            output.UnpaidAmount = output.TotalAmount;
            output.OriginalTotalAmount = GetCouponOriginalAmount(items);
            output.Quantity = GetCouponQuantity(items);
            return output;
        }

        //Keep historical ticket-level promotions for full checkout/history while
        //isolating shopping-cart numerator/denominator math to current items.
        public static V_Ticket SelectCalculationTicket(V_Ticket shoppingcart, bool useFullTicketForCheckout)
        {
            // The full cart is used unchanged when checkout asks for it or when there is nothing
            // to split out; a null cart becomes an empty ticket.
            if (useFullTicketForCheckout || !HasCouponBatchItems(shoppingcart?.Items))
            {
                return shoppingcart ?? new V_Ticket();
            }
            return CreateNormalCalculationTicket(shoppingcart);
        }

        public static IEnumerable<V_TicketItem> MergeItems(
            IEnumerable<V_TicketItem> normalItems,
            IEnumerable<V_TicketItem> compositeItems)
        {
            // Normal results are taken as given, and only batch items are added from the
            // composite, so a normal item present in both inputs is not doubled.
            return (normalItems ?? Enumerable.Empty<V_TicketItem>())
                .Concat((compositeItems ?? Enumerable.Empty<V_TicketItem>()).Where(IsBatchCouponItem))
                .ToList();
        }

        //Normal-only calculation is needed for the 优惠券抵扣% denominator, but
        //history displays and full return filtering need coupon redemption too.
        public static IEnumerable<PromotionCoupon> MergeUsedCoupons(
            IEnumerable<PromotionCoupon> normalUsedCoupons,
            IEnumerable<PromotionCoupon> compositeUsedCoupons,
            IEnumerable<V_TicketItem> compositeItems)
        {
            // Only used coupons whose code belongs to one of the composite's batch items are added
            // back to the normal results.
            var couponCodes = GetCouponCodes((compositeItems ?? Enumerable.Empty<V_TicketItem>())
                .Where(IsBatchCouponItem));
            var couponSpecific = (compositeUsedCoupons ?? Enumerable.Empty<PromotionCoupon>())
                .Where(o => o != null && !string.IsNullOrWhiteSpace(o.Code)
                    && couponCodes.Contains(o.Code));
            var output = new List<PromotionCoupon>();
            // Coded coupons are deduplicated by code ignoring case, and the first seen wins;
            // because normal coupons come first, a batch coupon with the same code as a normal one
            // is skipped.
            var codes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Coupons without a code cannot be matched by code, so they are deduplicated by object
            // equality instead.
            var codeless = new HashSet<PromotionCoupon>();
            foreach (var coupon in (normalUsedCoupons ?? Enumerable.Empty<PromotionCoupon>())
                .Concat(couponSpecific)
                .Where(o => o != null))
            {
                if (!string.IsNullOrWhiteSpace(coupon.Code))
                {
                    if (!codes.Add(coupon.Code))
                    {
                        continue;
                    }
                }
                else if (!codeless.Add(coupon))
                {
                    continue;
                }
                output.Add(coupon);
            }
            return output;
        }

        public static decimal GetCouponPendingAmount(IEnumerable<V_TicketItem> items)
        {
            // Every item in a batch carries the same stamped pending amount, so each batch counts
            // once, using its first non-null value, and the totals are summed across batches.
            // Example: batch 7 with two items stamped 30 and batch 9 with one item stamped 20
            // gives 50, not 80.
            return (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(IsBatchCouponItem)
                .GroupBy(CouponShoppingcartItemPolicy.GetBatchUid)
                .Sum(batch => batch
                    .Select(GetCouponInfo)
                    .Where(o => o?.CouponPendingAmount != null)
                    .Select(o => o.CouponPendingAmount.Value)
                    .FirstOrDefault());
        }

        public static decimal GetCouponQuantity(IEnumerable<V_TicketItem> items)
        {
            // Quantities are worked out per batch so that package lines inside a batch are counted
            // once per package rather than once per line.
            return (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(IsBatchCouponItem)
                .GroupBy(CouponShoppingcartItemPolicy.GetBatchUid)
                .Sum(batch => GetBatchQuantity(batch));
        }

        public static bool HasNormalItems(IEnumerable<V_TicketItem> items)
        {
            // Null items count neither as normal nor as batch items.
            return (items ?? Enumerable.Empty<V_TicketItem>()).Any(o => o != null && !IsBatchCouponItem(o));
        }

        public static bool HasCouponBatchItems(IEnumerable<V_TicketItem> items)
        {
            return (items ?? Enumerable.Empty<V_TicketItem>()).Any(IsBatchCouponItem);
        }

        public static decimal GetCouponOriginalAmount(IEnumerable<V_TicketItem> items)
        {
            return (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(IsBatchCouponItem)
                .Sum(o => o.Price * o.Quantity);
        }

        public static decimal GetCombinedTotalAmount(decimal normalTotalAmount, IEnumerable<V_TicketItem> items)
        {
            // Combines the normal calculation's total with the pending amounts of the cart's
            // batches; the same logic serves the unpaid amount below.
            return normalTotalAmount + GetCouponPendingAmount(items);
        }

        public static decimal GetCombinedOriginalAmount(decimal normalOriginalAmount, IEnumerable<V_TicketItem> items)
        {
            return normalOriginalAmount + GetCouponOriginalAmount(items);
        }

        public static decimal GetCombinedUnpaidAmount(decimal normalPendingAmount, IEnumerable<V_TicketItem> items)
        {
            return normalPendingAmount + GetCouponPendingAmount(items);
        }

        public static void StampSettlement(
            IEnumerable<V_TicketItem> items,
            decimal pendingAmount,
            IEnumerable<long> paymentUids)
        {
            // Non-positive and repeated payment uids are dropped before stamping; for example, [0,
            // 12, 12, 15] becomes [12, 15].
            var uids = (paymentUids ?? Enumerable.Empty<long>())
                .Where(o => o > 0)
                .Distinct()
                .ToList();
            foreach (var item in items ?? Enumerable.Empty<V_TicketItem>())
            {
                if (item == null)
                {
                    continue;
                }
                // Missing AdditionalInfo and UseCouponInfo are created on demand, so every
                // non-null item gets a stamp.
                if (item.AdditionalInfo == null)
                {
                    item.AdditionalInfo = new PendingOrderItemAdditionalInfoExt();
                }
                if (item.AdditionalInfo.UseCouponInfo == null)
                {
                    item.AdditionalInfo.UseCouponInfo = new UseCouponInfo();
                }
                item.AdditionalInfo.UseCouponInfo.CouponPendingAmount = pendingAmount;
                // Each item is given its own copy of the uid list, so changing one item's list
                // does not affect the others.
                item.AdditionalInfo.UseCouponInfo.CouponPaymentUids = uids.ToList();
            }
        }

        public static HashSet<long> GetCouponPaymentUids(IEnumerable<V_TicketItem> items)
        {
            // Collects the payment uids stamped on all batch items into one set, ignoring items
            // without coupon info and any non-positive uid.
            return new HashSet<long>((items ?? Enumerable.Empty<V_TicketItem>())
                .Where(IsBatchCouponItem)
                .SelectMany(o => GetCouponInfo(o)?.CouponPaymentUids ?? Enumerable.Empty<long>())
                .Where(o => o > 0));
        }

        private static decimal GetBatchQuantity(IGrouping<long, V_TicketItem> batch)
        {
            var items = batch.Where(o => o != null).ToList();
            // Items without a package add their own Quantity; items that share a package count
            // that package once, using its Qty or 1 when Qty is null. Example: loose items with
            // quantities 2 and 1, plus three lines in one package with null Qty, give 3 + 1 = 4.
            var normal = items.Where(o => o.Package == null).Sum(o => o.Quantity);
            var packages = items.Where(o => o.Package != null)
                .Select(o => o.Package)
                .Distinct()
                .Sum(o => o.Qty ?? 1M);
            return normal + packages;
        }

        private static bool IsBatchCouponItem(V_TicketItem item)
        {
            return CouponShoppingcartItemPolicy.IsCouponBatchItem(item);
        }

        private static UseCouponInfo GetCouponInfo(V_TicketItem item)
        {
            return item?.AdditionalInfo?.UseCouponInfo;
        }

        private static HashSet<string> GetCouponCodes(IEnumerable<V_TicketItem> items)
        {
            // Blank codes are ignored and matching ignores case, so "AB1" and "ab1" count as the
            // same coupon.
            return new HashSet<string>((items ?? Enumerable.Empty<V_TicketItem>())
                .SelectMany(CouponShoppingcartItemPolicy.GetCouponCodes)
                .Where(o => !string.IsNullOrWhiteSpace(o)), StringComparer.OrdinalIgnoreCase);
        }

        private static List<PromotionCoupon> FilterNormalCoupons(
            IEnumerable<PromotionCoupon> coupons,
            HashSet<string> couponCodes)
        {
            // The complement of FilterCouponBatchCoupons: null and codeless coupons are treated as
            // normal.
            return (coupons ?? Enumerable.Empty<PromotionCoupon>())
                .Where(o => o == null || string.IsNullOrWhiteSpace(o.Code) || !couponCodes.Contains(o.Code))
                .ToList();
        }

        private static List<PromotionCoupon> FilterCouponBatchCoupons(
            IEnumerable<PromotionCoupon> coupons,
            HashSet<string> couponCodes)
        {
            // Keeps only coupons with a non-blank code that matches a batch code.
            return (coupons ?? Enumerable.Empty<PromotionCoupon>())
                .Where(o => o != null && !string.IsNullOrWhiteSpace(o.Code) && couponCodes.Contains(o.Code))
                .ToList();
        }
    }

    public static class CouponBatchCheckoutSequence
    {
        /// <summary>
        /// Both actions are checked before either runs, so a missing checkout never leaves a batch
        /// stamped but not checked out.
        /// </summary>
        public static void CompleteAfterAdd(Action stampBatch, Action checkout)
        {
            if (stampBatch == null)
            {
                throw new ArgumentNullException("stampBatch");
            }
            if (checkout == null)
            {
                throw new ArgumentNullException("checkout");
            }
            // Stamping must come first because checkout reads the pending amount and payment uids
            // written onto the batch items.
            stampBatch();
            checkout();
        }
    }

    public static class CouponPendingOrderRoutePolicy
    {
        public static CouponPendingOrderRoute Classify(IEnumerable<V_TicketItem> items)
        {
            var all = (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(o => o != null)
                .ToList();
            var couponItems = all.Where(CouponShoppingcartItemPolicy.IsCouponBatchItem).ToList();
            // A cart with no batch items takes the normal route, and so does an empty or null item
            // list.
            if (couponItems.Count == 0)
            {
                return CouponPendingOrderRoute.NormalOnly;
            }
            var hasNormal = all.Any(o => !CouponShoppingcartItemPolicy.IsCouponBatchItem(o));
            var batchCount = couponItems
                .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                .Distinct()
                .Count();
            // Example: two items from batch 4 alone route as a single batch; adding one normal
            // item, or an item from batch 6, routes as combined or multiple.
            if (!hasNormal && batchCount == 1)
            {
                return CouponPendingOrderRoute.SingleCouponBatchOnly;
            }
            return CouponPendingOrderRoute.CombinedOrMultipleCouponBatches;
        }
    }

    public static class CouponShoppingcartCalculationPolicy
    {
        public static decimal GetNormalProductAmount(IEnumerable<V_TicketItem> items)
        {
            // Sums Subtotal over the non-batch items only, so coupon-batch lines never add to the
            // service-fee base.
            return GetServiceFeeBaseItems(items).Sum(o => o.Subtotal);
        }

        //服务费应基于菜品小计：商品价格x数量，不能先优惠后乘以数量。
        public static IEnumerable<V_TicketItem> GetServiceFeeBaseItems(IEnumerable<V_TicketItem> items)
        {
            return (items ?? Enumerable.Empty<V_TicketItem>())
                .Where(o => o != null && !CouponShoppingcartItemPolicy.IsCouponBatchItem(o))
                .ToList();
        }

        public static decimal GetAverageAmount(
            IEnumerable<V_TicketItem> items,
            decimal oldNormalAmount,
            int peopleCount)
        {
            // A non-positive head count returns 0 instead of dividing by zero or giving a negative
            // average.
            if (peopleCount <= 0)
            {
                return 0;
            }
            // Example: new normal items totalling 120, an earlier normal amount of 30 and 3 people
            // give (120 + 30) / 3 = 50.
            return (GetNormalProductAmount(items) + oldNormalAmount) / peopleCount;
        }
    }

    /// <summary>
    /// Pairs a batch uid with its recovery detail; Build uses the pair only when the batch uid
    /// occurs in the ticket and Detail is non-null.
    /// </summary>
    public class CouponPendingOrderBatchData
    {
        public long BatchUid { get; set; }
        public CouponConsumeRecoveryDetail Detail { get; set; }
    }

    public class CouponPendingOrderData
    {
        /// <summary>
        /// Lists start empty, so consumers of a freshly created instance do not meet null
        /// collections.
        /// </summary>
        public List<PendingOrderPayment> OrderPayments { get; set; } = new List<PendingOrderPayment>();
        public List<OrderThirdCouponInfo> ThirdCoupons { get; set; } = new List<OrderThirdCouponInfo>();
        public List<PendingOrderCouponCost> PromotionCoupons { get; set; } = new List<PendingOrderCouponCost>();
        public List<long> BatchUids { get; set; } = new List<long>();
    }

    public static class CouponPendingOrderDataPolicy
    {
        public static CouponPendingOrderData Build(
            V_Ticket ticket,
            long pendingOrderUid,
            long tableUid,
            IEnumerable<PendingOrderPayment> orderPayments,
            IEnumerable<OrderThirdCouponInfo> existingThirdCoupons,
            IEnumerable<PendingOrderCouponCost> existingPromotionCoupons,
            IEnumerable<CouponPendingOrderBatchData> batches)
        {
            // Only positive batch uids of the ticket's batch items are considered, so batch data
            // for other batches is ignored.
            var batchUids = (ticket?.Items ?? new List<V_TicketItem>())
                .Where(CouponShoppingcartItemPolicy.IsCouponBatchItem)
                .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                .Where(o => o > 0)
                .Distinct()
                .ToList();
            var selectedBatches = (batches ?? Enumerable.Empty<CouponPendingOrderBatchData>())
                .Where(o => o != null && batchUids.Contains(o.BatchUid) && o.Detail != null)
                .ToList();
            var payments = (orderPayments ?? Enumerable.Empty<PendingOrderPayment>()).ToList();
            // The given payment objects are modified in place and tagged with the pending order
            // uid.
            foreach (var payment in payments)
            {
                payment.PendingOrderUid = pendingOrderUid;
            }
            // Existing third coupons come first, so when a batch detail has a coupon with the same
            // Uid, Last keeps the batch detail's version.
            var thirdCoupons = (existingThirdCoupons ?? Enumerable.Empty<OrderThirdCouponInfo>())
                .Concat(selectedBatches.SelectMany(o => o.Detail.ThirdCoupons
                    ?? new List<OrderThirdCouponInfo>()))
                .GroupBy(o => o.Uid)
                .Select(o => o.Last())
                .ToList();
            foreach (var coupon in thirdCoupons)
            {
                coupon.PendingOrderUid = pendingOrderUid;
            }
            // Promotion coupons are merged the same way as third coupons, then each is given both
            // the pending order uid and the table uid.
            var promotionCoupons = (existingPromotionCoupons ?? Enumerable.Empty<PendingOrderCouponCost>())
                .Concat(selectedBatches.SelectMany(o => o.Detail.PromotionCoupons
                    ?? new List<PendingOrderCouponCost>()))
                .GroupBy(o => o.Uid)
                .Select(o => o.Last())
                .ToList();
            foreach (var coupon in promotionCoupons)
            {
                coupon.PendingOrderUid = pendingOrderUid;
                coupon.TableUid = tableUid;
            }
            return new CouponPendingOrderData
            {
                OrderPayments = payments,
                ThirdCoupons = thirdCoupons,
                PromotionCoupons = promotionCoupons,
                BatchUids = batchUids
            };
        }
    }
}
