using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取商铺域名返回数据
    /// </summary>
    [Serializable]
    public class StoreWebSizeFullDomain : ApiResult
    {
        /// <summary>
        /// 数据
        /// </summary>
        public StoreWebSiteConfig data { get; set; }
    }

    /// <summary>
    /// 获取商铺域名
    /// </summary>
    public class StoreWebSiteConfig
    {
        /// <summary>
        /// 商铺域名
        /// </summary>
        public string domain { get; set; }
    }
}
