using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 定金服务
    /// </summary>
    public interface IDepositServices : IBaseServices
    {
        /// <summary>
        /// 新增定金
        /// </summary>
        /// <param name="depositSaveRequestModel">定金参数实体类</param>
        /// <param name="msg">错误信息</param>
        /// <param name="depositUid">定金UID</param>
        /// <returns></returns>
        bool AddDeposit(DepositSaveRequestModel depositSaveRequestModel, out string msg, out long depositUid);

        /// <summary>
        /// 定金列表
        /// </summary>
        /// <returns></returns>
        bool QueryDepositList(DepositQueryRequestModel request, out List<DepositDTO> depositList, out string msg);

        /// <summary>
        /// 定金支付
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool PayDeposit(DepositPayRequestModel request, int timeout, out string msg);

        /// <summary>
        /// 定金取消
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CancelDeposit(DepositCancelRequestModel request, int timeout, out string msg);

        /// <summary>
        /// 定金退款
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundDeposit(DepositRefundRequestModel request, int timeout, out string msg);

        /// <summary>
        /// 定金退款转会员
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundDepositToCustomer(DepositRefundToCustomerRequestModel request, int timeout, out string msg);

        /// <summary>
        /// 定金列表
        /// </summary>
        /// <param name="depositPageRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        DepositPageResponseModel SearchDepositPages(DepositPageRequestModel depositPageRequestModel, out string msg);

        /// <summary>
        /// 定金详情
        /// </summary>
        /// <param name="depositUid">定金Uid</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        DepositPage SearchDepositDetail(long depositUid, out string msg);
    }
}
