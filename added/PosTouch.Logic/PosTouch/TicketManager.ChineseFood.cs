using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// The restaurant's tickets: the scene-marketing rules a table's cart matches, and the quick
    /// checkout of an order the table already paid (a paid split order cashed at the till).
    /// </summary>
    internal partial class TicketManager
    {
        /// <summary>
        /// Runs the cart through the checkout with scene marketing on and tags every cart line with
        /// the scene-marketing rules whose matched basket holds the line's product.
        /// </summary>
        internal static void SetMatchSceneMarketingRules(V_Ticket shoppingcart)
        {
            if (shoppingcart == null || shoppingcart.Items == null || shoppingcart.Items.Count == 0)
            {
                return;
            }
            try
            {
                using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
                {
                    var request = new CheckoutRequestModel { EnableSceneMarketing = true };
                    request.Reset(shoppingcart, null);
                    CheckoutResponseModel response = new CheckoutService().Checkout(request);
                    var matchResult = response?.DiscountResult?.DiscountOptimization?.SceneMarketingRuleMatchedBasketItems;
                    foreach (V_TicketItem item in shoppingcart.Items)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        item.MatchSceneMarketingRules = matchResult?.Items?
                            .Where(t => t?.SceneMarketingRule != null && t.BasketItems != null && t.BasketItems.Any(o => o.ProductUid == item.ProductUId))
                            .Select(t => new MatchSceneMarketingRule
                            {
                                RuleUId = t.SceneMarketingRule.Uid,
                                RuleUserId = t.SceneMarketingRule.UserId
                            })
                            .ToList() ?? new List<MatchSceneMarketingRule>();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().InfoAsync("匹配场景营销失败！", ex);
            }
        }

        /// <summary>
        /// Cashes an order the table already paid: the ticket of the cart (ticket) with the order's
        /// own payments, its lines at the cart's prices, marked as settling the held orders it came
        /// from (hangOrderTempUids), saved with the stock its products are left with. The call site
        /// passes null for the last three arguments; they are not used. False with a message when
        /// the order has no payment or the ticket could not be saved.
        /// </summary>
        internal static bool QuickCashierForChineseFood(Customer customer, V_Ticket vTicket, PendingOrderExtend paidOrder, out string message,
            string remark, bool print, long? guiderUid, object arg1, object arg2)
        {
            message = string.Empty;
            if (vTicket == null || paidOrder == null || paidOrder.Payments == null || !paidOrder.Payments.Any())
            {
                message = "订单没有支付记录";
                return false;
            }
            var ticket = new Ticket
            {
                Sn = GlobalProperty.NewSN,
                CashierId = Cashier.Current?.UId ?? 0,
                SdkCashier = Cashier.Current,
                Datetime = DateTime.Now,
                PayMethod = string.Empty,
                PrintState = 0,
                SentState = 1,
                Refund = 0,
                Reversed = 0,
                IsComplete = 1,
                IsHangOrder = 0,
                TotalAmount = vTicket.TotalAmount,
                Remark = string.IsNullOrEmpty(remark) ? vTicket.Remark : remark,
                hangOrderTempUids = vTicket.hangOrderTempUids
            };
            ticket.UId = UIdGenerator.GenerateUid(ticket.Sn);
            if (customer != null && customer.UId > 0)
            {
                ticket.CustomerNumber = customer.Number;
                ticket.CustomerTel = customer.Tel;
                ticket.Customer = JsonHelper.ToJson(customer);
            }
            ticket.SdkCustomer = customer;
            VTicketManager.GetTicketFeeOrignAndDiscountDetails(ticket, vTicket);

            var ticketItems = new List<TicketItem>();
            int index = 0;
            foreach (V_TicketItem item in vTicket.Items)
            {
                var ticketItem = new TicketItem
                {
                    UId = UIdGenerator.CreateNew(index++),
                    TicketUId = ticket.UId,
                    ProductUId = item.ProductUId,
                    Quantity = item.Quantity,
                    SellPrice = item.Price,
                    RealPrice = item.PromotionalPrice,
                    TotalAmount = item.PromotionalMoney,
                    Discount = item.Discount,
                    CustomerDiscount = item.CustomerDiscount,
                    Datetime = ticket.Datetime,
                    discountDetails = item.DiscountDetails,
                    PromotionRuleUId = item.PromotionRuleUId,
                    Remark = item.Remark,
                    MatchSceneMarketingRules = item.MatchSceneMarketingRules
                };
                if (item.BelongProduct != null)
                {
                    ticketItem.Name = item.BelongProduct.name;
                    ticketItem.Barcode = item.BelongProduct.barcode;
                    ticketItem.BuyPrice = item.BelongProduct.buyPrice;
                    ticketItem.SdkProduct = item.BelongProduct;
                }
                ticketItems.Add(ticketItem);
            }

            var payments = paidOrder.Payments.Select((p, i) => new TicketPayment
            {
                UId = UIdGenerator.CreateNew(i),
                TicketUId = ticket.UId,
                PayMethod = p.PayMethod,
                PayMethodCode = p.PayMethodCode,
                Amount = p.Amount,
                localOrderNo = p.LocalOrderNo,
                externalOrderNo = p.ExtenalOrderNo,
                OperateType = (int)TicketPayment.OperateTypes.Pay
            }).ToList();
            ticket.PayMethod = payments.First().PayMethod;

            if (!AddTicketAndUpdateStock(ticket, payments, ticketItems, null, null, false, false))
            {
                message = "保存小票出错";
                return false;
            }
            return true;
        }
    }
}
