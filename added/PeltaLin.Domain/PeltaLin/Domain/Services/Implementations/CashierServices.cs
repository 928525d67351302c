using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The cashier's sign-in with the store server and the current cashier's permission checks.
    /// Held in no part: written from ICashierServices' callers (the cashier log-in page, the
    /// device-binding notice, and the screens asking for a right). A right is granted as the
    /// cashier manager's authorisation page grants it: the system-management right by the
    /// cashier's backend flag, any other by the cashier's cashierAuth row holding the enable value
    /// (or by no row, where a missing row counts as granted).
    /// </summary>
    public class CashierServices : ICashierServices
    {
        /// <summary>
        /// No part calls it, and the cashier results repository can list no unsent results.
        /// </summary>
        public void UploadCashierResult()
        {
            throw new NotSupportedException("UploadCashierResult: no caller in any part");
        }

        public bool CashierSignIn(CashierResult cashierResult, out string msg, bool updateCashierResultState = true)
        {
            CashierSignInApiResult result;
            return CashierSignIn(cashierResult, out msg, out result, updateCashierResultState);
        }

        public void CashierSignIn(CashierResult cashierResult, bool updateCashierResultState = true)
        {
            string msg;
            if (!CashierSignIn(cashierResult, out msg, updateCashierResultState))
            {
                LoggerFactory.GetLogger().ErrorAsync("收银员签到失败：" + msg);
            }
        }

        /// <summary>
        /// Signs the result's cashier in with the store server (number, password, log-in time,
        /// version and this till's device id); the server answers with the licences (VIP types) the
        /// till must still bind. Only an accepted sign-in returns true; with updateCashierResultState
        /// the result is then kept as the cashier's new shift record, marked as sent.
        /// </summary>
        public bool CashierSignIn(CashierResult cashierResult, out string msg, out CashierSignInApiResult result, bool updateCashierResultState)
        {
            result = null;
            var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(cashierResult.CashierUId);
            if (cashier == null)
            {
                msg = "收银员不存在！";
                return false;
            }
            var request = new CashierSignInRequestModel
            {
                CashierJobNumber = cashier.JobNumber,
                CashierPassword = cashier.Password,
                LoginDateTime = cashierResult.LoginTime.ToString("yyyy-MM-dd HH:mm:ss"),
                Edition = PosClientContext.ApplicationVersion,
                TerminalDeviceInfo = new TerminalDeviceInfo { deviceUid = PosClientContext.DeviceId }
            };
            try
            {
                result = this.DoJavaApiRequest<CashierSignInRequestModel, CashierSignInApiResult>(RemoteServicePaths.CashierSignIn, request);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            if (result == null)
            {
                msg = "网络请求失败";
                return false;
            }
            msg = result.GetMessage();
            if (result.Status != ResponseStatus.Success)
            {
                return false;
            }
            if (updateCashierResultState)
            {
                cashierResult.StartSent = true;
                ObjectsContainer.GetObject<ICashierResultRepository>().Add(cashierResult);
            }
            return true;
        }

        public bool Authentication(CashierAuthVerify[] cashierAuthKeys, out IEnumerable<CashierAuthVerify> faileds)
        {
            faileds = (cashierAuthKeys ?? new CashierAuthVerify[0])
                .Where(o => !Authentication(o.CashierAuthKey, o.NullIsEnable, o.EnableValue)).ToList();
            return !faileds.Any();
        }

        public bool Authentication(CashierAuthKey key, bool nullIsEnable = false, long enableValue = 1)
        {
            var cashier = Cashier.Current;
            if (key == CashierAuthKey.AuthBackend)
            {
                return cashier.AuthBackend != 0;
            }
            CashierAuth cashierAuth;
            var auths = ObjectsContainer.GetObject<ICashierAuthRepository>().GetAuthByCashierId(cashier.UId);
            if (auths == null || !auths.TryGetValue((long)key, out cashierAuth))
            {
                return nullIsEnable;
            }
            return cashierAuth.Enable == enableValue;
        }

        /// <summary>
        /// No part calls it and no part says which operation name it gives.
        /// </summary>
        public string GetCurrentOrderOperationName(List<PendingOrderItem> ticketItems)
        {
            throw new NotSupportedException("GetCurrentOrderOperationName: no caller in any part");
        }

        public string GetCurrentOrderOperationName(List<V_TicketItem> ticketItems)
        {
            throw new NotSupportedException("GetCurrentOrderOperationName: no caller in any part");
        }
    }
}
