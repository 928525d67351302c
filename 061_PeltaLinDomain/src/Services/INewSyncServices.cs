using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Queries notification data and historical online orders from the host.
    /// </summary>
    public interface INewSyncServices : IBaseServices
    {
        /// <summary>
        /// 查询消息通知数据
        /// </summary>
        /// <param name="userId">当前登录用户Uid</param>
        /// <param name="messageType">消息类型：1系统信息，2私信，3工作信息</param>
        /// <param name="messageIds">是否返回已读消息  已读消息可能较多</param>
        /// <returns></returns>
        ApiResult<List<NotifyData>> QueryNotifyData(long userId, int messageType, List<string> messageIds);

        /// <summary>
        /// 从host获取历史线上订单
        /// </summary>
        /// <param name="syncHistoryOrderRequestModel">同步历史订单请求参数</param>
        /// <returns>线上订单列表</returns>
        List<HistorySocketOrder> QueryHistoryOrder(SyncHistoryOrderRequestModel syncHistoryOrderRequestModel);

        /// <summary>
        /// 将历史列表转换为socket Order列表
        /// </summary>
        /// <param name="list">历史订单列表</param>
        /// <returns>Socketorder列表</returns>
        List<SocketOrder> ConvertToSocketOrder(List<HistorySocketOrder> list);
    }
}
