/*
 * Signs a user in against the Java API, either with account and password or with a cashier job
 * number. It stores the returned access and refresh tokens in SystemSettingRepository, where
 * StoreApiServices reads them later. SignIn handles device-related error codes by binding the
 * device's MAC address or by retrying with it as the device uid, calling itself recursively. Code
 * 1032 gets a localized wrong-password message. Failures and exceptions are logged and reported as
 * false, and any details are left in the out result.
 */
using System;
using PeltaLin.WinClient;

namespace PeltaLin
{
    internal class UserServices : IEnableCallStoreApi
    {
        /// <summary>
        /// Sent as terminalType in every sign-in request built here.
        /// </summary>
        public const int TerminalType = 200;

        /// <summary>
        /// 通过账号、收银员工号、密码进行登录
        /// </summary>
        /// <param name="account"></param>
        /// <param name="cashierNumber"></param>
        /// <param name="cashierPassword"></param>
        /// <param name="clientVersion"></param>
        /// <param name="signInResult"></param>
        /// <param name="deviceUid"></param>
        /// <returns></returns>
        public bool SignInWithCashier(string account, string cashierNumber, string cashierPassword, string clientVersion,
            out UserSignInResult signInResult, string deviceUid = "pcinit")
        {
            // Assigned first so the out value is non-null even when an exception is caught.
            signInResult = new UserSignInResult();
            try
            {
                SystemSettingRepository settingRep = new SystemSettingRepository();
                CashierQuickSignInRequest req = new CashierQuickSignInRequest(account, cashierNumber, cashierPassword, TerminalType, deviceUid);
                signInResult = this.DoJavaApiRequest<CashierQuickSignInRequest, UserSignInResult>("peltalin-api/api/cashier/quick/signin", req, clientVersion, 60000);

                if (signInResult.Status == ResponseStatus.Success)
                {
                    // A null Token stores null for both keys.
                    settingRep.Set("AccessToken", signInResult?.Token?.AccessToken);
                    settingRep.Set("RefreshToken", signInResult?.Token?.RefreshToken);
                    return true;
                }

                // Only 1032 gets a replaced message. Other codes keep the server's message.
                switch (signInResult.ErrorCode)
                {
                    case 1032:
                        signInResult.Message = LocalizeExtensions.Localize("Key_密码错误", "Full", false, "密码错误");
                        break;
                }

                LogHelper.LogError("账号登陆API出错：" + signInResult.Message);
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.LogError("账号登陆API出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 绑定设备
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="clientVersion"></param>
        /// <returns></returns>
        public bool BindDeviceUid(string account, string password, string clientVersion)
        {
            var macAddress = HardwareInformation.GetMacAddress();
            // The model disables account replacement, so the given account is sent. The MAC
            // address is the device uid being bound.
            BindDeviceUidRequestModel req = new BindDeviceUidRequestModel(account, password, HardwareInformation.GetMacAddress());
            var bindResult = this.DoJavaApiRequest<BindDeviceUidRequestModel, ApiResult>("peltalin-api/api/auth/user/bindDeviceUid", req, clientVersion, 60000);
            if (bindResult.Status == ResponseStatus.Success)
            {
                return true;
            }
            else
            {
                LogHelper.LogError($"绑定设备失败：" + bindResult.Message);
                return false;
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="signInResult"></param>
        /// <returns></returns>
        public bool SignIn(string account, string password, string clientVersion, out UserSignInResult signInResult, string deviceUid = "pcinit")
        {
            signInResult = new UserSignInResult();
            try
            {
                SystemSettingRepository settingRep = new SystemSettingRepository();
                // Both stored tokens are blanked before the call, so a failed sign-in leaves no
                // earlier session tokens behind.
                settingRep.Set("AccessToken", string.Empty);
                settingRep.Set("RefreshToken", string.Empty);
                UserSignInRequestModel req = new UserSignInRequestModel(account, password, TerminalType, deviceUid);
                signInResult = this.DoJavaApiRequest<UserSignInRequestModel, UserSignInResult>("peltalin-api/api/auth/user/signin/", req, clientVersion, 60000);

                if (signInResult.Status == ResponseStatus.Success)
                {
                    settingRep.Set("AccessToken", signInResult?.Token?.AccessToken);
                    settingRep.Set("RefreshToken", signInResult?.Token?.RefreshToken);
                    return true;
                }

                switch (signInResult.ErrorCode)
                {
                    case 1032:
                        signInResult.Message = LocalizeExtensions.Localize("Key_密码错误", "Full", false, "密码错误");
                        break;
                    // After a successful bind, sign-in is repeated with the MAC address as device
                    // uid. A failed bind falls through to the log and returns false.
                    case 9005:
                        if (BindDeviceUid(account, password, clientVersion))
                        {
                            return SignIn(account, password, clientVersion, out signInResult, HardwareInformation.GetMacAddress());
                        }
                        break;
                    // Retried with the MAC address only when the caller used the default "pcinit"
                    // uid. A second 9006 from that retry therefore ends the chain.
                    case 9006:
                        if (deviceUid == "pcinit")
                        {
                            return SignIn(account, password, clientVersion, out signInResult, HardwareInformation.GetMacAddress());
                        }
                        break;
                    case 111:
                        // Retries with the MAC address unless that uid was already used. Each repeat
                        // clears the tokens again.
                        var macUid = HardwareInformation.GetMacAddress();
                        if (deviceUid != macUid)
                        {
                            return SignIn(account, password, clientVersion, out signInResult, macUid);
                        }
                        break;
                }

                // Reached for codes with no handler, and for handled codes whose retry condition
                // failed.
                LogHelper.LogError("账号登陆API出错：" + signInResult.Message);
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.LogError("账号登陆API出错：" + ex.ToString());
                return false;
            }
        }
    }
}
