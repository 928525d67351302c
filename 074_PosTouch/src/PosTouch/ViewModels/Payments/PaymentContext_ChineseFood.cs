/*
 * Settles payment for a dine-in ticket that may fold in earlier pending (hung) orders, some of
 * which may already be partly paid. The constructor sets the partial-paid totals on both the cart
 * and the base context, and adds -5021 to the blocked payment methods when a -5000 third-party
 * coupon is present. At completion, coupon costs from the pending orders are merged into the
 * cart's used-coupon list and their scene marketing rules are copied onto ticket items. After that
 * the base checks run, and then the merge manager folds the pending orders and their payments into
 * the new ticket. GetUsedThirdCoupons tells the base context how many uses of each third-party
 * coupon the unpaid items take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using PosTouch.Helper;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain;
using PeltaLin.Infrastructure;
using cn.dalrerio.peltalin.checkout.util;
using Newtonsoft.Json;
//所属模块 - [餐饮行业]
namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    class PaymentContext_ChineseFood : StoreOrderPaymentCaculateContext
    {
        private ShoppingcartExternalInfo shoppingcartExternalInfo;
        /// <summary>
        /// Built from the cart in the constructor; used later by OnCompletedBefore and
        /// BuildTicketPayments to fold pending orders and their payments into this ticket.
        /// </summary>
        protected PaymentContext_ChineseFood_MergeManager mergeManager;
        public PaymentContext_ChineseFood(PosTouch._Model.ShoppingcartInstance shoppingcartInstance, V_Ticket shoppingcart, Customer customer, ShoppingcartExternalInfo shoppingcartExternalInfo)
            : base(shoppingcart, customer, shoppingcartExternalInfo)
        {
            this.shoppingcartExternalInfo = shoppingcartExternalInfo;
            this.shoppingcartInstance = shoppingcartInstance;
            mergeManager = new PaymentContext_ChineseFood_MergeManager(shoppingcart);
            // Runs in the constructor, so the partial-paid totals are on the cart and base context
            // before any later calculation in this context reads them.
            PartialPaid();

            // A null coupon list counts as no match. The base list is copied, -5021 is added only
            // if it is absent so it is never duplicated, and the copy is assigned back. A null
            // base list becomes a new one-element list.
            if (shoppingcart.orderThirdCouponInfos?.Any(o => o.PaymethodCode == -5000) ?? false)
            {
                List<int> NotSupportedPayments = base.NotSupportedPayments?.ToList() ?? new List<int>();

                if(!NotSupportedPayments.Contains(-5021))
                    NotSupportedPayments.Add(-5021);
               
                base.NotSupportedPayments = NotSupportedPayments;
            }
        }

        public override string ContextTypeName
        {
            get
            {
                return "PaymentContext_ChineseFood";
            }
        }

        /// <summary>
        /// With no pending orders it returns at once and sets nothing. Example: pending orders
        /// totalling 100 and 50 with payments of 30 and 20 give paid 50 and unpaid 100. When the
        /// full-partial-paid config equals "1", payments are not summed, so paid stays 0 and unpaid
        /// is 150. The original amount always sums OriginalTotalAmount.
        /// </summary>
        private void PartialPaid()
        {
            if (shoppingcart.paidPendingOrderExtends == null || shoppingcart.paidPendingOrderExtends.Count() == 0)
            {
                return;
            }
            decimal partialPaidAmount = 0m;
            if (!ObjectsContainer.GetObject<IUserConfigRepository>(false).
                EqualsValue(UserConfigKeys.IsFullPartialPaidMode, "1"))
            {
                foreach (var paidPendingOrder in shoppingcart.paidPendingOrderExtends)
                {
                    if (paidPendingOrder.Payments != null && paidPendingOrder.Payments.Count() != 0)
                    {
                        foreach (var pendingOrderPayment in paidPendingOrder.Payments)
                        {
                            partialPaidAmount += pendingOrderPayment.Amount;
                        }
                    }
                }
            }
            shoppingcart.PartialPaidAmount = partialPaidAmount;
            base.SetPartialPaidAmount(partialPaidAmount);

            decimal unpaidAmount = shoppingcart.paidPendingOrderExtends.Sum(o => o.Order.TotalAmount) - partialPaidAmount;
            shoppingcart.PartialPaidUnpaidAmount = unpaidAmount;
            base.SetPartialPaidUnpaidAmount(unpaidAmount);

            decimal originalAmount = shoppingcart.paidPendingOrderExtends.Sum(o => o.Order.OriginalTotalAmount);
            base.SetPartialPaidOriginalAmount(originalAmount);

        }

        /// <summary>
        /// Only unpaid items count. A package counts once per GroupBatchUId, so several items from
        /// one package add its Qty a single time; a missing Qty counts as 1. Each coupon's total is
        /// capped at MaxConsume. Example: MaxConsume 3, batch A with Qty 2 and then batch B with
        /// Qty 2 gives 2, then 4, capped to 3.
        /// </summary>
        public override Dictionary<ThirdCouponInfo, int> GetUsedThirdCoupons() {
            Dictionary<ThirdCouponInfo, int> thirdCoupons = new Dictionary<ThirdCouponInfo, int>();
            HashSet<long> groupBatchUIds = new HashSet<long>();
            foreach (V_TicketItem tempItem in shoppingcart.Items) {
                if (!tempItem.IsPaid) {
                    // 券包
                    TicketItemPackage pack = tempItem.Package;
                    int count;
                    if (pack != null) {
                        ThirdCouponInfo thirdCouponInfo = pack.ThirdCouponInfo;
                        if (thirdCouponInfo != null && thirdCouponInfo.CommonCouponItem != null) {
                            if (!thirdCoupons.TryGetValue(thirdCouponInfo, out count)) {
                                // Casting to int truncates a fractional quantity. A count of 0 is
                                // not added and its batch is not recorded, so a later item with
                                // the same coupon is treated as a first occurrence again.
                                count = (int)pack.Qty.GetValueOrDefault(decimal.One);
                                if (count > thirdCouponInfo.MaxConsume) {
                                    count = thirdCouponInfo.MaxConsume;
                                }
                                if (count != 0) {
                                    groupBatchUIds.Add(pack.GroupBatchUId);
                                    thirdCoupons.Add(thirdCouponInfo, count);
                                }
                            } else if (thirdCoupons.ContainsKey(thirdCouponInfo) && !groupBatchUIds.Contains(pack.GroupBatchUId)) {
                                groupBatchUIds.Add(pack.GroupBatchUId);
                                count = thirdCoupons[thirdCouponInfo];
                                count += (int)pack.Qty.GetValueOrDefault(decimal.One);
                                if (count > thirdCouponInfo.MaxConsume) {
                                    count = thirdCouponInfo.MaxConsume;
                                }
                                thirdCoupons[thirdCouponInfo] = count;
                            }
                        }
                    } else {
                        // 普通菜品
                        ThirdCouponInfo thirdCouponInfo = tempItem.UseThirdCoupon;
                        if (thirdCouponInfo != null && thirdCouponInfo.CommonCouponItem != null) {
                            if (!thirdCoupons.TryGetValue(thirdCouponInfo, out count)) {
                                count = (int)tempItem.Quantity;
                                if (count > thirdCouponInfo.MaxConsume) {
                                    count = thirdCouponInfo.MaxConsume;
                                }
                                if (count != 0) {
                                    thirdCoupons.Add(thirdCouponInfo, count);
                                }
                            }
                        }
                    }
                }
            }
            return thirdCoupons;
        }

        /// <summary>
        /// The coupon and marketing-rule merges run before the base check, so they are applied even
        /// when the base refuses. The pending-order merge and the completion update run only after
        /// the base check passes.
        /// </summary>
        public override bool OnCompletedBefore(out string msg)
        {
            SetUsedCouponInfoList();
            SetMatchSceneMarketingRules();
            if (!base.OnCompletedBefore(out msg))
            {
                return false;
            }
            mergeManager.MergePaidPendingOrderForPay(Ticket);
            // Marks the ticket complete with flag 1 and saves its remark, payments and ticket
            // items through the repository.
            ObjectsContainer.GetObject<ITicketRepository>(false).UpdateTicketIsComplete(Ticket, Ticket.Remark, 1, Payments, TicketItems);

            return true;
        }

        /// <summary>
        /// Acts only when pending orders are attached: TicketManager fills the cart items' rules,
        /// which are then copied onto the ticket items.
        /// </summary>
        private void SetMatchSceneMarketingRules()
        {
            if (shoppingcart == null)
            {
                return;
            }

            if (shoppingcart.paidPendingOrderExtends == null || shoppingcart.paidPendingOrderExtends.Count() == 0)
            {
                return;
            }

            TicketManager.SetMatchSceneMarketingRules(shoppingcart);
            MergeMatchSceneMarketingRulesToTicketItems(shoppingcart.Items, TicketItems);
        }

        /// <summary>
        /// Pairs ticket items with cart items through a positive BelongHangOrderItemUId. Items with
        /// an id of zero or less, or null items, are skipped. When several cart items share an id,
        /// the first one wins. Ticket items without a match keep their current rules. Each ticket
        /// item scans the filtered cart list from the start.
        /// </summary>
        internal static void MergeMatchSceneMarketingRulesToTicketItems(IEnumerable<V_TicketItem> shoppingcartItems, IEnumerable<TicketItem> ticketItems)
        {
            if (shoppingcartItems == null || ticketItems == null)
            {
                return;
            }

            List<V_TicketItem> shoppingcartItemList = shoppingcartItems.Where(o => o != null && o.BelongHangOrderItemUId > 0L).ToList();
            foreach (TicketItem ticketItem in ticketItems)
            {
                if (ticketItem == null || ticketItem.BelongHangOrderItemUId <= 0L)
                {
                    continue;
                }

                V_TicketItem matchedShoppingcartItem = shoppingcartItemList
                    .FirstOrDefault(o => o.BelongHangOrderItemUId == ticketItem.BelongHangOrderItemUId);
                if (matchedShoppingcartItem != null)
                {
                    ticketItem.MatchSceneMarketingRules = matchedShoppingcartItem.MatchSceneMarketingRules;
                }
            }
        }

        private void SetUsedCouponInfoList()
        {
            MergePendingOrderCouponCostsToUsedCouponInfoList(shoppingcart);
        }

        /// <summary>
        /// Appends the cart's pending-order coupon costs to its used-coupon list. Existing entries
        /// are kept first, and new ones are skipped when their composite key is already present, so
        /// running this twice adds nothing new. An empty result is stored as null instead of an
        /// empty list.
        /// </summary>
        internal static void MergePendingOrderCouponCostsToUsedCouponInfoList(V_Ticket shoppingcart)
        {
            if (shoppingcart == null)
            {
                return;
            }

            // Works on a copy and assigns it back at the end; a null list starts empty.
            List<cn.dalrerio.peltalin.checkout.vo.CouponDiscount> usedCouponInfoList = shoppingcart.UsedCouponInfoList?.ToList()
                ?? new List<cn.dalrerio.peltalin.checkout.vo.CouponDiscount>();
            IEnumerable<PendingOrderCouponCost> pendingOrderCouponCosts = shoppingcart.peltalinCouponInfos;

            if (pendingOrderCouponCosts == null || !pendingOrderCouponCosts.Any())
            {
                shoppingcart.UsedCouponInfoList = usedCouponInfoList.Any() ? usedCouponInfoList : null;
                return;
            }

            HashSet<string> usedCouponInfoKeys = new HashSet<string>(
                usedCouponInfoList.Select(BuildUsedCouponInfoKey));

            foreach (PendingOrderCouponCost couponCost in pendingOrderCouponCosts)
            {
                cn.dalrerio.peltalin.checkout.vo.CouponDiscount couponDiscount = BuildUsedCouponInfo(couponCost);
                if (couponDiscount == null)
                {
                    continue;
                }

                string couponDiscountKey = BuildUsedCouponInfoKey(couponDiscount);
                if (usedCouponInfoKeys.Contains(couponDiscountKey))
                {
                    continue;
                }

                usedCouponInfoKeys.Add(couponDiscountKey);
                usedCouponInfoList.Add(couponDiscount);
            }

            shoppingcart.UsedCouponInfoList = usedCouponInfoList.Any() ? usedCouponInfoList : null;
        }

        /// <summary>
        /// Adds one cash-coupon pay item per distinct coupon code in the cart's used-coupon list.
        /// Codes already on the ticket, and empty codes, are skipped. It creates the summary or its
        /// item list when missing. The three totals are then recomputed over all items, including
        /// ones that were already there.
        /// </summary>
        internal static void MergeUsedCouponInfoListToTicketCashCouponPaySummary(V_Ticket shoppingcart, Ticket ticket)
        {
            if (shoppingcart?.UsedCouponInfoList == null || !shoppingcart.UsedCouponInfoList.Any() || ticket == null)
            {
                return;
            }

            if (ticket.cashCouponPaySummary == null)
            {
                ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
            }
            else if (ticket.cashCouponPaySummary.cashCouponPayItems == null)
            {
                ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
            }

            HashSet<string> couponCodeList = new HashSet<string>(
                ticket.cashCouponPaySummary.cashCouponPayItems
                    .Select(o => o?.cashCouponCode)
                    .Where(o => !string.IsNullOrEmpty(o)));

            foreach (cn.dalrerio.peltalin.checkout.vo.CouponDiscount couponDiscount in shoppingcart.UsedCouponInfoList)
            {
                string cashCouponCode = couponDiscount?.Coupon?.Code;
                if (string.IsNullOrEmpty(cashCouponCode) || couponCodeList.Contains(cashCouponCode))
                {
                    continue;
                }

                couponCodeList.Add(cashCouponCode);
                ticket.cashCouponPaySummary.cashCouponPayItems.Add(new TicketAddRequestModel.TicketCashCouponPayItem()
                {
                    cashCouponCode = cashCouponCode,
                    cashCouponCodeSellPrice = couponDiscount.FinaOffsetAmount,
                    cashCouponName = couponDiscount.Coupon.PromotionCoupon.Name,
                    cashCouponGroupName = couponDiscount.Coupon.SourceType,
                    cashCouponAmount = couponDiscount.GetCouponAmount(),
                    cashCouponUseAmount = couponDiscount.GetEffectiveAmount(),
                    cashCouponUnUseAmount = couponDiscount.OverflowAmount
                });
            }

            if (ticket.cashCouponPaySummary.cashCouponPayItems.Count > 0)
            {
                ticket.cashCouponPaySummary.cashCouponTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems
                    .Sum(T => T.cashCouponAmount);
                ticket.cashCouponPaySummary.cashCouponUnUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems
                    .Sum(T => T.cashCouponUnUseAmount);
                ticket.cashCouponPaySummary.cashCouponUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems
                    .Sum(T => T.cashCouponUseAmount);
            }
        }

        /// <summary>
        /// Returns null when the cost has no coupon JSON, the JSON yields no coupon, or the coupon
        /// has no used-discount info; the caller skips these. SourceType is null when
        /// simpleCodeInfo is missing.
        /// </summary>
        private static cn.dalrerio.peltalin.checkout.vo.CouponDiscount BuildUsedCouponInfo(PendingOrderCouponCost couponCost)
        {
            if (couponCost == null || string.IsNullOrEmpty(couponCost.PromotionCouponStr))
            {
                return null;
            }

            // The JSON string is turned into a PromotionCoupon, whose UsedCouponDiscountInfo
            // supplies the amounts copied below.
            PromotionCoupon promotionCoupon = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<PromotionCoupon>(couponCost.PromotionCouponStr, null);
            PendingOrderPromotionCouponUsedInfo usedCouponDiscountInfo = promotionCoupon?.UsedCouponDiscountInfo;
            if (promotionCoupon == null || usedCouponDiscountInfo == null)
            {
                return null;
            }

            return new cn.dalrerio.peltalin.checkout.vo.CouponDiscount(
                new cn.dalrerio.peltalin.checkout.vo.Coupon
                {
                    Code = promotionCoupon.Code,
                    SourceType = promotionCoupon.simpleCodeInfo?.SourceType.ToString(),
                    PromotionCoupon = new cn.dalrerio.peltalin.checkout.domain.PromotionCoupon
                    {
                        Uid = promotionCoupon.Uid,
                        Name = promotionCoupon.Name,
                        CountAmountInUse = promotionCoupon.CountAmountInUse
                    }
                })
            {
                FaceAmount = usedCouponDiscountInfo.FaceAmount,
                FinaOffsetAmount = usedCouponDiscountInfo.FinaOffsetAmount,
                DiscountAmount = usedCouponDiscountInfo.DiscountAmount,
                BusiDiscountAmount = usedCouponDiscountInfo.BusiDiscountAmount,
                OverflowAmount = usedCouponDiscountInfo.OverflowAmount
            };
        }

        /// <summary>
        /// The key joins the coupon code and five amounts with "|", for example code A1 with
        /// amounts 10, 8, 2, 0, 0 gives "A1|10|8|2|0|0". The same code with different amounts
        /// therefore makes separate entries. A null discount gives an empty string, and a null code
        /// becomes an empty first field.
        /// </summary>
        private static string BuildUsedCouponInfoKey(cn.dalrerio.peltalin.checkout.vo.CouponDiscount couponDiscount)
        {
            if (couponDiscount == null)
            {
                return string.Empty;
            }

            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                couponDiscount.Coupon?.Code ?? string.Empty,
                couponDiscount.FaceAmount,
                couponDiscount.FinaOffsetAmount,
                couponDiscount.DiscountAmount,
                couponDiscount.BusiDiscountAmount,
                couponDiscount.OverflowAmount);
        }
        /// <summary>
        /// The base builds this ticket's payments, and the merge manager then combines them with
        /// the pending orders' payments under this order's OrderUId.
        /// </summary>
        protected override List<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> list = base.BuildTicketPayments();
            return mergeManager.MergePaidPendingOrderPayments(OrderUId, list);
        }
    }
}
