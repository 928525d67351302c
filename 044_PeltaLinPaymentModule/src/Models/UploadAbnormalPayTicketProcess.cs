/*
 * Re-uploads tickets whose payment ended abnormally. CanExecute decides whether a ticket
 * qualifies. SubmitAbnormalTicket then sends it straight through the abnormal-ticket service.
 * OnPaySuccess, after a payment succeeds, folds payment discounts into the items and totals,
 * builds the cash coupon summary, saves the ticket as completed, uploads it and adjusts stock.
 * Both helpers are protected and for derived classes, and take the ticket, its payments and a
 * complete type. The repository and services come from ObjectsContainer at each call, and
 * OnPaySuccess changes the passed ticket, its items and its payments in place before saving them.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Persistence;
using PosTouch;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 补传异常支付单据处理
    /// </summary>
    internal abstract class UploadAbnormalPayTicketProcess : TicketProcess
    {
        protected const Int32 MaxRetryCount = 60;

        public UploadAbnormalPayTicketProcess(Ticket ticket)
            : base(ticket)
        {
        }

        /// <summary>
        /// Returns false with an empty message for tickets already sent, reversed or refunded. A
        /// message is set only when one of the ticket's abnormal payment records has no matching
        /// payment. A null list from the repository counts as empty, so a ticket with no abnormal
        /// payment records passes.
        /// </summary>
        public override Boolean CanExecute(out String message)
        {
            message = String.Empty;
            if (Ticket.SentState == (Int32)TicketSentStateEnum.SendSucceed)
                return false;

            if (Ticket.Reversed != 0)
                return false;

            if (Ticket.Refund != 0)
                return false;

            var abnormalPaymentPassTickets = ObjectsContainer.GetObject<ITicketRepository>().GetAbnormalTicketPaymentsBy(Ticket.UId);
            if (abnormalPaymentPassTickets == null)
                abnormalPaymentPassTickets = new List<AbnormalTicketPayment>();

            var paymentServices = new PaymentServices();
            IEnumerable<IPayment> allPayments = paymentServices.GetPayments(PaymentEntrance.PeltaLinPaying, false, false);

            foreach (var paymentPassTicket in abnormalPaymentPassTickets)
            {
                // A payment method qualifies only if an available payment has the same code and
                // also implements IAbnormalPayment. The first unsupported method ends the check
                // and its name goes into the message.
                var payment = allPayments.FirstOrDefault(o => o.GetPaymentCode() == paymentPassTicket.PayMethodCode && o is IAbnormalPayment);
                if (payment == null)
                {
                    message = String.Format(LocalizeExtensions.Localize("{0}不支持单据补传！", "PeltaLin.PaymentModule"), paymentPassTicket.GetPayMethodName());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 提交异常单据
        /// </summary>
        /// <returns></returns>
        protected bool SubmitAbnormalTicket(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, Int32 ticketCompleteType, out String message)
        {
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            // Complete type and remark are saved before the service call, so they stay changed
            // even when submission fails. Sent and completed states are written only on success.
            ticketRepository.UpdateTicketCompleteType(ticket.UId, ticketCompleteType);
            // Appends a note with the current local time to the existing remark.
            ticket.Remark = String.Format(LocalizeExtensions.Localize("{0}({1} 后台补单上传)", "PeltaLin.PaymentModule"), ticket.Remark, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ticketRepository.UpdateTicketRemark(ticket.UId, ticket.Remark);

            message = String.Empty;
            var succeed = ObjectsContainer.GetObject<ITicketServices>().SubmitAbnormalTicket(ticket, ticketPayments, ref message);
            if (succeed)
            {
                ticketRepository.UpdateTicketSentState(ticket.UId, (Int32)TicketSentStateEnum.SendSucceed);
                ticketRepository.UpdateTicketIsComplete(ticket.UId, (Int32)TicketCompleteState.Completed);
            }
            return succeed;
        }

        /// <summary>
        /// Steps run in this order: spread each payment's goods discounts onto matching items, move
        /// payment discounts from the payments into the ticket totals, and gather coupon items into
        /// the cash coupon summary. It then saves, uploads and updates stock.
        /// </summary>
        protected void OnPaySuccess(Ticket ticket, IEnumerable<TicketPayment> payments, Int32 ticketCompleteType)
        {
            //如果支付成功了，那么就让这张单据入账！
            var successMessage = String.Empty;

            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            // The items are loaded once, and these same instances are discounted below and passed
            // to the completion update. That is how the loop's changes reach the database.
            IEnumerable<TicketItem> orderedTicketItems = ticketRepository.GetTicketItemByTicketId(Ticket.UId);

            #region [ 处理整单折扣]
            foreach (var payment in payments)
            {
                // 处理支付优惠折扣分摊到货品
                if (payment.discountDetails != null && payment.discountDetails.Any())
                {
                    foreach (var discount in payment.discountDetails)
                    {
                        // Only discounts typed "goods" that have a product list are spread onto
                        // items. Every detail, of any type, still becomes a ticket-level detail
                        // further down.
                        if (discount != null && discount.type == "goods")
                        {
                            if (discount.Products != null)
                            {
                                decimal useAmount = 0;

                                // useTicketItems keeps the matched items in match order for the
                                // allocation. usedTicketItems counts the units each item has given
                                // this discount, so a fully claimed item is not claimed again by
                                // another product of it. Both restart for each discount, so one
                                // item can receive several discounts.
                                List<TicketItem> useTicketItems = new List<TicketItem>();
                                Dictionary<TicketItem, decimal> usedTicketItems = new Dictionary<TicketItem, decimal>();
                                var productRepository = ObjectsContainer.GetObject<IProductRepository>();

                                foreach (var product in discount.Products)
                                {
                                    // Matching walks the items and claims units until the product
                                    // quantity is covered. Example: product quantity 3, item A
                                    // quantity 2, item B quantity 5. A gives 2, leaving 1, then B
                                    // gives 1, leaving 0. Each touched item's full TotalAmount
                                    // joins useAmount, not just its claimed share.
                                    decimal leftQty = product.quantity;
                                    foreach (var orderedTicketItem in orderedTicketItems)
                                    {
                                        // A barcode mismatch still matches when the item's product
                                        // record has the product barcode as its full barcode. An
                                        // item with no product record is skipped.
                                        if (orderedTicketItem.Barcode != product.barcode)
                                        {
                                            //兼容条码不一致的情况（包括小条码）
                                            var priceProduct = productRepository.GetProductByUId(orderedTicketItem.ProductUId);
                                            if (priceProduct == null || priceProduct.fullBarcode != product.barcode)
                                                continue;
                                        }

                                        // A product from a combo matches only items in the same
                                        // combo group and batch. An item without a package yields
                                        // nulls there and does not match.
                                        if (!String.IsNullOrEmpty(product.promotionComboGroupBatchUid))
                                        {
                                            //来自套餐明细的货品可用 
                                            var pkgBatchUid = orderedTicketItem.Package?.GroupBatchUId.ToString();
                                            var pkgPUid = orderedTicketItem.Package?.PromotionComboGroupUId;
                                            if (pkgPUid != product.promotionComboGroupUId || pkgBatchUid != product.promotionComboGroupBatchUid)
                                                continue;
                                        }

                                        decimal usedQuantity;

                                        // An item whose claimed units already equal its quantity
                                        // is skipped. A first-seen item is registered with zero so
                                        // the indexer below can read and add to it.
                                        if (usedTicketItems.TryGetValue(orderedTicketItem, out usedQuantity))
                                        {
                                            if (usedQuantity == orderedTicketItem.Quantity)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            usedTicketItems.Add(orderedTicketItem, 0);
                                        }

                                        // When leftQty is already zero neither branch runs. The
                                        // item stays registered with zero units and adds nothing
                                        // to useAmount.
                                        if (orderedTicketItem.Quantity >= leftQty && leftQty > 0)
                                        {
                                            // An item's amount joins useAmount and the allocation
                                            // list only on its first claim.
                                            if (usedTicketItems[orderedTicketItem] == 0)
                                            {
                                                useAmount += orderedTicketItem.TotalAmount;
                                                useTicketItems.Add(orderedTicketItem);
                                            }
                                            usedTicketItems[orderedTicketItem] += leftQty;
                                            leftQty = 0;
                                        }
                                        else if (leftQty > 0)
                                        {
                                            if (usedTicketItems[orderedTicketItem] == 0)
                                            {
                                                useAmount += orderedTicketItem.TotalAmount;
                                                useTicketItems.Add(orderedTicketItem);
                                            }
                                            leftQty -= orderedTicketItem.Quantity;
                                            usedTicketItems[orderedTicketItem] += orderedTicketItem.Quantity;
                                        }
                                    }
                                }

                                // A zero useAmount means nothing matched, and the check also keeps
                                // the rate below from dividing by zero.
                                if (useAmount != 0)
                                {
                                    var discountAmount = discount.discountAmount;
                                    // Example: a discount of 10 over items of 30 and 70 gives
                                    // useAmount 100 and rate 0.1. The first item gets
                                    // Math.Round(0.1 × 30, 2) = 3.00. At the second item
                                    // processAmount reaches 100, so it gets the remainder 10 − 3 =
                                    // 7. Rounding therefore never leaves the allocated sum off
                                    // from the discount.
                                    var oneTimeDiscountRate = discountAmount / useAmount;
                                    decimal itemDiscountAmount = 0;
                                    decimal processAmount = 0;

                                    for (var i = 0; i < useTicketItems.Count; i++)
                                    {
                                        var _ = useTicketItems[i];

                                        var _totalAmount = _.TotalAmount;
                                        // Items with zero amount or zero quantity are skipped.
                                        // This keeps the per-unit division by Quantity and the
                                        // ratio by the original amount from dividing by zero.
                                        // processAmount then reaches useAmount only at the last
                                        // non-zero item.
                                        if (_totalAmount == 0 || _.Quantity == 0)
                                            continue;

                                        processAmount += _totalAmount;
                                        if (processAmount == useAmount)
                                        {
                                            //最后一件商品，减去剩余分摊的金额
                                            var discountAmt = discountAmount - itemDiscountAmount;
                                            itemDiscountAmount += discountAmt;
                                            _.TotalAmount -= discountAmt;
                                            // RealPrice is scaled by the share of the original
                                            // amount the item kept. Discount stores the new total
                                            // as a percentage of the original; for example 70
                                            // reduced to 63 gives 90.
                                            _.RealPrice = _.RealPrice * (1 - (discountAmt / _totalAmount));
                                            _.TotalProfit -= discountAmt; //不改变货品成本

                                            _.Discount = _.TotalAmount / _totalAmount * 100;
                                            if (_.discountDetails == null)
                                                _.discountDetails = new List<TicketItemDiscountDetail>();
                                            _.discountDetails.Add(new TicketItemDiscountDetail
                                            {
                                                discountType = discount.discountType,
                                                discountAmount = discountAmt / _.Quantity,
                                                discountRate = _.Discount,
                                                discountTotalAmount = discountAmt
                                            });
                                        }
                                        else
                                        {
                                            // Earlier items take their share rounded to two
                                            // decimals, while RealPrice is scaled by the unrounded
                                            // rate.
                                            var discountAmt = Math.Round(oneTimeDiscountRate * _.TotalAmount, 2);
                                            itemDiscountAmount += discountAmt;
                                            _.TotalAmount -= discountAmt;
                                            _.RealPrice = _.RealPrice * (1 - oneTimeDiscountRate);
                                            _.TotalProfit -= discountAmt; //不改变货品成本
                                            _.Discount = _.TotalAmount / _totalAmount * 100;
                                            if (_.discountDetails == null)
                                                _.discountDetails = new List<TicketItemDiscountDetail>();
                                            _.discountDetails.Add(new TicketItemDiscountDetail
                                            {
                                                discountType = discount.discountType,
                                                discountAmount = discountAmt / _.Quantity,
                                                discountRate = _.Discount,
                                                discountTotalAmount = discountAmt
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // 去掉订单总金额，单独把支付优惠作为整单折扣添加到订单总折扣上；
                    decimal orignTotalFeeForCalc = ticket.TotalAmount;
                    payment.Amount = payment.Amount - payment.PaymentDiscountAmount; // 将整单折扣的金额从支付金额中扣除（无需考虑找零,因为现金不存在支付折扣）；
                    payment.ReceivedAmount = payment.ReceivedAmount - payment.PaymentDiscountAmount; // 将整单折扣的金额从实收金额中扣除（无需考虑找零,因为现金不存在支付折扣）；

                    // Example: a ticket total of 100 with PaymentDiscountAmount 5 leaves
                    // TotalAmount 95 and sets Discount to 95. A zero original total sets Discount
                    // to 100 instead of dividing.
                    ticket.TotalAmount -= payment.PaymentDiscountAmount;
                    ticket.TotalProfit -= payment.PaymentDiscountAmount;

                    if (orignTotalFeeForCalc == 0)
                        ticket.Discount = 100;
                    else
                        ticket.Discount = ticket.TotalAmount / orignTotalFeeForCalc * 100;

                    if (ticket.discountDetails == null)
                        ticket.discountDetails = new List<Ticket.TicketDiscountDetail>();

                    if (payment.discountDetails != null)
                    {
                        foreach (var discountDetail in payment.discountDetails)
                        {
                            var ticketDetail = new Ticket.TicketDiscountDetail();
                            // Each payment discount detail becomes a ticket-level detail. It is
                            // named after the discount, or after the payment method when the
                            // discount has no name.
                            ticketDetail.activityName = String.IsNullOrEmpty(discountDetail.discountName) ? payment.PayMethodName : discountDetail.discountName;
                            if (!String.IsNullOrEmpty(discountDetail?.discountCode))
                            {
                                var discountType = 0;//1：会员;2：奖赏金;3：电子券;4：手工折扣;5：整单固定金额;51：验证码优惠,6：优惠金额(IOU优惠);55:定额折扣
                                // activityType is set only when the discount code parses as an
                                // integer; otherwise the new detail keeps its default.
                                if (Int32.TryParse(discountDetail.discountCode, out discountType))
                                    ticketDetail.activityType = discountType;
                            }
                            // Each payment discount is recorded as applied once, with its full
                            // amount as the total.
                            ticketDetail.discountTimes = 1;
                            ticketDetail.discountTotalAmount = discountDetail.discountAmount;
                            ticket.discountDetails.Add(ticketDetail);
                        }
                    }
                }
            }
            #endregion

            #region 将异常单据支付信息写入单据支付融合网关退货所需的交易参考号
            var tradeReferNumberList = new List<String>();
            foreach (var payment in payments)
            {
                if (payment.PayDeviceResult != null && !String.IsNullOrEmpty(payment.PayDeviceResult.TradingRefNumber))
                {
                    tradeReferNumberList.Add(payment.PayDeviceResult.TradingRefNumber);
                }

                #region 添加代金券信息到代金券支付汇总
                // 说明：这里只需要添加第三方在线券预核信息到单据退款汇总;
                if (payment.ticketCashCouponPayItems != null)
                {
                    // The summary and its list are created on first use. The second check covers a
                    // summary that exists but has no list.
                    if (ticket.cashCouponPaySummary == null)
                    {
                        ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                        ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                    }
                    if (ticket.cashCouponPaySummary.cashCouponPayItems == null)
                        ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();

                    // Coupon items from every payment are appended as they are; nothing here
                    // removes duplicates.
                    ticket.cashCouponPaySummary.cashCouponPayItems.AddRange(payment.ticketCashCouponPayItems);
                }
                #endregion
            }

            #region 记录第三方券核销单据数据到单据退款汇总
            var usedCoupons = ticket.UsedCoupons;
            if (usedCoupons != null)
            {
                //获取第三方券核销信息
                var thirdCoupons = usedCoupons.Where(T => !String.IsNullOrEmpty(T.ThirdPartCouponCode)).ToList();
                // Only used coupons with a third-party code are added. Each one's sell price, face
                // amount and used amount are its pay amount plus platform amount, with a missing
                // part counted as zero; for example 20 and 5 give 25 for all three.
                if (thirdCoupons != null && thirdCoupons.Count() > 0)
                {
                    if (ticket.cashCouponPaySummary == null)
                    {
                        ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                        ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                    }
                    if (ticket.cashCouponPaySummary.cashCouponPayItems == null)
                        ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();

                    foreach (var thirdCoupon in thirdCoupons)
                    {
                        var cashCouponPayItem = new TicketAddRequestModel.TicketCashCouponPayItem
                        {
                            cashCouponCode = thirdCoupon.Code,
                            cashCouponCodeSellPrice = (thirdCoupon.ThirdPartCouponPayAmount ?? 0) + (thirdCoupon.ThirdPartCouponPlatformAmount ?? 0),
                            cashCouponName = thirdCoupon.Name,
                            cashCouponGroupName = thirdCoupon.ThirdPartCouponSourceType.ToString(), //第三方代金券来源类型
                            cashCouponAmount = (thirdCoupon.ThirdPartCouponPayAmount ?? 0) + (thirdCoupon.ThirdPartCouponPlatformAmount ?? 0), //第三方会更显面值总金额，即：（通兑支付实际支付金额或者优惠渠道支付实际支付金额） + （渠道支付实际支付金额） 
                            cashCouponUseAmount = (thirdCoupon.ThirdPartCouponPayAmount ?? 0) + (thirdCoupon.ThirdPartCouponPlatformAmount ?? 0), //目前第三方在线券最低面值 > = 门槛金额，所以单券至少能完整核销一次。不考虑此情形。
                        };
                        ticket.cashCouponPaySummary.cashCouponPayItems.Add(cashCouponPayItem);
                    }
                }
            }
            #endregion

            if (ticket.cashCouponPaySummary != null && ticket.cashCouponPaySummary.cashCouponPayItems != null && Ticket.cashCouponPaySummary.cashCouponPayItems.Count > 0)
            {
                // The totals sum every item in the summary, from payments and third-party coupons
                // alike, and are written only when the list is non-empty.
                ticket.cashCouponPaySummary.cashCouponTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponAmount);
                ticket.cashCouponPaySummary.cashCouponUnUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUnUseAmount);
                ticket.cashCouponPaySummary.cashCouponUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUseAmount);
            }
            #endregion

            // The remark gets the same timestamped note that SubmitAbnormalTicket adds.
            ticket.Remark = String.Format(LocalizeExtensions.Localize("{0}({1} 后台补单上传)", "PeltaLin.PaymentModule"), ticket.Remark, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // TakeMoney sums received amounts after the discount deduction above, counting a null
            // as zero.
            ticket.TakeMoney = payments.Sum(o => o.ReceivedAmount ?? 0);
            ticket.CompleteType = ticketCompleteType;

            // A queue number is generated from the ticket serial only when none exists, so an
            // existing one is kept.
            if (String.IsNullOrEmpty(ticket.LineUp))
            {
                IBrandService brandService = BrandNumberGeneratorFactory.Create();
                ticket.LineUp = brandService.GenerateBrandNumber(ticket.Sn);
            }
            // The completed state is saved with the payments and the discounted items before the
            // upload, so the local record is complete even if the upload fails.
            ticketRepository.UpdateTicketIsComplete(ticket, ticket.Remark, (Int32)TicketCompleteState.Completed, payments, orderedTicketItems);
            ticketRepository.UpdateTicketCompleteType(ticket.UId, ticket.CompleteType);

            String errorMessage = string.Empty;
            var ticketService = ObjectsContainer.GetObject<ITicketServices>();
            var tickets = new List<Ticket> { ticket };
            // The last argument is true only when appliedCustomerMoneyFromPoint is positive.
            if (ticketService.SubmitTicket_new(tickets, ref errorMessage, ticket.appliedCustomerMoneyFromPoint > 0))
            {
                ticket.AbnormalState = (int)TicketAbnormalStateEnum.NullifyFailed;
                ticketRepository.UpdateTicketSentState(ticket.UId, (int)TicketSentStateEnum.SendSucceed);
                ticketRepository.UpdateTicketAbnormalState(ticket.UId, ticket.AbnormalState);
            }
            else
            {
                // On failure the abnormal state is cleared and the sent state is left unchanged.
                ticket.AbnormalState = null;
                ticketRepository.UpdateTicketAbnormalState(ticket.UId, ticket.AbnormalState);
                successMessage = LocalizeExtensions.Localize("补单成功！单据上传失败。", "PeltaLin.PaymentModule") + (!String.IsNullOrEmpty(errorMessage) ? String.Format("（{0}）", errorMessage) : String.Empty);
            }

            // Stock is deducted whether the upload succeeded or failed.
            UpdateStocks(ticket, orderedTicketItems);
        }

        /// <summary>
        /// Turns the ticket items into per-product stock changes, using unit exchange rates and the
        /// delivery label, and applies them in one transaction on the Touch database. Null items
        /// become an empty list, and an empty result skips the database. A failure is rolled back
        /// and logged but not rethrown, so OnPaySuccess finishes either way.
        /// </summary>
        private void UpdateStocks(Ticket ticket, IEnumerable<TicketItem> ticketItems)
        {
            bool validateUnit = false;
            Dictionary<String, decimal> productUnitExchange = ProductUnitService.GetProductUnitExchange(out validateUnit);
            List<TicketItem> items = ticketItems != null ? ticketItems.ToList() : null;
            if (items == null)
                items = new List<TicketItem>();
            Dictionary<long, decimal> stockCost = TicketManagerBase.GetStockCost(items,
                false, productUnitExchange, ConvertDeliveryIdToTextForNormalTicket(ticket.DeliveryId), new Dictionary<long, decimal>());
            if (stockCost != null && stockCost.Any())
            {
                using (var connection = DBConnectionFactory.Create(Databases.Touch))
                {
                    using (TransactionWrapper transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            ProductService.ModifySotcks(transaction, stockCost);
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            LoggerFactory.GetLogger().Error(ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps delivery ids 1 to 4 to fixed label texts and any other id, zero included, to an
        /// empty string. UpdateStocks passes this text to the stock cost calculation.
        /// </summary>
        public static string ConvertDeliveryIdToTextForNormalTicket(long deliverId)
        {
            switch (deliverId)
            {
                case 1:
                    return "堂食";
                case 2:
                    return "打包";
                case 3:
                    return "外卖";
                case 4:
                    return "团餐";
                default:
                    return String.Empty;
            }
        }

    }
}
