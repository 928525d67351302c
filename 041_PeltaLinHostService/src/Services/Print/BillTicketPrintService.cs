/*
 * Prints the table bill for the first pending order of a print request on a background thread, and
 * replies at once with a success response. BuildAndSend captures the caller's trace id. A worker
 * thread then opens a call-stack context with that id, refreshes combo products on the main window
 * view model and runs DoPrintBill. DoPrintBill collects cashier, customer, guiders, item products
 * and payment totals and fills a BillTemp. It then queues the template on either the tag-based
 * print service or the AppPrinter ticket queue, and clears the template afterward.
 */
using PosTouch.Printer.PrintDataReader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch;
using PosTouch.P;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

using ActionResponse = PeltaLin.HostExtension.Communication.Entity.ActionResponse;
using PrintReceiptRequestModel = PeltaLin.HostExtension.Objects.PrintReceiptRequestModel;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure.Data;
using PeltaLin.HostService.ViewModels;

namespace PeltaLin.HostService.Services.Print
{
    /// <summary>
    /// 【主分机】 压桌单打印
    /// </summary>
    public class BillTicketPrintService : OfflinePrintReceiptService
    {
        /// <summary>
        /// Item product uids that mark seat-fee and service-fee lines. When such an item is not
        /// found in the product lookup, the item loop builds its product from the item's price or
        /// from the bill's service fee.
        /// </summary>
        private const long SeatFeeUid = 999912388869479999L;
        private const long ServiceFeeUid = 88881238886947888L;

        public BillTicketPrintService()
        {
            //初始化应用打印对象，开启解析打印数据线程
            AppPrinter app = AppPrinter.getAppPrinter();
            app.DoTicketPrint(false);
        }
        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {
            // The trace id is read here on the calling thread and set again inside the worker's
            // new context, so the print job's logging carries the same id as the request.
            var traceId=CallStackContext.current?.GetTraceIdWithInit();

            // The method does not wait for this thread. The success response below only means the
            // job was started, and any exception inside it only reaches the log written by the
            // catch.
            new Thread(() =>
                 {
                     try
                     {
                         CallStackContext.Open(()=>
                         {
                             CallStackContext.current?.SetTraceId(traceId);
                             // The combo refresh runs before DoPrintBill, so an exception here
                             // also stops the bill from printing and is logged by the catch.
                             MainWindowViewModel.Current.RefreshProductForComboGro();
                             DoPrintBill(model);
                         });
                     }
                     catch (Exception ex)
                     {
                         LoggerFactory.GetLogger().Error($"【主分机】打印请求:{model.ToJson()},异常.", ex);
                     }
                 }).Start();

            var result = ActionResponse.Success(3501, "");
            return result;
        }

        private void DoPrintBill(PrintReceiptRequestModel model)
        {
           
            // Nothing prints if the model, its pending orders, its client print data or its bill
            // data is missing, or if the pending-order list is empty.
            if (model == null || model.PendingOrderExtends == null || model.PendingOrderExtends.Count() == 0 || model.ClientPrintData == null || model.ClientPrintData.BillData == null)
                return;
            if (model.ClientPrintData.BillData.IsRefund)
            {
                var system = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // For a refund bill, the MinusQtyItemPrintStatus setting must equal "1", which is
                // also the default when it is absent. Any other value cancels printing without
                // logging.
                if (system.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.MinusQtyItemPrintStatus, "1") != "1") return;
            }

            // Only the first pending order in the request is printed. The checks above ensure at
            // least one exists.
            var extend = model.PendingOrderExtends.FirstOrDefault();
            var pendingOrder = extend.Order;
            var items = extend.Items;

            LoggerFactory.GetLogger().InfoFormat("{0} 开始打印压桌单", pendingOrder.Uid);

            BillTemp template = BillTemp.GetTemplate();

            var userOptionService = ObjectsContainer.GetObject<IUserOptionRepository>();
            var userOption = userOptionService.GetInDB();
            string title = "结帐单";
            if (model.ClientPrintData.BillData.IsRefund)
            {
                title = "退菜单";
                template.IsRefund = true;
                template.RefundTime = model.ClientPrintData.BillData.RefundTime;
            }
            long cashierId = model.ClientPrintData.BillData.CashierUid;
            ICashierRepository cashierService = ObjectsContainer.GetObject<ICashierRepository>();
            Cashier cashier = cashierService.GetCashier(cashierId);
            // The customer starts as an empty object so the template never gets null. It is
            // replaced only when the uid is positive and the query returns data.
            Customer customer = new Customer();

            long customerId = model.ClientPrintData.BillData.CustomerUid;
            if (customerId > 0)
            {
                var customerService = ObjectsContainer.GetObject<ICustomerServices>();
                var customerReponse = customerService.QueryCustomerByUid(customerId);
                var customerData = customerReponse?.data;
                if (customerData != null)
                {
                    customer = customerData;
                }
            }


            string guiders = string.Empty;
            // Guiders are stored on the order as a serialized string and converted into SaleGuider
            // objects. Their string forms are joined with "、", and the text stays empty when the
            // string or the list is empty.
            if (!string.IsNullOrEmpty(pendingOrder.Guiders))
            {
                List<SaleGuider> objects = pendingOrder.Guiders.ToObject<List<SaleGuider>>();
                if (objects != null && objects.Any())
                {
                    guiders = string.Join("、", objects.Select(T => T.ToString()));
                }
            }

            decimal serviceFree = model.ClientPrintData.BillData.ServiceFee;
            decimal deposit = pendingOrder.Deposit ?? 0;
            decimal orderTotalAmount = 0;
            decimal productAmount = 0;
            decimal orderDiscount = 0;
            decimal receivedAmount = 0;
            decimal takeoutBagAmount = 0;

            // When payments exist, their sum becomes both the order total and the received amount;
            // for example, payments of 20 and 5 give 25 for each. Without payments, the order's
            // TotalAmount is used and receivedAmount stays 0.
            if (extend.Payments != null && extend.Payments.Count() > 0)
            {
                orderTotalAmount = receivedAmount = extend.Payments.Sum(T => T.Amount);
            }
            else orderTotalAmount = pendingOrder.TotalAmount;
            int type = 0;

            var productService = ObjectsContainer.GetObject<IProductRepository>();
            // Products for all items are fetched in one batch. A null result becomes an empty
            // list, so every item then falls through to the build branches below.
            var simpleProducts = productService.GetSimpleProductListByUids(items.Select(T => T.ProductUid)) ?? new List<Product>();
            foreach (var item in items)
            {
                var product = simpleProducts
                          .FirstOrDefault(T => T.uId == item.ProductUid);
                if (product == null)
                {
                    if (item.ProductUid == SeatFeeUid)
                    {
                        product = Product.BuildSeatFee(item.SystemPrice, 0);
                        if (!string.IsNullOrEmpty(item.ProductName))
                            product.name = item.ProductName;
                    }
                    else if (item.ProductUid == ServiceFeeUid)
                    {
                        product = Product.BuildServiceFee(serviceFree);
                    }
                    else
                    {
                        // For a line that is neither a seat fee nor a service fee, a non-barcode
                        // product is priced at the item's SellPrice. Uid 0 becomes 9998, and a
                        // blank barcode or name is replaced with fixed default text.
                        product = new Product();
                        product.uId = item.ProductUid == 0 ? 9998 : item.ProductUid;
                        product.barcode = string.IsNullOrEmpty(item.Barcode) ? "NullCodeProduct" : item.Barcode;
                        product.name = string.IsNullOrEmpty(item.ProductName) ? Product.NULL_BARCODE_PRODUCT_NAME:item.ProductName;
                        product.IsNotBarcodeProduct = true;
                        product.NotBarcodeProductType = (byte)NotBarcodeProductType.ProductCategory;
                        product.buyPrice = item.SellPrice;
                        product.sellPrice = item.SellPrice;
                        product.customerPrice = item.SellPrice;
                        product.isPoint = (int?)userOption.GetNotBarcodeProductPoint();
                    }
                }
                // Adds price × quantity plus the item's original attribute total, fee lines
                // included. For example, 12 × 2 with 3 in attributes plus 5 × 1 gives 24 + 3 + 5 =
                // 32.
                productAmount = productAmount + item.SellPrice * item.Quantity+item.GetProductAttributeOriginalTotalAmount();
                // The type is 0 for items from the initial order batch and 1 for any other batch,
                // and it is recomputed for each item.
                type = item.OrderBatch.IsInitialOrder ? 0 : 1;
               
                // IsHotpotBase is a nullable bool, so null is passed as false.
                template.AddItem(item, product, type,pendingOrder.IsHotpotBase==true?true:false);
            }
            // The discount is the item total minus paid total and deposit. With productAmount 32,
            // orderTotalAmount 25 and deposit 5, orderDiscount is 2.
            orderDiscount = productAmount - orderTotalAmount - deposit;
            var tableId = model.ClientPrintData.BillData.Tablet;
            template.RestaurantAreaUid = pendingOrder.RegionUid;
            // Counts summed quantities rather than lines, and leaves out seat-fee and service-fee
            // items.
            var productCount = items.Where(T => T.ProductUid != ServiceFeeUid && T.ProductUid != SeatFeeUid).Sum(T => T.Quantity);
            var totalPay = orderTotalAmount + deposit;
            // A reprint shows the order's creation time, and a fresh print shows the current time.
            var currentTime= model.IsRePrint ? pendingOrder.CreatedDateTime : DateTime.Now;
            // A refund bill zeroes the discount, received, deposit and total-pay figures and
            // always shows the creation time, which overrides the reprint choice above.
            if (template.IsRefund)
            {
                orderDiscount= 0;
                receivedAmount= 0;
                deposit= 0;
                totalPay = 0;
                currentTime = pendingOrder.CreatedDateTime;
            }


            // The template gets totalPay (order total plus deposit) and receivedAmount plus
            // deposit. With payments of 25 and deposit 5, both are 30.
            template.SetTemplate(userOption.GetChitPrinterSize(), title, cashier, customer, "0", guiders,
                tableId, pendingOrder.PeopleCount,
                totalPay, receivedAmount + deposit, string.Empty, string.Empty
                , pendingOrder.Remark, productAmount, pendingOrder.Discount, productCount, orderDiscount, takeoutBagAmount, serviceFree, currentTime);
            template.SetDataAdapter(pendingOrder);
            template.OpenTableCashierUid = model.TableStatuses?.FirstOrDefault()?.OpenTableCashierUid;
            template.OrderOperationName= model.ClientPrintData.BillData.OrderOperationName;
            // The external order number is set only for Alliance-sourced orders that carry a
            // SourceNumber.
            if (pendingOrder.SourceType == PendingOrderSourceType.Alliance && !string.IsNullOrEmpty(pendingOrder.SourceNumber))
            {
                template.WebOrderNo = pendingOrder.SourceNumber;
            }
            template.OrderIdx = pendingOrder.OrderNo;

            
            LoggerFactory.GetLogger().InfoFormat("{0} 压桌单数据准备完成", pendingOrder.Uid);
            ClearPrintSettingCache();
            LoggerFactory.GetLogger().InfoFormat("{0} 压桌单缓存清理完成", pendingOrder.Uid);
            // The static HasNewTemplate flag chooses the queue: the print service factory with a
            // TagBillTicketDataReader, or the AppPrinter ticket queue. Both receive the bill's
            // PrintCount.
            if (PosTouch.Printer.PrintDataReader.TagBillTicketDataReader.HasNewTemplate)
            {
                LoggerFactory.GetLogger().InfoFormat("{0} 发送新版压桌单打印任务", pendingOrder.Uid);
                PrintServiceFactory.Create().AddPrintTask(PrintAction.Ticket, template, model.ClientPrintData.BillData.PrintCount, new TagBillTicketDataReader());
            }
            else
            {
                LoggerFactory.GetLogger().InfoFormat("{0} 发送压桌单打印任务", pendingOrder.Uid);
                AppPrinter.getAppPrinter().AddTicketItem("", template, false, "", "", null, model.ClientPrintData.BillData.PrintCount, true, "", false,false, "", null);
            }
            // The template is cleared only after whichever queue call ran has returned.
            template.ClearTemplate();
        }
    }
}
