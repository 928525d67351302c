/*
 * Fetches store and account lists for the current account from a remote API: chain stores, brother
 * accounts, parent, brother and child accounts, transfer stores, transfer warehouses and the user
 * ids in a customer-share group. Each method sends one request through DoJavaApiRequest and reads
 * Status, Result or GetMessage from the ApiResult wrapper it gets back. No state is kept between
 * calls, so they can run in any order. Most methods catch exceptions, log them and return an empty
 * collection, while GetChainStore has no try/catch, so an exception thrown by the request reaches
 * its caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class BrotherUserServices : IBrotherUserServices, IBaseServices
    {
        /// <summary>
        /// 获取连锁门店信息
        /// </summary>
        /// <returns></returns>
        public List<BrotherUser> GetChainStore()
        {
            // An empty BaseApiModel is sent, so the request carries no parameters of its own.
            var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<BrotherUser>>>("peltalin-api/api/auth/user/getChainStoreInfos/", new BaseApiModel(), 30000);
            // Only a Success status returns the payload; anything else is logged and gives an
            // empty list, so callers cannot tell a failed call from a chain with no stores.
            if (result.Status == ResponseStatus.Success)
            {
                return result.Result;
            }
            LoggerFactory.GetLogger().ErrorAsync("获取门店API出错：" + result.Message);
            return new List<BrotherUser>();
        }
        /// <summary>
        /// 查询总管理员（含有数据同步权限）下的所有兄弟账号（含他自己）
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BrotherUser> QueryAllBrotherUsers()
        {
            // Starting with an empty list means an exception inside the try still returns an empty
            // sequence rather than null.
            IEnumerable<BrotherUser> brotherUsers = new List<BrotherUser>();
            try
            {
                var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<BrotherUser>>>("peltalin-api2/pos/v1/user/queryAllBrotherUsers", new BaseApiModel(), 30000);
                // The result is taken whatever the status; a message, if any, is logged, but the
                // returned list still comes from the response when it carries one.
                brotherUsers = result.Result ?? new List<BrotherUser>();
                // Any non-empty message is logged as an error, even when a result list was also
                // returned.
                var message = result.GetMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return brotherUsers;
        }

        /// <summary>
        /// 查询所有父账号及向下嵌套所有兄弟账号及向下所有子账号
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BrotherUser> QueryParentAndBrothersAndChildrenUsers()
        {
            IEnumerable<BrotherUser> brotherUsers = new List<BrotherUser>();
            try
            {
                var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<BrotherUser>>>("peltalin-api2/pos/v1/user/queryParentAndBrothersAndChildrenUsers", new BaseApiModel(), 30000);
                // The status is not checked here; a null Result becomes an empty list.
                brotherUsers = result.Result ?? new List<BrotherUser>();
                var message = result.GetMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            
            return brotherUsers;
        }

        public IEnumerable<BrotherUser> QueryTransferStore(int transferOrderType)
        {
            IEnumerable<BrotherUser> brotherUsers = new List<BrotherUser>();
            try
            {
                // The request model is passed where BaseApiModel is the type argument, so
                // TransferStoreRequestModel must derive from it; transferOrderType is forwarded
                // unchanged.
                var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<BrotherUser>>>("peltalin-api2/pos/v1/user/queryTransferStore", new TransferStoreRequestModel() { transferOrderType = transferOrderType }, 30000);
                // On any other status brotherUsers keeps the empty list assigned above.
                if (result.Status == ResponseStatus.Success)
                {
                    brotherUsers = result.Result;
                }
                else
                {
                    var message = result.GetMessage();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return brotherUsers;
        }

        public IEnumerable<BrotherUser> QueryTransferWarehourse()
        {
            IEnumerable<BrotherUser> brotherUsers = new List<BrotherUser>();
            try
            {
                // Same pattern as QueryTransferStore, but with no parameter in the request model.
                var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<BrotherUser>>>("peltalin-api2/pos/v1/user/queryTransferWarehourse", new BaseApiModel(), 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    brotherUsers = result.Result;
                }
                else
                {
                    var message = result.GetMessage();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return brotherUsers;
        }

        /// <summary>
        /// 查询店铺所在会员分享组下的所有门店userid
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> QueryCustomerShareUserIds()
        {

            IEnumerable<string> customerShareUserIds = new List<string>();
            try
            {
                // The payload type here is IEnumerable<string>, and a null Result becomes an empty
                // list.
                var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<IEnumerable<string>>>("peltalin-api2/pos/v1/customer/queryCustomerShareUserIds", new BaseApiModel(), 30000);
                customerShareUserIds = result.Result ?? new List<string>();
                var message = result.GetMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                // The exception text is prefixed with a description so this failure can be told
                // apart in the log.
                LoggerFactory.GetLogger().ErrorAsync("获取账号所在连锁会员分享组下的所有门店userid失败" + ex.ToString());
            }

            return customerShareUserIds;
        }

    }
}
