/*
 * Request body for deleting a member's pass products (次卡). It can name one item through
 * customerPassProductUid or a batch through customerPassProductUidList. The only constructor
 * requires an Owner, so the credentials are always filled in.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 会员删除次卡项目模实体
    /// </summary>
    [Serializable]
    class DelCustomerPassProductRequestModel : BaseApiModel
    {
        public DelCustomerPassProductRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        /// <summary>
        /// 会员持有的卡项唯一标识
        /// </summary>
        public long customerPassProductUid { get; set; }
        /// <summary>
        /// 会员唯一标识
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 操作员标识
        /// </summary>
        public long delCashierUid { get; set; }


        /// <summary>
        /// 会员持有卡项id集合 批量删除次卡
        /// </summary>
        public List<long> customerPassProductUidList { get; set; }
    }
}
