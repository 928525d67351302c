/*
 * Handles online (socket) orders in the product-order form: notifying the kitchen, turning an
 * order into a hang ticket, and cashiering it either straight away or through a payment screen.
 * The lowercase entry points execCashier and gotoCashier run their work under
 * WaitingWorkerThread.Lock with a progress dialog when the form is visible, and call it directly
 * otherwise. Both first ask the server, through CheckSocketOrderStatus, whether the order was
 * already cashiered. An order that was cashiered is only marked with state 4 through
 * CompleteSocketOrder. A new one gets tickets built by addTicket, is submitted or paid, and then
 * has its list refreshed through _ucExtendList. fromPreToHangOrder instead writes
 * GlobalProperty.CURRENTTICKET and CURRENTCUSTOMER and closes the form with DialogResult.Retry.
 */
using log4net;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch;
using PosTouch.AppControl;
using PosTouch.ViewModels.Payments;
using PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch.ProductOrder
{
    public partial class frmProductOrder : BaseForm
    {
         /// <summary>
         /// IsKitchen == 1 means the kitchen was already notified. The prompt is skipped only when
         /// the KitchenPrinter_PrintConfirm setting is "1" and the order has not been notified yet,
         /// so a reprint always asks the user first.
         /// </summary>
         private void kitchenPrinter(SocketOrder order, bool isRetry) {
            var alreadyNotifiedKitchen = order.IsKitchen == 1;
            var confirmMessage = alreadyNotifiedKitchen ? PeltaLin.LocalizeExtensions.Localize("本单据已经通知过厨房，确认需要再次通知厨房？") : PeltaLin.LocalizeExtensions.Localize("确认打印本单据所有品项通知到厨房？");

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            bool cookPrintConfirm = systemSettingRepository.EqualsValue(SystemSettingKey.KitchenPrinter_PrintConfirm, "1");

            // Because of the short-circuit, the dialog is shown only when the automatic-confirm
            // condition is false.
            if ((cookPrintConfirm && !alreadyNotifiedKitchen) || AppMessageBox.Show(confirmMessage, PeltaLin.LocalizeExtensions.Localize("厨打确认"), PeltaLin.LocalizeExtensions.Localize("通知厨房"), PeltaLin.LocalizeExtensions.Localize("不用了"), null) == DialogResult.OK) {
                SocketManager.DoKitchenPrinter(order, isRetry);

                // The order is flagged, prepared and persisted only on its first kitchen print, so
                // reprints do not send PrepareOrder again.
                if (!alreadyNotifiedKitchen) {
                    order.IsKitchen = 1;
                    SocketManager.PrepareOrder(SecurityContext.Account, order.OrderNO);
                    SocketManager.ModifySocketOrderIsKitchen(order.Id, 1);
                }
            }
        }

        /// <summary>
        /// Converts the order and its items into a V ticket and hands it to the main screen as the
        /// current ticket. Nothing changes when the order has no items, or when any item carries
        /// the CUSTOMER_PASS_PRODUCT_DISCOUNT discount type.
        /// </summary>
        private void fromPreToHangOrder(SocketOrder order) {
            List<TicketPayment> tpms = null;
            var ticket = SocketManager.ConvertSocketOrderToTicket(new List<SocketOrder>() { order }, out tpms);
            var socketOrderItems = SocketOrderItemManager.GetSocketOrderItemByOrderId(order.Id);
            if (socketOrderItems != null && socketOrderItems.Count > 0) {
                var items = new List<TicketItem>();
                foreach (var item in socketOrderItems) {
                    // The check runs inside the conversion loop, so items already converted are
                    // discarded when a later item fails it and the method returns.
                    if (!string.IsNullOrEmpty(item.DiscountTypes) && item.DiscountTypes.Contains("CUSTOMER_PASS_PRODUCT_DISCOUNT")) {
                        AppMessageBox.Show(Localize("该网单已参与促销活动，无法转挂单！"), FormStartPosition.CenterScreen, null);
                        return;
                    }
                    items.AddRange(SocketManager.ConvertSocketOrderItemToTicketItemWithProductBatch(item, ticket.UId, ticket.Datetime));
                }
                var hangOrder = VTicketManager.ConvertTicketToV(ticket, items);

                // A point deduction is carried over as a free payment, built from the points used
                // and their money value.
                if (order.PointToMoney > 0) {
                    hangOrder.FreePayment = new V_FreePayment(order.UsedPoint, order.PointToMoney);
                }

                hangOrder.FromWebOrderUId = order.Id;
                GlobalProperty.CURRENTTICKET = hangOrder;
                GlobalProperty.CURRENTCUSTOMER = ticket.SdkCustomer;
                // Retry, not OK, tells the caller to switch to the hang-order ticket that was just
                // placed in GlobalProperty.
                this.DialogResult = DialogResult.Retry;
            }
        }

        /// <summary>
        /// A lambda cannot capture out parameters, so ExecCashier writes into locals, and those are
        /// copied back after the lock returns.
        /// </summary>
        private bool ExecCashierWithDialog(SocketOrder order, QueryProductOrderInfo socketOrderInfo, bool selectPrint, out bool isExistOrder, out StoreJsonResult sjr, out List<Ticket> ticketList, out string msg)
        {
            var _isExistOrder = false;
            StoreJsonResult _sjr = null;
            var _ticketList = new List<Ticket>();
            var _msg = "";
            var result = WaitingWorkerThread.Lock(Localize("在线订单收银"), Localize("系统正在处理在线订单收银，请稍后..."), () => ExecCashier(order, socketOrderInfo, selectPrint, out _isExistOrder, out _sjr, out _ticketList, out _msg),  0, false, true);
            isExistOrder = _isExistOrder;
            sjr = _sjr;
            ticketList = _ticketList;
            msg = _msg;
            return result;
        }

        /// <summary>
        /// Sets state 4 in the socket order store and in productOrderRepository. endCashier is
        /// marshalled onto the UI thread of _ucExtendList because this can run on a worker thread.
        /// </summary>
        private void CompleteSocketOrder(string orderNo)
        {
            SocketManager.ModifySocketOrderState(orderNo, 4);
            _ucExtendList.SyncInvoke(() => endCashier());

            productOrderRepository.ModifyStatusByProductOrderUid(new ProductOrderStatus()
            {
                OrderNo = orderNo,
                Status = 4
            });
        }

        /// <summary>
        /// Returns true without making a ticket when the web order number already exists locally or
        /// on the server. Returns false when the server check fails or no ticket is built.
        /// Otherwise it builds the tickets, uses up the order sequence, submits the tickets and
        /// refreshes the list.
        /// </summary>
        private bool ExecCashier(SocketOrder order, QueryProductOrderInfo socketOrderInfo, bool selectPrint, out bool isExistOrder, out StoreJsonResult sjr, out List<Ticket> ticketList, out String msg)
        {
            msg = "";
            sjr = null;
            isExistOrder = false;
            ticketList = new List<Ticket>();

            isExistOrder = TicketManager.GetTicketByWebOrderNo(order.OrderNO) != null; /* 由于只是对本地订单列表数据是否存在做了判断，可能本地订单列表不修改状态，就会导致重复收银 */

            if (isExistOrder)
            {
                CompleteSocketOrder(order.OrderNO);
                return true;
            }

            // isExistOrder is overwritten here by the server's answer, so after this line it
            // reflects the server state and not the local one.
            sjr = SocketManager.CheckSocketOrderStatus(SecurityContext.Account, order.OrderNO, order.SourceType, out isExistOrder);

            if (sjr.Status == Status.success)
            {
                if (isExistOrder)
                { //对本地订单列表数据是否存在做了判断，对云端是否存在另做判断

                    CompleteSocketOrder(order.OrderNO);
                    return true;
                }
                else
                {

                    var isSubmitOnline = false;

                    List<TicketPayment> tpms = new List<TicketPayment>();

                    if (order.guiderUid > 0)
                    {
                        var salesLadys = GuiderManager.GetGuiderByUId(order.guiderUid);
                        if (salesLadys == null && AppMessageBox.Show(Localize("查找不到导购信息，请前往系统设置操作【手动同步数据】功能！"), PeltaLin.LocalizeExtensions.Localize("系统设置"), PeltaLin.LocalizeExtensions.Localize("确认"), PeltaLin.LocalizeExtensions.Localize("忽略导购")) == DialogResult.OK)
                            return true;
                    }

                    // An empty ticket list is the only failure signal from ticket building, and it
                    // stops the method before the order sequence is used.
                    ticketList = addTicket(order, socketOrderInfo, null);

                    if (ticketList.Count == 0)
                    {
                        msg = Localize("收银失败！");
                        return false;
                    }

                    PeltaLin.Domain.Services.Implementations.TicketSNBuilder.UsedProductOrderSeq(order.OrderNO);//收银成功后，使用订单流水

                    ITicketServices ticketService = ObjectsContainer.GetObject<ITicketServices>(false);
                    // SubmitTicket_new fills msg, so the text shown later can carry the service's
                    // own message.
                    isSubmitOnline = ticketService.SubmitTicket_new(ticketList, out msg, false); //直接提交远程服务器，如果网络不通，会有一定的延时，这里执行不了

                    if (isSubmitOnline)
                    {
                        foreach (var ticket in ticketList)
                        {
                            TicketManager.UpdateTicketSentState(ticket.UId, 0);//上传成功后，标记为已上传
                        }
                    }
                    else
                    {
                        // A failed upload still counts as success because the tickets exist
                        // locally; they are left without the sent mark, and the message is
                        // extended to tell the user the upload will happen later.
                        msg += Localize("，收银已完成，但暂时无法提交到云端，稍后系统将自动提交！");
                        isSubmitOnline = true;
                    }
                    _ucExtendList.SyncInvoke(() => endCashier());

                    return isSubmitOnline;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Prints only after a successful cashiering of an order that did not already exist. On
        /// failure it shows a message and, when the server check failed, passes the server's state
        /// to checkFail.
        /// </summary>
        private bool execCashier(SocketOrder order, QueryProductOrderInfo socketOrderInfo, bool selectPrint = true)
        {
            var execResult = false;
            var canPrint = false;
            var msg = "";
            StoreJsonResult sjr = null;
            var isExistOrder = false;
            var ticketList = new List<Ticket>();

            if (this.Visible)
            {
                execResult = ExecCashierWithDialog(order, socketOrderInfo, selectPrint, out isExistOrder, out sjr, out ticketList, out msg);
            }
            else
            {
                execResult = ExecCashier(order, socketOrderInfo, selectPrint, out isExistOrder, out sjr, out ticketList, out msg);
            }


            if (execResult)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = Localize("在线订单收银成功！");
                }

                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

                // Choosing the print setting: delivery types 1 and 2 use the immediate-delivery
                // setting. Type 3 with a ReservationTime uses the appointment setting. Type 3
                // without one, and every other type, use the on-hold setting. Each defaults to
                // "1", so an unset setting means print.
                if (order.DeliveryType == 1 || order.DeliveryType == 2)
                    canPrint = systemSettingRepository.GetValue(SystemSettingKey.Web_Order_Immediately_Deliveries_Printing, "1") == "1"; //默认打印
                else if (order.DeliveryType == 3)
                { 
                    if (order.ReservationTime != null)
                        canPrint = systemSettingRepository.GetValue(SystemSettingKey.Web_Order_Appointment_Product_Printing, "1") == "1"; //预约品打印
                    else
                        canPrint = systemSettingRepository.GetValue(SystemSettingKey.Web_Order_products_are_on_hold_print, "1") == "1"; //暂放品打印
                }
                else
                { 
                    canPrint = systemSettingRepository.GetValue(SystemSettingKey.Web_Order_products_are_on_hold_print, "1") == "1"; //暂放品打印
                }
            }
            else
            {
                // When the server check succeeded but cashiering still failed, msg keeps the text
                // set by ExecCashier. Otherwise the server's message replaces it.
                if (sjr.Status != Status.success)
                {
                    msg = sjr.GetMsg();

                    checkFail(order, sjr.Result?.State ?? "");
                }

                AppMessageBox.Show(msg);
            }

            // An order that already existed produced no new ticket, so there is nothing to print.
            // After a failure canPrint stays false.
            if (canPrint && !isExistOrder)
            {

                // Only the first ticket is printed, so only its customer is refreshed from the
                // customer service using its CustomerNumber.
                if (ticketList.Count > 0 && !string.IsNullOrEmpty(ticketList[0].CustomerNumber))
                {
                    string strMsg = string.Empty;
                    var sc = CustomerManagerEx.QueryCustomer(SecurityContext.Account, ticketList[0].CustomerNumber, out strMsg, false);
                    if (sc != null && sc.result != null && sc.result.Count > 0)
                    {
                        ticketList[0].SdkCustomer = sc.result[0];
                    }
                }

                // The product order's total amount is passed through null checks and becomes null
                // when the order info is missing.
                if (ticketList.Count > 0)
                    TicketManager.TicketPrinter(Localize("在线订单收银"), ticketList[0], printObtainedPoints: false, "", false, null, null, 0, socketOrderInfo?.result?.productOrder?.TotalAmount);
            }

            return execResult;
        }

        /// <summary>
        /// Same wrapping pattern as ExecCashierWithDialog: out parameters go through locals because
        /// the lambda cannot capture them.
        /// </summary>
        private bool GotoCashierWithDialog(SocketOrder order, QueryProductOrderInfo socketOrderInfo, out StoreJsonResult sjr, out bool isExistOrder) {
            StoreJsonResult r = null;
            isExistOrder = false;
            var tempIsExistOrder = false;
            var result = WaitingWorkerThread.Lock(Localize("网络订单收银"), Localize("系统正在处理网络订单收银，请稍后..."), () => GotoCashier(order, socketOrderInfo, out r, out tempIsExistOrder),  0, false, true);
            sjr = r;
            isExistOrder = tempIsExistOrder;
            return result;
        }

        /// <summary>
        /// Only asks the server whether the order can be cashiered; building the ticket and taking
        /// payment happen in gotoCashier.
        /// </summary>
        private bool GotoCashier(SocketOrder order, QueryProductOrderInfo socketOrderInfo, out StoreJsonResult sjr, out bool isExistOrder) {
            isExistOrder = false;
            sjr = SocketManager.CheckSocketOrderStatus(SecurityContext.Account, order.OrderNO, order.SourceType, out isExistOrder);

            return sjr.Status == Status.success;
        }

        /// <summary>
        /// Takes payment interactively, unlike execCashier. An existing order is completed. A
        /// payable order is turned into a ticket and sent to a payment flow. A failed check shows
        /// the server message.
        /// </summary>
        private void gotoCashier(SocketOrder order, QueryProductOrderInfo socketOrderInfo)
        {
            var msg = "";
            StoreJsonResult sjr = null;
            var isExistOrder = false;
            bool result;
            
            if (this.Visible)
            {
                result = GotoCashierWithDialog(order, socketOrderInfo, out sjr, out isExistOrder);
            }
            else
            {
                result = GotoCashier(order, socketOrderInfo, out sjr, out isExistOrder);
            }

            if (isExistOrder)
            {
                CompleteSocketOrder(order.OrderNO);
            }
            else if (result)
            {
                Ticket ticket;
                List<TicketItem> tItems;
                List<TicketPayment> tpms;
                addTicket(order, null, out ticket, out tItems, out tpms);

                // If a window with the localized collection title is already open, the method
                // returns before showing a second payment screen, and the built ticket is dropped.
                if (NativeMethods.FindWindow(null, Localize("收款")) != System.IntPtr.Zero)
                {
                    return; 
                }

                // The cash payment, matched by its localized or English name, is removed from the
                // list passed to frmCashier.
                var cash = tpms.Find(T => T.PayMethod == Localize("现金") || T.PayMethod == "Cash");
                if (cash != null)
                {
                    tpms.Remove(cash);
                }
                var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                // The bakery theme 5 setting and the appointment industry version both use the
                // payment event with a SocketOrderPaymentCaculateContext. Every other setup opens
                // frmCashier as a dialog.
                if (userConfigRepository.EqualsValue(UserConfigKeys.IndustryExtender_BakeryTheme5, "1") || PosClientContext.IndustryVersion == IndustryVersion.IndustryVersionAppointment)
                {
                    var paymentContext = new SocketOrderPaymentCaculateContext(ConvertTicketToVTicket(ticket, tItems), ticket.SdkCustomer ?? new Customer(), ticket.TicketGaintPoint);
                    var paymentArgs = new PeltaLin.Domain.Events.StoreOrderRequestPaymentArgs(paymentContext, PaymentEntrance.Default) { OwnerHandle = this.Handle };
                    new PeltaLin.Domain.Events.StoreOrderRequestPaymentEvent().RaiseEvent(paymentArgs);
                    // In this path the order is marked with state 4 and the list is refreshed only
                    // when the payment succeeded.
                    if (paymentArgs.IsSuccessed)
                    {
                        order.State = 4;
                        SocketManager.ModifySocketOrderState(order.OrderNO, 4);

                        productOrderRepository.ModifyStatusByProductOrderUid(new ProductOrderStatus()
                        {
                            OrderNo = order.OrderNO,
                            Status = 4
                        });
                        _ucExtendList.SyncInvoke(() => endCashier());
                    }
                }
                else
                {
                    using (var frmCashier = new frmCashier())
                    {
                        frmCashier.TopLevel = true;
                        frmCashier._FromWebOrder = ticket;
                        frmCashier.CurrentCustomer = ticket.SdkCustomer ?? new Customer();
                        frmCashier._FromWebOrderItem = tItems;
                        frmCashier._FromWebOrderPayments = tpms;

                        if (frmCashier.ShowDialogEx() == DialogResult.OK)
                        {
                            order.State = 4;
                            SocketManager.ModifySocketOrderState(order.OrderNO, 4);

                            productOrderRepository.ModifyStatusByProductOrderUid(new ProductOrderStatus()
                            {
                                OrderNo = order.OrderNO,
                                Status = 4
                            });
                        }
                    }
                    // Unlike the event path, the list is refreshed whenever the dialog closes,
                    // whether or not payment was made.
                    _ucExtendList.SyncInvoke(() => endCashier());
                }
            }
            else
            {
                if (sjr.Status != Status.success)
                {
                    msg = sjr.GetMsg();
                    checkFail(order, sjr.Result?.State ?? "");
                }
                AppMessageBox.Show(msg);
            }
        }

        /// <summary>
        /// Builds the view ticket used by the payment context. Header fields are copied, and each
        /// ticket item becomes a V_TicketItem with its price, discount, guider, package and tag
        /// data.
        /// </summary>
        private V_Ticket ConvertTicketToVTicket(Ticket ticket, List<TicketItem> tItems)
        {
            var vticket = new V_Ticket();
            List<V_TicketItem> vtItems = new List<V_TicketItem>();
            vticket.Coupons = new List<PromotionCoupon>();
            vticket.TotalAmount = ticket.TotalAmount;
            vticket.Peoples = ticket.Peoples;
            vticket.FromWebOrderNO = ticket.WebOrderNO;
            vticket.ReservationTel = ticket.ReservationTel;
            vticket.AppointmentUid = ticket.AppointmentUid;
            vticket.TabletNO = ticket.TabletNO;
            decimal quantity = 0;
            V_TicketItem vtItem = null;
            List<long> passProductUidList = new List<long>();
            foreach (var ti in tItems)
            {
                quantity += ti.Quantity;
                vtItem = new V_TicketItem();
                // A product missing from the local catalogue gets a placeholder Product built from
                // the item's prices, with a null CustomerPrice taken as 0. The one listed UId gets
                // a different localized name.
                vtItem.BelongProduct = ProductManager.GetProductByUId(ti.ProductUId) ?? ((ti.ProductUId != 999912388869479999L) ? new Product(ti.ProductUId, Localize("无码商品"), ti.SellPrice, ti.CustomerPrice ?? 0) : new Product(ti.ProductUId, Localize("餐位费"), ti.SellPrice, ti.CustomerPrice ?? 0));
                vtItem.CustomerDiscount = ti.CustomerDiscount;
                vtItem.Discount = ti.Discount;
                vtItem.DiscountDetails = ti.discountDetails;
                vtItem.GroupUId = ti.GroupUId;
                vtItem.GuiderList = ti.saleGuiderList;

                if (vtItem.GuiderList != null && (string.IsNullOrEmpty(ticket.orderSource) || ticket.orderSource.ToLower().Contains("ziyin")))
                {
                    if (vtItem.AppliedCustomerPassProductUid > 0 && vtItem.GroupBatchUId > 0 && !passProductUidList.Contains(vtItem.GroupBatchUId))
                    {
                        passProductUidList.Add(vtItem.GroupBatchUId);
                    }
                }

                vtItem.ProductUId = ti.ProductUId;
                vtItem.MatchSceneMarketingRules = ti.MatchSceneMarketingRules?.ToList();
                vtItem.IsCaseProduct = Convert.ToBoolean(ti.IsCaseProduct);
                vtItem.ManualDiscount = 100; //页面调用的默认值
                vtItem.Name = ti.Name;
                vtItem.Price = ti.SellPrice;
                vtItem.PromotionalPrice = ti.RealPrice;
                vtItem.PromotionRuleUId = ti.PromotionRuleUId;
                vtItem.Quantity = ti.Quantity;
                vtItem.Remark = ti.Remark;
                vtItem.BuyPassProductAvailableTimes = ti.buyPassProductAvailableTimes;
                // Tags come from ProductAttribute, deserialized with ToObject into a list of
                // ProductAttribute.
                vtItem.Tags = ti.ProductAttribute.ToObject<List<ProductAttribute>>();
                vtItem.Package = ti.Package;
                if (vtItem.Package != null)
                    vtItem.Package.Uid = ti.PackageUid;
                vtItems.Add(vtItem);
                // Quantity is a running sum over the items; for example, items of 2 and 1.5 give
                // 3.5. With no items the loop never runs, so Items stays null and Quantity keeps
                // its default.
                vticket.Quantity = quantity;
                vticket.Items = vtItems;
            }
            return vticket;
        }


        /// <summary>
        /// Builds the ticket, its payments and its items without checking anything. dicPM is passed
        /// to the ticket conversion, and items are converted with false as the fourth argument,
        /// unlike the three-argument call in fromPreToHangOrder.
        /// </summary>
        private void addTicket(SocketOrder order, Dictionary<string, decimal> dicPM, out Ticket ticket, out List<TicketItem> ticketItems, out List<TicketPayment> tpms) {
            var socketOrderItems = SocketOrderItemManager.GetSocketOrderItemByOrderId(order.Id);
            ticket = SocketManager.ConvertSocketOrderToTicket(new List<SocketOrder>() { order }, out tpms, dicPM);
            ticketItems = new List<TicketItem>();
            if (socketOrderItems != null && socketOrderItems.Count > 0) {
                foreach (var item in socketOrderItems) {
                    ticketItems.AddRange(SocketManager.ConvertSocketOrderItemToTicketItemWithProductBatch(item, ticket.UId, ticket.Datetime, false));
                }
            }
        }
    }
}
