using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.P;

namespace PosTouch
{
    /// <summary>
    /// The reprint of a saved ticket the ticket module asks for (063 TicketPrintViewModel raises
    /// StartPrintTicketEvent with the print the cashier chose): the till prints it on its own print path,
    /// the device framework's queue, as it prints its tickets (the receipt template the host's receipt print
    /// fills, 041 TicketPrintService; the cashier labels; the kitchen tickets), and answers whether it was
    /// queued, or why not. The till's start subscribes it.
    /// </summary>
    public partial class AppPrinter
    {
        /// <summary>Answers the reprint requests (once, however often the start runs).</summary>
        public static void SubscribeTicketReprint()
        {
            StartPrintTicketEvent.Current.RemoveEventHandler(PrintTicket);
            StartPrintTicketEvent.Current.AddEventHandler(PrintTicket, ThreadOption.PublisherThread, true);
        }

        private static void PrintTicket(StartPrintTicketEventArgs args)
        {
            if (args?.Ticket == null)
            {
                return;
            }
            var items = args.TicketItems?.ToList() ?? new List<TicketItem>();
            string error = null;
            if (args.DoPrintTag == true)
            {
                if (IsLabelPrinter)
                    new CashierLabelController().Print(args.Ticket, items);
                else
                    error = "未设置标签打印机";
            }
            if (args.DoKitchenPrint == true)
            {
                if (ProductPrinterManager.IsExistsKitchenTicket)
                    new KitchenTicketController().AddToKitchenPrint(args.Ticket, items);
                else
                    error = "未设置厨房打印机";
            }
            if (args.DoPrintPaymentTicket == true || args.DoPrintTicketQRCode == true)
            {
                error = PrintReceipt(args.Ticket, items, args.TicketPayment?.ToList() ?? new List<TicketPayment>(), args.DoPrintTicketQRCode == true) ?? error;
            }
            args.Success = error == null;
            args.ErrorMessage = error;
        }

        /// <summary>
        /// Queues the ticket's receipt (with the invoice QR code when asked) as a reprint; null when it was
        /// queued on a ticket printer, else the reason.
        /// </summary>
        private static string PrintReceipt(Ticket ticket, List<TicketItem> items, List<TicketPayment> payments, bool invoiceQRCode)
        {
            TicketTemp temp = TicketTemp.GetTemplate(true);
            try
            {
                decimal originalAmount = 0m;
                decimal quantity = 0m;
                foreach (var item in items)
                {
                    decimal itemOriginalAmount = item.TotalOriginalMoney ?? (item.SellPrice * item.Quantity + item.GetAttrPrice(isGetTaxFree: true));
                    originalAmount += itemOriginalAmount;
                    quantity += item.Quantity;
                    var line = new TicketItemTemp();
                    line.SetDataAdapter(item);
                    line.ProductName = item.Name;
                    line.Qty = item.Quantity.ToString("0.00#");
                    line.Price = item.SellPrice;
                    line.PromotionPrice = item.RealPrice;
                    line.Amount = AppConvert.ToString(item.TotalAmount);
                    line.OriginalPriceAmount = AppConvert.ToString(itemOriginalAmount);
                    line.Remark = item.GetTagAndRemark();
                    line.ItemRemark = item.Remark;
                    temp.TicketItems.Add(line);
                    temp.AddContent(item.Name, "", item.RealPrice, item.Quantity, item.TotalAmount, item.GetTagAndRemark());
                }
                var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(ticket.CashierId);
                temp.SetTemplate(cashier, ticket.SdkCustomer, ticket.TotalAmount, "", ticket.Remark, AppConvert.ToString(ticket.ChangeMoney), "",
                    AppConvert.ToString(ticket.TakeMoney), ticket.Sn, "", originalAmount, ticket.Discount, quantity,
                    ticket.Refund == 1 ? 0m : originalAmount - ticket.TotalAmount, GlobalProperty.TicketPrintSize,
                    string.Concat(payments.Select(o => o + ";")), ticket.TaxFee, ticket.ServiceFee, ticket.Datetime, ticket.ReservationTime,
                    ticket.CustomerPoint, ticket.DiscountAmountWithRounding ?? 0m, ticket.DiscountAmountNoWithRounding ?? 0m, ticket.Rounding, payments);
                temp.SetDataAdapter(ticket);
                temp.DiscountDetails = ticket.discountDetails;
                temp.IsPrintInvoiceQRcode = invoiceQRCode;
                return getAppPrinter().AddCashierTicketItem("", temp, isRetryPrint: true) > 0 ? null : "未设置小票打印机";
            }
            finally
            {
                temp.ClearTemplate();
            }
        }
    }
}
