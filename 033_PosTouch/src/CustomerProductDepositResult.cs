using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class CustomerProductDepositResult : NewJsonResult
    {
        /// <summary>
        /// Hides the base data member with one entry per stored product.
        /// </summary>
        public new List<CustomerProductDeposit> data { get; set; }
    }

    [Serializable]
    class CustomerProductDeposit
    {
        /// <summary>
        /// 寄存ID
        /// </summary>
        public long uid { get; set; }
        
        /// <summary>
        /// 充值人ID
        /// </summary>
        public int chargeUserId { get; set; }

        /// <summary>
        /// 会员userId
        /// </summary>
        public int customerUserId { get; set; }

        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 产品uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 产品单位uid
        /// </summary>
        public long baseProductUnitUid { get; set; }
    }
}
