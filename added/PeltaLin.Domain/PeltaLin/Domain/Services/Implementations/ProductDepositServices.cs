/*
 * Wraps the back end's product deposit calls. CountDepositQuantity and the two
 * QueryCustomerDeposit overloads always return a collection, empty when the call fails, so callers
 * cannot tell failure from having no deposits. The write calls go through Send, which is true only
 * on a Success status. Failures are logged through Log or Send, and exceptions are caught and
 * logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The members' product deposits on the store back end (RemoteServicePaths' productDeposit calls): what is held,
    /// a member's deposits, putting on deposit, taking out (also another store's deposits) and exchanging.
    /// A call that fails answers false (or an empty result) with the back end's message.
    /// </summary>
    public class ProductDepositServices : IProductDepositServices, IBaseServices
    {
        public Dictionary<long, decimal> CountDepositQuantity()
        {
            try
            {
                // This request carries no body; only the path is given.
                var apiResult = this.DoJavaApiRequest<ApiResult<Dictionary<long, decimal>>>(RemoteServicePaths.CountDepositQuantity);
                // Unlike the list queries, a Success reply with a null dictionary counts as
                // failure and is logged. The caller gets the same empty dictionary either way.
                if (apiResult != null && apiResult.Status == ResponseStatus.Success && apiResult.Result != null)
                {
                    return apiResult.Result;
                }
                Log(apiResult, "统计商品寄存数量失败");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return new Dictionary<long, decimal>();
        }

        /// <summary>
        /// The two overloads differ only in request type and path; both share QueryDeposits and its
        /// failure text.
        /// </summary>
        public List<CustomerProductDepositItem> QueryCustomerDeposit(QueryCustomerProductDepositRequest customerProductDepositRequest)
        {
            return QueryDeposits(RemoteServicePaths.QueryCustomerDeposit, customerProductDepositRequest);
        }

        public List<CustomerProductDepositItem> QueryCustomerDeposit(QueryCustomerDepositByTicketCustomerUidRequest queryCustomerDepositByTicketCustomerUidRequest)
        {
            return QueryDeposits(RemoteServicePaths.QueryCustomerDepositByTicketCustomerUid, queryCustomerDepositByTicketCustomerUidRequest);
        }

        /// <summary>
        /// The message Send produces is discarded, so a caller of AddDeposit learns only true or
        /// false; the failure is still logged.
        /// </summary>
        public bool AddDeposit(AddDepositRequest addDepositRequest)
        {
            string msg;
            return Send(RemoteServicePaths.AddDeposit, addDepositRequest, "商品寄存失败", out msg);
        }

        public bool TakeDepositSupportFromChainStore(TakeDepositRequest takeDepositRequest, out string msg)
        {
            return Send(RemoteServicePaths.TakeDepositSupportFromChainStore, takeDepositRequest, "取件失败", out msg);
        }

        public bool ExchangeDeposit(ExchangeDepositRequest exchangeDepositRequest, out string msg)
        {
            return Send(RemoteServicePaths.ExchangeDeposit, exchangeDepositRequest, "换件失败", out msg);
        }

        private List<CustomerProductDepositItem> QueryDeposits<TRequest>(string path, TRequest request) where TRequest : BaseApiModel
        {
            try
            {
                var apiResult = this.DoJavaApiRequest<TRequest, ApiResult<List<CustomerProductDepositItem>>>(path, request);
                if (apiResult != null && apiResult.Status == ResponseStatus.Success)
                {
                    // A Success reply with no list yields an empty list, the same as a failure
                    // does.
                    return apiResult.Result ?? new List<CustomerProductDepositItem>();
                }
                Log(apiResult, "查询会员寄存商品失败");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return new List<CustomerProductDepositItem>();
        }

        /// <summary>
        /// Same steps as PrepaidCardServices.Send with the message choice inlined: the back end's
        /// text, or else the fixed failure text.
        /// </summary>
        private bool Send<TRequest>(string path, TRequest request, string failure, out string msg) where TRequest : BaseApiModel
        {
            msg = string.Empty;
            try
            {
                var apiResult = this.DoJavaApiRequest<TRequest, ApiResult<object>>(path, request);
                if (apiResult != null && apiResult.Status == ResponseStatus.Success)
                {
                    return true;
                }
                msg = apiResult == null ? string.Empty : apiResult.GetMessage();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = failure;
                }
                LoggerFactory.GetLogger().ErrorAsync(failure + "：" + msg);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Unlike Send, no fallback text is used: a null reply or an empty message logs the failure
        /// text followed by a bare colon.
        /// </summary>
        private static void Log(ApiResult apiResult, string failure)
        {
            var msg = apiResult == null ? string.Empty : apiResult.GetMessage();
            LoggerFactory.GetLogger().ErrorAsync(failure + "：" + msg);
        }
    }
}
