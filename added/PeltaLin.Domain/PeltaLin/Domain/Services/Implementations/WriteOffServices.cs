using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 网单核销服务：查询与核销普通网单、砍价单和团购单，均经 JavaApi（RemoteServicePaths 中的路径）完成。
    /// Written from its callers (WebOrderModule WriteOff view models; mapped by WebOrderWriteOffModule's
    /// ModuleMain and HostService's ObjectsContainerConfig) and the request/response classes in Objects/WriteOff.cs.
    /// </summary>
    public class WriteOffServices : IWriteOffService, IBaseServices
    {
        /// <summary>
        /// 核销券
        /// </summary>
        public bool WriteOffOrder(string orderNo, out string msg)
        {
            return Verify(RemoteServicePaths.CompleteOrder, new WriteOffCompleteOrderRequest() { orderNo = orderNo }, out msg);
        }

        /// <summary>
        /// 查询订单详细信息
        /// </summary>
        public QueryOrderByNoResponse QueryOrderByNo(string orderNo)
        {
            return Query<QueryOrderByNoResponse>(RemoteServicePaths.QueryOrderByNo, new QueryOrderByNoRequest() { orderNo = orderNo });
        }

        /// <summary>
        /// 核销砍价券（orderNo 为砍价订单Uid）
        /// </summary>
        public bool WriteOffBargainOrder(string orderNo, out string msg)
        {
            return Verify(RemoteServicePaths.BargainVerification, new BargainVerificationRequest() { bargainOrderUid = long.Parse(orderNo) }, out msg);
        }

        /// <summary>
        /// 核销团购券（orderNo 为团购订单Uid）
        /// </summary>
        public bool WriteOffGroupPurchaseOrder(string orderNo, out string msg)
        {
            return WriteOffGroupPurchaseOrder(new GroupPurchaseVerificationrRequest() { purchaseOrderUid = long.Parse(orderNo) }, out msg);
        }

        /// <summary>
        /// 核销
        /// </summary>
        public bool WriteOffGroupPurchaseOrder(GroupPurchaseVerificationrRequest groupPurchaseVerificationrRequest, out string msg)
        {
            return Verify(RemoteServicePaths.GroupPurchaseVerification, groupPurchaseVerificationrRequest, out msg);
        }

        /// <summary>
        /// 查询团购订单详情
        /// </summary>
        public GroupPurchaseOrderDetail QueryGroupPurchaseOrderDetail(long purchaseOrderUid)
        {
            return Query<GroupPurchaseOrderDetail>(RemoteServicePaths.QueryGroupPurchaseOrderDetail, new QueryGroupPurchaseOrderDetailRequest() { groupPurchaseOrderUid = purchaseOrderUid });
        }

        /// <summary>
        /// 查询砍价订单详情
        /// </summary>
        public BargainOrderDetail QueryBargainOrderDetail(long bargainOrderUid)
        {
            return Query<BargainOrderDetail>(RemoteServicePaths.QueryBargainOrderDetail, new QueryBargainOrderDetailRequest() { bargainOrderUid = bargainOrderUid });
        }

        /// <summary>
        /// Sends a write-off; true only on a success status, otherwise msg holds the server's (or the
        /// exception's) message.
        /// </summary>
        private bool Verify(string apiPath, BaseApiModel request, out string msg)
        {
            msg = "";
            try
            {
                var response = this.DoJavaApiRequest<BaseApiModel, ApiResult>(apiPath, request);
                if (response != null)
                {
                    if (response.Status == ResponseStatus.Success)
                    {
                        return true;
                    }
                    msg = response.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("网单核销出错：" + msg);
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("网单核销出错：" + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Fetches an order's details; null when the server refuses or the request fails.
        /// </summary>
        private TResult Query<TResult>(string apiPath, BaseApiModel request) where TResult : class
        {
            try
            {
                var response = this.DoJavaApiRequest<BaseApiModel, ApiResult<TResult>>(apiPath, request);
                if (response != null && response.Status == ResponseStatus.Success)
                {
                    return response.Data;
                }
                LoggerFactory.GetLogger().ErrorAsync("查询网单出错：" + response?.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询网单出错：" + ex.ToString());
            }
            return null;
        }
    }
}
