/*
 * Prints a ticket that has already been saved, such as a member's past sales order, on the cashier
 * printer. ExecuteCore turns the view model's ticket, items and payments into a request model.
 * PrintOrder asks the user to confirm, then builds one template row per item, including the line
 * total before discount, the attribute surcharges, the customer price and the remark text. It adds
 * the ticket-level totals to the template and queues it with the app printer. Any exception is
 * logged and the method returns false, while getRemark formats the item attributes into the remark
 * text.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.TicketModule.ViewModels
{
    class TicketPrintViewModel2 : TicketOperationViewModel
    {
        /// <summary>
        /// The ticket service is resolved once from the container, when the view model is
        /// constructed.
        /// </summary>
        private ITicketServices _ticketServices = ObjectsContainer.GetObject<ITicketServices>();

        public TicketPrintViewModel2()
        {
        }

        /// <summary>
        /// Returns false when no ticket is loaded. Otherwise the result of printing decides the
        /// return value, and both a declined confirmation and a failed print give false.
        /// </summary>
        protected override bool ExecuteCore()
        {
            if (TicketViewModel.Ticket == null)
            {
                return false;
            }

            // Items and payments are copied into lists before the ticket is converted, and the
            // converted request is what gets printed.
            return PrintOrder(_ticketServices.ConvertTicketToRequest(TicketViewModel.Ticket, TicketViewModel.TicketItems.ToList(), TicketViewModel.TicketPayments.ToList(), true));
        }

        /// <summary>
        /// Returns true only when the template was handed to the printer. A null ticket, a
        /// cancelled confirmation or any exception during building gives false.
        /// </summary>
        private bool PrintOrder(TicketAddRequestModel.Ticket ticket)
        {
            if (ticket == null)
            {
                MessageController?.Alert("请先选择单据！", "提醒");
                return false;
            }
            // This confirmation comes before any template work, so cancelling it leaves nothing to
            // clean up.
            if (MessageController.OKCancel("确认打印订单", "系统提示", "打印", "取消") != UIKit.Controls.MessageBoxResult.OK)
            {
                return false;
            }
            try
            {
                List<TicketAddRequestModel.TicketItem> ticketItems = ticket.ticketItems;
                TicketTemp ticketTemp = TicketTemp.GetTemplate(true);

                // TotalAmount adds up each line's original price, meaning sell price times
                // quantity plus attribute surcharges, before any discount. It is passed to
                // SetTemplate next to the ticket's own totalAmount.
                decimal TotalAmount = 0;
                decimal TotalItemNum = 0;
                decimal itemTotalPrice = 0;
                string staff = "";
                string remark = "";
                Customer customer = null;
                // A customer is looked up only for a positive uid. A failed lookup leaves customer
                // null, so the customer-price step below is skipped for every line.
                if (ticket.customerUid > 0)
                {
                    if (!CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, ticket.customerUid, out customer))
                    {
                        customer = null;
                    }
                }

                foreach (var ticketItem in ticketItems)
                {
                    // Surcharge from the item's attributes for the given quantity, reused in both
                    // the total and the line's original price.
                    itemTotalPrice = ticketItem.GetProductAttributeOriginalPrice(ticketItem.quantity);
                    // Each line is rounded to 2 places, away from zero, before it is summed. For
                    // example, sell price 12.5, quantity 3 and surcharge 1.005 give 37.5 + 1.005 =
                    // 38.505, which rounds to 38.51.
                    TotalAmount += Math.Round(ticketItem.sellPrice * ticketItem.quantity + itemTotalPrice, 2, MidpointRounding.AwayFromZero);
                    TotalItemNum += ticketItem.quantity;
                    var tempItem = new TicketItemTemp
                    {
                        Amount = AppConvert.ToString(ticketItem.totalAmount),
                        OriginalPriceAmount = AppConvert.ToString(ticketItem.sellPrice * ticketItem.quantity + itemTotalPrice),
                    };
                    staff = "";
                    // Technician text is built only in the swimming industry version, and only for
                    // lines with at least one sale guider.
                    if (PosClientContext.IndustryVersion == IndustryVersion.Swimming
                        && ticketItem.saleGuiderList != null
                        && ticketItem.saleGuiderList.Count > 0
                        )
                    {
                        // staff is reset for each line, so a line with no guiders shows no
                        // technician text.
                        staff = "技师：";
                        foreach (var guider in ticketItem.saleGuiderList)
                        {
                            // Each guider adds its name, its job number and a designated or
                            // non-designated label, chosen by comparing GuiderType's string form
                            // with DESIGNATED.
                            staff += $"{guider.GuiderName} {guider.GuiderJobNumber} {(guider.GuiderType.ToString() == "DESIGNATED" ? "指定" : "非指定")}; ";
                        }
                    }
                    tempItem.Guider = staff;
                    var price = ticketItem.sellPrice;
                    // Formatting with "0.##" and parsing back cuts the price to at most two
                    // decimals. For example, 12.3456 becomes 12.35.
                    tempItem.Price = Convert.ToDecimal(price.ToString("0.##"));
                    if (ticket.customerUid > 0 && customer != null)
                    {
                        var product = ObjectsContainer.GetObject<Domain.Repositories.IProductRepository>().GetProductByUId(ticketItem.productUid);
                        // The customer price falls back to 0 when the repository returns null. It
                        // is looked up using both the customer's category and the customer's own
                        // uid.
                        if (product != null)
                        tempItem.CustomerPrice = ObjectsContainer.GetObject<Domain.Repositories.IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, (customer as PeltaLin.Domain.Objects.UserBase).UId) ?? 0;
                    }
                    tempItem.ProductName = ticketItem.name;
                    // Discount is read as a percentage. For example, sell price 20 with discount
                    // 85 gives a promotion price of 17.
                    price = ticketItem.sellPrice * ticketItem.discount / 100;
                    tempItem.PromotionPrice = Convert.ToDecimal(price.ToString("0.##"));
                    tempItem.TaxFee = ticketItem.TaxFee;
                    tempItem.SellPriceWithoutTax = ticketItem.SellPriceWithoutTax;
                    tempItem.Qty = AppConvert.ToString(ticketItem.quantity);
                    // A missing remark object and an empty remark both give an empty item remark,
                    // so the previous line's remark never carries over.
                    if (ticketItem.remark != null && !string.IsNullOrEmpty(ticketItem.remark.remark))
                    {
                        remark = ticketItem.remark.remark;
                    }
                    else
                    {
                        remark = "";
                    }
                    // Remark joins the attribute text and the item remark, while
                    // ProductAttributeOriginalPrices and ItemRemark keep the two parts apart.
                    tempItem.Remark = getRemark(ticketItem.ticketItemAttributes) + remark;
                    tempItem.ProductAttributeOriginalPrices = getRemark(ticketItem.ticketItemAttributes);
                    tempItem.ItemRemark = remark;
                    tempItem.PackageUid = ticketItem.PackageUid;
                    tempItem.TagWeighLogSns = ticketItem.tagWeighLogSns;

                    tempItem.productionDate = null;
                    tempItem.shelfLife = null;
                    ticketTemp.TicketItems.Add(tempItem);
                    // The line is also added as printable content, using the same combined remark.
                    ticketTemp.AddContent(ticketItem.name, "", ticketItem.sellPrice, ticketItem.quantity, ticketItem.totalAmount, tempItem.Remark);
                }
                // Ticket-level values go into the template, and the summed original TotalAmount is
                // passed as a separate argument next to ticket.totalAmount.
                ticketTemp.SetTemplate(new Cashier(), customer, ticket.totalAmount, "", ticket.remark, "", "", "", ticket.sn, "会员消费历史订单", TotalAmount, ticket.discount, 0, 0, PosTouch.GlobalProperty.TicketPrintSize, "", 0, 0, ticket.datetime, null, ticket.customerPoint, 0, 0, 0, new List<TicketPayment>());
                ticketTemp.DiscountDetails = ticket.discountDetails;
                ticketTemp.RestaurantAreaUid = ticket.ticketOnTable?.tableAreaUid;
                AppPrinter.getAppPrinter().AddCashierTicketItem("", ticketTemp, false, "", "", null, 0, true);
                // The template is cleared once it has been handed to the printer.
                ticketTemp.ClearTemplate();
                return true;
            }
            catch (Exception ex)
            {

                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("【会员历史销售单据】打印出错：" + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Builds a remark prefix followed by "name[xqty](value);" for each attribute, then drops
        /// the last character. For example, {Sugar, qty 2, value "1.5"} and {Ice, qty null, value
        /// "abc"} give the prefix then "Sugarx2(3);Ice(0)".
        /// </summary>
        private string getRemark(List<TicketAddRequestModel.TicketItemAttribute> attrs)
        {
            StringBuilder strbuilder = new StringBuilder("备注：");
            int attrQuantity = 1;
            if (attrs != null)
            {
                foreach (var attr in attrs)
                {
                    strbuilder.Append(attr.attributeName);
                    // The "x" multiplier appears only for quantities above 1, and a null quantity
                    // never shows it.
                    if (attr.quantity > attrQuantity)
                    {
                        strbuilder.Append("x" + attr.quantity?.ToString("0.##"));
                    }
                    strbuilder.Append("(");
                    decimal val;
                    // A value that fails to parse leaves val at 0, so that attribute shows (0).
                    decimal.TryParse(attr.attributeValue, out val);
                    // A null quantity counts as 1 when multiplying the value.
                    strbuilder.Append((val * (attr.quantity ?? 1M)).ToString("0.##"));
                    strbuilder.Append(")");
                    strbuilder.Append(";");
                }
                // This removes the trailing semicolon. With an empty list it removes the prefix's
                // last character instead, and null attrs leave the prefix whole.
                strbuilder.Length -= 1;
            }
            return strbuilder.ToString();
        }

        /// <summary>
        /// Empty messages are not logged, and each entry is tagged with the ticket's serial number
        /// and a print description tag.
        /// </summary>
        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            Logger.Info(LogBuilder
                .Create(Ticket?.Sn)
                .AddDescriptionTag("打印")
                .AddMessage(message ?? string.Empty));
        }
    }
}
