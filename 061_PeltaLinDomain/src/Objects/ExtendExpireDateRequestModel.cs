using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 次卡延期(服务项目到期日期)请求模型
    /// </summary>
    public class ExtendExpireDateRequestModel : BaseApiModel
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
        /// 到期日期
        /// </summary>
        public DateTime expireDate { get; set; }
        
        /// <summary>
        /// 操作密码:应用项目密码
        /// </summary>
        public string password { get; set; }
        
        /// <summary>
        /// 计次卡uid
        /// </summary>
        public long shoppingCardUid { get; set; }
        
        /// <summary>
        /// 次卡变更流水uid
        /// </summary>
        public long uid { get; set; }
    }
}
