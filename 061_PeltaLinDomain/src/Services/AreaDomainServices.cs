/*
 * Resolves API request paths to lists of base URIs, using area-domain configuration that
 * RequestAreaDomainConfig downloads from a dispatch service into a repository. The first lookup
 * turns the stored rows into a static dictionary shared by all instances. That dictionary is not
 * rebuilt after a new download until ClearAreaDomainCache resets it. The invoice host is resolved
 * through the same lookup and also kept in a static field.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.WinClient.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Services
{
    public class AreaDomainServices : IAreaDomainServices, IBaseServices
    {
        /// <summary>
        /// Null means not yet built; keys are lowercased paths built in GetAreaDomainConfig.
        /// </summary>
        static Dictionary<string, List<Uri>> dicAreaDomain = null;//区域配置域名缓存
        /// <summary>
        /// Set only once a URI is found, and ClearAreaDomainCache does not reset it.
        /// </summary>
        static string InvoiceHost;
        public void ClearAreaDomainCache()
        {
            if (dicAreaDomain != null)
            {
                dicAreaDomain.Clear();
                // Setting the field to null makes the next lookup rebuild the dictionary from the
                // repository.
                dicAreaDomain = null;
            }
        }

        /// <summary>
        /// 根据路径分派对应的域名，若没有指定指定域名，则返回空
        /// </summary>
        /// <param name="forApiUrl"></param>
        /// <returns></returns>
        public List<Uri> DispatchAreaDomains(string forApiUrl)
        {
            if (dicAreaDomain == null)
            {
                dicAreaDomain = GetAreaDomainConfig();
            }
            //统一小写
            forApiUrl = forApiUrl.ToLower();
            List<Uri> uris;
            if (FindHost(forApiUrl, out uris))
            {
                return uris;
            }
            else
            {
                //是否能分派子目录
                int index = forApiUrl.IndexOf('/', 1);
                string subDir;
                if (index >= 0)
                {
                    subDir = forApiUrl.Substring(0, index + 1);
                }
                else
                {
                    subDir = forApiUrl + "/";
                }
                //尝试去找/xxx/common
                if (FindHost(subDir + "common", out uris))
                {
                    return uris;
                }
                else if (FindHost(subDir, out uris))
                {
                    return uris;
                }
                return null;
            }
        }

        private bool FindHost(string apiPath, out List<Uri> uris)
        {
            // FindHost builds the cache itself as well, so it does not rely on DispatchAreaDomains
            // having done so.
            if (dicAreaDomain == null)
            {
                dicAreaDomain = GetAreaDomainConfig();
            }
            if (dicAreaDomain.ContainsKey(apiPath))
            {
                uris = dicAreaDomain[apiPath];
                return true;
            }
            else
            {
                uris = null;
                return false;
            }
        }

        public void InitPath()
        {
        }
 
        public string GetStoreWebSizeFullDomain()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            return systemSettingRepository.GetValue(SystemSettingKey.StoreWebSizeDomain, "");
        }
        public string GetInvoiceHost()
        {
            // A missing or empty result is not cached, so each later call tries the lookup again
            // until a URI is found.
            if (string.IsNullOrEmpty(InvoiceHost))
            {
                var areaDomainServices = ObjectsContainer.GetObject<IAreaDomainServices>(false);
                var uriList = areaDomainServices.DispatchAreaDomains("/invoice/");
                var uri = uriList?.FirstOrDefault();
                if (uri != null)
                {
                    InvoiceHost = uri.ToString();
                }
            }

            return InvoiceHost;
        }

        #region 区域配置
        /// <summary>
        /// 请求区域配置
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public bool RequestAreaDomainConfig(string account, out string msg)
        {
            msg = "";
            bool result = false;
            ISystemSettingRepository systemSettingRepiosotry = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            string baseUrl = "https://dispatch.example";
            if (PosClientContext.UseTestMode)
            {
                baseUrl = "https://dispatch-dev.example";
            }
            // Starts in parallel and is not awaited, so it runs independently of the dispatch
            // request below.
            Task.Factory.StartNew(() =>
            {
                var ownerServices = ObjectsContainer.GetObject<IOwnerServices>(false);
                ownerServices.QueryStoreWebSizeFullDomain();
            });
            ApiResult<List<AreaDomainConfig>> res = this.DoRequest<ApiResult<List<AreaDomainConfig>>>(baseUrl, "peltalin-dispatch/dispatch/queryAreaDomainConfig.do?account=" + account, 30000);
            // A successful reply with no data still returns true, but leaves the stored
            // configuration and the failure flag unchanged.
            if (res != null && res.Status == ResponseStatus.Success)
            {
                var config = res.Data;
                if (config != null)
                {
                    IAreaDomainRepository repository = ObjectsContainer.GetObject<IAreaDomainRepository>(false);
                    // The stored rows are replaced as a whole rather than merged.
                    repository.DeleteAll();
                    repository.AddRange(res.Data);
                    systemSettingRepiosotry.Delete(SystemSettingKey.DispatchFail);
                }
                result = true;
            }
            else
            {
                // Records "1" under DispatchFail, which is removed again only after a later
                // successful download with data.
                systemSettingRepiosotry.Set(SystemSettingKey.DispatchFail, "1", "");
                msg = res?.GetMessage();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "账号调度失败，请重试！";
                }
                LoggerFactory.GetLogger().ErrorAsync("请求区域配置API出错：" + msg);
            }
            return result;
        }

        private Dictionary<string, List<Uri>> GetAreaDomainConfig()
        {
            // This local shadows the static field. On an exception or null rows an empty
            // dictionary is returned, so every lookup misses until the cache is cleared.
            var dicAreaDomain = new Dictionary<string, List<Uri>>();
            try
            {
                IAreaDomainRepository repository = ObjectsContainer.GetObject<IAreaDomainRepository>(false);
                var configs = repository.GetAll();
                if (configs != null)
                {
                    // ToLookup groups rows that share a key, so duplicate paths give one list of
                    // several URIs in row order. For example, ContextPath "/Invoice/" with
                    // ForApiUrl "/Common" gives the key "/invoice/common".
                    dicAreaDomain = configs.ToLookup(o => "/" + o.ContextPath.Trim('/').ToLower() + "/" + o.ForApiUrl.TrimStart('/').ToLower(), o => UriHelper.Build(o.Protocol, o.Domain, o.Port)).ToDictionary(o => o.Key, o => o.ToList());
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取区域配置信息时出错：" + ex.ToString());
            }
            return dicAreaDomain;
        }
        #endregion
    }
}
