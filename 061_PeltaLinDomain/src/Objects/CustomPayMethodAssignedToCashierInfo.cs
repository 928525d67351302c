using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 自定义支付方式指派给收银员信息
    /// </summary>
    public class CustomPayMethodAssignedToCashierInfo
    {
        /// <summary>
        /// 数据库ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 商户userId
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// uid
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 自定义支付方式的Code（商户后台设置）
        /// </summary>
        public int CustomPayMethodCode { get; set; }

        /// <summary>
        /// 收银员标识
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
