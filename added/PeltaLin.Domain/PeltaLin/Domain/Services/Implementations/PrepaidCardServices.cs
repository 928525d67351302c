/*
 * Wraps the back end's prepaid card calls. Reads go through Query, which returns the reply's list
 * or an empty one, so a failed query looks the same as one that found nothing. Writes go through
 * Send, which is true only on a Success status and passes out the reply's message. Both hand
 * non-success replies to Message, which picks the text and logs it. Both catch and log exceptions
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The prepaid cards on the store back end (RemoteServicePaths' prepaidCard calls): the cards not yet activated in
    /// a number range, the balance uses of a card, the activations of a card's sale group, taking back activations
    /// and setting the balance of several cards. A call that fails answers false (or an empty list) with the back
    /// end's message.
    /// </summary>
    public class PrepaidCardServices : IPrepaidCardServices, IBaseServices
    {
        /// <summary>The commission rule the back end books a batch balance change under (batchChangeBalance).</summary>
        internal const string BatchChangeBalance = "peltalin-api2/pos/v1/prepaidCard/batchChangeBalance";

        public List<PrepaidCardBatchSearchResult> GetBatchSearchPrepaidCard(PrepaidCardBatchSearchReponse model)
        {
            return Query<PrepaidCardBatchSearchReponse, PrepaidCardBatchSearchResult>(RemoteServicePaths.QueryNoActiveCardsByNumberRange, model, "查询预付卡失败");
        }

        public List<PrepaidCardBalanceUsedLog> QueryPrepaidCardUsedLogs(QueryPrepaidCardUsedLogsRequestModel model)
        {
            return Query<QueryPrepaidCardUsedLogsRequestModel, PrepaidCardBalanceUsedLog>(RemoteServicePaths.QueryPrepaidCardUsedLogs, model, "查询预付卡使用记录失败");
        }

        public bool QueryLastSameGroupActiveLogs(QueryLastSameGroupActiveLogsReponse model, out List<PrepaidCardActivateLogDto> data, out string msg)
        {
            data = new List<PrepaidCardActivateLogDto>();
            msg = string.Empty;
            try
            {
                // Unlike Query, this call reads the list from the data member of
                // QueryLastSameGroupActiveLogsResult.
                var apiResult = this.DoJavaApiRequest<QueryLastSameGroupActiveLogsReponse, QueryLastSameGroupActiveLogsResult>(RemoteServicePaths.QueryLastSameGroupActiveLogs, model);
                if (apiResult != null && apiResult.Status == ResponseStatus.Success)
                {
                    data = apiResult.data ?? new List<PrepaidCardActivateLogDto>();
                    return true;
                }
                // On a non-success reply, msg gets the back end's message or this fixed text, and
                // data stays the empty list set above.
                msg = Message(apiResult, "查询预付卡激活记录失败");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }

        public bool BatchUnActivateCard(BatchActivateCardRequestModel model, out string msg)
        {
            return Send(RemoteServicePaths.BatchUnActivateCard, model, "预付卡撤销激活失败", out msg);
        }

        /// <summary>
        /// The path is the class constant, not a RemoteServicePaths entry. The message passes
        /// through a local because Send takes out while this method exposes ref. As a result msg is
        /// overwritten even on success, with an empty string.
        /// </summary>
        public bool BatchChangeCardBalance(BatchChangePrepaidCardBalanceRequestModel model, ref string msg)
        {
            string result;
            var success = Send(BatchChangeBalance, model, "修改卡面金额失败", out result);
            msg = result;
            return success;
        }

        private List<TResult> Query<TRequest, TResult>(string path, TRequest model, string failure) where TRequest : BaseApiModel
        {
            try
            {
                var apiResult = this.DoJavaApiRequest<TRequest, ApiResult<List<TResult>>>(path, model);
                if (apiResult != null && apiResult.Status == ResponseStatus.Success)
                {
                    // A Success reply with no list still yields an empty list.
                    return apiResult.Result ?? new List<TResult>();
                }
                // The chosen message is only logged here; callers of Query get no message back.
                Message(apiResult, failure);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return new List<TResult>();
        }

        private bool Send<TRequest>(string path, TRequest model, string failure, out string msg) where TRequest : BaseApiModel
        {
            msg = string.Empty;
            try
            {
                // Only the reply's status is read; its body is typed as object and ignored.
                var apiResult = this.DoJavaApiRequest<TRequest, ApiResult<object>>(path, model);
                if (apiResult != null && apiResult.Status == ResponseStatus.Success)
                {
                    return true;
                }
                msg = Message(apiResult, failure);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Example: a non-success reply with an empty message and failure 修改卡面金额失败 returns
        /// 修改卡面金额失败. It logs that text, a full-width colon, and the same text again. A null
        /// apiResult takes the same path.
        /// </summary>
        private static string Message(ApiResult apiResult, string failure)
        {
            var msg = apiResult == null ? string.Empty : apiResult.GetMessage();
            if (string.IsNullOrEmpty(msg))
            {
                msg = failure;
            }
            LoggerFactory.GetLogger().ErrorAsync(failure + "：" + msg);
            return msg;
        }
    }
}
