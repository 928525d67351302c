/*
 * Prints a customer ticket on a background thread and answers the caller at once. BuildAndSend
 * captures the caller's trace id, then starts a thread that refreshes combo product data and runs
 * DoPrintTicket. It returns success straight away, so print failures only reach the log.
 * DoPrintTicket takes the ticket, items and payments either directly from the request or by
 * converting the first detailed ticket. It then fills a TicketTemp line by line with product
 * attributes and amounts and adds the header totals. Invoice QR flags come from
 * ResolveInvoicePrintFlags. The template is queued on the app printer and cleared afterwards.
 */
using PeltaLin.HostExtension.Objects;
using System;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using PosTouch.P;
using PosTouch;
using PeltaLin.HostService.ViewModels;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Common;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using log4net;
using PeltaLin.Infrastructure;
using System.Threading;
using JsonHelper = PeltaLin.Infrastructure.Data.JsonHelper;

namespace PeltaLin.HostService.Services.Print
{
    public class TicketPrintService : OfflinePrintReceiptService
    {
        public TicketPrintService() : base()
        {
            // The constructor switches ticket printing off on the shared AppPrinter instance
            // (DoTicketPrint(false)).
            AppPrinter printer = AppPrinter.getAppPrinter();
            printer.DoTicketPrint(false);
        }

        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {
            // The trace id is read on the calling thread, because the new thread has no call-stack
            // context until CallStackContext.Open runs.
            string traceId = CallStackContext.current?.GetTraceIdWithInit();
            new Thread(() =>
            {
                try
                {
                    // Combo data is refreshed before DoPrintTicket, so the template reads current
                    // package products.
                    CallStackContext.Open(() =>
                    {
                        CallStackContext.current?.SetTraceId(traceId);
                        MainWindowViewModel.Current.RefreshProductForComboGro();//更新套餐数据
                        DoPrintTicket(model);
                    });
                }
                catch (Exception exp)
                {
                    // This catch is the only place errors surface, logged with the whole request
                    // as JSON. The thread is never joined.
                    LoggerFactory.GetLogger().Error($"【主分机】打印请求:{JsonHelper.ToJson(model, null)},异常.", exp);
                }
            }).Start();
            // The caller gets this success response before printing starts, even if DoPrintTicket
            // later returns early or throws.
            return ActionResponse.Success<string>(3501, "");
        }

        private PrepaidCardCost ToPrepaidCardCost(TicketAddRequestModel.PrepaidCardCost cardCost)
        {
            PrepaidCardCost source = new PrepaidCardCost();
            source.prepaidCardUid = cardCost.uid;
            source.amount = cardCost.amount;
            source.ScanCode = cardCost.payToken;
            return source;
        }

        /// <summary>
        /// Each payment's ToString is followed by ";", so two payments give "A;B;" with the
        /// trailing separator kept. Discount texts are joined with "、" and the final one is
        /// trimmed. A null or empty list gives "" for both outputs.
        /// </summary>
        private string GetTicketPayment(List<TicketPayment> payments, out string paymentDiscoutAmounts)
        {
            string empty = "";
            paymentDiscoutAmounts = "";
            if (payments != null && payments.Count > 0)
            {
                StringBuilder builder = new StringBuilder();
                foreach (TicketPayment payment in payments)
                {
                    builder.Append(payment.ToString());
                    builder.Append(";");
                    if (payment.PaymentDiscountAmount > 0M)
                    {
                        paymentDiscoutAmounts += string.Concat(new object[] { PayMehodToText.Get(payment.PayMethod, ""), "优惠：", payment.PaymentDiscountAmount, "、" });
                    }
                }
                if (builder.Length > 0)
                {
                    paymentDiscoutAmounts = paymentDiscoutAmounts.TrimEnd(new char[] { '、' });
                }
                empty = builder.ToString();
            }
            return empty;
        }

        /// <summary>
        /// 客打小票/第三方外卖小票发票机开关出票逻辑 <br/>
        /// isInvoicePrinter       默认开启。 当客户端打印数据中 且 其中isInvoicePrinter不为空则取本身的值（false/ true）。 否则默认判断云端发票设置。<br/>
        /// isInvoicePrinterWaiMai 默认开启。 当客户端打印数据中 且 其中isInvoicePrinterWaiMai不为空则取本身的值（false/ true）。 否则默认判断云端发票设置。
        /// </summary>
        internal static void ResolveInvoicePrintFlags(
            ClientPrintData_TicketPrint ticketData,
            InvoiceUserSetting setting,
            out bool isInvoicePrinter,
            out bool isInvoicePrinterWaiMai)
        {
            // Both flags default to true when there is no cloud setting. For example,
            // invoiceEnable=1, placeOrderPrintType=1 and thirdOrderInvoiceEnable=0 give
            // false/false. If the ticket then carries IsInvoicePrinter=true, the result becomes
            // true/false.
            isInvoicePrinter = true;
            isInvoicePrinterWaiMai = true;
            if (setting != null)
            {
                if (setting.invoiceEnable == 1)
                {
                    isInvoicePrinter = setting.placeOrderPrintType != 1;
                    isInvoicePrinterWaiMai = setting.thirdOrderInvoiceEnable == 1;
                }
                else
                {
                    isInvoicePrinter = false;
                    isInvoicePrinterWaiMai = false;
                }
            }
            if (ticketData != null)
            {
                if (ticketData.IsInvoicePrinter.HasValue)
                    isInvoicePrinter = ticketData.IsInvoicePrinter.Value;
                if (ticketData.IsInvoicePrinterWaiMai.HasValue)
                    isInvoicePrinterWaiMai = ticketData.IsInvoicePrinterWaiMai.Value;
            }
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        private void DoPrintTicket(PrintReceiptRequestModel model)
        {
            // These early returns run on the background thread, so a malformed request prints
            // nothing and reports nothing.
            if (model == null || model.ClientPrintData == null || model.ClientPrintData.TicketData == null)
                return;

            var ticketData = model.ClientPrintData.TicketData;

            //ticket和ticketDetailInfo必填一项
            if (ticketData.Ticket == null && (ticketData.TicketDetailInfo == null || ticketData.TicketDetailInfo.tickets == null))
                return;

            var service = ObjectsContainer.GetObject<ITicketServices>();
            List<TicketItem> items;
            List<TicketPayment> ticketPayments;
            Ticket ticket = model.ClientPrintData.TicketData.Ticket;
            // Without a Ticket, only the first entry of TicketDetailInfo.tickets is converted, and
            // it also supplies the items and payments.
            if (ticket == null)
            {
                ticket = service.ConvertRequestToTicket(ticketData.TicketDetailInfo.tickets?.FirstOrDefault(), out items, out ticketPayments);
            }
            else
            {
                items = model.ClientPrintData.TicketData.Items;
                ticketPayments = model.ClientPrintData.TicketData.TicketPayments;
            }

            // A null ticket, item list or payment list stops printing, but empty lists pass and
            // print.
            if (ticket == null || items == null || ticketPayments == null)
                return;

            TicketTemp temp = TicketTemp.GetTemplate();

            // The ticket's own prepaid card costs take precedence. Only when they are absent are
            // the first detailed ticket's entries mapped through ToPrepaidCardCost.
            if (ticket.PrepaidCardCosts != null && ticket.PrepaidCardCosts.Count > 0)
            {
                temp.PrepaidCardCosts = ticket.PrepaidCardCosts;
            }
            else
            {
                var firstTicket = ticketData.TicketDetailInfo?.tickets?.FirstOrDefault();
                if (firstTicket != null && firstTicket.prepaidCardCostList != null && firstTicket.prepaidCardCostList.Count > 0)
                    temp.PrepaidCardCosts = firstTicket.prepaidCardCostList.Select(T => ToPrepaidCardCost(T)).ToList();
            }
            var choseAmount = 0M;
            var totalQty = 0M;
            string lineUp = ticketData.LineUp;
            string deliverType = ticketData.DeliveryType;
            decimal ticketActualAmount = ticket.TotalAmount;
            // A socket-order total replaces TotalAmount as the actual amount, which also changes
            // the discount figure computed at SetTemplate.
            if (ticketData.SocketOrderTotalAmount != null)
            {
                ticketActualAmount = ticketData.SocketOrderTotalAmount.Value; 
            }
            // The customer stays an empty object when the ticket has no customer JSON, and
            // SdkCustomer is then left as it was.
            Customer customer = new Customer();
            if (!string.IsNullOrEmpty(ticket.Customer))
            {
                customer = JsonHelper.ToObject<Customer>(ticket.Customer);
                ticket.SdkCustomer = customer;
            }
            string productAttributes = string.Empty;
            IUserOptionRepository repostitory = ObjectsContainer.GetObject<IUserOptionRepository>();
            var userOpt = repostitory.GetInDB();
            var ticketTemplate = userOpt.GetTicketTemplate();

            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            // Products are loaded in one batch, and a null result becomes an empty list, so the
            // per-item lookup below returns null rather than throwing.
            var productList = productRepository.GetPoductListByUids(items.Select(T => T.ProductUId)) ?? new List<Product>();

            foreach (TicketItem item in items)
            {
                // The original amount prefers TotalOriginalMoney. Otherwise it uses SellPrice 10 ×
                // Quantity 2 + tax-free attribute price 1 = 21.
                choseAmount += item.TotalOriginalMoney ?? (item.SellPrice * item.Quantity + item.GetAttrPrice(isGetTaxFree: true));

                // Items with either of these two product uids add to the original amount but not
                // to the printed total quantity.
                if (item.ProductUId != 999912388869479999L && item.ProductUId != 88881238886947888L)
                    totalQty += item.Quantity;
                

                TicketItemTemp itemTemp = new TicketItemTemp();
                itemTemp.SetDataAdapter(item);

                var product = productList.FirstOrDefault(T => T.uId == item.ProductUId);
                if (product != null)
                {
                    item.SdkProduct = product;

                    productAttributes = product.attribute1;
                    // Attributes 1–4 go in under their own index unless empty or exactly "y" or
                    // "n". Attribute 6 skips that check and also becomes Specs. Attribute 5 is not
                    // read.
                    if (!string.IsNullOrEmpty(productAttributes) && productAttributes != "y" && productAttributes != "n")
                        itemTemp.AttributeXs.Add(1, productAttributes);

                    productAttributes = product.attribute2;
                    if (!string.IsNullOrEmpty(productAttributes) && productAttributes != "y" && productAttributes != "n")
                        itemTemp.AttributeXs.Add(2, productAttributes);

                    productAttributes = product.attribute3;
                    if (!string.IsNullOrEmpty(productAttributes) && productAttributes != "y" && productAttributes != "n")
                        itemTemp.AttributeXs.Add(3, productAttributes);

                    productAttributes = product.attribute4;
                    if (!string.IsNullOrEmpty(productAttributes) && productAttributes != "y" && productAttributes != "n")
                        itemTemp.AttributeXs.Add(4, productAttributes);

                    productAttributes = product.attribute6;
                    if (!string.IsNullOrEmpty(productAttributes))
                    {
                        itemTemp.Specs = productAttributes;
                        itemTemp.AttributeXs.Add(6, productAttributes);
                    }
                }
                // Refund states 1 and 3 change the item's Name itself, so the suffix also appears
                // in ProductName and in AddContent below.
                if (item.IsRefund == 1 || item.IsRefund == 3)
                {
                    item.Name += "(已退)";
                }


                // realAmount uses RealPrice with the non-tax-free attribute price and only feeds
                // AddContent. sellAmount is the fallback for OriginalPriceAmount.
                decimal realAmount = item.RealPrice * item.Quantity + item.GetAttrPrice(isGetTaxFree: false);
                decimal sellAmount = item.SellPrice * item.Quantity + item.GetAttrPrice(isGetTaxFree: true);

                itemTemp.Package = item.Package;
                itemTemp.PocketDetail = item.PocketDetail;
                itemTemp.Amount = PosTouch.AppConvert.ToString(item.TotalAmount);
                itemTemp.OriginalPriceAmount = PosTouch.AppConvert.ToString(item.TotalOriginalMoney ?? sellAmount);
                itemTemp.Barcode = item.Barcode;
                itemTemp.Price = item.SellPrice;
                // Product may be null here when the uid was not found in the batch.
                itemTemp.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, product);
                itemTemp.ProductName = item.Name;
                if (ticketData.IsGetDiscountTypeFlag)
                    itemTemp.ProductName += service.GetDiscountTypeFlag(item);
                itemTemp.PromotionPrice = item.RealPrice;
                itemTemp.productionDate = item.SdkProduct?.productionDate;
                itemTemp.shelfLife = item.SdkProduct?.shelfLife;

                itemTemp.TaxFee = item.TaxFee;
                itemTemp.SellPriceWithoutTax = item.SellPriceWithoutTax;
                itemTemp.Qty = item.Quantity.ToString("0.00#");
                itemTemp.Remark = item.GetTagAndRemark();
                itemTemp.Tag = item.GetTag();
                itemTemp.ProductAttributes = item.GetProductAttributes();
                itemTemp.ProductAttributeOriginalPrices = item.GetProductAttributeOriginalPrice();
                itemTemp.ItemRemark = item.Remark;
                itemTemp.IsPetDiagnosisOrderItem = item.IsPetDiagnosisOrderItem;

                itemTemp.UnitName = product?.baseUnitName;
                string printGuider = "";
                if (item.saleGuiderList != null && item.saleGuiderList.Count > 0)
                {
                    // All guiders are joined with ";" for the item line.
                    itemTemp.Guider = string.Join(";", item.saleGuiderList.Select(o => o.ToString()).ToArray());
                    printGuider = item.saleGuiderList.FirstOrDefault().ToString();
                }
                itemTemp.PackageUid = item.PackageUid;
                itemTemp.ProductUId = item.ProductUId;
                itemTemp.CartId = item.CartId;
                itemTemp.TakeAwayNum = item.TakeAwayNum;
                itemTemp.GroupUId = item.GroupUId;
                itemTemp.BatchCosts = item.batchCosts;

                // The hotpot type is copied only when both the ticket and this item are marked as
                // hotpot base.
                if (ticket.selfServiceOrderExtData?.isHotpotBase == true && item.selfServiceOrderExtData?.isHotpotBaseProduct == true)
                {
                    itemTemp.HotpotType = item.selfServiceOrderExtData.hotpotType;
                }
                itemTemp.DiscountDetails = item.discountDetails; // 智能清单打印商品的折扣规则 + 20191104
                // A standard package overrides the PackageUid set above with its GroupBatchUId.
                if (item.StandardPackage != null)
                {
                    itemTemp.StandardPackage = item.StandardPackage;
                    itemTemp.PackageUid = item.StandardPackage.GroupBatchUId.ToString();
                }
                temp.TicketItems.Add(itemTemp);

                temp.AddContent(item.Name, "", item.RealPrice, item.Quantity, realAmount, item.GetTagAndRemark());
            }

            if (ticket.saleGuiderList != null && ticket.saleGuiderList.Count > 0)
            {
                // Names and job numbers are joined in the same order, so the Nth entries of both
                // strings describe the same guider.
                temp.GuiderName = string.Join(";", ticket.saleGuiderList.Select(s => s.GuiderName).ToArray());
                temp.GuiderNumber = string.Join(";", ticket.saleGuiderList.Select(s => s.GuiderJobNumber).ToArray());
            }

            string paymentDiscoutAmounts = "";
            string payment = GetTicketPayment(ticketPayments, out paymentDiscoutAmounts);

            var cashierRepo = ObjectsContainer.GetObject<ICashierRepository>();
            var chao = cashierRepo.GetCashier(ticket.CashierId);

            string remark = ticket.Remark;
            // Reprints prefix the consumed-coupon text and list unused coupons. First prints
            // prefix the additional info instead. In both cases the ticket remark stays last.
            if (model.IsRePrint)
            {
                remark = service.GetConsumePromotionCoupon(ticket.UsedCoupons) + remark;
                if (customer != null)
                {
                    temp.UnUsedCouponsInfo = service.GetUnUsedCouponInfo(customer.CustomerCoupons, ticket.UsedCoupons);
                }
            }
            else if (ticketData.AdditionalInfo != null)
            {
                // 最优减 + 分欠单退单展示 + 20191230
                remark = ticketData.AdditionalInfo.GetAdditionalInfo() + remark;
            }

            // The discount passed here is 0 for refund tickets and otherwise original minus
            // actual, e.g. 21 − 18 = 3. The customer passed is ticket.SdkCustomer, not the local
            // default object.
            temp.SetTemplate(chao, ticket.SdkCustomer, ticketActualAmount, deliverType, remark, PosTouch.AppConvert.ToString(ticket.ChangeMoney), lineUp,
                PosTouch.AppConvert.ToString(ticket.TakeMoney), ticket.Sn, ticketData.Title,
                choseAmount, Convert.ToDecimal(ticket.Discount), totalQty, ticket.Refund == 1 ? 0M : (choseAmount - ticketActualAmount),
                GlobalProperty.TicketPrintSize, payment,
                ticket.TaxFee, ticket.ServiceFee,
                ticket.Datetime, ticket.ReservationTime, ticket.CustomerPoint, ticket.DiscountAmountWithRounding ?? 0M,
                ticket.DiscountAmountNoWithRounding ?? 0M, ticket.Rounding, ticketPayments);

            temp.SetDataAdapter(ticket);

            temp.TransferDeposit = ticket.TransferDeposit;
            // "--" is printed when the ticket has no gained-point value.
            temp.CustomerRewardPoint = ticket.TicketGaintPoint?.ToString() ?? "--";
            temp.PeopleQty = ticket.Peoples;
            temp.HangOrderTime = ticket.HangOrderTime;
            temp.CreditAmount = ticket.CreditAmount;
            temp.CustomerizeTitleTail = ticketData.CustomerizeTitleTail;
            temp.DiscountDetails = ticket.discountDetails; // 智能清单打印商品的折扣规则 + 20191104
            temp.ReservationDeliveryType = ticket.ReservationDeliveryType; // 智能清单打印订单自取方式
            // A table is looked up only for a positive TableUId. The area uid stays null when no
            // table record is found.
            if (ticket.TableUId > 0)
            {
                temp.TabletNumber = ticket.TabletNO;
                IRestaurantTableRepository reTablerepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
                RestaurantTable reTable = reTablerepository.GetRestaurantTableByUId(ticket.TableUId);
                temp.RestaurantAreaUid = reTable?.RestaurantAreaUId;//打印小票增加区域分区
            }
            if (ticket.HangOrderDetail != null)
                temp.LineUp_LorroDor = ticket.HangOrderDetail.LineUP_LorroDor;

            // 读取发票打印配置 + 20190121 + 五期
            var invoiceUserSettingRepository = ObjectsContainer.GetObject<IInvoiceUserSettingRepository>();
            var invoiceUserSetting = invoiceUserSettingRepository.GetInvoiceUserSetting(SecurityContext.Account.UserId);
            bool isInvoicePrinter;
            bool isInvoicePrinterWaiMai;
            // Cloud invoice settings are read per account and then overridden by any explicit
            // flags in the request.
            ResolveInvoicePrintFlags(ticketData, invoiceUserSetting, out isInvoicePrinter, out isInvoicePrinterWaiMai);
            temp.IsPrintInvoiceQRcode = isInvoicePrinter; //云端配置是否打印发票
            temp.IsPrintInvoiceQRcodeWaiMai = isInvoicePrinterWaiMai; //云端配置是否打印发票

            if (ticketPayments != null && ticketPayments.Count > 0)
            {
                // Each payment with credit content rewrites the same two data-source keys, so the
                // last such payment wins. The used amount stored includes that payment's own
                // amount.
                foreach (var item in ticketPayments)
                {
                    if (item.PaymentContent != null)
                    {
                        if (item.PaymentContent.CreditPaymentContent != null)
                        {
                            temp.SetDataSourceDic("挂账账户名", item.PaymentContent.CreditPaymentContent.CreditConsumerName); //测试小票模板需要 + 20190711
                            temp.SetDataSourceDic("已挂账金额", item.PaymentContent.CreditPaymentContent.UsedAmount + item.Amount);
                        }
                    }
                }
            }

            temp.NotNeedRewardPoint = ticket.NotNeedRewardPoint == 1;
            temp.SetSocketOrder(ticketData.SocketOrder);
            temp.WebOrderNo = ticket.WebOrderNO;//会员中心订单号
            // 重打不显示此处余额消费，而是放到重打文案处
            if (ticket.Reversed != 1)
            {
                temp.CustomerBalanceUsedLog = ticket.customerBalanceUsedLog;
                temp.ShoppingCardUsageLogs = ticket.ShoppingCardUsageLogs;
            }
            // Refund lines come only from the first pending-order extension, if any.
            temp.AddRefundContent(refundItems: model.PendingOrderExtends?.FirstOrDefault()?.RefundItems);//更新退货电子小票退的商品

            ClearPrintSettingCache();

            string ticketTitle = ticketData.Title;
            // A non-blank ticket template from the user options blanks the request title. A
            // whitespace-only template keeps it.
            if (ticketTemplate != null && !string.IsNullOrEmpty(ticketTemplate.Trim())) ticketTitle = "";

            // The template is queued with the request's cash-box flag and copy count.
            AppPrinter.getAppPrinter().AddCashierTicketItem(ticketTitle, temp, ticketData.IsOpenBox, "", "",
                null, ticketData.PrintNum, true, "", false);

            // The template is cleared only after it has been queued; an exception earlier skips
            // this.
            temp.ClearTemplate();
        }
    }
}
