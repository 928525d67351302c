/*
 * Builds and queues a pre-settlement ticket for a pending order, away from the caller's thread.
 * The constructor calls DoTicketPrint on the shared AppPrinter with needRemind set to false.
 * BuildAndSend starts a new thread and returns a success response at once, so the caller never
 * learns whether printing worked. On that thread the trace id is restored, the combo-group
 * products on the main view model are refreshed, and then DoPrintPreOrder runs. DoPrintPreOrder
 * reads the first pending order and the request's PreOrderData, resolves the cashier, customer,
 * guiders and products, fills the shared PreOrderTemp template, hands it to the AppPrinter and
 * then clears it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostService.ViewModels;
using JsonHelper = PeltaLin.Infrastructure.Data.JsonHelper;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;
using PosTouch.P;
using PosTouch.Printer.PrintDataReader;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.HostService.Services.Print
{
    public class PreOrderTicketPrintService : OfflinePrintReceiptService
    {
        public PreOrderTicketPrintService() : base()
        {
            AppPrinter printer = AppPrinter.getAppPrinter();
            printer.DoTicketPrint(needRemind: false);
        }


        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {
            // The trace id is read here on the calling thread, because the new thread opens its
            // own context and only gets the id through SetTraceId.
            var traceId = CallStackContext.current?.GetTraceIdWithInit();
            new System.Threading.Thread(() =>
            {
                try
                {
                    CallStackContext.Open(() =>
                    {
                        CallStackContext.current?.SetTraceId(traceId);
                        MainWindowViewModel.Current.RefreshProductForComboGro();

                        DoPrintPreOrder(model);
                    });
                }
                catch (Exception ex)
                {
                    // Exceptions on the worker thread end here and are only logged together with
                    // the serialized request; they never reach the caller.
                    LoggerFactory.GetLogger().Error($"【主分机】打印请求:{JsonHelper.ToJson(model)},异常.", ex);
                }
            }).Start();
            // Success is returned before the thread has done any work.
            return ActionResponse.Success(3501, string.Empty);
        }

        private void DoPrintPreOrder(PrintReceiptRequestModel model)
        {
            // Requests without pending orders or pre-order data end quietly, with nothing logged
            // and nothing printed; only the first pending order extend is used.
            if (model == null || model.PendingOrderExtends == null || model.PendingOrderExtends.Count() == 0 || model.ClientPrintData == null || model.ClientPrintData.PreOrderData == null)
                return;
            PendingOrderExtend pendingOrderExtend = model.PendingOrderExtends.FirstOrDefault();
            PendingOrder order = pendingOrderExtend.Order;
            var itemList = pendingOrderExtend.Items;

            var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
            var userOption = userOptionRepository.GetInDB();

            var isPaid = model.ClientPrintData.PreOrderData.IsPaid;
            // An empty Title falls back to the fixed default title, and a paid order gets a paid
            // suffix added to it.
            var title = string.IsNullOrEmpty(model.ClientPrintData.PreOrderData.Title) ? "预结单" : model.ClientPrintData.PreOrderData.Title;
            title = isPaid ? title + "（已支付）" : title;
            var cashierUid = model.ClientPrintData.PreOrderData.CashierUid;
            var cashierRepository = ObjectsContainer.GetObject<ICashierRepository>(false);
            var cashier = cashierRepository.GetCashier(cashierUid);
            var customer = new Customer();
            var customerUid = model.ClientPrintData.PreOrderData.CustomerUid;
            // The customer service is queried only when the uid is positive; otherwise, or when
            // the query returns no data, an empty Customer goes on the ticket.
            if (customerUid > 0)
            {
                var customerServices = ObjectsContainer.GetObject<ICustomerServices>(false);
                var responseResult = customerServices.QueryCustomerByUid(customerUid, 0);
                var customerData = responseResult?.data;
                if (customerData != null)
                    customer = customerData;
            }

            var guidersDetail = string.Empty;
            List<SaleGuider> guiders = null;
            // Guiders are stored as JSON on the order. The parsed list is joined with "、" for the
            // detail text and is also set on SaleGuiders later, while SetTemplate itself gets
            // saleGuiders: null.
            if (!string.IsNullOrEmpty(order.Guiders))
            {
                guiders = JsonHelper.ToObject<List<SaleGuider>>(order.Guiders);
                if (guiders != null && guiders.Any())
                {
                    guidersDetail = string.Join("、", guiders.Select(T => T.ToString()));
                }
            }

            var serviceCharge = model.ClientPrintData.PreOrderData.ServiceFee;
            var deposit = order.Deposit ?? 0m;
            var tablet = model.ClientPrintData.PreOrderData.Tablet;

            var preOrderTemp = PreOrderTemp.GetTemplate();
            var setMealCategory = 0; //套餐明细是否打印这个的标记
            var sonTotalAmountForAll = order.TotalAmount;
            var totalAmountTemp = 0m;
            var savingPrice = model.ClientPrintData.PreOrderData.SavingPrice;

            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            // All products are fetched in one batch, and a null result becomes an empty list, so
            // every item then takes the fallback branches below.
            var cachedProducts = productRepository.GetSimpleProductListByUids(itemList.Select(T => T.ProductUid)) ?? new List<Product>();
            foreach (var item in itemList)
            {
                var product = cachedProducts.FirstOrDefault(T => T.uId == item.ProductUid);
                if (product == null)
                {
                    // This uid is built as a seat-fee product from the item's system price,
                    // keeping the item's own name when it has one.
                    if (item.ProductUid == 999912388869479999L)
                    {
                        product = Product.BuildSeatFee(item.SystemPrice, 0);
                        if (!string.IsNullOrEmpty(item.ProductName))
                            product.name = item.ProductName;
                    }
                    else if (item.ProductUid == 88881238886947888L)
                    {
                        // Here the product's amount comes from the request's service charge, not
                        // from the item's price.
                        product = Product.BuildServiceFee(serviceCharge);
                    }
                    else
                    {
                        // Any other unknown item gets a non-barcode placeholder product: a zero
                        // uid is replaced by a fixed uid, a missing barcode or name gets a default
                        // value, all three prices take the item's SellPrice, and the point setting
                        // comes from the user options.
                        product = new Product();
                        product.uId = item.ProductUid == 0 ? 9998L : item.ProductUid;
                        product.barcode = string.IsNullOrEmpty(item.Barcode) ? "NullCodeProduct" : item.Barcode;
                        product.name = string.IsNullOrEmpty(item.ProductName) ? Product.NULL_BARCODE_PRODUCT_NAME : item.ProductName;
                        product.IsNotBarcodeProduct = true;
                        product.NotBarcodeProductType = 1;
                        product.buyPrice = item.SellPrice;
                        product.sellPrice = item.SellPrice;
                        product.customerPrice = item.SellPrice;
                        product.isPoint = userOption.GetNotBarcodeProductPoint();
                    }
                }

                // For example, with SellPrice 10, Quantity 2 and an attribute original total of 3,
                // this adds 23 to the running total that later goes to SetTemplate.
                totalAmountTemp += (item.SellPrice * item.Quantity + item.GetProductAttributeOriginalTotalAmount());
                // The hotpot-base flag is set only when both the order and the item are flagged
                // true; a null on either side counts as false.
                preOrderTemp.AddItem(item, product, setMealCategory, (order.IsHotpotBase == true && item.IsHotpotBaseProduct == true));
            }

            // The product count leaves out the seat-fee and service-fee entries. With 2 dishes of
            // quantity 1.5 plus a service-fee line, for example, it is 3.
            var productCount = itemList.Where(T => T.ProductUid != 88881238886947888L && T.ProductUid != 999912388869479999L).Sum(T => T.Quantity);
            // Each of the two totals has the deposit added. With TotalAmount 100, UnpaidAmount 40
            // and Deposit 20, the values passed are 120 and 80.
            preOrderTemp.SetTemplate(userOption.GetChitPrinterSize(), title, cashier, customer, "0", guidersDetail,
                                    tablet, order.PeopleCount, sonTotalAmountForAll + deposit, (sonTotalAmountForAll - order.UnpaidAmount) + deposit,
                                    string.Empty, string.Empty,
                                    order.Remark, totalAmountTemp, order.Discount,
                                    productCount, savingPrice, order.TaxAmount, serviceCharge,
                                    order.CreatedDateTime, saleGuiders: null);

            preOrderTemp.SetDataAdapter(order);
            preOrderTemp.OpenTableCashierUid = model.TableStatuses?.FirstOrDefault()?.OpenTableCashierUid;

            preOrderTemp.TotalAmountForAll = sonTotalAmountForAll;
            preOrderTemp.IsPaid = isPaid;
            preOrderTemp.SaleGuiders = guiders;
            preOrderTemp.PayMethodForPartialPayment = model.ClientPrintData.PreOrderData.Paymenthod;
            preOrderTemp.DiscountDetails = model.ClientPrintData.PreOrderData.DiscountDetails;
            preOrderTemp.TotalDicount = model.ClientPrintData.PreOrderData.TotalDiscount;
            preOrderTemp.TableNo = pendingOrderExtend.Order.TableUid;
            // The balance payment and deposit are set only when the balance payment is positive.
            // The order's deposit is used first, and the request's deposit is used only when the
            // order's deposit is 0.
            if (model.ClientPrintData.PreOrderData.BalancePayment > 0)
            {
                //预约单余额支付才有
                preOrderTemp.BalancePayment = model.ClientPrintData.PreOrderData.BalancePayment;
                preOrderTemp.deposit = deposit;
                if (deposit == 0)
                {
                    preOrderTemp.deposit = model.ClientPrintData.PreOrderData.Deposit;
                }
            }
            if (model.ClientPrintData.PreOrderData.PartialPayment > 0)
                preOrderTemp.PartialPayment = model.ClientPrintData.PreOrderData.PartialPayment;

            //添加了一个 LineUp_LorroDor 用于打印连台排队
            if (!string.IsNullOrEmpty(model.ClientPrintData.PreOrderData.LorroDorTableInfo))
                preOrderTemp.LineUp_LorroDor = model.ClientPrintData.PreOrderData.LorroDorTableInfo;

            preOrderTemp.RestaurantAreaUid = order.RegionUid;

            //小程序网单域名
            preOrderTemp.StoreWebSizeFullDomain = model.ClientPrintData.PreOrderData.StoreWebSizeFullDomain;

            //编号
            if (order.SourceType == PendingOrderSourceType.BingWanWebOrder &&
                !string.IsNullOrEmpty(order.SourceNumber)) {
                // The web order number is set only for orders from this source type that have a
                // non-empty source number.
                preOrderTemp.WebOrderNo = order.SourceNumber;
            }


            preOrderTemp.AddRefundContent(string.Empty, pendingOrderExtend.RefundItems);

            preOrderTemp.OrderIdx = order.OrderNo;

            this.ClearPrintSettingCache();
            // When the new layout template exists, the ticket goes through the tag ticket path
            // with its own data reader; otherwise it goes through the classic ticket queue.
            if (TagPreOrderTicketDataReader.HasNewTemplate) //新版面单
                AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.PreOrderTicket, preOrderTemp,
                                                        new TagPreOrderTicketDataReader());
            else
                AppPrinter.getAppPrinter().AddTicketItem(string.Empty, preOrderTemp);

            preOrderTemp.ClearTemplate();
        }


    }




}
