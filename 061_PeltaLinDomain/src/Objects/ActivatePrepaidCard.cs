using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 激活储值卡
    /// </summary>
    [Serializable]
    public class ActivatePrepaidCard
    {
        /// <summary>
        /// 会员
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 付款基础
        /// </summary>
        public decimal payAmount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public string payMethodCode { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public int payMethodRealCode { get; set; }

        /// <summary>
        /// 导购员
        /// </summary>
        public long guiderUid { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        ///  创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 激活储值卡
        /// </summary> 
        public IEnumerable<ActivatePrepaidCardList> items { get; set; }

    }
    /// <summary>
    /// One card line within a prepaid-card activation. ActivatePrepaidCardUid links the line back
    /// to its parent activation record.
    /// </summary>
    [Serializable]
    public class ActivatePrepaidCardList
    {
        /// <summary>
        /// 充值记录
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 储值卡 主键
        /// </summary>
        public long cardUid { get; set; }

        /// <summary>
        /// 激活金额
        /// </summary>

        public decimal reciveAmount { get; set; }
        /// <summary>
        /// 储值卡充值记录激活外键
        /// </summary>
        public long ActivatePrepaidCardUid { get; set; }
    }
}
