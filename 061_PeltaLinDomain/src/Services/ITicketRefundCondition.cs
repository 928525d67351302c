using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 退款退货的条件
    /// </summary>
    public interface ITicketRefundCondition
    {
        /// <summary>
        /// 是否可以执行
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data);

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        bool Verify(TicketRefundServiceRequestModel data, System.Action<ProgressStep> callBack);
    }
}
