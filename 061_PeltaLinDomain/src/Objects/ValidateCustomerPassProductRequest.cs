using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 验证会员次卡产品请求
    /// </summary>
    [Serializable]
    public class ValidateCustomerPassProductRequest : BaseApiModel
    {
        /// <summary>
        /// 会员编号
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 会员次卡产品编号
        /// </summary>
        public List<long> customerPassProductUids { get; set; }
    }

    /// <summary>
    /// 验证会员次卡产品结果
    /// </summary>
    [Serializable]
    public class ValidateCustomerPassProductResult : ApiResult
    {
        /// <summary>
        /// Holds one entry per uid asked for; match entries by customerPassproductUid, not by
        /// position in the array.
        /// </summary>
        public ValidateCustomerPassProduct[] data { get; set; }
    }

    /// <summary>
    /// usageLimitTimes and useTimesFromCountStartTime only mean something when usageLimitType is 1;
    /// for example, a limit of 5 with 3 used since countStartTime leaves 2.
    /// </summary>
    [Serializable]
    public class ValidateCustomerPassProduct
    {
        /// <summary>
        /// 是否可以使用
        /// </summary>
        public int canUse { get; set; }
        /// <summary>
        /// 不可使用原因
        /// </summary>
        public string canNotUseReason { get; set; }
        /// <summary>
        /// 使用限制类型：0不限制，1次数限制
        /// </summary>
        public int usageLimitType { get; set; }
        /// <summary>
        /// 使用限制次数
        /// </summary>
        public int usageLimitTimes { get; set; }
        /// <summary>
        /// 可用次数
        /// </summary>
        public int availableTimes { get; set; }
        /// <summary>
        /// 计数开始时间
        /// </summary>
        public DateTime countStartTime { get; set; }
        /// <summary>
        /// 计数后已使用次数
        /// </summary>
        public int useTimesFromCountStartTime { get; set; }
        /// <summary>
        /// 会员次卡产品编号
        /// </summary>
        public long customerPassproductUid { get; set; }
    }
}
