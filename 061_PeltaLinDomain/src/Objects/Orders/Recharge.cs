using System;
using PeltaLin.Domain.Objects.DataReport;

namespace PeltaLin.Domain.Objects.Orders
{
    /// <summary>
    /// recharge
    /// </summary>
    [Serializable]
    public class Recharge
    {

        /// <summary>
        /// order Id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// cashier user ID
        /// </summary>
        public long cashierUId { get; set; }

        /// <summary>
        /// customer user id
        /// </summary>
        public long customerUId { get; set; }

        /// <summary>
        /// recharge money
        /// </summary>
        public decimal money { get; set; }

        /// <summary>
        /// gift money
        /// </summary>
        public decimal giftMoney { get; set; }
        /// <summary>
        /// create time
        /// </summary>
        public DateTime createtime { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string payMethod { get; set; }
        /// <summary>
        /// 充值类型， 1：赠送余额  2：赠送积分
        /// </summary>
        public int rechargeType { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal giftPoint { get; set; }

        /// <summary>
        /// 支付方式对应的KEY、统计报表时使用
        /// </summary>
        public int payMethodCode { get; set; }
       
    }
}
