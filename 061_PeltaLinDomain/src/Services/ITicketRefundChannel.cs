using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 退款退货的渠道
    /// </summary>
    public interface ITicketRefundChannel
    {
        /// <summary>
        /// 是否可以执行
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data);
        /// <summary>
        /// 执行退款退单
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool Execute(TicketRefundServiceMode mode,TicketRefundServiceRequestModel data, Action<ProgressStep> callBack);
    }
}
