/*
 * Each public method posts the account and password as a hand-built JSON object to its own API
 * endpoint and deserializes the reply. On a success status it returns the reply's data; otherwise
 * it logs the error and returns a fallback. The fallback is an empty list for the store queries or
 * -1 for the child-store check. JsonEscape prepares both credentials before they are spliced into
 * the request body, and no state is kept between calls.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch
{
    class StoreManager
    {
        #region 根据账号密码获取门店列表，包括当前账号所属门店信息
        /// <summary>
        /// 根据账号密码获取门店列表，包括当前账号所属门店信息
        /// </summary>
        /// <param name="user">账号信息</param>
        internal static List<SdkStore> GetStores(Owner user)
        {
            // Stays empty when the status is not success, so the caller receives an empty list
            // rather than a missing result on a failed call.
            List<SdkStore> sdkUsers = new List<SdkStore>();
            var url = APIHelper.GetApiUrl("peltalin-api/api/auth/pad/usergroups/users/get/");
            // Only the inner fields are formatted here because literal braces inside a format
            // string would need doubling; the outer braces are added when the request is sent.
            var data = string.Format("\"account\":\"{0}\",\"password\":\"{1}\"", JsonEscape(user.Account), JsonEscape(user.Password));
            string respone = WebHelper.RequestUrl(url, "{" + data + "}", 30000, null);

            SdkStores result = JsonHelper.ToObject<SdkStores>(respone, null);
            // Compares against Status.success, while GetChainStore compares Status with the plain
            // string "success".
            if (result.Status == Status.success)
            {
                sdkUsers = result.sdkUsers;
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("获取门店API出错：" + result.Message);
            }
            return sdkUsers;
        }
        #endregion

        #region 获取用户所属门店相关信息接口
        /// <summary>
        /// 获取用户所属门店相关信息接口
        /// </summary>
        /// <param name="user">账号信息</param>
        internal static List<SdkStoreLevel> GetChainStore(Owner user)
        {
            List<SdkStoreLevel> sdkStores = new List<SdkStoreLevel>();

            var url = APIHelper.GetApiUrl("peltalin-api/api/auth/user/getChainStoreInfos/");
            string postData = string.Format("\"account\":\"{0}\",\"password\":\"{1}\"", JsonEscape(user.Account), JsonEscape(user.Password));
            string respone = WebHelper.RequestUrl(url, "{" + postData + "}", 30000, null);

            SdkStoreLevels result = JsonHelper.ToObject<SdkStoreLevels>(respone, null);
            if (result.Status == "success")
            {
                sdkStores = result.data;
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("获取门店API出错：" + result.Message);
            }
            return sdkStores;
        }
        #endregion

        #region 根据账号密码获取是否子属门店
        /// <summary>
        /// 根据账号密码获取是否子属门店
        /// </summary>
        /// <param name="user">账号信息</param>
        internal static int IsChildStore(Owner user)
        {
            // -1 is returned whenever the reply status is not success, so callers can tell a
            // failed call apart from a value the server sent.
            int isChildStore = -1;
            var url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/user/isChildStore");
            var data = string.Format("\"account\":\"{0}\",\"password\":\"{1}\"", JsonEscape(user.Account), JsonEscape(user.Password));
            string respone = WebHelper.RequestUrl(url, "{" + data + "}", 30000, null);

            IsChildStoreResponeModel result = JsonHelper.ToObject<IsChildStoreResponeModel>(respone, null);
            if (result.Status == Status.success)
            {
                isChildStore = result.data;
            }
            else if (result.Messages != null)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否子门店API出错：" + string.Join(";", result.Messages));
            }
            return isChildStore;
        }
        #endregion

        internal static string JsonEscape(string value)
        {
            if (value == null) return string.Empty;
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
