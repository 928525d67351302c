/*
 * Resolves which server base URIs should serve a given API path, using a table fetched from the
 * dispatch service and stored locally. RequestAreaDomainConfig downloads the table for an account
 * and rewrites the local copy through AreaDomainRepository. DispatchAreaDomains builds a static,
 * process-wide dictionary from that copy on first use and answers lookups from it.
 * ClearAreaDomainCache drops the dictionary, so the next lookup reloads it from the database.
 */
using Newtonsoft.Json;
using PeltaLin.WinClient.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin
{
    internal class AreaDomainServices: IEnableCallStoreApi
    {
        /// <summary>
        /// Keys are lower-case paths of the form /contextPath/forApiUrl, and each value lists every
        /// URI configured for that key, in id order.
        /// </summary>
        private static Dictionary<string, List<Uri>> dicAreaDomain;

        /// <summary>
        /// 清除调度缓存
        /// </summary>
        internal void ClearAreaDomainCache()
        {
            if (dicAreaDomain != null)
            {
                dicAreaDomain.Clear();
                dicAreaDomain = null;
            }
        }

        /// <summary>
        /// 调用调度
        /// </summary>
        /// <param name="forApiUrl"></param>
        /// <returns></returns>
        internal List<Uri> DispatchAreaDomains(string forApiUrl)
        {
            if (dicAreaDomain == null)
            {
                dicAreaDomain = GetAreaDomainConfig();
            }
            // Keys were lower-cased when they were built, so the lookup is case-insensitive in
            // effect.
            forApiUrl = forApiUrl.ToLower();
            if (dicAreaDomain.ContainsKey(forApiUrl))
            {
                return dicAreaDomain[forApiUrl];
            }

            string defaultUrl = "";
            // Searching from index 1 skips a leading slash and finds the end of the first segment:
            // "/peltalin-api/api/x" falls back to "/peltalin-api/common".
            int lastIndex = forApiUrl.IndexOf('/', 1);
            if (lastIndex >= 0)
                defaultUrl = $"{forApiUrl.Substring(0, lastIndex + 1).ToLower()}common";
            // A path with no second slash leaves defaultUrl empty, which normally matches no key
            // and yields null.
            return dicAreaDomain.ContainsKey(defaultUrl) ? dicAreaDomain[defaultUrl] : null;
        }

        internal bool RequestAreaDomainConfig(string account, string clientVersion, out string msg)
        {
            msg = "";
            bool result = false;
            SystemSettingRepository repository = new SystemSettingRepository();
            string hostUrlPath = PathConsts.ActivedDispatchHost;
            ApiResult<List<AreaDomainConfig>> response = this.DoRequest<ApiResult<List<AreaDomainConfig>>>(
                hostUrlPath, PathConsts.DispatchAreaDomainConfig + account, clientVersion);
            if (response != null && response.Status == ResponseStatus.Success)
            {
                var data = response.Data;
                if(data != null)
                {
                    var dbLayer = new AreaDomainRepository();
                    // Local rows are replaced only when the call succeeded with data; a success
                    // with null data still returns true and keeps the old rows.
                    dbLayer.DeleteAll();
                    dbLayer.AddRange(response.Data);
                    repository.DeleteById("ReLoadAreaDomainConfig");
                }
                result = true;
            }
            else
            {
                // On failure the ReLoadAreaDomainConfig setting is stored as 1; a later successful
                // call deletes it.
                repository.Set("ReLoadAreaDomainConfig", "1", "");
                msg = response?.GetMessage();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "账号调度失败，请重试！";
                }

                LogHelper.LogError($"请求区域配置API出错：{msg}");
            }
            return result;
        }

        /// <summary>
        /// 获取区域配置
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<Uri>> GetAreaDomainConfig()
        {
            var result = new Dictionary<string, List<Uri>>();
            try
            {
                var repository = new AreaDomainRepository();
                var data = repository.GetAll();
                if(data != null)
                    result = data.ToLookup(o => $"/{o.ContextPath.Trim('/').ToLower()}/{o.ForApiUrl.TrimStart('/').ToLower()}",o=> UriHelper.Build(o.Protocol, o.Domain, o.Port))
                                 .ToDictionary(o=>o.Key,o=>o.ToList());
            }
            catch (Exception ex)
            {
                LogHelper.LogError("获取区域配置信息时出错", ex);
            }

            return result;
        }
    }
}
