using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Points held in an external customer points system. Each call takes a timeout and returns a
    /// typed response together with a message.
    /// </summary>
    public interface IExternalCustomerPointsService : IBaseServices
    {
        /// <summary>
        /// 积分查询
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool QueryPoint(ExternalCustomerPointsQueryPointRequestModel request, int timeout, out ExternalCustomerPointsQueryPointResponseModel response, out string message);

        /// <summary>
        /// 积分使用
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool UsePoint(ExternalCustomerPointsUsePointRequestModel request, int timeout, out ExternalCustomerPointsUsePointResponseModel response, out string message);

        /// <summary>
        /// 积分取消
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool CancelPoint(ExternalCustomerPointsCancelPointRequestModel request, int timeout, out ExternalCustomerPointsCancelPointResponseModel response, out string message);

        /// <summary>
        /// 积分退款
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool RefundPoint(ExternalCustomerPointsRefundPointRequestModel request, int timeout, out ExternalCustomerPointsRefundPointResponseModel response, out string message);

        /// <summary>
        /// 查询可折扣
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool QueryDeduction(ExternalCustomerPointsQueryDeductionRequestModel request, int timeout, out ExternalCustomerPointsQueryDeductionResponseModel response, out string message);
    }
}
