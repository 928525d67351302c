/*
 * Declares the prepaid package contract for members: overview and detail queries, refunds at
 * total, sub-package and ticket level, refund record lookup and cancel, expired order statistics,
 * balance change log, recharge and its refund, phone verification, and sub-package lookup by uid.
 * Every call returns a bool and puts failure text in msg, with results in an out response model
 * where there is one. GetDebtSubjectForClient and its V2 form share request and response models,
 * and so do the total and sub-package refunds.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IChargeOrderServices : IBaseServices
    {

        /// <summary>
        /// 获取客户套餐概述
        /// </summary>
        bool GetDebtSubjectForClient(GetDebtSubjectForClientRequestModel requestModel,
            out GetDebtSubjectForClient responseModel, out string msg);

        /// <summary>
        /// 获取客户套餐概述
        /// </summary>
        bool GetDebtSubjectForClientV2(GetDebtSubjectForClientRequestModel requestModel,
            out GetDebtSubjectForClient responseModel, out string msg);

        /// <summary>
        /// 获取会员个人允许显示的套餐详情
        /// </summary>
        bool QueryDebtInfo(QueryDebtInfoRequestModel requestModel, out QueryDebtInfo responseModel, out string msg);

        /// <summary>
        /// 查询个人套餐详情
        /// </summary>
        bool GetPersonDebtSubjectDetail(GetPersonDebtSubjectDetailRequestModel requestModel,
            out GetPersonDebtSubjectDetail responseModel, out string msg);

        
        /// <summary>
        /// 总套餐退款
        /// </summary>
        bool RefundForTotal(RefundForTotalRequestModel requestModel, 
            out RefundForTotalResponseModel responseModel, out string msg);

        /// <summary>
        /// 子套餐退款
        /// </summary>
        bool RefundForSubSubject(RefundForTotalRequestModel requestModel,
            out RefundForTotalResponseModel responseModel, out string msg);

        /// <summary>
        /// 订单退款
        /// </summary>
        bool RefundForTickets(RefundForTicketsRequestModel requestModel,
            out RefundForTicketsResponseModel responseModel, out string msg);

        /// <summary>
        /// 查询退款记录
        /// </summary>
        bool QueryRefundRecord(QueryRefundRecordRequestModel requestModel,
            out QueryRefundRecordDetail responseModel, out string msg);

        /// <summary>
        /// 取消退款
        /// </summary>
        bool CancelRefund(CancelRefundRequestModel requestModel, 
            out string msg);

        /// <summary>
        /// 获取过期单统计
        /// </summary>
        bool GetExpiredOrderStatisticsInfo(GetExpiredOrderStatisticsInfoRequestModel requestModel, 
            out GetExpiredOrderStatisticsInfoDetail responseModel, out string msg);

        /// <summary>
        /// Follows the same shape as the queries above: a request model in, a bool, an out response
        /// model and an out msg.
        /// </summary>
        bool QuerySubjectBalanceChangeLog(QuerySubjectBalanceChangeLogRequestModel requestModel,
            out QuerySubjectBalanceChangeLogResponseModel responseModel, out string msg);

        /// <summary>
        /// This recharge and its refund below return only success and msg, with no response model.
        /// </summary>
        bool DebtRecharge(DebtRechargeRequestModel requestModel, out string msg);

        bool DebtRechargeRefund(DebtRechargeRefundRequestModel requestModel, out string msg);

        /// <summary>
        /// 发送验证码
        /// </summary>
         bool SendPhoneVerification(SendPhoneVerificationRequestModel requestModel, out string msg);

        /// <summary>
        /// Looks up one sub-package by its sub uid and returns its info in the out response model.
        /// </summary>
        bool QuerySubSubjectInfoBySubUid(QuerySubSubjectInfoBySubUidRequestModel requestModel, out QuerySubSubjectInfoBySubUidResponseModel responseModel, out string msg);
    }
}
