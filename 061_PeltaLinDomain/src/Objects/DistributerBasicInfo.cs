using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 分销员扩展信息
    /// </summary>
    [Serializable]
    public class DistributerBasicInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// UID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户用户Id
        /// </summary>
        public long customerUserId { get; set; }

        /// <summary>
        /// 客户Uid
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? createDateTime { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int enable { get; set; }
        /// <summary>
        ///  售卡有效期
        /// </summary>
        public DateTime? expiredDate { get; set; }
        /// <summary>
        /// 分销分组（合作商分组）UID
        /// </summary>
        public long partnerCategoryUid { get; set; }
        /// <summary>
        /// 分销分组（合作商分组）名称
        /// </summary>
        public string partnerCategoryName { get; set; }
    }
}
