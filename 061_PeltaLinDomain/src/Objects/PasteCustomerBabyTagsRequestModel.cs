using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 粘贴客户宝宝标签请求模型
    /// </summary>
    [Serializable]
    public class PasteCustomerBabyTagsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 宝宝标签
        /// </summary>
        public List<long> tagUids { get; set; }
        
        /// <summary>
        /// 客户宝宝UID
        /// </summary>
        public long customerBabyUid { get; set; }
    }
}
