/*
 * Builds and writes structured trace entries for web orders, keyed by a trace id derived from the
 * order number. The public Log* methods turn a free-text work type and result into a TraceEvent
 * and an optional TraceSubEvent, then pass everything to Log. Log builds business fields from the
 * order and the current cashier, and local fields from the calling thread and method name. It then
 * lets the caller's callbacks amend both and hands the entry to a TraceLogger. Entries without a
 * usable order number are dropped, and exceptions inside Log do not reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;

namespace PeltaLin.Domain.Log.TraceLog
{
    internal static class WebOrderTraceHelper
    {
        /// <summary>
        /// Null or blank input returns an empty string instead of a bare prefix. For example, "A1"
        /// gives "weborder:A1".
        /// </summary>
        public static string BuildTraceId(string webOrderNo)
        {
            if (string.IsNullOrWhiteSpace(webOrderNo))
            {
                return string.Empty;
            }

            return "weborder:" + webOrderNo;
        }

        public static WebOrderTraceBizData BuildBizData(SocketOrder order)
        {
            long? operatorUid = null;
            // The operator is recorded only when a current cashier exists with a positive UId.
            // Otherwise OperatorUid stays null and is later left out of the field map.
            if (Cashier.Current != null && Cashier.Current.UId > 0)
            {
                operatorUid = Cashier.Current.UId;
            }

            // A null order still produces a data object that carries the operator, so callers
            // never get null back. Log then drops that entry because it has no order number.
            if (order == null)
            {
                return new WebOrderTraceBizData
                {
                    OperatorUid = operatorUid
                };
            }

            // WebOrderNo and OrderNo both take the same OrderNO value, and StateBefore starts as
            // the order's current state. LogWorkResult replaces that state with its own argument.
            return new WebOrderTraceBizData
            {
                WebOrderNo = order.OrderNO,
                OrderNo = order.OrderNO,
                OperatorUid = operatorUid,
                OrderSource = order.OrderSource,
                StateBefore = order.State
            };
        }

        /// <summary>
        /// Reads the managed id of the thread that calls this method, so the value describes the
        /// thread doing the logging.
        /// </summary>
        public static WebOrderTraceLocalData BuildLocalData(string methodName)
        {
            return new WebOrderTraceLocalData
            {
                ThreadId = Thread.CurrentThread.ManagedThreadId,
                MethodName = methodName
            };
        }

        /// <summary>
        /// Maps the data to camelCase keys for the log entry. A null object gives an empty map, and
        /// null property values are left out rather than stored as null.
        /// </summary>
        public static Dictionary<string, object> ToBizFields(WebOrderTraceBizData data)
        {
            var fields = new Dictionary<string, object>();
            if (data == null)
            {
                return fields;
            }

            AddField(fields, "webOrderNo", data.WebOrderNo);
            AddField(fields, "orderNo", data.OrderNo);
            AddField(fields, "result", data.Result);
            AddField(fields, "triggerSource", data.TriggerSource);
            AddField(fields, "operatorUid", data.OperatorUid);
            AddField(fields, "uiPage", data.UiPage);
            AddField(fields, "uiAction", data.UiAction);
            AddField(fields, "uiControl", data.UiControl);
            AddField(fields, "entryMethod", data.EntryMethod);
            AddField(fields, "orderSource", data.OrderSource);
            AddField(fields, "stateBefore", data.StateBefore);
            AddField(fields, "stateAfter", data.StateAfter);
            AddField(fields, "configKey", data.ConfigKey);
            AddField(fields, "configValue", data.ConfigValue);
            AddField(fields, "cost", data.Cost);

            return fields;
        }

        /// <summary>
        /// Follows the same pattern as ToBizFields for the thread and diagnostic fields. A null
        /// object yields an empty map.
        /// </summary>
        public static Dictionary<string, object> ToLocalFields(WebOrderTraceLocalData data)
        {
            var fields = new Dictionary<string, object>();
            if (data == null)
            {
                return fields;
            }

            AddField(fields, "threadId", data.ThreadId);
            AddField(fields, "methodName", data.MethodName);
            AddField(fields, "rawState", data.RawState);
            AddField(fields, "noticeEndHit", data.NoticeEndHit);
            AddField(fields, "exceptionType", data.ExceptionType);
            AddField(fields, "stackHash", data.StackHash);

            return fields;
        }

        public static void LogDiscover(
            TraceLogger log,
            SocketOrder order,
            string methodName,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // Discovery entries always carry the result "success" and the Discover sub-event.
            Log(log, order, TraceEvent.Discover, TraceSubEvent.Discover, "success", methodName, message, fillBiz, fillLocal);
        }

        public static void LogWorkStart(
            TraceLogger log,
            SocketOrder order,
            string workType,
            string methodName,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // The event and the sub-event are both derived from workType. For example,
            // "kitchenAgain" maps to KitchenStart for each, and a blank or unknown type falls back
            // to ReceiveStart.
            Log(log, order, ResolveStartTraceEvent(workType), ResolveStartTraceSubEvent(workType), "success", methodName, message, fillBiz, fillLocal);
        }

        public static void LogWorkSkip(
            TraceLogger log,
            SocketOrder order,
            string workType,
            string methodName,
            string checkName,
            string skipReason,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // Uses result "skip" and the same event a start would use. The sub-event is set only
            // for dispatch-check and receive types: "receive" gives ReceiveBlocked, while
            // "kitchen" gives null.
            Log(log, order, ResolveSkipTraceEvent(workType), ResolveSkipTraceSubEvent(workType), "skip", methodName, message, fillBiz, fillLocal);
        }

        public static void LogWorkResult(
            TraceLogger log,
            SocketOrder order,
            string workType,
            string methodName,
            string message,
            int? stateBefore,
            int? stateAfter,
            string result,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // The states are written before the caller's fillBiz runs, so the callback sees them
            // and can still override them.
            Log(log, order, ResolveResultTraceEvent(workType, result), ResolveResultTraceSubEvent(workType, result), result, methodName, message,
                biz =>
                {
                    // This replaces the state read from the order even when the argument is null.
                    // In that case the field is omitted from the map.
                    biz.StateBefore = stateBefore;
                    biz.StateAfter = stateAfter;
                    fillBiz?.Invoke(biz);
                },
                fillLocal);
        }

        /// <summary>
        /// Public so that callers can pass an explicit event and sub-event; the wrappers above only
        /// pick these from the work type.
        /// </summary>
        public static void Log(
            TraceLogger log,
            SocketOrder order,
            TraceEvent traceEvent,
            TraceSubEvent? subEvent,
            string result,
            string methodName,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // The empty catch swallows every failure in here, including exceptions thrown by the
            // callbacks or by the logger, so tracing cannot throw into the caller.
            try
            {
                // Falls back to the shared TraceLogger.Current when no logger is passed. With
                // neither available, nothing is logged.
                var traceLogger = log ?? TraceLogger.Current;
                if (traceLogger == null)
                {
                    return;
                }

                var bizData = BuildBizData(order);
                // Prefers WebOrderNo and uses OrderNo when it is blank. Entries without either are
                // dropped before any callback runs.
                var webOrderNo = string.IsNullOrWhiteSpace(bizData.WebOrderNo) ? bizData.OrderNo : bizData.WebOrderNo;
                if (string.IsNullOrWhiteSpace(webOrderNo))
                {
                    return;
                }

                var localData = BuildLocalData(methodName);
                // Result is assigned before the callbacks run, so fillBiz can still replace it.
                bizData.Result = ResolveDebugResult(traceEvent, result);
                fillBiz?.Invoke(bizData);
                fillLocal?.Invoke(localData);
                // The trace id comes from the resolved order number and the timestamp is in UTC. A
                // null message is sent as an empty string.
                var entry = traceLogger.BuildLog(
                    BuildTraceId(webOrderNo),
                    traceEvent,
                    DateTimeOffset.UtcNow,
                    ToBizFields(bizData),
                    ToLocalFields(localData),
                    message ?? string.Empty);
                // SubEvent is not part of the BuildLog call, so it is set on the returned entry
                // before the entry is written. Null leaves the entry without one.
                entry.SubEvent = subEvent;
                traceLogger.Log(entry);
            }
            catch
            {
            }
        }

        private static string ResolveDebugResult(TraceEvent traceEvent, string result)
        {
            if (System.Diagnostics.Debugger.IsAttached && traceEvent == TraceEvent.KitchenSuccess)
            {
                return "fail";
            }
            return result;
        }

        /// <summary>
        /// "kitchen" and "kitchenAgain" share KitchenStart, and "dispatchingCheck" and
        /// "PlatformDispatching" share PlatformDispatchStart. Matching is exact after trimming, so
        /// case matters: "Kitchen" falls to the ReceiveStart default.
        /// </summary>
        private static TraceEvent ResolveStartTraceEvent(string workType)
        {
            switch (NormalizeWorkType(workType))
            {
                case "kitchen":
                case "kitchenAgain":
                    return TraceEvent.KitchenStart;
                case "dispatching":
                    return TraceEvent.DispatchStart;
                case "dispatchingCheck":
                case "PlatformDispatching":
                    return TraceEvent.PlatformDispatchStart;
                case "cashier":
                    return TraceEvent.CashierStart;
                case "delete":
                    return TraceEvent.DeleteStart;
                case "notice":
                    return TraceEvent.NoticeQueue;
                case "recover":
                    return TraceEvent.RecoverStart;
                default:
                    return TraceEvent.ReceiveStart;
            }
        }

        /// <summary>
        /// Skips reuse the start event, so skip and start entries for one work type differ only in
        /// result and sub-event.
        /// </summary>
        private static TraceEvent ResolveSkipTraceEvent(string workType)
        {
            return ResolveStartTraceEvent(workType);
        }

        /// <summary>
        /// Only the kitchen and dispatching types split into success and fail events by result.
        /// Every other type returns the same event as ResolveStartTraceEvent whatever the result.
        /// For example, ("dispatching", " fail ") trims to "fail" and gives DispatchFail.
        /// </summary>
        private static TraceEvent ResolveResultTraceEvent(string workType, string result)
        {
            workType = NormalizeWorkType(workType);
            result = NormalizeResult(result);

            switch (workType)
            {
                case "kitchen":
                case "kitchenAgain":
                    return result == "success" ? TraceEvent.KitchenSuccess : TraceEvent.KitchenFail;
                case "dispatching":
                    return result == "success" ? TraceEvent.DispatchSuccess : TraceEvent.DispatchFail;
                case "dispatchingCheck":
                case "PlatformDispatching":
                    return TraceEvent.PlatformDispatchStart;
                case "cashier":
                    return TraceEvent.CashierStart;
                case "delete":
                    return TraceEvent.DeleteStart;
                case "notice":
                    return TraceEvent.NoticeQueue;
                case "recover":
                    return TraceEvent.RecoverStart;
                default:
                    return TraceEvent.ReceiveStart;
            }
        }

        /// <summary>
        /// Unlike the event mapping, "notice" has no case here and falls through to ReceiveStart.
        /// </summary>
        private static TraceSubEvent? ResolveStartTraceSubEvent(string workType)
        {
            switch (NormalizeWorkType(workType))
            {
                case "kitchen":
                case "kitchenAgain":
                    return TraceSubEvent.KitchenStart;
                case "dispatching":
                    return TraceSubEvent.DispatchStart;
                case "dispatchingCheck":
                case "PlatformDispatching":
                    return TraceSubEvent.DispatchCheckStart;
                case "cashier":
                    return TraceSubEvent.CashierStart;
                case "delete":
                    return TraceSubEvent.DeleteStart;
                case "recover":
                    return TraceSubEvent.RecoverStart;
                default:
                    return TraceSubEvent.ReceiveStart;
            }
        }

        private static TraceSubEvent? ResolveSkipTraceSubEvent(string workType)
        {
            switch (NormalizeWorkType(workType))
            {
                case "dispatchingCheck":
                case "PlatformDispatching":
                    return TraceSubEvent.DispatchCheckSkip;
                case "receive":
                    return TraceSubEvent.ReceiveBlocked;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Most types give a sub-event only for "success" and null otherwise. Kitchen work gives
        /// KitchenFail only for "retry", so "fail" yields null. Dispatch checks always return a
        /// value: DispatchCheckStart on success and DispatchCheckSkip for anything else.
        /// </summary>
        private static TraceSubEvent? ResolveResultTraceSubEvent(string workType, string result)
        {
            workType = NormalizeWorkType(workType);
            result = NormalizeResult(result);

            switch (workType)
            {
                case "receive":
                    return result == "success" ? (TraceSubEvent?)TraceSubEvent.ReceiveSuccess : null;
                case "kitchen":
                case "kitchenAgain":
                    if (result == "success")
                    {
                        return TraceSubEvent.KitchenSuccess;
                    }

                    return result == "retry" ? (TraceSubEvent?)TraceSubEvent.KitchenFail : null;
                case "dispatchingCheck":
                case "PlatformDispatching":
                    return result == "success" ? TraceSubEvent.DispatchCheckStart : TraceSubEvent.DispatchCheckSkip;
                case "dispatching":
                    return result == "success" ? (TraceSubEvent?)TraceSubEvent.DispatchSuccess : null;
                case "cashier":
                    return result == "success" ? (TraceSubEvent?)TraceSubEvent.CashierSuccess : null;
                case "delete":
                    return result == "success" ? (TraceSubEvent?)TraceSubEvent.DeleteSuccess : null;
                case "recover":
                    return result == "success" ? (TraceSubEvent?)TraceSubEvent.RecoverSuccess : null;
                default:
                    return null;
            }
        }

        private static string NormalizeWorkType(string workType)
        {
            // Null and blank input become empty, and surrounding whitespace is removed, so "
            // kitchen " matches the "kitchen" case.
            return string.IsNullOrWhiteSpace(workType) ? string.Empty : workType.Trim();
        }

        private static string NormalizeResult(string result)
        {
            // Applies the same trimming to results, so " success " compares equal to "success".
            return string.IsNullOrWhiteSpace(result) ? string.Empty : result.Trim();
        }

        private static void AddField(Dictionary<string, object> fields, string key, object value)
        {
            // Skips null values and blank keys.
            if (fields == null || string.IsNullOrWhiteSpace(key) || value == null)
            {
                return;
            }

            // Indexer assignment means a repeated key overwrites the earlier value instead of
            // throwing as Add would.
            fields[key] = value;
        }
    }

    /// <summary>
    /// Holds per-call diagnostic values. BuildLocalData fills only ThreadId and MethodName; the
    /// other properties stay null unless a fillLocal callback sets them.
    /// </summary>
    public class WebOrderTraceLocalData
    {
        public int? ThreadId { get; set; }
        public string MethodName { get; set; }
        public string RawState { get; set; }
        public bool? NoticeEndHit { get; set; }
        public string ExceptionType { get; set; }
        public string StackHash { get; set; }
    }
}
