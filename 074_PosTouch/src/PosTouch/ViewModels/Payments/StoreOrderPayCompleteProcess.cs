/*
 * Turns a shopping cart and a payment context into a sales ticket, its item lines and its payment
 * records, then saves the finished sale. BuildTicket fills a new ticket through a fixed chain of
 * private copy steps, and BuildToTicketItems converts each cart item into a ticket item.
 * ApplyToTicket flattens the selected payments into payment records, spreads each goods-type
 * payment discount over the matching item lines, reduces the payment and ticket totals, sums cash
 * coupon use and resets the remark. The ticket, its items and the context's remark are shared and
 * changed in place across these steps. UpdateTicketInfoWithPayInfo then hands everything to the
 * ticket repository, marked complete.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using static PeltaLin.Domain.Objects.Ticket;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    /// <summary>
    /// 门店订单的收银操作
    /// </summary>
    public class StoreOrderPayCompleteProcess
    {
        #region 同类离散内部调用

        /// <summary>
        /// Resolved once when the instance is created; only BuildToTicketItems reads it, to check
        /// whether the UseNewGuider setting equals "1".
        /// </summary>
        IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

        /// <summary>
        /// 提取支付方式的折扣，并通过折扣商品，计算出折扣商品的实际价格
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="ticketItems"></param>
        /// <param name="payments"></param>
        private void ApplyPayDiscountToTicket(Ticket ticket, IEnumerable<TicketItem> ticketItems, IEnumerable<TicketPayment> payments)
        {
            //每一个付款方式
            foreach (var payment in payments)
            {
                // A payment with no discount details, or with a discount of zero or less, is
                // skipped entirely, including the ticket-level reduction at the end of the loop
                // body. A null PaymentDiscountAmount does not cause the skip, because comparing
                // null with 0M yields false.
                if (payment.discountDetails == null || !payment.discountDetails.Any() || payment.PaymentDiscountAmount <= 0M)
                {
                    continue;
                }

                foreach (var discount in payment.discountDetails)
                {
                    // Only non-null details of type "goods" that carry a product list are spread
                    // over item lines; details of any other type change no item.
                    if (discount == null || discount.type != "goods" || discount.Products == null)
                    {
                        continue;
                    }

                    decimal sumOfProductAmountGeneratedDiscount = 0;
                    #region 计算参与产生优惠的商品之和
                    //每一个参与支付方式折扣的折扣商品
                    List<TicketItem> ticketItemsOfDiscount = new List<TicketItem>();
                    // The loop gathers the lines that take part in the discount and sums their
                    // current TotalAmount. Each ticket line with the product's barcode is taken
                    // whole until the product's quantity is covered. Example: a quantity of 3
                    // against two lines of 2 units each takes both lines, because the first covers
                    // only 2 units.
                    foreach (var paymentDiscountProduct in discount.Products)
                    {
                        //待加入优惠商品的数量
                        decimal needToAddIntoDiscountProductQuantity = paymentDiscountProduct.quantity;

                        //每一个小票商品，找出该优惠条件中所指定的商品，将能够享受优惠的商品总金额算出来
                        foreach (var ticketItem in ticketItems)
                        {
                            // Barcode is the only key that links a discount product to a ticket
                            // line, so lines created without a product have no barcode to match.
                            if (ticketItem.Barcode != paymentDiscountProduct.barcode)
                            {
                                continue;
                            }
                            // When the discount product names a combo group batch, the line must
                            // belong to the same package group and batch. A line without a package
                            // gives group 0 and a null batch id, so it never matches such a
                            // product.
                            if (!string.IsNullOrEmpty(paymentDiscountProduct.promotionComboGroupBatchUid))
                            {
                                var groupBatchId = ticketItem.Package?.GroupBatchUId.ToString();
                                var groupId = ticketItem.Package?.PromotionComboGroupUId ?? 0;
                                if (groupId != paymentDiscountProduct.promotionComboGroupUId || groupBatchId != paymentDiscountProduct.promotionComboGroupBatchUid)
                                {
                                    //不属于这组的商品优惠，跳过
                                    continue;
                                }
                            }

                            // A line is taken whole even when it holds more units than still
                            // needed, and the remaining need then drops to zero. Lines found after
                            // the need reaches zero are ignored. A discount product with quantity
                            // 0 or less takes no line at all.
                            if (ticketItem.Quantity >= needToAddIntoDiscountProductQuantity && needToAddIntoDiscountProductQuantity > 0)
                            {
                                sumOfProductAmountGeneratedDiscount += ticketItem.TotalAmount;
                                ticketItemsOfDiscount.Add(ticketItem);
                                needToAddIntoDiscountProductQuantity = 0;
                            }
                            else if (needToAddIntoDiscountProductQuantity > 0)
                            {
                                sumOfProductAmountGeneratedDiscount += ticketItem.TotalAmount;
                                ticketItemsOfDiscount.Add(ticketItem);
                                needToAddIntoDiscountProductQuantity -= ticketItem.Quantity;
                            }
                        }
                    }


                    //没有实际商品满足优惠规则，则不进行优惠计算
                    if (sumOfProductAmountGeneratedDiscount == 0)
                    {
                        // Skipping here also keeps the ratio below from dividing by zero.
                        continue;
                    }
                    #endregion 计算参与产生优惠的商品之和


                    #region 实际优惠分摊到参与产生优惠的商品上

                    // The detail's amount is shared out in proportion to each line's total.
                    // Example: a discount of 10 over lines of 30 and 70 gives a ratio of 0.1. The
                    // first line takes 3.00 and drops to 27; the last line takes the remainder, 7,
                    // and drops to 63.
                    Decimal discountAmoutOfDiscount = discount.discountAmount;
                    //每一个商品优惠的比例
                    decimal singleRatio = discountAmoutOfDiscount / sumOfProductAmountGeneratedDiscount;
                    decimal sumOfTotalAmount = 0;
                    decimal sumOfDiscountAmountInDiscount = 0;
                    //每一个支付方式折扣的商品
                    for (int i = 0; i < ticketItemsOfDiscount.Count; i++)
                    {
                        var ticketItem = ticketItemsOfDiscount[i];
                        // The total before this discount is kept because RealPrice, Discount and
                        // the detail's rate are all measured against it after TotalAmount has been
                        // reduced.
                        decimal saveTotalAmount = ticketItem.TotalAmount;
                        // Lines with a zero total or zero quantity take no share. Skipping them
                        // also keeps the per-unit division below from dividing by zero.
                        if (saveTotalAmount == 0 || ticketItem.Quantity == 0)
                        {
                            continue;
                        }
                        sumOfTotalAmount += saveTotalAmount;

                        // 这一结构的折扣最后一个商品，需要最后处理误差
                        if (sumOfTotalAmount == sumOfProductAmountGeneratedDiscount)
                        {
                            decimal discountAmount = discountAmoutOfDiscount - sumOfDiscountAmountInDiscount;
                            sumOfDiscountAmountInDiscount += discountAmount;

                            ticketItem.TotalAmount -= discountAmount;
                            // The unit price is scaled by the same fraction as the line total.
                            // Example: 7 taken from 70 scales RealPrice by 0.9.
                            ticketItem.RealPrice = ticketItem.RealPrice * (1 - discountAmount / saveTotalAmount);
                            ticketItem.TotalProfit -= discountAmount;
                            // Discount becomes the percentage of the original line total that
                            // remains. Example: 63 left of 70 gives 90.
                            ticketItem.Discount = ticketItem.TotalAmount / saveTotalAmount * 100;

                            if (ticketItem.discountDetails == null)
                            {
                                ticketItem.discountDetails = new List<TicketItemDiscountDetail>();
                            }
                            // The detail records the per-unit discount, which is the line's share
                            // divided by its quantity. Example: 7 over 2 units gives 3.5. The
                            // total share and the new rate are recorded alongside it.
                            ticketItem.discountDetails.Add(new TicketItemDiscountDetail
                            {
                                discountType = discount.discountType,
                                discountAmount = discountAmount / ticketItem.Quantity,
                                discountRate = ticketItem.Discount,
                                discountTotalAmount = discountAmount
                            });
                        }
                        else
                        {
                            // Shares before the last line are rounded to two decimals, and their
                            // sum feeds the last line's remainder.
                            decimal discountAmountOfProduct = Math.Round(singleRatio * ticketItem.TotalAmount, 2);
                            sumOfDiscountAmountInDiscount += discountAmountOfProduct;

                            ticketItem.TotalAmount -= discountAmountOfProduct;
                            // The unit price is scaled by the unrounded ratio, while the line
                            // total uses the rounded share.
                            ticketItem.RealPrice = ticketItem.RealPrice * (1 - singleRatio);
                            ticketItem.TotalProfit -= discountAmountOfProduct;
                            ticketItem.Discount = ticketItem.TotalAmount / saveTotalAmount * 100;

                            if (ticketItem.discountDetails == null)
                            {
                                ticketItem.discountDetails = new List<TicketItemDiscountDetail>();
                            }
                            ticketItem.discountDetails.Add(new TicketItemDiscountDetail
                            {
                                discountType = discount.discountType,
                                discountAmount = discountAmountOfProduct / ticketItem.Quantity,
                                discountRate = ticketItem.Discount,
                                discountTotalAmount = discountAmountOfProduct
                            });

                        }
                    }
                    #endregion 实际优惠分摊到参与产生优惠的商品上


                }


                //此支付方式的优惠，需要在整单折扣上减掉
                if (payment.PaymentDiscountAmount > 0M)
                {
                    // The whole payment discount comes off the ticket once, after the item lines
                    // are handled. Example: a ticket total of 200 and a payment discount of 10
                    // leave 190, with a Discount of 190 / 200 × 100 = 95. A ticket total of 0
                    // leaves everything unchanged.
                    var totalAmountOfSumTicket = ticket.TotalAmount;
                    if (totalAmountOfSumTicket != 0)
                    {
                        //订单付款金额，把每次优惠的金额计算进去
                        payment.Amount -= payment.PaymentDiscountAmount.Value;
                        // The amount due and the amount received on the payment record both drop
                        // by the discount, so the two stay consistent with the reduced ticket
                        // total.
                        payment.ReceivedAmount -= payment.PaymentDiscountAmount.Value;

                        // Profit falls by the same amount as the total, because the discount is
                        // revenue given up.
                        ticket.TotalAmount -= payment.PaymentDiscountAmount.Value;
                        ticket.TotalProfit -= payment.PaymentDiscountAmount.Value;

                        //最后修正整单的折扣比例
                        ticket.Discount = ticket.TotalAmount / totalAmountOfSumTicket * 100;
                    }
                }
            }
        }


        /// <summary>
        /// 现金劵收银汇总
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="payments"></param>
        private void DoCashCouponPaySummary(Ticket ticket, IEnumerable<TicketPayment> payments)
        {
            // Payments without coupon items are passed over, and the summary object is created
            // only when the first payment with coupon items is met.
            foreach (var payment in payments)
            {
                if (payment.ticketCashCouponPayItems == null) continue;

                if (ticket.cashCouponPaySummary == null) ticket.cashCouponPaySummary = new CashCouponPaySummary();

                // Each payment with coupon items replaces the list with a new one holding only
                // that payment's items.
                ticket.cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                ticket.cashCouponPaySummary.cashCouponPayItems.AddRange(payment.ticketCashCouponPayItems);
            }

            // The three totals are summed only when coupon items exist. Otherwise the summary
            // stays null, or its totals are left as they were.
            if (ticket.cashCouponPaySummary != null && ticket.cashCouponPaySummary.cashCouponPayItems != null && ticket.cashCouponPaySummary.cashCouponPayItems.Count > 0)
            {
                ticket.cashCouponPaySummary.cashCouponTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponAmount);
                ticket.cashCouponPaySummary.cashCouponUnUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUnUseAmount);
                ticket.cashCouponPaySummary.cashCouponUseTotalAmount = ticket.cashCouponPaySummary.cashCouponPayItems.Sum(T => T.cashCouponUseAmount);
            }
        }
        /// <summary>
        /// 如果支付方式的备注有值的话，覆盖订单原有备注
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        private void ApplyPayRemarkToTicket(Ticket ticket, PaymentCaculateContext context)
        {
            // Overwrites the remark with the context's remark plus any additional remark, such as
            // the one HangOrderInfoSetTicket appends.
            ticket.Remark = context.GetRemarkWithAdditionalRemark();
        }

        #endregion 同类离散内部调用



        #region 一个公共方法：从支付方式得到Tickets
        /// <summary>
        /// 支付方式列表转换为具体支付流水列表
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="ticketItems">
        /// 如果指定了该参数，应用支付优惠时，用来进行优惠金额分摊计算
        /// 如果不指定该参数，支付方式优惠只会将金额用于降低小票总价
        /// </param>
        /// <param name="context"></param>
        /// <param name="ticketPayments"></param>
        public void ApplyToTicket(Ticket ticket, IEnumerable<TicketItem> ticketItems, PaymentCaculateContext context, out IEnumerable<TicketPayment> ticketPayments)
        {
            // The payment list is built once and returned through the out parameter. The same
            // records are then changed in place by the discount step, so the caller receives the
            // reduced amounts.
            IEnumerable<TicketPayment> paymentsOfTicket = BuildTicketPayments(context);
            ticketPayments = paymentsOfTicket;

            // The discount step reads ticket.TotalAmount, which BuildTicket sets from the cart, as
            // the base for the ticket's new Discount percentage.
            ApplyPayDiscountToTicket(ticket, ticketItems, paymentsOfTicket);
            DoCashCouponPaySummary(ticket, paymentsOfTicket);
            ApplyPayRemarkToTicket(ticket, context);
        }
        #endregion


        #region 一个公共方法，支付结果保存在ticket + tickets中


        /// <summary>
        /// 收银完成后，UpdateTicket，包括完成付款方式
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="ticketItems"></param>
        /// <param name="ticketPayments"></param>
        /// <returns></returns>
        public bool UpdateTicketInfoWithPayInfo(Ticket ticket, IEnumerable<TicketItem> ticketItems, IEnumerable<TicketPayment> ticketPayments)
        {
            // The repository is resolved on each call, and its boolean result is returned
            // unchanged. The ticket's own remark is passed in, so ApplyToTicket should already
            // have run.
            ITicketRepository ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            return ticketRepository.UpdateTicketIsComplete(ticket, ticket.Remark, 1, ticketPayments, ticketItems);
        }
        #endregion


        #region 一个公共方法，将支付上下文转换为Ticket

        /// <summary>
        /// 构建客户
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        private void BuildCustomerForTicket(Ticket ticket, PaymentCaculateContext context)
        {
            // Customer details are copied only for a customer with a positive UId. The full
            // customer object is stored as JSON, along with its number and phone.
            var customer = context.Customer;
            if (customer != null && customer.UId > 0)
            {
                ticket.Customer = JsonHelper.ToJson(customer);
                ticket.CustomerNumber = customer.Number;
                ticket.CustomerTel = customer.Tel;
            }
            // SdkCustomer is assigned in every case, so it may be null or a customer with no
            // positive UId.
            ticket.SdkCustomer = customer;
        }

        /// <summary>
        /// 从购物车拷贝信息
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        private void ShoppingcartCopyToTicket(Ticket ticket, IShoppingcartContext context)
        {
            // Copies order-level cart fields. The TotalAmount set here is the base that the
            // payment discounts in ApplyPayDiscountToTicket later reduce.
            var shoppingcart = context.Shoppingcart;
            ticket.WebOrderNO = shoppingcart.FromWebOrderNO;
            ticket.ReservationTel = shoppingcart.ReservationTel;
            ticket.RefundAndUse = shoppingcart.RefundAndUse;
            ticket.pickerName = shoppingcart.pickerName;
            ticket.pickerTel = shoppingcart.pickerTel;
            ticket.pickupStoreName = shoppingcart.pickupStoreName;
            ticket.AppointmentUid = shoppingcart.AppointmentUid;
            ticket.hangOrderTempUids = shoppingcart.hangOrderTempUids;
            ticket.TotalAmount = shoppingcart.TotalAmount;
            ticket.PetDiagnosisOrderUid = shoppingcart.PetDiagnosisOrderUid;
            // 获取小费和折扣详情
            VTicketManager.GetTicketFeeOrignAndDiscountDetails(ticket, shoppingcart);
        }

        /// <summary>
        /// 将上下文的内容拷贝到订单的对应字段
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        private void SetOrderTag(Ticket ticket, PaymentCaculateContext context)
        {
            // Tags are an empty string when no tag is selected; otherwise they are the JSON of the
            // selected tag ids.
            ticket.Tags = string.Empty;
            if (context.SelectedTagUIds != null && context.SelectedTagUIds.Any())
            {
                ticket.Tags = JsonHelper.ToJson(context.SelectedTagUIds);
            }
        }

        private void SetReminderOrRemark(Ticket ticket, PaymentCaculateContext context)
        {
            // The remark is read here, after HangOrderInfoSetTicket has appended any table remark
            // to the context. The reminder date counts from ticket.Datetime, which
            // InitTicketDefaultProperties sets first. Example: 30 reminder days are added to that
            // timestamp.
            ticket.Remark = context.GetRemarkWithAdditionalRemark();
            if (context.NextConsumptionReminderDays > 0)
            {
                ticket.ticketNextConsumptionReminder = new TicketNextConsumptionReminder()
                {
                    nextconsumptiontime = ticket.Datetime.AddDays(context.NextConsumptionReminderDays),
                    remark = ticket.Remark
                };
            }
        }

        /// <summary>
        /// 将上下文的内容拷贝到订单的对应字段
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        private void ContextCopyToTicket(Ticket ticket, PaymentCaculateContext context)
        {
            // Copies the context's order values onto the ticket, then sets tags, remark and
            // reminder. The order number and the order UId come from the context.
            ticket.Discount = context.OrderDiscount;
            ticket.Sn = context.GetOrderSN();
            ticket.UId = context.OrderUId;
            ticket.ChangeMoney = context.ChangeAmount;
            ticket.Discount = context.OrderDiscount;
            ticket.ShoppingCardCostList = context.UsedShoppingCards?.ToList();
            ticket.saleGuiderList = context.SaleGuiders?.ToList();
            // The delivery text is converted and then cast to long.
            ticket.DeliveryId = (long)TicketManagerBase.ConvertTextToDeliveryIdForNormalTicket(context.DeliverValue);
            SetOrderTag(ticket, context);
            SetReminderOrRemark(ticket, context);
        }

        /// <summary>
        /// 将checkout结果赋予订单相关字段
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        private void CheckoutCopyToTicket(Ticket ticket, IShoppingcartContext context)
        {
            // Fees from checkout replace the ticket's only when they are positive. A null checkout
            // result, or a fee of zero or less, leaves the ticket's value as it was.
            var checkoutInfo = context.CheckoutResponseModel;
            if (checkoutInfo != null)
            {
                if (checkoutInfo.TaxFee > 0) ticket.TaxFee = checkoutInfo.TaxFee;
                if (checkoutInfo.ServiceFee > 0) ticket.ServiceFee = checkoutInfo.ServiceFee;
            }
        }

        /// <summary>
        /// 默认字段
        /// </summary>
        /// <param name="ticket"></param>
        private void InitTicketDefaultProperties(Ticket ticket)
        {
            // The ticket starts as not complete, not hung, not refunded and not reversed, with no
            // rounding. It is stamped with the current cashier and the local time, which later
            // steps use as the ticket and item timestamp.
            ticket.CashierId = Cashier.Current.UId;
            ticket.Datetime = DateTime.Now;
            ticket.PayMethod = "";
            ticket.PrintState = 0;
            ticket.Rounding = 0.0M;
            ticket.SdkCashier = Cashier.Current;
            ticket.SentState = 1;
            ticket.Refund = 0;
            ticket.Reversed = 0;
            ticket.IsComplete = 0;
            ticket.IsHangOrder = 0;
        }

        /// <summary>
        /// 拷贝挂单信息
        /// </summary>
        /// <param name="t"></param>
        /// <param name="context"></param>
        private void HangOrderInfoSetTicket(Ticket t, IShoppingcartContext context)
        {
            // Runs only for a cart restored from a hung order. It fills the table, party size and
            // reservation fields, and appends the table's remark to the context.
            if (context.IsFormHangOrder)
            {
                var shoppingcart = context.Shoppingcart;
                var tableMarkNo = context.HangOrderTableMarkNo;
                var tableMergeMarkNos = context.HangOrderMergeTableMarkNos;
                DateTime? reserationTime = null;
                string remark = string.Empty;
                decimal remakeTime;
                int peoples = 0;
                long tableuid = 0;
                string lineup = "";
                if (tableMarkNo > 0)
                {
                    // The main table is looked up only when its mark number is positive; otherwise
                    // the line-up text starts empty and peoples and tableuid stay 0.
                    lineup = HangManager.GetLineUpByMarkNO(tableMarkNo, out reserationTime, out remakeTime, out peoples, out remark, out tableuid, null);
                }
                if (tableMergeMarkNos != null)
                {
                    string l = "";
                    // Each merged table other than the main one adds its line-up text followed by
                    // ";" directly after the text built so far.
                    foreach (long tableMergeMarkNo in tableMergeMarkNos)
                    {
                        if (tableMergeMarkNo == tableMarkNo)
                        {
                            continue;
                        }
                        // Each lookup overwrites the out values, so reservation time, remark,
                        // party size and table id come from the last table looked up.
                        l = HangManager.GetLineUpByMarkNO(tableMergeMarkNo, out reserationTime, out remakeTime, out peoples, out remark, out tableuid, null);
                        lineup += l + ";";
                    }
                }

                // Replaces the line-up that SetLineUp wrote earlier in BuildTicket.
                t.TabletNO = lineup; //挂单桌号
                t.ReservationTime = shoppingcart.ReservationTime;
                t.TableUId = tableuid;
                t.Peoples = peoples;
                t.HangOrderTime = reserationTime;
                // The remark goes into the context rather than the ticket, so SetReminderOrRemark
                // picks it up later.
                if (!string.IsNullOrEmpty(remark)) context.AppendAdditionalRemark(remark);
                t.IsHangOrder = 1;
            }
        }

        private void SetLineUp(Ticket t, PaymentCaculateContext context)
        {
            // Writes the line-up text as TabletNO. The ticket counts as a store ticket when it has
            // no web order number, and as a web order otherwise.
            var lineUp = context.LineUp;
            var ticketServices = ObjectsContainer.GetObject<ITicketServices>(false);
            t.TabletNO = ticketServices.GetLineUp(lineUp, string.IsNullOrEmpty(t.WebOrderNO) ? TicketType.StoreTicket : TicketType.WebOrder, t.orderSource, t.WebOrderNO);
        }

        #endregion

        /// <summary>
        /// 将支付方式相关信息转换为支付流水
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public List<TicketPayment> BuildTicketPayments(PaymentCaculateContext context)
        {
            // Flattens each selected payment's records into one list, keeping the order in which
            // the payments were selected.
            List<TicketPayment> payListOfTicket = new List<TicketPayment>();
            foreach (var payment in context.SelectedPayments)
            {
                payListOfTicket.AddRange(payment.BuildTicketPayments());
            }

            return payListOfTicket;
        }


        /// <summary>
        /// 将购物车Shoppingcart，与支付上下文PaymentCaculateContext上下文中的内容
        /// 汇总到一个小票Ticket中
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public Ticket BuildTicket<TContext>(TContext context) where TContext : PaymentCaculateContext, IShoppingcartContext
        {
            // Order matters here. The defaults set Datetime before the reminder uses it. The
            // hang-order step overwrites SetLineUp's TabletNO and appends its remark before
            // ContextCopyToTicket reads the remark. The cart step sets TotalAmount, and checkout
            // fees are applied last.
            Ticket t = new Ticket();
            InitTicketDefaultProperties(t);
            SetLineUp(t, context);
            HangOrderInfoSetTicket(t, context);
            BuildCustomerForTicket(t, context);
            ShoppingcartCopyToTicket(t, context);
            ContextCopyToTicket(t, context);
            CheckoutCopyToTicket(t, context);
            return t;
        }




        #region 小票项目

        /// <summary>
        /// 赋值开单员列表通用方法，为开单员设置NewSchemeCommissions
        /// </summary>
        /// <param name="guiderList"></param>
        /// <param name="type"></param>
        private void SetGuidersNewSchemeCommission(IEnumerable<SaleGuider> guiderList, CommissionRuleSourceType type)
        {
            // Gives each guider that has no commission entries a single entry, built from its
            // guider type and the given source type. Guiders that already hold entries are left
            // alone.
            foreach (var saleGuider in guiderList)
            {
                if (saleGuider.NewSchemeCommissions != null && saleGuider.NewSchemeCommissions.Any())
                    continue;
                NewSchemeCommission commission = new NewSchemeCommission()
                {
                    GuiderType = saleGuider.GuiderType,
                    CommissionRuleSourceType = type
                };

                saleGuider.NewSchemeCommissions = new List<NewSchemeCommission> { commission };
            }

        }


        /// <summary>
        /// 判断规格是否为通过美容卡计费的产品规格
        /// </summary>
        /// <param name="shoppingcartItem"></param>
        /// <returns></returns>
        private bool IsAppliedCustomerPassProductGroup(V_TicketItem shoppingcartItem)
        {
            // True only when the cart item has a package whose applied pass product uid is
            // positive.
            if (shoppingcartItem == null) return false;
            if (shoppingcartItem.Package == null) return false;
            return shoppingcartItem.Package.AppliedCustomerPassProductUid > 0;
        }
        /// <summary>
        /// 赋值购物车项目开单员
        /// </summary>
        /// <param name="shoppingcartItem"></param>
        /// <param name="isUseNewGuider"></param>
        private void SetGuidersToTicketItem(V_TicketItem shoppingcartItem, bool isUseNewGuider)
        {
            // Does nothing for a null item, an item without guiders, or the pet industry. A pass
            // product applied to the item or its package marks the guiders QuickBuy. Otherwise
            // they are marked Other, but only when the new-guider setting is on.
            if (shoppingcartItem == null) return;
            var guiderList = shoppingcartItem.GuiderList;
            if (guiderList == null || !guiderList.Any()) return;
            if (PosClientContext.IndustryVersion == IndustryVersion.Pet) return;
            if (shoppingcartItem.AppliedCustomerPassProductUid > 0 || IsAppliedCustomerPassProductGroup(shoppingcartItem))
            {
                SetGuidersNewSchemeCommission(guiderList, CommissionRuleSourceType.QuickBuy);
            }
            else if (isUseNewGuider)
            {
                SetGuidersNewSchemeCommission(guiderList, CommissionRuleSourceType.Other);
            };

        }

        /// <summary>
        /// 判断如果是宠物行业，而且没有会员，那应该取消该服务的下次提醒
        /// </summary>
        /// <param name="shoppingcartItem"></param>
        /// <param name="context"></param>
        private void CheckItemReminder(V_TicketItem shoppingcartItem, PaymentCaculateContext context)
        {
            // Only the pet industry is affected. With a customer whose UId is positive, a reminder
            // is dropped when its pet uid is not among that customer's pets. Without such a
            // customer, any reminder is dropped.
            if (PosClientContext.IndustryVersion == IndustryVersion.Pet)
            {
                var customer = context.Customer;
                if (customer != null && customer.UId > 0)
                {
                    // If the customer's attached info or pet list is null, the lookup yields null
                    // too, so a reminder naming a pet is dropped.
                    if (shoppingcartItem.ticketItemNextConsumptionReminder != null && shoppingcartItem.ticketItemNextConsumptionReminder.petUid != null && customer.AttachedInfoResult?.customerPets?.FirstOrDefault(T => T.uid == shoppingcartItem.ticketItemNextConsumptionReminder.petUid) == null)
                    {
                        shoppingcartItem.ticketItemNextConsumptionReminder = null;
                    }
                }
                else
                {
                    if (shoppingcartItem.ticketItemNextConsumptionReminder != null)
                    {
                        shoppingcartItem.ticketItemNextConsumptionReminder = null;
                    }
                }
            }
        }

        /// <summary>
        /// 判断项目是否有批次成本线
        /// </summary>
        /// <param name="shoppingcartItem"></param>
        /// <returns></returns>
        private bool HasProductBatchCost(V_TicketItem shoppingcartItem)
        {
            // True only when the item has at least one batch cost entry.
            if (shoppingcartItem == null) return false;
            if (shoppingcartItem.batchCosts == null) return false;
            if (shoppingcartItem.batchCosts.Count == 0) return false;
            return true;
        }

        /// <summary>
        /// 创建小票项目
        /// </summary>
        /// <param name="ticket">小票对象</param>
        /// <param name="item"></param>
        /// <param name="tItem"></param>
        /// <param name="p"></param>
        /// <param name="idx"></param>
        /// <param name="batchNO">批次号(要考虑可多选项目)</param>
        /// <param name="qty">拆分项目数量</param>
        /// <param name="customer"></param>
        private void CreateTicketItem(Ticket ticket, V_TicketItem item, ref TicketItem tItem, Product p, ref int idx, string batchNO, decimal? qty, Customer customer)
        {
            // The new item is returned through the ref parameter, and the caller reads it right
            // after this call.
            tItem = new TicketItem();
            p = item.BelongProduct;
            // Without a product, the barcode, name and prices stay at their defaults, so
            // ApplyPayDiscountToTicket cannot match the line by barcode.
            if (p != null)
            {
                tItem.Barcode = p.barcode;
                tItem.CustomerPrice = p.customerPrice; //会员价
                tItem.IsCustomerDiscount = (int)p.isCustomerDiscount;
                tItem.BuyPrice = p.buyPrice;
                tItem.SdkProduct = p;
                tItem.Name = p.name;
            }

            tItem.CustomerDiscount = item.CustomerDiscount;
            tItem.Datetime = ticket.Datetime;
            tItem.Discount = item.Discount;
            tItem.discountDetails = item.DiscountDetails; //项目优惠明细
            tItem.GroupUId = item.GroupUId; //主副商品组ID
            tItem.saleGuiderList = item.GuiderList;
            tItem.IsCaseProduct = item.IsCaseProduct ? 1 : 0;
            tItem.IsRefund = 0;
            tItem.ProductAttribute = JsonHelper.ToJson(item.Tags); //项目口味备注
            tItem.ProductUId = item.ProductUId;
            tItem.PromotionRuleUId = item.PromotionRuleUId; //促销规则ID
            // A given quantity replaces the cart quantity, and the line total below is scaled to
            // it.
            if (!qty.HasValue)
            {
                tItem.Quantity = item.Quantity;
            }
            else
            {
                tItem.Quantity = Convert.ToDecimal(qty);
            }
            tItem.RealPrice = item.PromotionalPrice; //折后价（前台传过来），如果有折扣就是 赋值打折后的价格，没折扣就是原价（原价不含税）
            tItem.TaxFee = item.TaxFee;
            tItem.SellPriceWithoutTax = item.SellPriceWithoutTax; //不含税的项目售价
            tItem.Remark = item.Remark;
            tItem.buyPassProductAvailableTimes = item.BuyPassProductAvailableTimes ?? 0; //购买计次卡项目的可用次数
            tItem.SellPrice = item.Price; //商品售价
            tItem.TicketUId = ticket.UId;
            //小票项目总促销金额
            if (!qty.HasValue)
            {
                tItem.TotalAmount = item.PromotionalMoney;
            }
            else
            {
                var promoMoneyOfItem = item.PromotionalMoney;
                // The cart's promotional total is prorated to the given quantity. Example: 30 for
                // 3 units with a quantity of 2 gives 20.
                tItem.TotalAmount = promoMoneyOfItem * Convert.ToDecimal(qty) / item.Quantity;
            }
            tItem.MatchSceneMarketingRules = item.MatchSceneMarketingRules;
            tItem.TotalProfit = 0;
            // Only when pass products are enabled and one is applied: its uid is stored as the
            // pass product cost, and the number of uses to deduct is decided next.
            if (GlobalProperty.ApplyPassProduct && item.AppliedCustomerPassProductUid > 0)
            {
                //使用计次卡
                tItem.CustomerPassProductCost = item.AppliedCustomerPassProductUid;

                var customerPassProductRepository = ObjectsContainer.GetObject<ICustomerPassProductRepository>(false);
                // A combo pass product uses the package's Qty, or 1 when there is no package; any
                // other pass product uses the item quantity.
                if (customerPassProductRepository.IsComboPassProduct(item.AppliedCustomerPassProductUid))
                {
                    //套餐次卡所扣次数按分组
                    tItem.PassProductUseTime = item.Package?.Qty ?? 1;
                }
                else
                    tItem.PassProductUseTime = item.Quantity;
            }
            // The counter is passed to the id generator and then incremented, so each line in one
            // call of BuildToTicketItems passes a different value.
            tItem.UId = UIdGenerator.CreateNew(idx++);

            if (item.Package != null)
            {
                tItem.PackageUid = item.Package.Uid;
                tItem.Package = item.Package;
            }

            tItem.batchCosts = item.batchCosts;

            tItem.GiveReason = item.GiveReason;

            //项目上的下次洗澡提醒（项目下次服务提醒对象）
            tItem.ticketItemNextConsumptionReminder = item.ticketItemNextConsumptionReminder;

            tItem.IsPetDiagnosisOrderItem = item.IsPetDiagnosisOrderItem;
        }
        /// <summary>
        /// 将购物车子项目转换为小票项目
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        internal List<TicketItem> BuildToTicketItems<TContext>(Ticket ticket, TContext context)
            where TContext : PaymentCaculateContext, IShoppingcartContext
        {
            var shoppingcart = context.Shoppingcart;
            var items = shoppingcart.Items;
            var customer = context.Customer;
            // Read once for the whole cart, and passed to SetGuidersToTicketItem for every item.
            bool IsUseNewGuider = userConfigRepository.EqualsValue(UserConfigKeys.UseNewGuider, "1");

            List<TicketItem> ticketItems = new List<TicketItem>();
            if (items != null)
            {
                TicketItem tItem = null;
                Product p = null;
                int i = 0;
                // Guider commissions and pet reminders are settled on the cart item before it is
                // copied, so the ticket item receives the adjusted values.
                foreach (V_TicketItem item in items)
                {
                    SetGuidersToTicketItem(item, IsUseNewGuider);
                    CheckItemReminder(item, context);
                    decimal quantityOfShoppingcartItem = item.Quantity;
                    // Batch costing applies only when the item carries batch costs and batches are
                    // enabled for its product. In that case the cart quantity is passed
                    // explicitly, which leaves the line total equal to the cart total.
                    if (HasProductBatchCost(item) && ProductSettingManager.GetIsEnableBatch(item.ProductUId))
                    {
                        CreateTicketItem(ticket, item, ref tItem, p, ref i, null, quantityOfShoppingcartItem, customer);

                        // The batch costs copied from the cart are replaced by the default batches
                        // that ProductBatchManager returns for this product and quantity.
                        tItem.batchCosts = ProductBatchManager.GetDefaultProductBatch(item.ProductUId, quantityOfShoppingcartItem, GlobalProperty.CURRENTTICKET);
                        ticketItems.Add(tItem);
                    }
                    else
                    {
                        CreateTicketItem(ticket, item, ref tItem, p, ref i, null, null, customer);
                        ticketItems.Add(tItem);
                    }
                }
            }

            // Returns an empty list when the cart has no items.
            return ticketItems;
        }
        #endregion
    }
}
