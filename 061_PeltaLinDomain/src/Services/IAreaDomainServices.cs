/*
 * Declares the regional domain service: it requests the domain config for an account, clears the
 * domain cache, maps an API url to a list of Uris, sets up paths, and builds the store web domain.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IAreaDomainServices : IBaseServices
    {
        /// <summary>
        /// 请求地区域名配置
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="msg">错误信息</param>
        bool RequestAreaDomainConfig(string account, out string msg);

        /// <summary>
        /// 清空缓存
        /// </summary>
        void ClearAreaDomainCache();

        List<Uri> DispatchAreaDomains(string forApiUrl);


        void InitPath();
        string GetStoreWebSizeFullDomain();
    }
}
