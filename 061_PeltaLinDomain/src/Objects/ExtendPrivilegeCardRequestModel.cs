using System.Collections.Generic;
using System;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优惠卡延期请求模型
    /// </summary>
    [Serializable]
    public class ExtendPrivilegeCardRequestModel : BaseApiModel
    {
        /// <summary>
        /// 优惠卡延期数据
        /// </summary>
        public ExtendTimeDto extendTimeDto { get; set; }
    }

    /// <summary>
    /// 优惠卡延期数据
    /// </summary>
    [Serializable]
    public class ExtendTimeDto
    {
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }
        
        /// <summary>
        /// 到期时间
        /// </summary>
        public DateTime? expireDate { get; set; }

        /// <summary>
        /// 会员卡UID
        /// </summary>
        public long privilegeCardUid { get; set; }

        /// <summary>
        /// 记录UID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 到期项
        /// </summary>
        public List<ExpireItem> expireItems { get; set; }
    }

    /// <summary>
    /// 到期项
    /// </summary>
    public class ExpireItem
    {
        /// <summary>
        /// 到期时间
        /// </summary>
        public DateTime? expireDate { get; set; }

        /// <summary>
        /// 项目UID
        /// </summary>
        public long itemUid { get; set; }
    }
}
