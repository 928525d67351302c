/*
 * Adds web order trace helpers for the product order screen. Four methods pass their arguments
 * straight to WebOrderTraceHelper. The three LogProductOrder methods wrap the caller's fillBiz so
 * that FillProductOrderTraceBizData first sets the entry method, trigger source and UI fields on
 * WebOrderTraceBizData, then the caller's own changes run. These three always pass a null
 * fillLocal.
 */
using PeltaLin.Domain.Log.TraceLog;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using System;

namespace PeltaLin.Domain.Objects
{
    public static class TraceLoggerForProductOrderExtensions
    {
        private static void FillProductOrderTraceBizData(
            WebOrderTraceBizData biz,
            string methodName,
            bool autoMode,
            string triggerSource,
            string uiAction,
            string uiControl)
        {
            // Returns at once on a null biz, leaving nothing set.
            if (biz == null) return;

            biz.EntryMethod = methodName;
            // An explicit trigger source wins. Otherwise autoMode gives "auto_task", and with
            // neither the existing value is left unchanged.
            if (!string.IsNullOrWhiteSpace(triggerSource))
            {
                biz.TriggerSource = triggerSource;
            }
            else if (autoMode)
            {
                biz.TriggerSource = "auto_task";
            }

            // The UI fields are set together when either the action or the control is non-blank.
            // The page is then fixed to frmProductOrder, and the blank one is still copied,
            // possibly as null or whitespace.
            if (!string.IsNullOrWhiteSpace(uiAction) || !string.IsNullOrWhiteSpace(uiControl))
            {
                biz.UiPage = "frmProductOrder";
                biz.UiAction = uiAction;
                biz.UiControl = uiControl;
            }
        }

        public static void LogWebOrderDiscover(
            this TraceLogger log,
            SocketOrder order,
            string methodName,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // Passes every argument unchanged to WebOrderTraceHelper.LogDiscover.
            WebOrderTraceHelper.LogDiscover(log, order, methodName, message, fillBiz, fillLocal);
        }

        public static void LogWebOrderWorkStart(
            this TraceLogger log,
            SocketOrder order,
            string workType,
            string methodName,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // Forwards to LogWorkStart, adding the work type.
            WebOrderTraceHelper.LogWorkStart(log, order, workType, methodName, message, fillBiz, fillLocal);
        }

        public static void LogWebOrderWorkResult(
            this TraceLogger log,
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
            // Forwards to LogWorkResult, including the state before and after and the result text.
            WebOrderTraceHelper.LogWorkResult(log, order, workType, methodName, message, stateBefore, stateAfter, result, fillBiz, fillLocal);
        }

        public static void LogWebOrderWorkSkip(
            this TraceLogger log,
            SocketOrder order,
            string workType,
            string methodName,
            string checkName,
            string skipReason,
            string message,
            Action<WebOrderTraceBizData> fillBiz,
            Action<WebOrderTraceLocalData> fillLocal)
        {
            // Forwards to LogWorkSkip with the check name and skip reason.
            WebOrderTraceHelper.LogWorkSkip(log, order, workType, methodName, checkName, skipReason, message, fillBiz, fillLocal);
        }

        public static void LogProductOrderTrace(
            this TraceLogger log,
            SocketOrder order,
            string methodName,
            string workType,
            bool autoMode,
            string result,
            string message,
            string triggerSource,
            string uiAction,
            string uiControl,
            Action<WebOrderTraceBizData> fillBiz = null)
        {
            // Records a work start. When the helper calls the combined callback, the product order
            // fields are filled before the caller's fillBiz runs, so the caller can overwrite
            // them.
            LogWebOrderWorkStart(
                log: log,
                order: order,
                workType: workType,
                methodName: methodName,
                message: message,
                fillBiz: biz =>
                {
                    FillProductOrderTraceBizData(biz, methodName, autoMode, triggerSource, uiAction, uiControl);
                    // fillBiz is optional, and a null one is skipped.
                    fillBiz?.Invoke(biz);
                },
                fillLocal: null);
        }

        public static void LogProductOrderStateResult(
            this TraceLogger log,
            SocketOrder order,
            string methodName,
            string workType,
            bool autoMode,
            string message,
            int? stateBefore,
            int? stateAfter,
            string result,
            string triggerSource,
            string uiAction,
            string uiControl,
            Action<WebOrderTraceBizData> fillBiz = null)
        {
            // Same wrapping as LogProductOrderTrace, here around a work result with the state
            // before and after and the result text.
            LogWebOrderWorkResult(
                log: log,
                order: order,
                workType: workType,
                methodName: methodName,
                message: message,
                stateBefore: stateBefore,
                stateAfter: stateAfter,
                result: result,
                fillBiz: biz =>
                {
                    FillProductOrderTraceBizData(biz, methodName, autoMode, triggerSource, uiAction, uiControl);
                    fillBiz?.Invoke(biz);
                },
                fillLocal: null);
        }

        public static void LogProductOrderSkip(
            this TraceLogger log,
            SocketOrder order,
            string methodName,
            string workType,
            bool autoMode,
            string checkName,
            string skipReason,
            string message,
            string triggerSource,
            string uiAction,
            string uiControl,
            Action<WebOrderTraceBizData> fillBiz = null)
        {
            // Same wrapping around a skip entry that carries the check name and skip reason.
            LogWebOrderWorkSkip(
                log: log,
                order: order,
                workType: workType,
                methodName: methodName,
                checkName: checkName,
                skipReason: skipReason,
                message: message,
                fillBiz: biz =>
                {
                    FillProductOrderTraceBizData(biz, methodName, autoMode, triggerSource, uiAction, uiControl);
                    fillBiz?.Invoke(biz);
                },
                fillLocal: null);
        }
    }
}
