/*
 * Wraps each debt-account operation of the order API in a method that sends a request model to one
 * fixed "/debt/..." path through DoOrderApiRequest and turns the reply into a bool plus out
 * values. Every method has the same shape. Out values get defaults first, the call runs inside
 * try/catch, and a null reply or any exception is logged through LoggerFactory and returns false
 * without throwing. The methods differ in how strict their success check is. The query methods
 * fill their outputs only when Status is Success, while the repayment, recharge, cancel and
 * verification methods copy the server message from any non-null reply. The class has no fields,
 * so each call stands alone on the client side.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Callers should read the bool result first: on false the out values normally keep the
    /// defaults set at the top of each method, except where a method below hands back the reply
    /// itself or, in one case, starts from null.
    /// </summary>
    public class ChargeOrderServices : IChargeOrderServices, IBaseServices
    {
        /// <summary>
        /// 查询适用于当前门店的挂账人信息
        /// </summary>
        public virtual bool GetDebtSubjectForClient(GetDebtSubjectForClientRequestModel requestModel, out GetDebtSubjectForClient responseModel, out string msg)
        {
            //挂账服务器异常的时候，继续消费，暂时先不提示
            msg = "";
            // Out parameters must be assigned on every path, including the catch branch, so the
            // defaults are set before the try; a failed call therefore yields an empty model
            // rather than null.
            responseModel = new GetDebtSubjectForClient();
            var flag = false;
            try
            {
                // The generic arguments name the request type and the reply wrapper; only the
                // wrapper's result field is passed back to the caller, not the wrapper with its
                // status.
                var obj = this.DoOrderApiRequest<GetDebtSubjectForClientRequestModel,GetDebtSubjectForClientResponseModel>(
                    "/debt/getPersonDebtSubjectForClient", requestModel,
                    30000);
                // A null reply and a non-success Status both take the else branch, so a
                // server-side rejection leaves msg empty and the caller sees only false, while the
                // reason reaches the log alone.
                if (obj != null && obj.Status == ResponseStatus.Success)
                {
                    responseModel = obj.result;
                    flag = true;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("查询适用于当前门店的挂账人信息返回数据异常！");
                }
            }
            catch (Exception e)
            {
                // Every exception is caught here, including any raised inside DoOrderApiRequest,
                // so a failure to reach the server looks to the caller exactly like a rejected
                // query.
                LoggerFactory.GetLogger().ErrorAsync("查询适用于当前门店的挂账人信息失败" + e);
            }
            // flag becomes true only inside the success branch; every other path returns false
            // with the defaults set above.
            return flag;
        }
        
        
         /// <summary>
        /// 查询挂账人信息V2
        /// </summary>
        public virtual bool GetDebtSubjectForClientV2(GetDebtSubjectForClientRequestModel requestModel, out GetDebtSubjectForClient responseModel, out string msg)
        {
            //挂账服务器异常的时候，继续消费，暂时先不提示
            msg = "";
            responseModel = new GetDebtSubjectForClient();
            var flag = false;
            try
            {
                // Identical to GetDebtSubjectForClient except for the path ending in V2; the
                // request and reply types are shared, so a caller can switch between the two
                // without changing its models.
                var obj = this.DoOrderApiRequest<GetDebtSubjectForClientRequestModel,GetDebtSubjectForClientResponseModel>(
                    "/debt/getPersonDebtSubjectForClientV2", requestModel,
                    30000);
                if (obj != null && obj.Status == ResponseStatus.Success)
                {
                    responseModel = obj.result;
                    flag = true;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("查询挂账人信息V2返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询挂账人信息V2失败" + e);
            }
            return flag;
        }
        
         /// <summary>
        /// 查询查询挂账人信息
        /// </summary>
        public bool QueryDebtInfo(QueryDebtInfoRequestModel requestModel, out QueryDebtInfo responseModel, out string msg)
        {
            //挂账服务器异常的时候，继续消费，暂时先不提示
            msg = "";
            responseModel = new QueryDebtInfo();
            var flag = false;
            try
            {
                // Here the reply is the generic ApiResult<QueryDebtInfo>, and the payload is read
                // from its Result property rather than from a result field on a dedicated response
                // class.
                ApiResult<QueryDebtInfo> obj = this.DoOrderApiRequest<QueryDebtInfoRequestModel,ApiResult<QueryDebtInfo>>(
                    "/debt/queryDebtInfo", requestModel,
                    30000);
                // Success-gated like the two methods above: on a non-success Status, responseModel
                // stays the empty QueryDebtInfo and msg stays empty.
                if (obj != null && obj.Status == ResponseStatus.Success)
                {
                    responseModel = obj.Result;
                    flag = true;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("查询查询挂账人信息返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询查询挂账人信息失败" + e);
            }
            return flag;
        }
        
        
        /// <summary>
        /// 查询个人挂账人明细
        /// </summary>
        public bool GetPersonDebtSubjectDetail(GetPersonDebtSubjectDetailRequestModel requestModel, out GetPersonDebtSubjectDetail responseModel, out string msg)
        {
            msg = "";
            responseModel = new GetPersonDebtSubjectDetail();
            var flag = false;
            try
            {
                var obj = this.DoOrderApiRequest<GetPersonDebtSubjectDetailRequestModel,GetPersonDebtSubjectDetailResponseModel>(
                    "/debt/getPersonDebtSubjectDetail", requestModel,
                    30000);
                // Unlike the query methods above, the message is copied from any non-null reply. A
                // reply with a failed Status therefore returns false with the server's message,
                // while responseModel stays the empty instance created at the top.
                if (obj != null)
                {
                    if (obj.Status == ResponseStatus.Success)
                    {
                        responseModel = obj.result;
                        flag = true;
                    }
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("查询个人挂账人明细返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询个人挂账人明细失败" + e);
            }
            return flag;
        }

        /// <summary>
        /// 按订单明细还款
        /// </summary>
        public bool RefundForTickets(RefundForTicketsRequestModel requestModel, out RefundForTicketsResponseModel responseModel, out string msg)
        {
            msg = "";
            responseModel = new RefundForTicketsResponseModel();
            var flag = false;
            try
            {
                // The reply type is the same type as the out parameter, so the whole reply, its
                // status included, can be handed back instead of an inner payload.
                var obj = this.DoOrderApiRequest<RefundForTicketsRequestModel, RefundForTicketsResponseModel>(
                    "/debt/refundForTickets", requestModel,
                    30000);
                if (obj != null)
                {
                    // responseModel is replaced by the reply even when Status is not Success. For
                    // example, a rejected repayment returns false, a responseModel whose Status is
                    // the rejection, and msg from GetMessage(); only a null reply or an exception
                    // leaves the fresh empty instance.
                    responseModel = obj;
                    flag = responseModel.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("按订单明细还款返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("按订单明细还款失败" + e);
            }
            return flag;
        }

        /// <summary>
        /// 按总账号还款
        /// </summary>
        public bool RefundForTotal(RefundForTotalRequestModel requestModel, out RefundForTotalResponseModel responseModel, out string msg)
        {
            msg = "";
            responseModel = new RefundForTotalResponseModel();
            var flag = false;
            try
            {
                // Same handling as RefundForTickets: the whole reply is returned, flag mirrors its
                // Status, and msg is copied for any non-null reply.
                var obj = this.DoOrderApiRequest<RefundForTotalRequestModel, RefundForTotalResponseModel>(
                    "/debt/refundForTotal", requestModel,
                    30000);
                if (obj != null)
                {
                    responseModel = obj;
                    flag = responseModel.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("按总账号还款接口返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("按总账号还款失败" + e);
            }
            return flag;
        }

        /// <summary>
        /// 按子账户还款
        /// </summary>
        public bool RefundForSubSubject(RefundForTotalRequestModel requestModel, out RefundForTotalResponseModel responseModel, out string msg)
        {
            msg = "";
            responseModel = new RefundForTotalResponseModel();
            var flag = false;
            try
            {
                // Uses the same request and response types as RefundForTotal; only the path
                // differs, so which method is called alone decides between the two repayment
                // endpoints.
                var obj = this.DoOrderApiRequest<RefundForTotalRequestModel, RefundForTotalResponseModel>(
                    "/debt/refundForSubSubject", requestModel,
                    30000);
                if (obj != null)
                {
                    // As in the other repayment methods, the reply is kept even on a failed
                    // Status, so the caller can read the outcome from responseModel as well as
                    // from the returned bool.
                    responseModel = obj;
                    flag = responseModel.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("按子账户还款接口返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("按子账户还款失败" + e);
            }
            return flag;
        }

        /// <summary>
        /// 查询当前门店产生的还款单据
        /// </summary>
        public bool QueryRefundRecord(QueryRefundRecordRequestModel requestModel, out QueryRefundRecordDetail responseModel, out string msg)
        {
            msg = "";
            responseModel = new QueryRefundRecordDetail();
            var flag = false;
            try
            {
                QueryRefundRecordResponseModel obj = this.DoOrderApiRequest<QueryRefundRecordRequestModel, QueryRefundRecordResponseModel>(
                    "/debt/queryRefundRecord", requestModel,
                    30000);
                // Success-gated again: a non-success Status leaves msg empty and responseModel as
                // the empty QueryRefundRecordDetail, so callers cannot tell an empty record list
                // from a rejected query by the model alone.
                if (obj != null && obj.Status == ResponseStatus.Success)
                {
                    responseModel = obj.result;
                    flag = true;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("查询当前门店产生的还款单据返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询当前门店产生的还款单据失败" + e);
            }
            return flag;
        }
        
        /// <summary>
        /// 撤销还款接口
        /// </summary>
        public bool CancelRefund(CancelRefundRequestModel requestModel, out string msg)
        {
            msg = "";
            var flag = false;
            try
            {
                // The reply is a plain ApiResult with no payload, so the outcome is reported only
                // through the bool and msg; there is no model output to default.
                ApiResult obj = this.DoOrderApiRequest<CancelRefundRequestModel, ApiResult>(
                    "/debt/cancelRefund", requestModel,
                    30000);
                if (obj != null)
                {
                    // A non-null reply always sets msg, whether the cancel succeeded or not, so
                    // msg is empty only after a null reply or an exception.
                    flag = obj.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("撤销还款接口返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("撤销还款失败" + e);
            }
            return flag;

        }

        /// <summary>
        /// 获取过期的单据统计信息
        /// </summary>
        public bool GetExpiredOrderStatisticsInfo(GetExpiredOrderStatisticsInfoRequestModel requestModel, out GetExpiredOrderStatisticsInfoDetail responseModel, out string msg)
        {
            msg = "";
            responseModel = new GetExpiredOrderStatisticsInfoDetail();
            var flag = false;
            try
            {
                // Only the inner result is handed back, and only when Status is Success; otherwise
                // the caller keeps the empty GetExpiredOrderStatisticsInfoDetail created above.
                var obj =
                    this.DoOrderApiRequest<GetExpiredOrderStatisticsInfoRequestModel, GetExpiredOrderStatisticsInfoResponseModel>(
                        "/debt/getExpiredOrderStatisticsInfo", requestModel,
                        30000);
                if (obj != null && obj.Status == ResponseStatus.Success)
                {
                    responseModel = obj.result;
                    flag = true;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("获取过期的单据统计信息返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取过期的单据统计信息失败" + e);
            }
            return flag;
        }
        
         /// <summary>
        /// 查询挂账余额变动明细
        /// </summary>
        public bool QuerySubjectBalanceChangeLog(QuerySubjectBalanceChangeLogRequestModel requestModel, out QuerySubjectBalanceChangeLogResponseModel responseModel, out string msg)
        {
            msg = "";
            responseModel = new QuerySubjectBalanceChangeLogResponseModel();
            var flag = false;
            try
            {
                QuerySubjectBalanceChangeLogResponseModel obj =
                    this.DoOrderApiRequest<QuerySubjectBalanceChangeLogRequestModel, QuerySubjectBalanceChangeLogResponseModel>(
                        "/debt/querySubjectBalanceChangeLog", requestModel,
                        30000);
                if (obj != null && obj.Status == ResponseStatus.Success)
                {
                    // The whole reply object is returned rather than an inner field, which is why
                    // the local and the out parameter share the type
                    // QuerySubjectBalanceChangeLogResponseModel.
                    responseModel = obj;
                    flag = true;
                    msg = obj.GetMessage();
                }
                else
                {
                    // On a non-success Status the reply is discarded here, and its message with
                    // it, so the caller gets false with empty msg and the empty model.
                    LoggerFactory.GetLogger().ErrorAsync("查询挂账余额变动明细异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询挂账余额变动明细失败" + e);
            }
            return flag;
        }
        
        /// <summary>
        /// 挂账充值
        /// </summary>
        public bool DebtRecharge(DebtRechargeRequestModel requestModel, out string msg)
        {
            msg = "";
            var flag = false;
            try
            {
                // The reply carries no payload; flag mirrors Status, and msg holds the server
                // message for both accepted and rejected recharges.
                var obj = this.DoOrderApiRequest<DebtRechargeRequestModel, ApiResult>(
                        "/debt/debtRecharge", requestModel,
                        30000);
                if (obj != null)
                {
                    flag = obj.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("挂账充值返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账充值失败" + e);
            }
            return flag;
        }
        
        /// <summary>
        /// 挂账充值撤销
        /// </summary>
        public bool DebtRechargeRefund(DebtRechargeRefundRequestModel requestModel, out string msg)
        {
            msg = "";
            var flag = false;
            try
            {
                // Same handling as DebtRecharge, against the recharge-reversal path; a false
                // result with non-empty msg means the server answered and rejected the request.
                var obj = this.DoOrderApiRequest<DebtRechargeRefundRequestModel, ApiResult>(
                        "/debt/debtRechargeRefund", requestModel,
                        30000);
                if (obj != null)
                {
                    flag = obj.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("挂账充值撤销返回数据异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账充值撤销失败" + e);
            }
            return flag;
        }
        
        /// <summary>
        /// 挂账支付发送验证码
        /// </summary>
        public bool SendPhoneVerification(SendPhoneVerificationRequestModel requestModel, out string msg)
        {
            
            msg = "";
            var flag = false;
            try
            {
                // Same status-and-message handling as the other payload-free calls; flag reports
                // only whether the server accepted the request to send a code.
                var obj = this.DoOrderApiRequest<SendPhoneVerificationRequestModel, ApiResult>(
                        "/debt/sendPhoneVerification", requestModel,
                        30000);
                if (obj != null)
                {
                    flag = obj.Status == ResponseStatus.Success;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("挂账支付发送验证码异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账支付发送验证码失败" + e);
            }
            return flag;
        }

        /// <summary>
        /// 付钱给人接口-根据总账户id获取子账户列表
        /// </summary>
        public bool QuerySubSubjectInfoBySubUid(QuerySubSubjectInfoBySubUidRequestModel requestModel,
            out QuerySubSubjectInfoBySubUidResponseModel responseModel,
            out string msg)
        {
            msg = "";
            bool flag = false;
            // Unlike every other method with a model output, responseModel starts as null, so
            // callers must null-check it: it stays null after a null reply or an exception.
            responseModel = null;
            try
            {
                var obj = this.DoOrderApiRequest<QuerySubSubjectInfoBySubUidRequestModel, ApiResult<QuerySubSubjectInfoBySubUidResponseModel>>(
                        "/debt/querySubSubjectInfoBySubUid", requestModel,
                        30000);
                if (obj != null)
                {
                    flag = obj.Status == ResponseStatus.Success;
                    // Result is copied before Status is checked, so on false responseModel holds
                    // whatever the failed reply carried, which may itself be null.
                    responseModel = obj.Result;
                    msg = obj.GetMessage();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("挂账支付发送验证码异常！");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账支付发送验证码失败" + e);
            }
            // The result follows the non-null-gated pattern: true only for a Success status, with
            // msg taken from any reply that arrived.
            return flag;

        }
    }
}
