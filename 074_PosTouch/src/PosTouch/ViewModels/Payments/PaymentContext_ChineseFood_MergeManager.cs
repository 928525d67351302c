/*
 * Merges the already-paid pending orders held in the shopping cart into a ticket being settled:
 * header totals, discount details, coupons, items and payments. Every public method reads
 * shoppingcart.paidPendingOrderExtends, and three of the four return their input untouched when
 * that list is null or empty. MergePaidPendingOrder and MergePaidPendingOrderForPay first fold
 * coupon data into the ticket through the private Set helpers and then walk each extend.
 * MergePaidPendingOrderItems and MergePaidPendingOrderPayments build new TicketItem and
 * TicketPayment records tied to the ticket's uid. The coupon merge helpers run before
 * CaculateCashCouponPaySummary, so its totals cover the items they have just added.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.PaymentModule.Implementations;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    /// <summary>
    /// Holds no state besides the cart, so one instance can serve every merge call for that cart;
    /// each method mutates and returns the ticket or list it is given.
    /// </summary>
    internal class PaymentContext_ChineseFood_MergeManager
    {
        /// <summary>
        /// Source of every merged value: paidPendingOrderExtends supplies orders, items and
        /// payments, and the coupon info lists feed the coupon helpers.
        /// </summary>
        protected V_Ticket shoppingcart;

        public PaymentContext_ChineseFood_MergeManager(V_Ticket shoppingcart)
        {
            this.shoppingcart = shoppingcart;
        }

        /// <summary>
        /// Full merge used when building the final ticket: it adds each paid order's money totals,
        /// discounts, reward points, guiders, tags and uid onto the ticket in place.
        /// </summary>
        public Ticket MergePaidPendingOrder(Ticket ticket)
        {
            // With no paid pending orders there is nothing to merge, and coupons are not touched
            // either, because SetCoupons is only reached past this check.
            if (shoppingcart.paidPendingOrderExtends == null || shoppingcart.paidPendingOrderExtends.Count() == 0)
            {
                return ticket;
            }

            // Coupons are merged once for the whole cart, before the per-order loop, so the loop's
            // skip rule does not apply to them.
            SetCoupons(ticket);

            foreach (var extend in shoppingcart.paidPendingOrderExtends)
            {
                // An extend with no order or no items is skipped whole, so its amounts, discounts
                // and uid are left out of the ticket.
                if (extend.Order == null || extend.Items == null || extend.Items.Count() == 0)
                {
                    continue;
                }

                // 合并优惠数据
                ticket.TotalAmount += extend.Order.TotalAmount;
                // Wipe-zero amounts accumulate into Rounding; with wipe-zero 0.3 and 0.5 on two
                // orders, Rounding grows by 0.8.
                ticket.Rounding += extend.Order.WipeZero;
                // People count takes the largest value rather than a sum: orders for 4 and 2
                // people leave Peoples at 4 if it started lower.
                ticket.Peoples = System.Math.Max(ticket.Peoples, extend.Order.PeopleCount);

                // 优惠详情
                if (!string.IsNullOrEmpty(extend.Order.AdditionalInfo?.TicketDiscountDetails))
                {
                    if (ticket.discountDetails == null)
                    {
                        ticket.discountDetails = new List<Ticket.TicketDiscountDetail>();
                    }

                    // Each order stores its ticket-level discount details as a JSON list, which is
                    // appended after any details already on the ticket.
                    var extendDiscountDetails =
                            JsonHelper.ToObject<List<Ticket.TicketDiscountDetail>>(extend.Order.AdditionalInfo
                                .TicketDiscountDetails);
                    ticket.discountDetails.AddRange(extendDiscountDetails);
                }

                // Adds only the order's own discount; an order with original total 100 and total
                // 92 adds 8 here, and wipe-zero is not included.
                ticket.DiscountAmountWithRounding = ticket.DiscountAmountWithRounding +
                                                    (extend.Order.OriginalTotalAmount - extend.Order.TotalAmount);

                // Adds only this order's discount plus its wipe-zero. With orders discounted 2
                // and 3 and wipe-zero 0, this field goes 2 then 2+3=5.
                ticket.DiscountAmountNoWithRounding = ticket.DiscountAmountNoWithRounding +
                                                      (extend.Order.OriginalTotalAmount - extend.Order.TotalAmount) +
                                                      extend.Order.WipeZero;

                // 如果有积分,一定有用户
                if (extend.Order.CustomerRewardPoint.HasValue)
                {
                    // The addition sits inside the HasValue check so orders without reward points
                    // do not change TicketGaintPoint.
                    ticket.TicketGaintPoint = ticket.TicketGaintPoint + extend.Order.CustomerRewardPoint;
                }

                if (!string.IsNullOrEmpty(extend.Order.Guiders))
                {
                    // The order's guiders come first and existing ticket guiders are appended
                    // after them; the combined list then replaces saleGuiderList.
                    var guiderList =
                        JsonHelper.ToObject<List<SaleGuider>>(extend.Order.Guiders);
                    if (ticket.saleGuiderList != null)
                    {
                        guiderList.AddRange(ticket.saleGuiderList);
                    }

                    ticket.saleGuiderList = guiderList;
                }


                // Tags are kept on the ticket as a JSON array of long uids, so merging means
                // parse, append and serialize again.
                if (extend.Order.OrderTagUids != null && extend.Order.OrderTagUids.Any())
                {
                    if (string.IsNullOrEmpty(ticket.Tags))
                    {
                        ticket.Tags = JsonHelper.ToJson(extend.Order.OrderTagUids);
                    }
                    else
                    {
                        // Appends the order's tag uids with no de-duplication, so a uid on two
                        // orders appears twice.
                        var tagUids = JsonHelper.ToObject<List<long>>(ticket.Tags);
                        tagUids.AddRange(extend.Order.OrderTagUids);
                        ticket.Tags = JsonHelper.ToJson(tagUids);
                    }
                }


                // Records each merged order's uid once, even if the same order appears in more
                // than one extend.
                if (!ticket.hangOrderTempUids.Contains(extend.Order.Uid))
                    ticket.hangOrderTempUids.Add(extend.Order.Uid);
            }

            return ticket;
        }

        /// <summary>
        /// Lighter merge used for the payment step: it merges Peltalin coupons and the cash coupon
        /// totals, plus each order's discount details and uid, but leaves amounts, points, guiders
        /// and tags alone.
        /// </summary>
        public Ticket MergePaidPendingOrderForPay(Ticket ticket)
        {
            if (shoppingcart.paidPendingOrderExtends == null || shoppingcart.paidPendingOrderExtends.Count() == 0)
            {
                return ticket;
            }

            // SetCoupon leaves out third-party coupon payments, which SetCoupons adds in the full
            // merge.
            SetCoupon(ticket);

            foreach (var extend in shoppingcart.paidPendingOrderExtends)
            {
                if (extend.Order == null || extend.Items == null || extend.Items.Count() == 0)
                {
                    continue;
                }

                // 优惠详情
                if (!string.IsNullOrEmpty(extend.Order.AdditionalInfo?.TicketDiscountDetails))
                {
                    if (ticket.discountDetails == null)
                    {
                        ticket.discountDetails = new List<Ticket.TicketDiscountDetail>();
                    }

                    var extendDiscountDetails =
                        JsonHelper.ToObject<List<Ticket.TicketDiscountDetail>>(extend.Order.AdditionalInfo
                            .TicketDiscountDetails);
                    ticket.discountDetails.AddRange(extendDiscountDetails);
                }

                if (!ticket.hangOrderTempUids.Contains(extend.Order.Uid))
                    ticket.hangOrderTempUids.Add(extend.Order.Uid);
            }

            return ticket;
        }

        /// <summary>
        /// Turns every item of the paid pending orders, plus any extra pendingOrderItems passed in,
        /// into new TicketItem records appended to ticketItems.
        /// </summary>
        public List<TicketItem> MergePaidPendingOrderItems(Ticket ticket, List<TicketItem> ticketItems, IEnumerable<PendingOrderItem> pendingOrderItems)
        {
            // Returns ticketItems as given, even null, when there are no paid pending orders; in
            // that case the extra pendingOrderItems are ignored too.
            if (shoppingcart == null || shoppingcart.paidPendingOrderExtends == null || shoppingcart.paidPendingOrderExtends.Count() == 0)
                return ticketItems;

            if (ticketItems == null)
                ticketItems = new List<TicketItem>();

            List<PendingOrderItem> items = new List<PendingOrderItem>();

            // Gathers items from every extend, including ones MergePaidPendingOrder skips for
            // having no order.
            foreach (PendingOrderExtend pendingOrderExtend in shoppingcart.paidPendingOrderExtends.ToList())
            {
                if (pendingOrderExtend.Items != null)
                    items.AddRange(pendingOrderExtend.Items);
            }

            // Caller-supplied items come after the cart items, so their TicketItems are appended
            // last.
            if (pendingOrderItems != null)
                items.AddRange(pendingOrderItems);
            if (items == null || items.Count() == 0)
                return ticketItems;

            // 获取所有产品
            var _productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            // Products are fetched in one repository call for the distinct uids; a null result
            // becomes an empty list, which leaves SdkProduct null on every item.
            var productUids = items.Select(p => p.ProductUid).Distinct();
            var productList = _productRepository.GetPoductListByUids(productUids) ?? new List<Product>();

            foreach (var item in items)
            {
                //绑定到最新的那一份产品信息
                Product product = productList.FirstOrDefault(T => T.uId == item.ProductUid);
                // Each TicketItem gets a fresh UId, while BelongHangOrderItemUId keeps the source
                // item's Uid to link back to the pending order item.
                TicketItem ticketItem = new TicketItem
                {
                    UId = UIdGenerator.CreateNew(),
                    ProductUId = item.ProductUid,
                    BelongHangOrderItemUId = item.Uid,
                    Name = item.ProductName,
                    Remark = item.Remark,
                    Quantity = item.Quantity,
                    TicketUId = ticket.UId,
                    SellPrice = item.SellPrice,
                    RealPrice = item.PromotionalPrice,
                    CustomerDiscount = item.CustomerDiscount,
                    Discount = item.PromotionDiscount,
                    ProductAttribute = JsonHelper.ToJson(item.ProductAttributes),
                    discountDetails = JsonHelper.ToObject<List<TicketItemDiscountDetail>>(item.DiscountDetails),
                    saleGuiderList = JsonHelper.ToObject<List<SaleGuider>>(item.Guiders),
                    SellPriceWithoutTax = item.SellPriceWithoutTax,
                    TaxFee = item.TaxFee,
                    GiveReason = item.GiveReason,
                    Barcode = item.Barcode,
                    BuyPrice = item.BuyPrice,
                    Datetime = item.CreatedDateTime,
                    CustomerPrice = item.CustomerPrice,
                    SdkProduct = product,
                    TotalAmount = item.SubTotal,
                    TotalProfit = item.TotalProfit
                };

                // Only items whose combo batch number is set get package data; other items keep
                // Package, PackageUid and GroupUId unset.
                if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
                {
                    //套餐团信息
                    ticketItem.Package = new TicketItemPackage
                    {
                        PromotionComboGroupUId = item.PromotionComboGroupUid,
                        Qty = item.PromotionComboGroupQuantity,
                        ExpectQty = item.PromotionComboGroupQuantity,
                        Name = item.PromotionComboGroupName,
                        SellPrice = item.PromotionComboGroupSellPrice,
                        Id = item.PromotionComboGroupRuleUid,
                        Uid = item.PromotionComboGroupBatchNo,
                        Price = item.PromotionComboGroupSystemPrice,
                        GroupBatchUId = item.PromotionComboGroupUid,
                        TicketItemPackageExtend = new TicketItemPackageExtend
                        {
                            HistoryQuantity = item.PromotionComboGroupHistoryQuantity
                        }
                    };

                    //套餐组合产品的菜单单号等于所属套餐而不是菜单uid
                    ticketItem.PackageUid = item.PromotionComboGroupBatchNo;
                    // Both PackageUid and GroupUId come from the combo fields, so every item of
                    // one combo shares the same batch number and group uid.
                    ticketItem.GroupUId = item.PromotionComboGroupUid;
                }

                ticketItems.Add(ticketItem);
            }

            return ticketItems;
        }

        /// <summary>
        /// Coupon merge for the pay path: Peltalin coupons, then the totals recalculation.
        /// </summary>
        private void SetCoupon(Ticket ticket)
        {
            //券
            this.MergePeltalinCouponInfos(ticket);

            //统计外部支付方式支付金额
            this.CaculateCashCouponPaySummary(ticket);
        }


        /// <summary>
        /// Coupon merge for the full path: Peltalin coupons, third-party coupon payments, then
        /// totals, which must come last so they include both sources.
        /// </summary>
        private void SetCoupons(Ticket ticket)
        {
            //券
            this.MergePeltalinCouponInfos(ticket);

            //第三方券
            this.MergeThirdCouponInfos(ticket);

            //统计外部支付方式支付金额
            this.CaculateCashCouponPaySummary(ticket);
        }


        /// <summary>
        /// 合并优惠券类型订单中的优惠信息
        /// </summary>
        /// <param name="ticket"></param>
        private void MergePeltalinCouponInfos(Ticket ticket)
        {
            // Without Peltalin coupon infos the ticket's coupons and cash coupon items stay as
            // they were.
            if (this.shoppingcart.peltalinCouponInfos == null || this.shoppingcart.peltalinCouponInfos.Count() == 0)
            {
                return;
            }

            if (ticket.UsedCoupons == null)
            {
                ticket.UsedCoupons = new List<PromotionCoupon>();
            }

            //使用的优惠券
            var usedPeltaLinCouponList = ticket.UsedCoupons;
            //转换为用券信息
            foreach (var item in this.shoppingcart.peltalinCouponInfos)
            {
                // Every coupon info is deserialized and appended, so coupons already on the ticket
                // stay and get the cart's coupons after them.
                PromotionCoupon usedCoupon = JsonHelper.ToObject<PromotionCoupon>(item.PromotionCouponStr);
                usedPeltaLinCouponList.Add(usedCoupon);
            }
            //外部券
            var externalCouponList = usedPeltaLinCouponList.Where(T => !string.IsNullOrEmpty(T.ThirdPartCouponCode)).ToList();

            // Only coupons carrying a third-party code become cash coupon pay items, and the
            // summary object is created on first need.
            if (externalCouponList != null && externalCouponList.Count() > 0)
            {
                if (ticket.cashCouponPaySummary == null)
                {
                    ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                    ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                }

                    foreach (var coupon in externalCouponList)
                    {
                        // A pay item is added only when the coupon has no UsedCouponDiscountInfo
                        // and no existing item has the same code, so a code is never listed twice
                        // by this step.
                        if (coupon.UsedCouponDiscountInfo == null)
                        {
                            var defaultCouponDiscountCode = coupon.Code;

                            //未设置了
                            if (!ticket.cashCouponPaySummary.cashCouponPayItems.Any(o => o.cashCouponCode == defaultCouponDiscountCode))
                            {
                                // Sell price, amount and use amount all take the same value: pay
                                // amount plus platform amount, each null counting as zero, so 30
                                // and 5 give 35; the unused amount is left unset.
                                ticket.cashCouponPaySummary.cashCouponPayItems.Add(new TicketAddRequestModel.TicketCashCouponPayItem
                                {
                                    cashCouponCode = defaultCouponDiscountCode,
                                    cashCouponCodeSellPrice = (coupon.ThirdPartCouponPayAmount ?? decimal.Zero) + (coupon.ThirdPartCouponPlatformAmount ?? decimal.Zero),
                                    cashCouponName = coupon.Name,
                                    cashCouponGroupName = coupon.ThirdPartCouponSourceType.ToString(),
                                    cashCouponAmount = (coupon.ThirdPartCouponPayAmount ?? decimal.Zero) + (coupon.ThirdPartCouponPlatformAmount ?? decimal.Zero),
                                    cashCouponUseAmount = (coupon.ThirdPartCouponPayAmount ?? decimal.Zero) + (coupon.ThirdPartCouponPlatformAmount ?? decimal.Zero)
                                });
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// 合并第三方券
        /// </summary>
        /// <param name="ticket"></param>
        private void MergeThirdCouponInfos(Ticket ticket)
        {
            // Runs only when the cart has third-party coupon infos, yet the pay items it adds come
            // from the payments of each paid pending order.
            if (this.shoppingcart.orderThirdCouponInfos == null || this.shoppingcart.orderThirdCouponInfos.Count() == 0)
            {
                return;
            }

            if (ticket.discountDetails == null)
            {
                ticket.discountDetails = new List<Ticket.TicketDiscountDetail>();
            }

            // The common coupon pay methods from the payment repository decide which payments
            // count as coupon payments; a null result means none match.
            var usedCouponPays = ObjectsContainer.GetObject<IPaymentRepository>(false).GetAllCommonCouponPay(false) ?? new List<CouponPaySwitch>();

            // Walks all extends, including ones without items that the main merge loop skips.
            foreach (var extend in shoppingcart.paidPendingOrderExtends)
            {
                foreach (var payment in extend.Payments)
                {
                    //外部券支付方式
                    var thirdCouponPay = usedCouponPays.FirstOrDefault(T => T.PaymethodCode == payment.PayMethodCode);


                    // A payment counts as a coupon payment only when its PayMethodCode matches one
                    // of the coupon pay methods.
                    if (thirdCouponPay != null)
                    {
                        // With empty OtherDatas the default object is used, so the AddRange below
                        // gets that object's ticketCashCouponPayItems.
                        PendingOrderPaymentOtherDatas otherData = new PendingOrderPaymentOtherDatas();
                        if (!string.IsNullOrEmpty(payment.OtherDatas))
                        {
                            otherData = JsonHelper.ToObject<PendingOrderPaymentOtherDatas>(payment.OtherDatas);
                        }

                        if (ticket.cashCouponPaySummary == null)
                        {
                            ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                            ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                        }

                        // Items are appended with no duplicate check, unlike the Peltalin coupon
                        // path.
                        ticket.cashCouponPaySummary.cashCouponPayItems.AddRange(otherData.ticketCashCouponPayItems);

                    }
                }
            }
        }




        /// <summary>
        /// 统计外部支付方式支付金额
        /// </summary>
        /// <param name="ticket"></param>
        private void CaculateCashCouponPaySummary(Ticket ticket)
        {
            // Recomputes the three summary totals from the pay items currently on the ticket,
            // overwriting any earlier totals.
            if (ticket == null)
            {
                return;
            }

            // With no summary or no items the totals are left unchanged.
            if (ticket.cashCouponPaySummary != null && ticket.cashCouponPaySummary.cashCouponPayItems != null && ticket.cashCouponPaySummary.cashCouponPayItems.Count > 0)
            {
                // Each total is a plain sum over items; items with 35 and 20 as cashCouponAmount
                // give a total of 55.
                ticket.cashCouponPaySummary.cashCouponTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponAmount);
                ticket.cashCouponPaySummary.cashCouponUnUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUnUseAmount);
                ticket.cashCouponPaySummary.cashCouponUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUseAmount);
            }
        }


        /// <summary>
        /// Converts every payment of each paid pending order into a TicketPayment for the order
        /// orderUId and appends it to payments.
        /// </summary>
        public List<TicketPayment> MergePaidPendingOrderPayments(long orderUId, List<TicketPayment> payments)
        {
            if (shoppingcart.paidPendingOrderExtends != null)
            {
                foreach (var extend in shoppingcart.paidPendingOrderExtends)
                {
                    foreach (var payment in extend.Payments)
                    {
                        // A PaymentId that fails to parse leaves paymentId at 0 rather than
                        // throwing.
                        long.TryParse(payment.PaymentId, out long paymentId);

                        // OtherDatas carries the cash coupon pay items stored with the payment;
                        // its list is copied onto the TicketPayment when present.
                        PendingOrderPaymentOtherDatas otherData = new PendingOrderPaymentOtherDatas();
                        if (!string.IsNullOrEmpty(payment.OtherDatas))
                        {
                            otherData = JsonHelper.ToObject<PendingOrderPaymentOtherDatas>(payment.OtherDatas);
                        }

                        var ticketPayment = new TicketPayment
                        {
                            Amount = payment.Amount,
                            ReceivedAmount = payment.Amount,
                            Change = payment.ChangeAmount,
                            PayMethod = payment.PayMethod,
                            PayMethodCode = payment.PayMethodCode,
                            PaymentId = paymentId,
                            UId = payment.Uid,
                            TicketUId = orderUId,
                            localOrderNo = payment.LocalOrderNo,
                            PayMethodName = payment.PayMethodCaption,
                            externalOrderNo = payment.ExtenalOrderNo,
                            ticketCashCouponPayItems = otherData.ticketCashCouponPayItems?.ToList(),
                        };

                        //优惠券支付有支付抵扣优惠
                        decimal discountAmount = decimal.Zero;

                        // The first third-party coupon info with the same pay method code supplies
                        // the discount, so payments sharing a code all get the same value.
                        var thridPartCoupon = shoppingcart.orderThirdCouponInfos?.FirstOrDefault(T => T.PaymethodCode == payment.PayMethodCode);

                        //如果存在券支付
                        if (thridPartCoupon != null)
                        {
                            var thirdParyCouponPayItem = JsonHelper.ToObject<CommonCouponItem>(thridPartCoupon.CommonCouponItem);

                            if (thirdParyCouponPayItem != null)
                            {
                                discountAmount = thirdParyCouponPayItem.discountAmount;
                            }
                        }

                        // PaymentDiscountAmount is set only for a positive discount; zero or
                        // negative values leave the property untouched.
                        if (discountAmount > decimal.Zero)
                        {
                            ticketPayment.PaymentDiscountAmount = discountAmount;
                        }

                        payments.Add(ticketPayment);
                    }
                }

                // If payments is still empty after the merge, a zero cash payment is added so the
                // ticket has at least one payment; this runs only when paidPendingOrderExtends is
                // not null.
                if (payments.Count == 0)
                {
                    var cashPayment = new CashPayment();
                    payments.Add(new TicketPayment
                    {
                        UId = UIdGenerator.CreateNew(),
                        Amount = 0,
                        Change = 0,
                        PayMethod = cashPayment.PaymentName,
                        PayMethodCode = cashPayment.GetPaymentCode(),
                        TicketUId = orderUId
                    });
                }
            }
            // Returns the same list that was passed in, now extended, or unchanged when
            // paidPendingOrderExtends is null.
            return payments;
        }
    }
}
