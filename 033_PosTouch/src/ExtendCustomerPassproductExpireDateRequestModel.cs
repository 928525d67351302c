using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 会员卡项延期实体
    /// </summary>
    [Serializable]
    class ExtendCustomerPassproductExpireDateRequestModel : BaseApiModel
    {
        /// <summary>
        /// Moves a member card item's expiry to expireDate. Only the credentials are set here.
        /// </summary>
        public ExtendCustomerPassproductExpireDateRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 唯一标识
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 会员卡项
        /// </summary>
        public long customerPassProductUid { get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 卡项延长到期日
        /// </summary>
        public DateTime expireDate { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public long cashierUid { get; set; }
    }
}
