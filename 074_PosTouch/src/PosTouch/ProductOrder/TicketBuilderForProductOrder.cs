/*
 * Converts a received order into a POS ticket: a header, its items and its payments. Build stores
 * the order in instance fields that every other method reads, then runs the header, item and
 * payment stages in that order. The Ticket, TicketItems and TicketPayments properties are set only
 * when all three stages succeed. The header stage resolves the member and shopping guide, copies
 * amounts, parses the discount JSON and writes remark text into the shared appendRemark buffer.
 * Payments come from the first source that yields any: caller-supplied payments, stored
 * multi-payment records, delivery-platform mapping, then the order's own payment method name.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PosTouch.ProductOrder
{
    partial class TicketBuilderForProductOrder
    {
        /// <summary>
        /// The repositories are resolved from ObjectsContainer when the builder is constructed, not
        /// on each Build call.
        /// </summary>
        IPromotionRuleRepository promotionRuleRepository = ObjectsContainer.GetObject<IPromotionRuleRepository>(false);
        IUserConfigRepository configRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
        ISocketOrderPayinfosRepository socketOrderPayinfosRepository = ObjectsContainer.GetObject<ISocketOrderPayinfosRepository>(false);
        /// <summary>
        /// Collects remark fragments from the header stage with no separators. Build never clears
        /// it, so a reused instance keeps text from earlier calls.
        /// </summary>
        StringBuilder appendRemark = new StringBuilder();
        SocketOrder order;
        QueryProductOrderInfo onlineExtendInfo;
        const string CUSTOMER_POINT_EXCHANGE_PRODUCT_DISCOUNT = "CUSTOMER_POINT_EXCHANGE_PRODUCT_DISCOUNT";//会员积分兑换商品折扣
        const string CUSTOMER_POINT_EXCHANGE_MONEY_DISCOUNT = "CUSTOMER_POINT_EXCHANGE_MONEY_DISCOUNT";//会员积分兑换金额折扣

        IEnumerable<SocketOrderItem> orderItems;
        /// <summary>
        /// Any stage that returns false ends Build at once with its message, and the three result
        /// properties keep their previous values. Item building runs after BuildTicket because it
        /// receives the ticket, and payments run last.
        /// </summary>
        public bool Build(SocketOrder order,QueryProductOrderInfo onlineExtendInfo,  IEnumerable<TicketPayment> localPayments, out string msg)
        {
            this.order = order;
            this.onlineExtendInfo = onlineExtendInfo;
            if (!BuildTicket(out var ticket, out msg)) return false;
            if (!BuildTicketItems(ticket, out var ticketItems, out msg)) return false;
            if (!BuildTicketPayments(ticket, localPayments, out var payments, out msg)) return false;
            // The results are published only here, so callers never see a half-built set.
            Ticket = ticket;
            TicketItems = ticketItems;
            TicketPayments = payments;
            return true;
        }

        public Ticket Ticket { get; private set; }

        public IEnumerable<TicketPayment> TicketPayments { get; private set; }

        public IEnumerable<TicketItem> TicketItems { get; private set; }

        /// <summary>
        /// Derives the ticket UID from the order number, dropping a trailing "104" first. For
        /// example, "9876543104" becomes "9876543", which parses to 9876543. If the remainder is
        /// empty, not numeric or too large for a long, a fresh UID is generated instead.
        /// </summary>
        long GetTicketUid()
        {
            int length = order.OrderNO.Length;
            // Only the last three characters are checked. "104104" loses one suffix and parses as
            // 104.
            if (order.OrderNO.EndsWith("104"))
            {
                length -= 3;
            }
            string guid = order.OrderNO.Substring(0, length);
            if (!long.TryParse(guid, out long uid))
            {
                uid = UIdGenerator.CreateNew();
            }
            return uid;
        }

        void AppendTicketRemark(string remark)
        {
            appendRemark.Append(remark);
        }

        /// <summary>
        /// The member and guide lookups run first because they are the only header steps that can
        /// fail. After them the remaining setters always succeed.
        /// </summary>
        bool BuildTicket(out Ticket ticket, out string msg)
        {
            ticket = new Ticket();
            if (!SetCustomerInfo(ticket, out msg)) return false;
            if (!SetGuider(ticket, out msg)) return false;
            ticket.Sn = TicketSNBuilder.GetProductOrderSn(order.OrderNO);
            // The UID must be set before the payment stage, which stamps ticket.UId onto every
            // generated payment and card-cost row.
            ticket.UId = GetTicketUid();
            ticket.Datetime = DateTime.Now;
            ticket.SdkCashier = Cashier.Current;
            ticket.CashierId = Cashier.Current.UId;
            ticket.MealnoticeId = order.Id;
            ticket.orderId = order.Id;
            ticket.daySeq = order.daySeq;
            ticket.orderSource = order.OrderSource;
            // Falls back to the delivery time when the order has no reservation time.
            ticket.ReservationTime = order.ReservationTime ?? order.DeliveryTime;
            ticket.ReservationTel = order.CustomerTel;
            ticket.TakeType = order.TakeType;
            ticket.TakeMsg = order.TakeMsg;

            ticket.SentState = 1;
            ticket.Locked = 0;
            ticket.PrintState = 0;
            ticket.Refund = 0;
            ticket.Reversed = 0;
            ticket.ChangeMoney = decimal.Zero;  //选的钱， 订单没有
            ticket.CustomerPoint = order.UsedPoint;
            ticket.TicketGaintPoint = order.rewardPoint;
            ticket.Discount = order.Discount;
            ticket.Rounding = decimal.Zero;
            ticket.TakeMoney = decimal.Zero;    //选的钱， 订单没有
            // The sell total and the paid total are both set from the order total.
            ticket.TotalSellPrice = ticket.TotalAmount = order.TotalAmount;   //目前外卖都是当是正价销售
            ticket.DiscountAmount = order.DiscountAmount;
            ticket.TotalProfit = order.TotalProfit;
            ticket.poiReceive = order.poiReceive;
            // Remarks are appended in call order: coupon lines from the discount info, then the
            // channel tag, then the reservation phone.
            BuildDiscountInfo(ticket);
            SetChannelInfoToRemark();
            SetProductOrderDeliveryInfo(ticket);
            SetWAIMAIFee(ticket);
            SetTabletNO(ticket);
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Only dine-in (DeliveryType 1) and takeaway (DeliveryType 2) set a table label. Other
        /// types leave TabletNO unset.
        /// </summary>
        private void SetTabletNO(Ticket ticket)
        {
            if (order.DeliveryType == 1)
            {
                string myAreaTableName = "";
                // Area "A" and table "12" give "A 12". An area with no table keeps the trailing
                // space, "A ".
                if (!string.IsNullOrEmpty(order.RestaurantAreaName)) myAreaTableName = order.RestaurantAreaName + " ";
                if (!string.IsNullOrEmpty(order.RestaurantTableName)) myAreaTableName += order.RestaurantTableName;
                // When neither area nor table name is present, the general industry version shows
                // the day sequence and other versions show the customer address.
                if (!string.IsNullOrEmpty(myAreaTableName)) ticket.TabletNO = myAreaTableName;
                else ticket.TabletNO = PosClientContext.IndustryVersion == IndustryVersion.General ? order.daySeq : order.CustomerAddress; //堂食服务
            }
            else if (order.DeliveryType == 2)
            {
                // For takeaway, the "网单." prefix is stripped from the address wherever it occurs.
                // A null address would throw here outside the general version.
                ticket.TabletNO = PosClientContext.IndustryVersion == IndustryVersion.General ? order.daySeq : order.CustomerAddress.Replace("网单.", "");//外卖服务
            }
        }

        /// <summary>
        /// Creates the deduction only when at least one activity-fee share is present. A missing
        /// share is stored as 0, so shop 3 with no platform part gives platform 0 and shop 3.
        /// </summary>
        void SetWAIMAIFee(Ticket ticket)
        {
            if (order.activityFeeShopPart != null || order.activityFeePlatFormPart != null)
            {
                ticket.deduction = new TicketDeduction()
                {
                    activityFeePlatFormPart = order.activityFeePlatFormPart ?? 0,
                    activityFeeShopPart = order.activityFeeShopPart ?? 0
                };
            }
            // The service fee is copied whether or not a deduction was created.
            ticket.ServiceFee = order.ServiceFee;
        }
       
        /// <summary>
        /// A guide UID of zero or less means no guide and counts as success. A positive UID that
        /// cannot be resolved fails the whole build.
        /// </summary>
        bool SetGuider(Ticket ticket, out string msg)
        {
            if (order.guiderUid > 0)
            {
                var guider = GuiderManager.GetGuiderByUId(order.guiderUid);
                if (guider == null)
                {
                    msg = "未找到导购信息！";
                    return false;
                }
                if (ticket.saleGuiderList == null) ticket.saleGuiderList = new List<SaleGuider>();
                // Guards against listing the same guide twice if the list already holds it.
                if (!ticket.saleGuiderList.Any(o => o.GuiderUid == order.guiderUid))
                {
                    ticket.saleGuiderList.Add(
                        new SaleGuider()
                        {
                            GuiderUid = order.guiderUid,
                            GuiderJobNumber = guider.JobNumber,
                            GuiderName = guider.Name,
                            GuiderType = guider.IsDesignated ? SaleGuiderType.DESIGNATED : SaleGuiderType.RANDOM
                        });
                }
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Maps DeliveryType 0 to 3 onto delivery ids 5 to 8. Any other type gets id 4 only when
        /// the order has a source, and otherwise DeliveryId is left unset.
        /// </summary>
        void SetProductOrderDeliveryInfo(Ticket ticket)
        {
            switch (order.DeliveryType)
            {
                case 0:
                    ticket.DeliveryId = 5;
                    break;
                case 1:
                    ticket.DeliveryId = 6;
                    break;
                case 2:
                    ticket.DeliveryId = 7;
                    break;
                case 3:
                    ticket.DeliveryId = 8;
                    break;
                default:
                    if (!string.IsNullOrEmpty(order.OrderSource))
                    {
                        ticket.DeliveryId = 4;
                    }
                    break;
            }
            // Reservation orders also carry the customer phone in the remark.
            if (order.DeliveryType == 3)
            {
                AppendTicketRemark("预约手机:" + order.CustomerTel);
            }
        }

        /// <summary>
        /// Orders without a member number pass with no member attached. Otherwise the member is
        /// synchronized from the account, and its snapshot is stored both as an object and as JSON.
        /// </summary>
        bool SetCustomerInfo(Ticket ticket, out string msg)
        {
            string customerNo = order.CustomerNumber;
            if (!string.IsNullOrEmpty(customerNo))
            {
                var customer = CustomerManager.SyncCustomerInfo(SecurityContext.Account, customerNo, out msg);
                // Rejects a missing member or one whose Enable value is below -1. This replaces
                // any message returned by the sync call.
                if (customer == null || customer.Enable < -1)
                {
                    msg = "未能找到会员信息！";
                    return false;
                }
                ticket.SdkCustomer = customer;
                ticket.CustomerNumber = customerNo;
                ticket.CustomerTel = customer.Tel;
                ticket.Customer = JsonHelper.ToJson(customer);
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Adds a source tag only for the listed channels. Any other source, including null, adds
        /// nothing.
        /// </summary>
        void SetChannelInfoToRemark()
        {
            switch (order.OrderSource)
            {
                case "MEITUAN_WAIMAI":
                    AppendTicketRemark("[来自美团外卖]");
                    break;
                case "ELEME_WAIMAI":
                    AppendTicketRemark("[来自饿了么]");
                    break;
                case "ELEBE_WAIMAI":
                    AppendTicketRemark("[来自饿百零售]");
                    break;
                case "KOUBEI_WAIMAI":
                    AppendTicketRemark("[来自口碑外卖]");
                    break;
                case "OBBEVAN_WAIMAI":
                    AppendTicketRemark("[来自抖音外卖（随心团）]");
                    break;
                case "ALIPAY_MINIAPP":
                    AppendTicketRemark("[来自支付宝小程序]");
                    break;
            }
        }

        /// <summary>
        /// Without discount JSON this returns early, leaving discountDetails, ticketFeeOrign and
        /// shippingFeeSubsidy untouched. Otherwise every detail is copied onto the ticket, whether
        /// or not it is a coupon.
        /// </summary>
        void BuildDiscountInfo(Ticket ticket)
        {
            if (string.IsNullOrEmpty(order.discountInfo)) return;
            var myDiscountInfo = order.discountInfo.ToObject<SocketTicketDiscountInfo>();
            ticket.discountDetails = new List<Ticket.TicketDiscountDetail>();
            ticket.ticketFeeOrign = new Ticket.TicketFeeOrign();
            // A missing merchant shipping subsidy is stored as 0.
            ticket.shippingFeeSubsidy = myDiscountInfo.shippingFeeMerchantSubsidy ?? 0;
            if (myDiscountInfo != null)
            {
                foreach (var item in myDiscountInfo.discountDetails)
                {
                    ticket.discountDetails.Add(
                        new Ticket.TicketDiscountDetail()
                        {
                            activityName = item.ActivityName,
                            activityType = (int)item.ActivityType,
                            promotionRuleUserId = item.RuleUserId,
                            promotionRuleUid = item.RuleUid,
                            discountTimes = item.UsedTimes,
                            discountTotalAmount = item.DiscountAmount,
                            customerPrivilegeCardItemId = item.CustomerPrivilegeCardItemId
                        });
                    //满赠配送费，则取originalAmount作为配送费
                    if (item.ActivityType == cn.dalrerio.peltalin.checkout.vo.ActivityType.ActivityTypeSubmoneyAndSendShippingFee)
                        ticket.ticketFeeOrign.shippingFeeOrign = item.OriginalAmount;
                    //优惠券
                    if (!item.RuleUid.HasValue)
                    {
                        // A coupon remark needs the full chain: rule UID, then rule, then the
                        // rule's coupon UID, then coupon. Any missing link skips only the remark,
                        // because the discount detail was already added.
                        continue;
                    }
                    var promotionRule = promotionRuleRepository.GetPromotionRuleByUId(item.RuleUid.GetValueOrDefault());
                    if (promotionRule == null || !promotionRule.PromotionCouponUId.HasValue)
                    {
                        continue;
                    }
                    var coupon = PromotionCouponManager.GetPromotionCouponByUid(promotionRule.PromotionCouponUId.GetValueOrDefault());
                    if (coupon == null)
                    {
                        continue;
                    }
                    AppendTicketRemark("* 本单使用优惠券信息：");
                    // Each coupon appends the header again followed by "name x times". Two coupons
                    // used twice and once give the header twice, with "A x 2" and "B x 1".
                    AppendTicketRemark(string.Format("{0} x {1}", coupon.Name, item.UsedTimes));
                }
                //收银券支付详情
                if (myDiscountInfo.cashCouponPayItems != null)
                {
                    // Items are appended to any existing summary, and the three totals are then
                    // re-summed over the whole list. For example, coupon amounts 10 and 20 give a
                    // total of 30.
                    if (ticket.cashCouponPaySummary == null)
                        ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                    if (ticket.cashCouponPaySummary.cashCouponPayItems == null)
                        ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                    ticket.cashCouponPaySummary.cashCouponPayItems.AddRange(myDiscountInfo.cashCouponPayItems);
                    ticket.cashCouponPaySummary.cashCouponTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponAmount);
                    ticket.cashCouponPaySummary.cashCouponUnUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUnUseAmount);
                    ticket.cashCouponPaySummary.cashCouponUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUseAmount);
                }
            }
        }

        /// <summary>
        /// Allocates the item quantity across the product's batches in the order they are returned,
        /// taking as much as each batch's current stock allows. For example, quantity 5 over stocks
        /// 3 and 4 records costs of 3 and 2. Always succeeds, and stores an empty list when batches
        /// are disabled or the quantity is zero.
        /// </summary>
        bool GetProductBatchCosts(TicketItem ticketItem, SocketOrderItem item, out string msg)
        {
            long productUid = ticketItem.ProductUId;
            decimal productQuantity = (decimal)item.ProductQuantity.GetValueOrDefault();
            int i = 0;
            List<ProductBatchCost> costs = new List<ProductBatchCost>();
            if (ProductSettingManager.GetIsEnableBatch(productUid) && productQuantity != decimal.Zero)
            {
                var productBatches = ProductBatchService.GetProductBatch(productUid, 1);
                // If the batches run out first, the rest of the quantity is not allocated. Batches
                // with null stock add a zero-cost entry, because a null comparison is false.
                while (productQuantity > decimal.Zero && productBatches.Count > i)
                {
                    var pc = productBatches[i];
                    if (pc.currentStock >= productQuantity)
                    {
                        costs.Add(new ProductBatchCost() { batchNo = pc.batchNO, batchUid = pc.uid, cost = productQuantity, productUid = productUid });
                        productQuantity = decimal.Zero;
                    }
                    else
                    {
                        var cost = pc.currentStock ?? decimal.Zero;
                        costs.Add(new ProductBatchCost() { batchNo = pc.batchNO, batchUid = pc.uid, cost = cost, productUid = productUid });
                        productQuantity = productQuantity - cost;
                    }
                    i++;
                }
                // The first returned batch's production date is used even if that batch received
                // no allocation, and a null date keeps the product's own value.
                var firstBatchInfo = productBatches.FirstOrDefault();
                if (firstBatchInfo != null)
                {
                    //取单据批次的生产日期放在商品上，打印时才能获取到该单批次的生产日期
                    ticketItem.SdkProduct.productionDate = firstBatchInfo.productionDate ?? ticketItem.SdkProduct.productionDate;
                }
            }
            msg = string.Empty;
            ticketItem.batchCosts = costs;
            return true;
        }

        /// <summary>
        /// Last fallback: a single payment of the whole order total under the order's payment
        /// method name. An empty name yields no payments.
        /// </summary>
        bool BuildOpenAPIOrderPayment(Ticket ticket, IEnumerable<TicketPayment> localPayments, out IEnumerable<TicketPayment> ticketPayments, out string msg)
        {
            var payments = new List<TicketPayment>();

            if (!string.IsNullOrEmpty(order.PaymentMethod))
            {
                var repository = ObjectsContainer.GetObject<IPaymentRepository>(false);
                var allPayments = repository.GetAllPayments(true, true, false);
                // Matches the first configured payment with the same method name and takes its
                // code. Without a match, the payment is built from the name alone.
                var paymentSwicth = allPayments.FirstOrDefault(o => o.PayMethod == order.PaymentMethod);
                if (paymentSwicth != null)
                {
                    var payment = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, paymentSwicth.PayMethod, paymentSwicth.PayMethodCode, order.TotalAmount, 0);
                    payments.Add(payment);
                }
                else
                {
                    var payment = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, order.PaymentMethod, order.TotalAmount);
                    payments.Add(payment);
                }
            }

            ticketPayments = payments;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Only orders with PayType 2 get a payment. It covers the full total, and the platform
        /// source selects a fixed method name and code.
        /// </summary>
        bool BuildWAIMAIOrderPayment(Ticket ticket, IEnumerable<TicketPayment> localPayments, out IEnumerable<TicketPayment> ticketPayments, out string msg)
        {
            var payments = new List<TicketPayment>();
            if (order.PayType == 2)
            {
                TicketPayment paument;
                switch (order.OrderSource)
                {
                    case "MEITUAN_WAIMAI":
                        paument = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "美团外卖", 39, order.TotalAmount, 0);
                        break;
                    case "ELEME_WAIMAI":
                        paument = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "饿了么外卖", 40, order.TotalAmount, 0);
                        break;
                    case "ELEBE_WAIMAI":
                        paument = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "饿百零售", -1014, order.TotalAmount, 0);
                        break;
                    case "ZIYING_PLATFORM":
                        paument = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "平台订单", -1048, order.TotalAmount, 0);
                        break;
                    case "KOUBEI_WAIMAI":
                        paument = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "口碑外卖", -193, order.TotalAmount, 0);
                        break;
                    default:
                        // Any other source, including null, is recorded as a generic online
                        // payment.
                        paument = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "在线支付", 37, order.TotalAmount, 0);
                        break;
                }
                payments.Add(paument);
            }
          
            ticketPayments = payments;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Turns each stored pay record for this order into a payment line. It also collects
        /// shopping-card and prepaid-card usage by method code, and the cash-coupon summary, onto
        /// the ticket.
        /// </summary>
        bool BuildPeltaLinOrderPayment(Ticket ticket, IEnumerable<TicketPayment> localPayments, out IEnumerable<TicketPayment> ticketPayments, out string msg)
        {
            var payments = new List<TicketPayment>();
            var multiPreactionPayments = socketOrderPayinfosRepository.GetSocketOrderPayinfosList(order.Id);
            if (multiPreactionPayments != null && multiPreactionPayments.Count > 0)
            {
                var shoppingCardCostList = new List<ShoppingCardCost>();
                var prepaidCardCostList = new List<PrepaidCardCost>();
                foreach (var payinfo in multiPreactionPayments)
                {
                    var payment = new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, payinfo.payMethodName, payinfo.payMethodCode, payinfo.payAmount, 0);
                    payments.Add(payment);
                    // Codes 19 and 48 also produce card-cost rows tied to the card used. Only the
                    // remaining records can set the cash-coupon summary.
                    if (payinfo.payMethodCode == 19)
                    {
                        var shoppingCardCost = new ShoppingCardCost();
                        shoppingCardCost.Amount = payinfo.payAmount;
                        shoppingCardCost.TicketUId = ticket.UId;
                        shoppingCardCost.Id = UIdGenerator.CreateNew();
                        shoppingCardCost.ShoppingCardUId = payinfo.shoppingCardUid;
                        shoppingCardCostList.Add(shoppingCardCost);
                    }
                    else if (payinfo.payMethodCode == 48)
                    {
                        var prepaidCardCost = new PrepaidCardCost();
                        prepaidCardCost.amount = payinfo.payAmount;
                        prepaidCardCost.ticketUid = ticket.UId;
                        prepaidCardCost.id = UIdGenerator.CreateNew();
                        prepaidCardCost.prepaidCardUid = payinfo.prePayCardUid;
                        prepaidCardCostList.Add(prepaidCardCost);
                    }
                    //多方式支付中收银券信息
                    else if (payinfo.cashCouponCodeTotalAmount > decimal.Zero)
                    {
                        // This replaces any summary built from the discount info. When several
                        // records qualify, the last one wins, and a null coupon total never
                        // qualifies.
                        ticket.cashCouponPaySummary = new Ticket.CashCouponPaySummary()
                        {
                            cashCouponTotalAmount = payinfo.cashCouponCodeTotalAmount ?? decimal.Zero,
                            cashCouponUseTotalAmount = payinfo.payAmount,
                            cashCouponUnUseTotalAmount = payinfo.cashCouponCodeUnuseAmount ?? decimal.Zero
                        };
                    }
                }
                // Both card lists are assigned, possibly empty, only when pay records exist. With
                // no records, the ticket's card lists are left as they were.
                ticket.ShoppingCardCostList = shoppingCardCostList;
                ticket.PrepaidCardCosts = prepaidCardCostList;
            }
            // Points redeemed for money become a code 9 payment unless a record with that name
            // already exists. This line alone makes the result non-empty and stops the later
            // fallbacks.
            if (order.PointToMoney > decimal.Zero && !payments.Any(o => o.PayMethod == "积分兑换"))
            {
                payments.Add(new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, "积分兑换", 9, order.PointToMoney, 0));
            }
            ticketPayments = payments;
            msg = string.Empty;
            return true;

        }

        /// <summary>
        /// Non-empty caller payments are used exactly as given. Otherwise each builder runs only
        /// while the result is still empty, so the first source to produce anything wins, and the
        /// final result may still be empty.
        /// </summary>
        bool BuildTicketPayments(Ticket ticket, IEnumerable<TicketPayment> localPayments, out IEnumerable<TicketPayment> ticketPayments, out string msg)
        {
            if (localPayments != null && localPayments.Any())
            {
                ticketPayments = localPayments;
                msg = string.Empty;
                return true;
            }
            if (!BuildPeltaLinOrderPayment(ticket, localPayments, out ticketPayments, out msg)) return false;
            if (ticketPayments == null || !ticketPayments.Any())
            {
                if (!BuildWAIMAIOrderPayment(ticket, localPayments, out ticketPayments, out msg))
                {
                    return false;
                }
            }
            if (ticketPayments == null || !ticketPayments.Any())
            {
                if (!BuildOpenAPIOrderPayment(ticket, localPayments, out ticketPayments, out msg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
