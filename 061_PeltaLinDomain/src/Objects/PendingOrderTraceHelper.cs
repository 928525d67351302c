/*
 * Builds and writes trace-log entries for pending orders tied to a table status. LogPendingOrder
 * resolves the logger, falling back to TraceLogger.Current, and calls BuildPendingOrderLog. That
 * method combines a trace id, an event derived from the action, summary business fields, detailed
 * local fields and the message into one entry. Identifiers come from the order first and from the
 * table status as fallback. AddField drops null values, so absent data leaves no key. Logging
 * failures are absorbed and reported as success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;


namespace PeltaLin.Domain.Objects
{
    public static class PendingOrderTraceHelper
    {
        /// <summary>
        /// Maps each trace action to its UsingTable event. Any unlisted value falls back to the
        /// modify-pending-order event.
        /// </summary>
        public static TraceEvent ResolveEvent(PendingOrderTraceAction action)
        {
            switch (action)
            {
                case PendingOrderTraceAction.Add:
                    return TraceEvent.UsingTable_AddPendingOrder;
                case PendingOrderTraceAction.Modify:
                    return TraceEvent.UsingTable_ModifyPendingOrder;
                case PendingOrderTraceAction.Delete:
                    return TraceEvent.UsingTable_DeletePendingOrder;
                case PendingOrderTraceAction.Confirm:
                    return TraceEvent.UsingTable_ConfirmPendingOrder;
                case PendingOrderTraceAction.KaiTaiAndAdd:
                    return TraceEvent.UsingTable_KaiTaiAndAdd;
                case PendingOrderTraceAction.ModifyTableStatusAndOrder:
                    return TraceEvent.UsingTable_ModifyTableStatusAndOrder;
                default:
                    return TraceEvent.UsingTable_ModifyPendingOrder;
            }
        }

        /// <summary>
        /// Collects the summary section. Ids come from the Get*Uid helpers, and a resolved id of 0
        /// is still stored because AddField skips only null.
        /// </summary>
        public static Dictionary<string, object> BuildBizFields(
            PendingOrderExtend pendingOrderExtend,
            TableStatus tableStatus,
            PendingOrderTraceAction action,
            PendingOrderTraceResult result,
            int? actionCode = null,
            PendingOrderState? stateBefore = null,
            PendingOrderState? stateAfter = null,
            long? cost = null)
        {
            var fields = new Dictionary<string, object>();
            var order = pendingOrderExtend?.Order;
            var items = pendingOrderExtend?.Items;

            AddField(fields, "pendingOrderUid", GetPendingOrderUid(order, tableStatus));
            AddField(fields, "tableStatusUid", GetTableStatusUid(order, tableStatus));
            AddField(fields, "tableUid", GetTableUid(order, tableStatus));
            AddField(fields, "groupUid", GetGroupUid(order, tableStatus));
            AddField(fields, "sourceType", order?.SourceType.ToString());
            AddField(fields, "sourceNumber", order?.SourceNumber);
            // An explicit stateBefore wins. Otherwise the order's current state is recorded as the
            // state before.
            AddField(fields, "stateBefore", stateBefore.HasValue ? stateBefore.Value.ToString() : order?.State.ToString());
            AddField(fields, "stateAfter", stateAfter?.ToString());
            AddField(fields, "totalAmount", order?.TotalAmount);
            // itemCount includes null entries, while quantity counts a null item as 0, and both
            // keys are omitted when items is null. Example: quantities 2, null and 1.5 give
            // itemCount 3 and quantity 3.5.
            AddField(fields, "itemCount", items?.Count());
            AddField(fields, "quantity", items == null ? (decimal?)null : items.Sum(o => o == null ? 0M : o.Quantity));
            AddField(fields, "actionCode", actionCode);
            // result and action are always present because enum names are never null.
            AddField(fields, "result", result.ToString());
            AddField(fields, "action", action.ToString());
            AddField(fields, "cost", cost);

            return fields;
        }

        /// <summary>
        /// Gathers the detailed section, which holds caller context plus full snapshots of the
        /// order, the table status and the items. Each snapshot is omitted when its source is
        /// missing.
        /// </summary>
        public static Dictionary<string, object> BuildLocalFields(
            string methodName = null,
            string responseMsg = null,
            string exceptionType = null,
            PendingOrderExtend pendingOrderExtend = null,
            TableStatus tableStatus = null,
            IEnumerable<PendingOrderItem> pendingOrderItems = null)
        {
            var fields = new Dictionary<string, object>();
            AddField(fields, "methodName", methodName);
            AddField(fields, "responseMsg", responseMsg);
            AddField(fields, "exceptionType", exceptionType);
            AddField(fields, "pendingOrderInfo", BuildPendingOrderInfo(pendingOrderExtend));
            AddField(fields, "tableStatusInfo", BuildTableStatusInfo(tableStatus));
            // Passed items take precedence over the order's own items. An empty passed list still
            // wins and then adds no key.
            AddField(fields, "pendingOrderItems", BuildPendingOrderItems(pendingOrderItems ?? pendingOrderExtend?.Items));

            return fields;
        }

        /// <summary>
        /// Names a modify operation from the lists that hold at least one non-null item. No such
        /// list gives the generic name, and one gives that action's own name. Several give a name
        /// with the tags joined by '、' inside full-width parentheses: add plus remove gives
        /// '修改正餐挂单商品（追加、移除）'.
        /// </summary>
        public static string BuildModifyActionName(
            IEnumerable<PendingOrderItem> addItems,
            IEnumerable<PendingOrderItem> removeItems,
            IEnumerable<PendingOrderItem> partRefundItems)
        {
            var actions = new List<string>();
            if (HasItems(addItems))
                actions.Add("追加");
            if (HasItems(removeItems))
                actions.Add("移除");
            if (HasItems(partRefundItems))
                actions.Add("部分退");

            if (actions.Count == 0)
                return "修改正餐挂单";
            if (actions.Count == 1)
            {
                // Every tag added above has a case here, so a single action never reaches the
                // joined form.
                switch (actions[0])
                {
                    case "追加":
                        return "追加正餐挂单商品";
                    case "移除":
                        return "移除正餐挂单商品";
                    case "部分退":
                        return "部分退正餐挂单商品";
                }
            }

            return "修改正餐挂单商品（" + string.Join("、", actions.ToArray()) + "）";
        }

        /// <summary>
        /// The trace id prefers the pending order uid as bare digits, then 'tableStatus-' plus the
        /// table status uid, then a fixed unknown id. Example: order uid 0 with table status uid 88
        /// gives 'tableStatus-88'.
        /// </summary>
        public static string BuildTraceId(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus)
        {
            var pendingOrderUid = GetPendingOrderUid(pendingOrderExtend?.Order, tableStatus);
            if (pendingOrderUid > 0)
                return pendingOrderUid.ToString();

            var tableStatusUid = GetTableStatusUid(pendingOrderExtend?.Order, tableStatus);
            if (tableStatusUid > 0)
                return "tableStatus-" + tableStatusUid;

            return "pendingOrder-unknown";
        }

        /// <summary>
        /// Builds the entry without writing it, and returns null only when neither the given logger
        /// nor TraceLogger.Current exists. An explicit traceEvent overrides the event derived from
        /// the action, and only the exception's type name is recorded.
        /// </summary>
        public static TraceLogEntry BuildPendingOrderLog(
            this TraceLogger log,
            PendingOrderTraceAction action,
            PendingOrderExtend pendingOrderExtend,
            TableStatus tableStatus,
            PendingOrderTraceResult result,
            string message,
            int? actionCode = null,
            string methodName = null,
            string responseMsg = null,
            Exception exception = null,
            PendingOrderState? stateBefore = null,
            PendingOrderState? stateAfter = null,
            long? cost = null,
            IEnumerable<PendingOrderItem> localPendingOrderItems = null,
            TraceEvent? traceEvent = null)
        {
            var traceLogger = log ?? TraceLogger.Current;
            if (traceLogger == null)
                return null;

            // The timestamp is UtcNow at build time, and a null message becomes an empty string.
            return traceLogger.BuildLog(
                BuildTraceId(pendingOrderExtend, tableStatus),
                traceEvent ?? ResolveEvent(action),
                DateTimeOffset.UtcNow,
                BuildBizFields(pendingOrderExtend, tableStatus, action, result, actionCode, stateBefore, stateAfter, cost),
                BuildLocalFields(methodName, responseMsg, exception == null ? null : exception.GetType().Name, pendingOrderExtend, tableStatus, localPendingOrderItems),
                message ?? string.Empty);
        }

        /// <summary>
        /// Writes the entry and returns the outcome. A missing logger, a null entry or any
        /// exception all return true, so false comes only from a Log call that returns false.
        /// </summary>
        public static bool LogPendingOrder(
            this TraceLogger log,
            PendingOrderTraceAction action,
            PendingOrderExtend pendingOrderExtend,
            TableStatus tableStatus,
            PendingOrderTraceResult result,
            string message,
            int? actionCode = null,
            string methodName = null,
            string responseMsg = null,
            Exception exception = null,
            PendingOrderState? stateBefore = null,
            PendingOrderState? stateAfter = null,
            long? cost = null,
            IEnumerable<PendingOrderItem> localPendingOrderItems = null,
            TraceEvent? traceEvent = null)
        {
            try
            {
                // The logger is resolved here as well, so the no-logger case returns true before
                // any fields are built.
                var traceLogger = log ?? TraceLogger.Current;
                if (traceLogger == null)
                    return true;

                var entry = BuildPendingOrderLog(traceLogger, action, pendingOrderExtend, tableStatus, result, message, actionCode, methodName, responseMsg, exception, stateBefore, stateAfter, cost, localPendingOrderItems, traceEvent);
                return entry == null || traceLogger.Log(entry);
            }
            catch
            {
                // Any exception, including one thrown by the field builders, is absorbed and
                // reported as success.
                return true;
            }
        }

        /// <summary>
        /// Each Get*Uid helper uses the order's value when it is positive and otherwise the
        /// matching table status value. It gives 0 when the table status is null, and a null
        /// PendingOrderUid on the table status also gives 0.
        /// </summary>
        private static long GetPendingOrderUid(PendingOrder order, TableStatus tableStatus)
        {
            if (order != null && order.Uid > 0)
                return order.Uid;
            return tableStatus == null ? 0 : tableStatus.PendingOrderUid.GetValueOrDefault();
        }

        private static long GetTableStatusUid(PendingOrder order, TableStatus tableStatus)
        {
            if (order != null && order.TableStatusUid > 0)
                return order.TableStatusUid;
            return tableStatus == null ? 0 : tableStatus.Uid;
        }

        private static long GetTableUid(PendingOrder order, TableStatus tableStatus)
        {
            if (order != null && order.TableUid > 0)
                return order.TableUid;
            return tableStatus == null ? 0 : tableStatus.TableUid;
        }

        private static long GetGroupUid(PendingOrder order, TableStatus tableStatus)
        {
            if (order != null && order.GroupUid > 0)
                return order.GroupUid;
            return tableStatus == null ? 0 : tableStatus.GroupUid;
        }

        /// <summary>
        /// Full order snapshot that takes every value from the order, even zeros, with no
        /// table-status fallback.
        /// </summary>
        private static Dictionary<string, object> BuildPendingOrderInfo(PendingOrderExtend pendingOrderExtend)
        {
            var order = pendingOrderExtend?.Order;
            if (order == null)
                return null;

            var fields = new Dictionary<string, object>();
            AddField(fields, "pendingOrderUid", order.Uid);
            AddField(fields, "tableStatusUid", order.TableStatusUid);
            AddField(fields, "tableUid", order.TableUid);
            AddField(fields, "groupUid", order.GroupUid);
            AddField(fields, "orderNo", order.OrderNo);
            AddField(fields, "sourceType", order.SourceType.ToString());
            AddField(fields, "sourceUid", order.SourceUid);
            AddField(fields, "sourceNumber", order.SourceNumber);
            AddField(fields, "state", order.State.ToString());
            AddField(fields, "totalAmount", order.TotalAmount);
            AddField(fields, "originalTotalAmount", order.OriginalTotalAmount);
            AddField(fields, "receivedAmount", order.ReceivedAmount);
            AddField(fields, "unpaidAmount", order.UnpaidAmount);
            AddField(fields, "quantity", order.Quantity);
            AddField(fields, "peopleCount", order.PeopleCount);
            AddField(fields, "customerUid", order.CustomerUid);
            AddField(fields, "cashierUid", order.CashierUid);
            AddField(fields, "remark", order.Remark);
            AddField(fields, "createdDateTime", order.CreatedDateTime);
            AddField(fields, "updatedDateTime", order.UpdatedDateTime);
            return fields;
        }

        /// <summary>
        /// Table status snapshot with enums stored as names. It is null when there is no table
        /// status.
        /// </summary>
        private static Dictionary<string, object> BuildTableStatusInfo(TableStatus tableStatus)
        {
            if (tableStatus == null)
                return null;

            var fields = new Dictionary<string, object>();
            AddField(fields, "tableStatusUid", tableStatus.Uid);
            AddField(fields, "tableUid", tableStatus.TableUid);
            AddField(fields, "regionUid", tableStatus.RegionUid);
            AddField(fields, "groupUid", tableStatus.GroupUid);
            AddField(fields, "pendingOrderUid", tableStatus.PendingOrderUid);
            AddField(fields, "status", tableStatus.Status.ToString());
            AddField(fields, "peopleCount", tableStatus.PeopleCount);
            AddField(fields, "childrenCount", tableStatus.ChildrenCount);
            AddField(fields, "customerUid", tableStatus.CustomerUid);
            AddField(fields, "cashierUid", tableStatus.CashierUid);
            AddField(fields, "openTableCashierUid", tableStatus.OpenTableCashierUid);
            AddField(fields, "sourceType", tableStatus.SourceType.ToString());
            AddField(fields, "sourceUid", tableStatus.SourceUid);
            AddField(fields, "markNo", tableStatus.MarkNo);
            AddField(fields, "remark", tableStatus.Remark);
            AddField(fields, "createdDateTime", tableStatus.CreatedDateTime);
            AddField(fields, "updatedDateTime", tableStatus.UpdatedDateTime);
            return fields;
        }

        /// <summary>
        /// A sequence that holds only nulls counts as having no items.
        /// </summary>
        private static bool HasItems(IEnumerable<PendingOrderItem> items)
        {
            return items != null && items.Any(T => T != null);
        }

        /// <summary>
        /// Flattens each non-null item into its own dictionary. It returns null instead of an empty
        /// list, so the key is omitted when nothing remains.
        /// </summary>
        private static List<Dictionary<string, object>> BuildPendingOrderItems(IEnumerable<PendingOrderItem> items)
        {
            if (items == null)
                return null;

            var result = new List<Dictionary<string, object>>();
            foreach (var item in items)
            {
                if (item == null)
                    continue;

                var fields = new Dictionary<string, object>();
                AddField(fields, "pendingOrderItemUid", item.Uid);
                AddField(fields, "pendingOrderUid", item.PendingOrderUid);
                AddField(fields, "productUid", item.ProductUid);
                AddField(fields, "productName", item.ProductName);
                AddField(fields, "barcode", item.Barcode);
                AddField(fields, "scanBarcode", item.ScanBarcode);
                AddField(fields, "quantity", item.Quantity);
                AddField(fields, "sellPrice", item.SellPrice);
                AddField(fields, "systemPrice", item.SystemPrice);
                AddField(fields, "customerPrice", item.CustomerPrice);
                AddField(fields, "promotionalPrice", item.PromotionalPrice);
                AddField(fields, "manualPrice", item.ManualPrice);
                AddField(fields, "manualAmount", item.ManualAmount);
                AddField(fields, "subTotal", item.SubTotal);
                AddField(fields, "productAttributeSubtotal", item.ProductAttributeSubtotal);
                AddField(fields, "discountedProductAttributeSubtotal", item.DiscountedProductAttributeSubtotal);
                // Attribute names come from the item's own method, not from a stored field.
                AddField(fields, "productAttributes", item.GetProductAttributeName());
                AddField(fields, "dishesStatus", item.DishesStatus.ToString());
                AddField(fields, "orderBatchUid", item.OrderBatchUid);
                AddField(fields, "remark", item.Remark);
                AddField(fields, "giveReason", item.GiveReason);
                AddField(fields, "standardPackage", item.StandardPackage);
                AddField(fields, "isWaitWeigh", item.IsWaitWeigh);
                AddField(fields, "thirdCouponInfoUid", item.ThirdCouponInfoUid);
                result.Add(fields);
            }

            return result.Count == 0 ? null : result;
        }

        /// <summary>
        /// Shared writer that ignores a null dictionary, an empty key or a null value, and
        /// overwrites the value on a duplicate key.
        /// </summary>
        private static void AddField(Dictionary<string, object> fields, string key, object value)
        {
            if (fields == null || string.IsNullOrEmpty(key) || value == null)
                return;

            fields[key] = value;
        }
    }
}
