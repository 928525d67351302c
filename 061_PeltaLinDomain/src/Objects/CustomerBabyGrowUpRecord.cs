using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One height and weight measurement for a baby. Both values are nullable, so a record may
    /// carry only one of them.
    /// </summary>
    [Serializable]
    public class CustomerBabyGrowUpRecord
    {
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? createDateTime { get; set; }
        /// <summary>
        /// 客户宝宝UID
        /// </summary>
        public long customerBabyUid { get; set; }
        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 客户数据ID
        /// </summary>
        public long customerUserId { get; set; }
        /// <summary>
        /// 身高
        /// </summary>
        public decimal? hight { get; set; }
        /// <summary>
        /// 体重
        /// </summary>
        public decimal? weight { get; set; }
        /// <summary>
        /// 宝宝成长记录UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateDate { get; set; }
        /// <summary>
        /// 用户标志
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// When the measurement was taken, which can differ from createDateTime. Null when not
        /// given.
        /// </summary>
        public DateTime? measurementDate { get; set; }
    }
}
