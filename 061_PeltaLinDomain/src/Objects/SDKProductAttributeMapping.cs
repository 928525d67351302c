using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品属性的映射关系
    /// </summary>
    [Serializable]
    public class SDKProductAttributeMapping
    {
        /// <summary>
        /// 商品属性Uid
        /// </summary>
        public long productAttributeUid { get; set; }

        /// <summary>
        /// 是否强制录入
        /// </summary>
        public int? suggest { get; set; }
    }
}
