/*
 * Wraps the deposit endpoints of the PCC service: save, list, paging, detail, pay, cancel, refund
 * and return to balance. Each method sends one DoPCCServiceApiRequest and turns its status into a
 * bool or an object. On failure, msg gets the GetMessage text or a fixed fallback. Exceptions are
 * caught and logged but not copied into msg. Methods that check their request throw
 * ArgumentNullException before the try block, so that exception reaches the caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 订金服务实现类
    /// </summary>
    public class DepositServices : IDepositServices, IBaseServices
    {
        /// <summary>
        /// 订金保存
        /// </summary>
        public bool AddDeposit(DepositSaveRequestModel depositSaveRequestModel, out string msg, out long depositUid)
        {
            var result = false;
            msg = string.Empty;
            depositUid = 0;
            try
            {
                // The save call passes a fixed 30000 and 2 in the argument slots that pay, cancel
                // and refund fill with their timeout and isSilence values.
                var apiResult = this.DoPCCServiceApiRequest<DepositSaveRequestModel, ApiResult<string>>("/pcc/down/payment/save", depositSaveRequestModel, 30000,2);

                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    // The returned string is parsed as the new deposit uid; a non-numeric value
                    // still counts as success and leaves depositUid at 0. Example: "10086" gives
                    // depositUid 10086.
                    long.TryParse(apiResult.Result,out depositUid);
                    result = true;
                }
                // API接口请求失败
                else
                {
                    // Only the save, paging and detail methods log a failure status; the others
                    // just return the message in msg.
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg)) msg = "订金保存出错！";

                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                // After an exception the result is false and msg is empty, which a failure status
                // never leaves because it always gets a fallback text.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 查询订金记录
        /// </summary>
        /// <param name="request">请求参数</param>
        /// <param name="depositList">返回订金数据列表</param>
        /// <param name="msg">返回消息内容</param>
        /// <returns>返回成功或者失败标志</returns>
        public bool QueryDepositList(DepositQueryRequestModel request, out List<DepositDTO> depositList, out string msg)
        {
            // A null request throws here, outside the try, so it is not caught and logged like API
            // errors.
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var result = false;
            msg = string.Empty;
            // depositList is set before the request, so it is never null on return, even after an
            // exception.
            depositList = new List<DepositDTO>();
            try
            {
                // API接口请求
                var apiResult = this.DoPCCServiceApiRequest<DepositQueryRequestModel, ApiResult<List<DepositDTO>>>("/pcc/down/payment/list", request, 30000,2);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                    // A success without a payload yields an empty list rather than null.
                    depositList = apiResult.Result ?? new List<DepositDTO>();
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "查询订金出错！";
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 支付订金
        /// </summary>
        /// <param name="request">请求参数</param>
        /// <param name="msg">返回消息内容</param>
        /// <returns>返回成功或者失败标志</returns>
        public bool PayDeposit(DepositPayRequestModel request, int timeout, out string msg)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var result = false;
            // isSilence is 1 for pay, cancel and refund and 3 for return to balance; both it and
            // timeout go to the request helper unchanged.
            var isSilence = 1;
            msg = string.Empty;

            try
            {
                // API接口请求
                var apiResult = this.DoPCCServiceApiRequest<DepositPayRequestModel, ApiResult>(
                    "/pcc/down/payment/pay", request, timeout,isSilence);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "订金支付失败！";
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 取消订金
        /// </summary>
        /// <param name="request">请求参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="msg">返回消息内容</param>
        /// <returns>返回成功或者失败标志</returns>
        public bool CancelDeposit(DepositCancelRequestModel request, int timeout, out string msg)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var result = false;
        var isSilence = 1;
            msg = string.Empty;

            try
            {
                // API接口请求
                var apiResult = this.DoPCCServiceApiRequest<DepositCancelRequestModel, ApiResult>("/pcc/down/payment/cancel", request, timeout, isSilence);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "订金取消失败！";
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 订金退款
        /// </summary>
        /// <param name="request">请求参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="msg">返回消息内容</param>
        /// <returns>返回成功或者失败标志</returns>
        public bool RefundDeposit(DepositRefundRequestModel request, int timeout, out string msg)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var result = false;
            var isSilence = 1;

            msg = string.Empty;

            try
            {
                // API接口请求
                var apiResult = this.DoPCCServiceApiRequest<DepositRefundRequestModel, ApiResult>("/pcc/down/payment/refund", request, timeout, isSilence);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "订金退款失败！";
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 订金支付记录分页查询
        /// </summary>
        public DepositPageResponseModel SearchDepositPages(DepositPageRequestModel depositPageRequestModel, out string msg)
        {
            msg = string.Empty;
            // Stays null when the call fails or throws, and also when a success carries no Result.
            DepositPageResponseModel result = null;

            try
            {
                var apiResult = this.DoPCCServiceApiRequest<DepositPageRequestModel, ApiResult<DepositPageResponseModel>>("/pcc/down/payment/page", depositPageRequestModel, 30000,2);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = apiResult.Result;
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg)) msg = "订金支付记录分页查询出错！";

                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 订金支付记录详情查询
        /// </summary>
        public DepositPage SearchDepositDetail(long depositUid, out string msg)
        {
            msg = string.Empty;
            DepositPage result = null;

            try
            {
                // The uid is wrapped in a DepositDetailRequestModel; the result is null on
                // failure, on an exception or when a success carries no payload.
                var apiResult = this.DoPCCServiceApiRequest<DepositDetailRequestModel, ApiResult<DepositPage>>(
                    "/pcc/down/payment/detail", new DepositDetailRequestModel { uid = depositUid }, 30000,2);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = apiResult.Result;
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg)) msg = "订金支付记录详情查询出错！";

                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 订金退到余额
        /// </summary>
        /// <param name="request">请求参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="msg">返回消息内容</param>
        /// <returns>返回成功或者失败标志</returns>
        public bool RefundDepositToCustomer(DepositRefundToCustomerRequestModel request, int timeout, out string msg)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var result = false;
            // Uses 3 where pay, cancel and refund pass 1.
            var isSilence = 3;
            msg = string.Empty;

            try
            {
                // API接口请求
                var apiResult = this.DoPCCServiceApiRequest<DepositRefundToCustomerRequestModel, ApiResult>("/pcc/down/payment/return/balance", request, timeout, isSilence);
                // API接口请求成功
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
                // API接口请求失败
                else
                {
                    msg = apiResult.GetMessage();
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "订金退回余额给客户失败！";
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }
    }
}
