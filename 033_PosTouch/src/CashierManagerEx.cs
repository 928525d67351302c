/*
 * Handles cashier sign-in against the local cashier store and shift handover through a server
 * request. Both Handover overloads share one static handover uid. It is created when none is
 * pending, sent with the request, and reset to 0 only after the server reports success, so a retry
 * after a failure sends the same uid again. On failure the server message is returned through msg
 * and logged.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework;
using PosTouch.DAL;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    internal static class CashierManagerEx
    {
        /// <summary>
        /// 收银员登陆
        /// </summary>
        /// <param name="jobNumber">员工编号</param>
        /// <param name="pwd">密码</param>
        /// <param name="result">登陆结果实体</param>
        /// <returns></returns>
        internal static Cashier CashierLogin(string jobNumber, string pwd, out JsonResult result)
        {
            result = new JsonResult();
            result.Status = Status.success;
            // The cashier is returned even when the password does not match, so callers must check
            // result.Status and not only whether the return value is null.
            Cashier cashier = CashierService.GetCashierByJobNumber(jobNumber);
            if (cashier == null)
            {
                result.Status = Status.error;
                result.Message = "抱歉，您输入的工号不存在！";
            }
            else if (cashier.Password != pwd)
            {
                result.Status = Status.error;
                result.Message = "输入密码有误，请重新输入！";
            }

            return cashier;
        }

        /// <summary>
        /// Zero means no handover is pending; any other value is the uid of a request that has not
        /// yet succeeded.
        /// </summary>
        static long handOverId = 0;

        internal static bool Handover(CashierHandoverModel cashierHandoverModel, out string msg)
        {
            msg = "";
            if (handOverId == 0)
            {
                handOverId = UIdGenerator.CreateNew();
            }
            // Any uid the caller set on the model is always overwritten with the shared handover
            // uid.
            cashierHandoverModel.uid = handOverId;

            var handover = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(PosTouch.APIHelper.GetApiUrl("peltalin-api/api/auth/pad/cashier/handover/"), JsonHelper.ToJson(cashierHandoverModel)));
            var result = handover.Status == Status.success;
            if (result)
            {
                handOverId = 0;
                return result;
            }

            msg = handover.Message;

            LoggerFactory.GetLogger().ErrorAsync("交接班请求API出错：" + msg);
            return result;
        }

        internal static bool Handover(Owner user, long cashierId, decimal revolvingAmount, DateTime loginDatetime, DateTime logoutDatetime, decimal? cashierInputAmount, decimal receivableAmount, out string msg)
        {
            msg = "";
            if (handOverId == 0)
            {
                handOverId = UIdGenerator.CreateNew();
            }

            var handoverModeol = new CashierHandoverModel(user);
            handoverModeol.cashierUid = cashierId;
            handoverModeol.startDatetime = loginDatetime;
            handoverModeol.endDatetime = logoutDatetime;
            handoverModeol.revolvingAmount = revolvingAmount;
            handoverModeol.uid = handOverId;
            // The input amount list is attached only when the cashier entered an amount; otherwise
            // the field keeps the model's default.
            if (cashierInputAmount != null)
            {
                handoverModeol.cashierInputAmount = new List<CashierInputAmount>
                {
                    new CashierInputAmount(1, cashierInputAmount.Value, receivableAmount)
                };
            }

            var handover = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(PosTouch.APIHelper.GetApiUrl("peltalin-api/api/auth/pad/cashier/handover/"), JsonHelper.ToJson(handoverModeol)));
            var result = handover.Status == Status.success;
            if (result)
            {
                // Reset only on success, so the next handover after this one gets a new uid.
                handOverId = 0;
                return result;
            }

            msg = handover.Message;

            LoggerFactory.GetLogger().ErrorAsync("交接班请求API出错：" + msg);
            return result;
        }
    }
}
