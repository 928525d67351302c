/*
 * Builds print requests for a table's order and hands them to the host. Every entry point checks
 * the order and the items, uses CreateRequest to make a request for a single order, fills in the
 * part of ClientPrintData for one kind of print (kitchen, label or bill), and passes the request
 * to Send. Send asks the host action to print and turns every failure into a logged error and a
 * false return, so callers only see a bool. The kitchen variants differ in whether the kitchen
 * display is told and whether the remote kitchen print setting is checked first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The prints of a table's order: kitchen tickets (and the kitchen display), dish labels and bills. The
    /// till does not print them itself: it hands the order and what to print to the host (print receipt
    /// action), whose print services lay them out on the kitchen, label and bill printers.
    /// </summary>
    public static class ChineseFoodOrderPrintManager
    {
        /// <summary>
        /// What a kitchen ticket says about its dishes (new order, added, changed, returned, moved ...).
        /// </summary>
        public enum KitchenPrintFlag
        {
            /// <summary>
            /// These enum values are not what goes on the ticket; ToKitchenTicketFlag turns each
            /// one into the number the host receives.
            /// </summary>
            Default = 0,
            Normal,
            Prepare,
            Append,
            Modify,
            Weight,
            Refund,
            Delete,
            ChangeTable,
            ItemsChangeTable,
            Wait,
            Call,
            Urge,
            Serve,
            Reprint,
            Immediately
        }

        /// <summary>
        /// The flag of a kitchen ticket sent for dishes put in a state (wait, call up, rush, served ...).
        /// </summary>
        public static KitchenPrintFlag GetKitchenPrintFlag(DishesStatus dishesStatus)
        {
            switch (dishesStatus)
            {
                case DishesStatus.DelayedProduction:
                    return KitchenPrintFlag.Wait;
                case DishesStatus.UrgentProduction:
                    return KitchenPrintFlag.Urge;
                case DishesStatus.InProduction:
                    return KitchenPrintFlag.Call;
                case DishesStatus.ServeOfFood:
                    return KitchenPrintFlag.Serve;
                case DishesStatus.RePrint:
                    return KitchenPrintFlag.Reprint;
                case DishesStatus.已取消:
                    return KitchenPrintFlag.Immediately;
                default:
                    return KitchenPrintFlag.Default;
            }
        }

        /// <summary>
        /// The number the kitchen ticket prints its heading by (【追加单】, 【改单】, 【退菜单】, 【换桌】 ...).
        /// </summary>
        internal static int ToKitchenTicketFlag(KitchenPrintFlag flag)
        {
            switch (flag)
            {
                case KitchenPrintFlag.Append:
                    return 4;
                case KitchenPrintFlag.Modify:
                case KitchenPrintFlag.Weight:
                    return 3;
                case KitchenPrintFlag.Refund:
                    return 12;
                case KitchenPrintFlag.Delete:
                    return 1;
                case KitchenPrintFlag.ChangeTable:
                    return 8;
                case KitchenPrintFlag.ItemsChangeTable:
                    return 10;
                case KitchenPrintFlag.Wait:
                    return 5;
                case KitchenPrintFlag.Call:
                    return 6;
                case KitchenPrintFlag.Urge:
                    return 2;
                case KitchenPrintFlag.Serve:
                    return 9;
                case KitchenPrintFlag.Reprint:
                    return 7;
                case KitchenPrintFlag.Immediately:
                    return 14;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Kitchen tickets of the dishes (all dishes of the order when none are given) and the kitchen display.
        /// </summary>
        public static bool DoKitchenPrintAndKitchenDisplay(PendingOrderExtend pendingOrderExtend, Customer customer, KitchenPrintFlag flag, KitchenOrderState kitchenOrderState,
            string tableInfo, List<PendingOrderItem> printItems, string systemNotice, ChangeTableInfo changeTableInfo = null, string refundRemark = "")
        {
            return SendKitchenPrint(pendingOrderExtend, customer, flag, kitchenOrderState, tableInfo, printItems, systemNotice, changeTableInfo, refundRemark, true);
        }

        /// <summary>
        /// As DoKitchenPrintAndKitchenDisplay, when kitchen printing of the tables is on (Restaurant_System_Remote_Kitchen_Print, on by default).
        /// </summary>
        public static bool DoKitchenPrintAndKitchenDisplayWithCheck(PendingOrderExtend pendingOrderExtend, Customer customer, KitchenPrintFlag flag, KitchenOrderState kitchenOrderState,
            string tableInfo, List<PendingOrderItem> printItems, string systemNotice, ChangeTableInfo changeTableInfo = null, string refundRemark = "")
        {
            if (!IsKitchenPrintEnabled())
            {
                return false;
            }
            return DoKitchenPrintAndKitchenDisplay(pendingOrderExtend, customer, flag, kitchenOrderState, tableInfo, printItems, systemNotice, changeTableInfo, refundRemark);
        }

        /// <summary>
        /// Kitchen tickets only (the kitchen display is not told).
        /// </summary>
        public static bool DoKitchenPrint(KitchenPrintFlag flag, PendingOrderExtend pendingOrderExtend, Customer customer, string tableInfo, List<PendingOrderItem> printItems,
            string systemNotice, bool isNotPrintItems, string refundRemark)
        {
            return SendKitchenPrint(pendingOrderExtend, customer, flag, KitchenOrderState.Normal, tableInfo, printItems, systemNotice, null, refundRemark, false, isNotPrintItems);
        }

        /// <summary>
        /// Only the exact value "1" counts as on, and an absent setting reads as "1". The
        /// repository is fetched without the optional flag used by the other lookups in this class.
        /// </summary>
        internal static bool IsKitchenPrintEnabled()
        {
            return ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.Restaurant_System_Remote_Kitchen_Print, "1") == "1";
        }

        /// <summary>
        /// The kitchen print request of the order's dishes (null when there is no order or no dish to print).
        /// </summary>
        internal static PrintReceiptRequestModel BuildKitchenPrintRequest(PendingOrderExtend pendingOrderExtend, Customer customer, KitchenPrintFlag flag, KitchenOrderState kitchenOrderState,
            string tableInfo, List<PendingOrderItem> printItems, string systemNotice, ChangeTableInfo changeTableInfo, string refundRemark, bool isNoticeKds, bool isNotPrintItems, string cashierName)
        {
            if (pendingOrderExtend?.Order == null)
            {
                return null;
            }
            var items = (printItems ?? pendingOrderExtend.Items?.ToList() ?? new List<PendingOrderItem>()).Where(o => o != null).ToList();
            if (items.Count == 0 && !isNotPrintItems)
            {
                return null;
            }
            var request = CreateRequest(pendingOrderExtend);
            request.ClientPrintData = new ClientPrintData
            {
                KitchenPrintData = new ClientPrintData_KitchenPrint
                {
                    TableInfo = tableInfo,
                    CashierName = cashierName,
                    SystemNotice = systemNotice,
                    CustomerName = customer?.Name,
                    CustomerTel = customer?.Tel,
                    DateTime = DateTime.Now,
                    Flag = ToKitchenTicketFlag(flag),
                    ProductItems = items,
                    IsNotPrintItems = isNotPrintItems,
                    IsNoticeKDS = isNoticeKds,
                    KitchenOrderState = kitchenOrderState,
                    ChangeTableInfo = changeTableInfo,
                    RefundRemark = refundRemark,
                    OpenTableCashierUid = pendingOrderExtend.Order.CashierUid
                }
            };
            return request;
        }

        private static bool SendKitchenPrint(PendingOrderExtend pendingOrderExtend, Customer customer, KitchenPrintFlag flag, KitchenOrderState kitchenOrderState,
            string tableInfo, List<PendingOrderItem> printItems, string systemNotice, ChangeTableInfo changeTableInfo, string refundRemark, bool isNoticeKds, bool isNotPrintItems = false)
        {
            // The cashier's name is read when the print is sent, not when the order was made.
            var request = BuildKitchenPrintRequest(pendingOrderExtend, customer, flag, kitchenOrderState, tableInfo, printItems, systemNotice, changeTableInfo, refundRemark, isNoticeKds, isNotPrintItems, GetCashierName());
            return Send(request, "厨打");
        }

        /// <summary>
        /// Labels of the dishes (all dishes of the order when none are given).
        /// </summary>
        public static bool PrintTag(PendingOrderExtend pendingOrderExtend, RestaurantTable table, Customer customer, string tableInfo, List<PendingOrderItem> printItems)
        {
            if (pendingOrderExtend?.Order == null)
            {
                return false;
            }
            var items = printItems ?? pendingOrderExtend.Items?.ToList() ?? new List<PendingOrderItem>();
            if (items.Count == 0)
            {
                return false;
            }
            var request = CreateRequest(pendingOrderExtend);
            request.ClientPrintData = new ClientPrintData
            {
                CashierLabelData = new ClientPrintData_CashierLabelPrint
                {
                    Tablet = string.IsNullOrEmpty(tableInfo) ? table?.Name : tableInfo,
                    CustomerUid = customer?.UId ?? 0,
                    PrintPendingOrderItemUids = items.Select(o => o.Uid).ToList()
                }
            };
            return Send(request, "标签");
        }

        /// <summary>
        /// The bill of the order (the pre-order bill while the table is still seated; printData tells what was
        /// paid already).
        /// </summary>
        public static bool PrintBill(PendingOrderExtend pendingOrderExtend, RestaurantTable table, Customer customer, string tableInfo, List<PendingOrderItem> printItems,
            bool isRePrint, bool isPreview, string remark, BillPrintRequestData printData)
        {
            if (pendingOrderExtend?.Order == null)
            {
                return false;
            }
            var request = CreateRequest(pendingOrderExtend);
            request.IsRePrint = isRePrint;
            request.ClientPrintData = new ClientPrintData
            {
                BillData = new ClientPrintData_BillPrint
                {
                    CashierUid = GetCashierUid(),
                    CustomerUid = customer?.UId ?? pendingOrderExtend.Order.CustomerUid,
                    ServiceFee = pendingOrderExtend.Order.ServiceFee,
                    Tablet = string.IsNullOrEmpty(tableInfo) ? table?.Name : tableInfo,
                    PrintCount = 1,
                    IsRefund = printData?.IsRefund ?? false
                }
            };
            return Send(request, "账单");
        }

        /// <summary>
        /// The refund bill of the dishes returned from the order.
        /// </summary>
        public static bool PrintRefundBill(string tableInfo, PendingOrderExtend pendingOrderExtend, List<PendingOrderItem> refundItems, Customer customer, string remark)
        {
            if (pendingOrderExtend?.Order == null || refundItems == null || refundItems.Count == 0)
            {
                return false;
            }
            var refundOrder = new PendingOrderExtend
            {
                Order = pendingOrderExtend.Order,
                Items = refundItems,
                Payments = pendingOrderExtend.Payments
            };
            var request = CreateRequest(refundOrder);
            request.ClientPrintData = new ClientPrintData
            {
                BillData = new ClientPrintData_BillPrint
                {
                    CashierUid = GetCashierUid(),
                    CustomerUid = customer?.UId ?? pendingOrderExtend.Order.CustomerUid,
                    Tablet = tableInfo,
                    PrintCount = 1,
                    OrderOperationName = string.IsNullOrEmpty(remark) ? "退菜".Localize() : remark,
                    IsRefund = true,
                    RefundTime = DateTime.Now
                }
            };
            return Send(request, "退菜单");
        }

        /// <summary>
        /// The dining receipt of a (merged) table group: the bill of each of its orders.
        /// </summary>
        public static void PirntTicket(long groupUid)
        {
            var orders = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderExtendByTableStatusGroupUid(groupUid);
            if (orders == null)
            {
                return;
            }
            var tableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            foreach (var order in orders.Where(o => o?.Order != null))
            {
                var table = tableRepository.GetRestaurantTableByUId(order.Order.TableUid);
                PrintBill(order, table, null, table?.Name, null, false, false, null, null);
            }
        }

        /// <summary>
        /// Every request carries exactly one order and its table state. The user id is 0 when there
        /// is no account. Callers have already checked that Order is not null.
        /// </summary>
        private static PrintReceiptRequestModel CreateRequest(PendingOrderExtend pendingOrderExtend)
        {
            return new PrintReceiptRequestModel
            {
                UserId = SecurityContext.Account?.UserIdInt ?? 0,
                FromDeviceId = PosClientContext.DeviceId,
                PendingOrderUids = new List<long> { pendingOrderExtend.Order.Uid },
                TableStatusUids = new List<long> { pendingOrderExtend.Order.TableStatusUid },
                PendingOrderExtends = new List<PendingOrderExtend> { pendingOrderExtend }
            };
        }

        /// <summary>
        /// A null request, which comes from BuildKitchenPrintRequest's empty cases, returns false
        /// without a log entry. A missing host action or a failed print is logged asynchronously,
        /// not shown to the user, and returns false.
        /// </summary>
        private static bool Send(PrintReceiptRequestModel request, string printName)
        {
            if (request == null)
            {
                return false;
            }
            string msg;
            var hostAction = ObjectsContainer.GetObject<IBaseClientAction>(false);
            if (hostAction == null)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("{0}打印请求失败：{1}".Localize(), printName.Localize(), "主机打印服务未初始化".Localize()));
                return false;
            }
            if (!hostAction.Print(request, out msg))
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("{0}打印请求失败：{1}".Localize(), printName.Localize(), msg));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives "Name/JobNumber": name A with job number 12 gives "A/12". Gives an empty string
        /// when there is no cashier.
        /// </summary>
        private static string GetCashierName()
        {
            var cashier = SecurityContext.Cashier;
            return cashier == null ? string.Empty : cashier.Name + "/" + cashier.JobNumber;
        }

        private static long GetCashierUid()
        {
            return SecurityContext.Cashier?.UId ?? 0;
        }
    }
}
