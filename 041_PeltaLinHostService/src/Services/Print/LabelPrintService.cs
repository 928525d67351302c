/*
 * Label printing runs on a background thread. BuildAndSend captures the caller's trace id and
 * starts a new thread, which reapplies the id inside a fresh call-stack context and runs
 * DoPrintTag. BuildAndSend then returns success at once, so print failures are only logged.
 * DoPrintTag drops the job according to the print entry and the page settings, then takes one of
 * two paths. With a ticket it attaches product records to the ticket items and prints them.
 * Without one it converts the first pending order's items and prints them with the customer and
 * table looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;

namespace PeltaLin.HostService.Services.Print
{
    /// <summary>
    /// 标签打印
    /// </summary>
    public class LabelPrintService : OfflinePrintReceiptService
    {
        /// <summary>
        /// Each new service instance fetches the shared app printer and calls DoTagPrint(false) on
        /// it once.
        /// </summary>
        public LabelPrintService()
        {
            var appPrinter = AppPrinter.getAppPrinter();
            appPrinter.DoTagPrint(false);
        }

        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {
            // The trace id is read on the calling thread and reapplied inside the new context, so
            // logs from the background job carry the caller's trace id.
            string traceId = CallStackContext.current?.GetTraceIdWithInit();
            // The thread is started and not joined. Any exception is caught inside it and logged
            // with the serialized request, so nothing escapes the thread.
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                try
                {
                    CallStackContext.Open(() =>
                    {
                        CallStackContext.current?.SetTraceId(traceId);
                        DoPrintTag(model);
                    });
                }
                catch (Exception e)
                {
                    LoggerFactory.GetLogger().Error($"【主分机】标签打印请求:{PeltaLin.HostExtension.Common.JsonHelper.ToJson(model)},异常.",e);
                }
            })).Start();
            // Success is returned before printing has run, whatever the outcome of the background
            // job.
            return ActionResponse.Success(3501, "");
        }

        private void DoPrintTag(PrintReceiptRequestModel model)
        {
            // A missing model, print data or label data ends the job silently, without a log
            // entry.
            if (!(model != null && model.ClientPrintData != null && model.ClientPrintData.CashierLabelData != null))
            {
                return;
            }
            this.ClearPrintSettingCache();

            var cashierLabelData = model.ClientPrintData.CashierLabelData;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // 点单打印
            if (model.ClientPrintData.CashierLabelData.PrintEntry == 0)
            {
                // Entry 0 proceeds only when LabelPrintInOrderPage is "1". An absent setting
                // defaults to "1", so printing is on unless the setting is changed. A PrintEntry
                // other than 0 or 1 skips every setting check.
                if (systemSettingRepository.GetValue(SystemSettingKey.LabelPrintInOrderPage, "1") != "1")
                {
                    return;
                }
            }
            else if (model.ClientPrintData.CashierLabelData.PrintEntry == 1)
            {
                // For entry 1, a ticket with hang-order temp uids returns here whenever order-page
                // printing is "1". Such tickets reach the pending-page check below only when the
                // order-page setting is off.
                if (cashierLabelData.Ticket?.hangOrderTempUids?.Any()==true)
                {
                    if (systemSettingRepository.GetValue(SystemSettingKey.LabelPrintInOrderPage, "1") == "1")
                    {
                        return;
                    }
                }
                // 挂单打印
                if (systemSettingRepository.GetValue(SystemSettingKey.LabelPrintInPendingOrderPage, "1") != "1")
                {
                    return;
                }
            }
            // A present Ticket selects the ticket path. Otherwise the job is built from
            // model.PendingOrderExtends.
            if (cashierLabelData.Ticket != null)
            {
                if (cashierLabelData.PrintTicketItems == null || cashierLabelData.PrintTicketItems.Count() == 0)
                {
                    LoggerFactory.GetLogger().InfoFormat($"{cashierLabelData.Ticket.UId} 打印商品数据为空");
                    return;
                }

                var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);

                // All product uids are looked up in one call. A null result becomes an empty list,
                // so the loop still runs and gives each item a null SdkProduct.
                var products = productRepository.GetPoductListByUids(cashierLabelData.PrintTicketItems.Select(T => T.ProductUId)) ?? new List<Product>();
                foreach (var item in cashierLabelData.PrintTicketItems)
                {
                    // An item whose product is not found gets null. If several products share a
                    // uid, the first one is used.
                    var uiLabelItemViewModel = products.FirstOrDefault(T => T.uId == item.ProductUId);
                    item.SdkProduct = uiLabelItemViewModel;
                }
                var cashierLabelController = new PosTouch.P.CashierLabelController();
                cashierLabelController.Print(cashierLabelData.Ticket, cashierLabelData.PrintTicketItems.ToList());
            }
            else
            {
                if (model.PendingOrderExtends == null)
                {
                    LoggerFactory.GetLogger().Info($"打印数据为空");
                    return;
                }
                // Only the first pending-order entry is printed; any further entries are ignored.
                var pendingOrderExtend = model.PendingOrderExtends.FirstOrDefault();
                var order = pendingOrderExtend.Order;
                if (order == null)
                {
                    LoggerFactory.GetLogger().Info("挂单数据为空");
                    return;
                }
                var items = pendingOrderExtend.Items;
                if (items == null || items.Count() == 0)
                {
                    LoggerFactory.GetLogger().InfoFormat($"{order.Uid} 挂单商品数据为空");
                    return;
                }
                // When CustomerUid is 0 or below, or the query returns no data, the controller
                // receives an empty Customer rather than null.
                var actualCustomer = new Customer();
                var customerUid = model.ClientPrintData.CashierLabelData.CustomerUid;
                if (customerUid > 0)
                {
                    var customerServices = ObjectsContainer.GetObject<PeltaLin.Domain.Services.ICustomerServices>(false);
                    var customerResponse = customerServices.QueryCustomerByUid(customerUid);
                    var rList = customerResponse?.data;
                    if (rList != null) actualCustomer = rList;
                }
                // 桌台信息
                var tableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>(false);
                var actualTable = tableRepository.GetRestaurantTableByUId(order.TableUid);

                var pendingOrderService = ObjectsContainer.GetObject<PeltaLin.Domain.Services.IPendingOrderServices>(false);
                var vTicketItems = new List<V_TicketItem>();
                if (model.ClientPrintData.CashierLabelData.PrintPendingOrderItemUids != null && model.ClientPrintData.CashierLabelData.PrintPendingOrderItemUids.Count() > 0)
                {
                    var printPendingOrderItemUids = model.ClientPrintData.CashierLabelData.PrintPendingOrderItemUids;
                    // With explicit uids, only the listed items are converted, minus the
                    // place-order remark product and the free-tip product. For example, listing
                    // item A and the remark prints just A. Without a list, every item except those
                    // two is converted.
                    vTicketItems = pendingOrderService.ConvertPendingOrderItemToVTicketItem(items.Where(T => printPendingOrderItemUids.Contains(T.Uid) &&T.ProductUid!=POSConstant.PlaceOrderRemarkProductUid && T.ProductUid != POSConstant.FreeTipUid)?.ToList());
                }
                else
                {
                    vTicketItems = pendingOrderService.ConvertPendingOrderItemToVTicketItem(items.Where(T => T.ProductUid != POSConstant.PlaceOrderRemarkProductUid && T.ProductUid != POSConstant.FreeTipUid)?.ToList());
                }

                // If filtering leaves nothing to print, the job ends with a log entry naming the
                // order uid.
                if (vTicketItems == null || vTicketItems.Count == 0)
                {
                    LoggerFactory.GetLogger().InfoFormat($"{order.Uid} 打印商品数据为空");
                    return;
                }
                var cashierLabelController = new PosTouch.P.CashierLabelController();
                cashierLabelController.Print(pendingOrderExtend, actualTable, actualCustomer, model.ClientPrintData.CashierLabelData.Tablet, vTicketItems);
            }
        }
    }
}
