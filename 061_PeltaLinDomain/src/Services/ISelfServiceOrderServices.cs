using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.SelfService;
using SelfServiceOrder = PeltaLin.Domain.Objects.SelfService.SelfServiceOrder;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Lists self-service orders page by page and can pull older orders from the server.
    /// </summary>
    public interface ISelfServiceOrderServices : IBaseServices
    {
        /// <summary>
        /// 查询自助订单列表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="selfServiceOrders"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QuerySelfServiceOrderPage(QuerySelfServiceOrderPageRequestModel model, out IEnumerable<SelfServiceOrder> selfServiceOrders, out string msg);

        /// <summary>
        /// 拉取历史自助订单
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool PullHistorySelfServiceOrders(out string msg);
    }
}
