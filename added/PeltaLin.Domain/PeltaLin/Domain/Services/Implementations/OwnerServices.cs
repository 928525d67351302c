using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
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

        public bool SignIn(string account, string password, out UserSignInResult signInResult, string deviceUid = "pcinit")
        {
            throw new NotSupportedException("SignIn: no built caller");
        }

        public bool SignInWithCashier(string account, string cashierNumber, string cashierPassword, out UserSignInResult signInResult, string deviceUid = "pcinit")
        {
            throw new NotSupportedException("SignInWithCashier: no built caller");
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

        public bool Register(UserRegesterRequestModel userRegesterRequestModel, out string msg)
        {
            throw new NotSupportedException("Register: no built caller");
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
