using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The store owner's account calls; held in no part. Written from the built callers: the user
    /// info editor (EditUserInfo sends the edited registration model to the user-info update path)
    /// and the area-domain service (QueryStoreWebSizeFullDomain asks the server for the store web
    /// site's domain and keeps it in the system setting AreaDomainServices.GetStoreWebSizeFullDomain
    /// reads). No built code calls the other members.
    /// </summary>
    public class OwnerServices : IOwnerServices
    {
        public bool EditUserInfo(UserRegesterRequestModel userRegesterRequestModel, out string msg)
        {
            ApiResult result = this.DoJavaApiRequest<UserRegesterRequestModel, ApiResult>(RemoteServicePaths.UserInfoUpdate, userRegesterRequestModel);
            if (result != null && result.Status == ResponseStatus.Success)
            {
                msg = string.Empty;
                return true;
            }
            msg = result == null ? string.Empty : result.Msg;
            return false;
        }

        public void QueryStoreWebSizeFullDomain()
        {
            ApiResult<string> result = this.DoJavaApiRequest<ApiResult<string>>(RemoteServicePaths.QueryStoreWebSizeFullDomain);
            if (result != null && result.Status == ResponseStatus.Success && !string.IsNullOrEmpty(result.Data))
            {
                ObjectsContainer.GetObject<ISystemSettingRepository>(false).Set(SystemSettingKey.StoreWebSizeDomain, result.Data);
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("查询门户域名失败：" + (result == null ? string.Empty : result.Msg));
            }
        }

        /// <summary>
        /// Signs the store account in with the store server (the account sign-in that the user
        /// module's page and automatic sign-in run). The stored API tokens are cleared first and
        /// replaced by the reply's; a wrong password (1032) gets the client's own message. A device
        /// the server does not know yet (9005) is bound and signed in again with this device's id;
        /// 9006 and 111 ask for the sign-in again with that id. Any other refusal keeps the server's
        /// message in signInResult.Message.
        /// </summary>
        public bool SignIn(string account, string password, out UserSignInResult signInResult, string deviceUid = "pcinit")
        {
            signInResult = new UserSignInResult();
            try
            {
                var settingRep = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                settingRep.Set(SystemSettingKey.AccessToken, string.Empty);
                settingRep.Set(SystemSettingKey.RefreshToken, string.Empty);
                var req = new UserSignInRequestModel(account, password, TerminalType, deviceUid);
                signInResult = RequestWithPassword<UserSignInResult>(RemoteServicePaths.UserSignIn, req, password) ?? new UserSignInResult();
                if (signInResult.Status == ResponseStatus.Success)
                {
                    settingRep.Set(SystemSettingKey.AccessToken, signInResult.Token?.AccessToken);
                    settingRep.Set(SystemSettingKey.RefreshToken, signInResult.Token?.RefreshToken);
                    return true;
                }
                string bindUid = string.IsNullOrEmpty(PosClientContext.DeviceId) ? deviceUid : PosClientContext.DeviceId;
                switch (signInResult.ErrorCode)
                {
                    case 1032:
                        signInResult.Message = "Key_密码错误".Localize("Full", false, "密码错误");
                        break;
                    case 9005:
                        var bindResult = RequestWithPassword<ApiResult>(RemoteServicePaths.BindDeviceId, new BindDeviceUidRequestModel(account, password, bindUid), password);
                        if (bindResult != null && bindResult.Status == ResponseStatus.Success)
                        {
                            return SignIn(account, password, out signInResult, bindUid);
                        }
                        LoggerFactory.GetLogger().ErrorAsync("绑定设备失败：" + bindResult?.Message);
                        break;
                    case 9006:
                        if (deviceUid == "pcinit" && bindUid != deviceUid)
                        {
                            return SignIn(account, password, out signInResult, bindUid);
                        }
                        break;
                    case 111:
                        if (bindUid != deviceUid)
                        {
                            return SignIn(account, password, out signInResult, bindUid);
                        }
                        break;
                }
                LoggerFactory.GetLogger().ErrorAsync("账号登陆API出错：" + signInResult.Message);
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("账号登陆API出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Signs the account in through a cashier's number and password (the cashier quick sign-in);
        /// stored tokens stay until a successful reply replaces them.
        /// </summary>
        public bool SignInWithCashier(string account, string cashierNumber, string cashierPassword, out UserSignInResult signInResult, string deviceUid = "pcinit")
        {
            signInResult = new UserSignInResult();
            try
            {
                var req = new CashierQuickSignInRequest(account, cashierNumber, cashierPassword, TerminalType, deviceUid);
                signInResult = this.DoJavaApiRequest<CashierQuickSignInRequest, UserSignInResult>(RemoteServicePaths.CashierUserSignIn, req, 60000) ?? new UserSignInResult();
                if (signInResult.Status == ResponseStatus.Success)
                {
                    var settingRep = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                    settingRep.Set(SystemSettingKey.AccessToken, signInResult.Token?.AccessToken);
                    settingRep.Set(SystemSettingKey.RefreshToken, signInResult.Token?.RefreshToken);
                    return true;
                }
                if (signInResult.ErrorCode == 1032)
                {
                    signInResult.Message = "Key_密码错误".Localize("Full", false, "密码错误");
                }
                LoggerFactory.GetLogger().ErrorAsync("账号登陆API出错：" + signInResult.Message);
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("账号登陆API出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The password is not sent in the request's body: the body is signed with it
        /// (data-signature), which the server checks.
        /// </summary>
        private static TResult RequestWithPassword<TResult>(string apiPath, BaseApiModel content, string password)
            where TResult : ApiResult, new()
        {
            Delegate cancel = null;
            return ObjectsContainer.GetObject<IStoreApiServices>().DoRequest<TResult>(RemoteServicePaths.ActivedJavaApiHost, apiPath,
                PeltaLin.Infrastructure.Data.JsonHelper.ToJson(content), 60000, ref cancel, apiSignature: new PasswordSignature(password));
        }

        /// <summary>
        /// The body's signature with the password (data-signature: MD5 of password and body), as
        /// 061's StoreApiSignatureWithPassword signs it; that file stays out of the build until its
        /// StoreApiSignature base is built, and this class can give way to it then.
        /// </summary>
        private class PasswordSignature : IApiSignature
        {
            private readonly string password;

            public PasswordSignature(string password)
            {
                this.password = password;
            }

            public void DoSignature(StoreApiRequestSettings requestSetting)
            {
                if (!string.IsNullOrEmpty(password))
                {
                    string signStr = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(password + requestSetting.GetContentString(), "MD5");
                    if (!string.IsNullOrEmpty(signStr))
                    {
                        requestSetting.Headers["data-signature"] = signStr;
                    }
                }
            }
        }

        /// <summary>
        /// Sent as terminalType in every sign-in request.
        /// </summary>
        private const int TerminalType = 200;

        /// <summary>
        /// The cashier quick sign-in request: the account's sign-in fields with the cashier's number
        /// and password, the client edition and the log-in time.
        /// </summary>
        private class CashierQuickSignInRequest : UserSignInRequestModel
        {
            public CashierQuickSignInRequest(string account, string cashierNumber, string cashierPassword, int terminalType, string deviceUid)
                : base(account, null, terminalType, deviceUid)
            {
                CashierJobNumber = cashierNumber;
                CashierPassword = cashierPassword;
                Edition = PosClientContext.ApplicationFullVersion;
            }

            [Newtonsoft.Json.JsonProperty("edition")]
            public string Edition { get; set; }

            [Newtonsoft.Json.JsonProperty("loginDatetime")]
            public string LoginDatetime { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            [Newtonsoft.Json.JsonProperty("cashierJobNumber")]
            public string CashierJobNumber { get; set; }

            [Newtonsoft.Json.JsonProperty("cashierPassword")]
            public string CashierPassword { get; set; }
        }

        public IEnumerable<DemoAccount> QueryDemoAccounts()
        {
            throw new NotSupportedException("QueryDemoAccounts: no built caller");
        }

        public UserLocation GetUserLocation(out string msg)
        {
            throw new NotSupportedException("GetUserLocation: no built caller");
        }

        public bool SaveUserLocation(double lat, double lng, string addr, out string msg)
        {
            throw new NotSupportedException("SaveUserLocation: no built caller");
        }

        /// <summary>
        /// Registers a new store account with the register server (the user module's register page).
        /// </summary>
        public bool Register(UserRegesterRequestModel userRegesterRequestModel, out string msg)
        {
            ApiResult result = this.DoRequest<UserRegesterRequestModel, ApiResult>(RemoteServicePaths.ActiveUserRegisterHost, RemoteServicePaths.UserRegister, userRegesterRequestModel, 60000);
            if (result != null && result.Status == ResponseStatus.Success)
            {
                msg = string.Empty;
                return true;
            }
            msg = result == null ? string.Empty : result.Msg;
            return false;
        }

        public bool GetUserInfo(out UserInfo userInfo, out string msg)
        {
            throw new NotSupportedException("GetUserInfo: no built caller");
        }

        public bool SaveShortcutkey(List<ShortcutkeyModel> shortcutKeys, out string msg)
        {
            throw new NotSupportedException("SaveShortcutkey: no built caller");
        }

        public bool RestoreShortcutkey(out string msg)
        {
            throw new NotSupportedException("RestoreShortcutkey: no built caller");
        }

        public DateTime? GetServerTime(out string msg)
        {
            throw new NotSupportedException("GetServerTime: no built caller");
        }
    }
}
