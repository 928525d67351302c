/*
 * Writes trace entries for the customer search and selection screens, each keyed by a traceId from
 * the caller. The two Build methods return the TraceLogEntry from BuildLog; the rest call Log and
 * hand back its bool. Payloads are small dictionaries holding the search key, the customer's UId
 * or the page's fromType. Opening or closing the panel and closing the search view send only the
 * reason.
 */
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public static class TraceLoggerForCustomerExtensions
    {
        /// <summary>
        /// 打开会员搜索页
        /// </summary>
        public static TraceLogEntry BuildOpenCustomerSearchViewLog(this TraceLogger log,
                                                                         long traceId,
                                                                         string searchKey,
                                                                         int fromType,
                                                                         string reason = "打开会员搜索页")
        {
            // The search key and fromType are stored as passed, and a null search key is stored as
            // null.
            var tempValues = new Dictionary<string, object>();
            tempValues.Add("searchKey", searchKey);
            tempValues.Add("fromType", fromType);

            // Returns what BuildLog produces for this event; this method makes no Log call itself.
            return log.BuildLog(traceId, TraceEvent.OpenCustomerSearchView, tempValues, reason);
        }

        /// <summary>
        /// 打开会员详情页
        /// </summary>
        public static TraceLogEntry BuildOpenCustomerDetailsView(this TraceLogger log,
                                                                     long traceId,
                                                                     Customer c,
                                                                     int fromType,
                                                                     string reason = "打开会员详情页")
        {

            var tempValues = new Dictionary<string, object>();
            // c.UId is read without a null check, so c must not be null here.
            tempValues.Add("customerUid", c.UId);
            tempValues.Add("fromType", fromType);

            // As with the search page, the entry comes back from BuildLog and no Log call is made
            // here.
            return log.BuildLog(traceId, TraceEvent.OpenCustomerDetailsView, tempValues, reason);
        }

        /// <summary>
        /// 搜索会员
        /// </summary>
        public static bool SearchCustomer(this TraceLogger log,
                                              long traceId,
                                              string searchKey,
                                              string reason = "搜索会员")
        {

            var tempValues = new Dictionary<string, object>();
            // Only the search key is recorded, unlike the search page log, which also records
            // fromType.
            tempValues.Add("searchKey", searchKey);

            return log.Log(traceId, TraceEvent.SearchCustomer, tempValues, reason);
        }

        /// <summary>
        /// 选中会员
        /// </summary>
        public static bool CustomerSelected(this TraceLogger log,
                                                long traceId,
                                                Customer c,
                                                string reason = "选中会员")
        {

            var tempValues = new Dictionary<string, object>();
            // Same payload as CustomerUnselected, so only the event tells selecting apart from
            // clearing. c must not be null.
            tempValues.Add("customerUid", c.UId);

            return log.Log(traceId, TraceEvent.CustomerSelected, tempValues, reason);
        }

        /// <summary>
        /// 取消会员
        /// </summary>
        public static bool CustomerUnselected(this TraceLogger log,
                                                  long traceId,
                                                  Customer c,
                                                  string reason = "取消会员")
        {

            var tempValues = new Dictionary<string, object>();
            // c must not be null; its UId identifies which customer was cleared.
            tempValues.Add("customerUid", c.UId);

            return log.Log(traceId, TraceEvent.CustomerUnselected, tempValues, reason);
        }

        /// <summary>
        /// 打开会员侧边栏
        /// </summary>
        public static bool OpenCustomerSearchPanel(this TraceLogger log,
                                                       long traceId,
                                                       string reason = "打开会员侧边栏")
        {

            // Uses the Log overload that takes no value dictionary.
            return log.Log(traceId, TraceEvent.OpenCustomerSearchPanel, reason);
        }

        /// <summary>
        /// 关闭会员侧边栏
        /// </summary>
        public static bool CloseCustomerSearchPanel(this TraceLogger log,
                                                         long traceId,
                                                        string reason = "关闭会员侧边栏")
        {

            // Like the open call, it sends no values, only the event and the reason.
            return log.Log(traceId, TraceEvent.CloseCustomerSearchPanel, reason);
        }

        /// <summary>
        /// 关闭会员搜索页
        /// </summary>
        public static bool CloseCustomerSearchView(this TraceLogger log,
                                                        long traceId,
                                                             string reason = "关闭会员搜索页")
        {

            // Sends no values, unlike the search page log, which records the key and fromType.
            return log.Log(traceId, TraceEvent.CloseCustomerSearchView, reason);
        }

        /// <summary>
        /// 关闭会员详情页
        /// </summary>
        public static bool CloseCustomerDetailsView(this TraceLogger log,
                                                           long traceId,
                                                           Customer c,
                                                           string reason = "关闭会员详情页")
        {

            var tempValues = new Dictionary<string, object>();
            // c?.UId lets a null customer through, storing null under customerUid instead of
            // throwing.
            tempValues.Add("customerUid", c?.UId);

            return log.Log(traceId, TraceEvent.CloseCustomerDetailsView, tempValues, reason);
        }
    }

}
