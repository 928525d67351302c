using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A paid membership type shown on the till, with its expiry and recharge link.
    /// </summary>
    public class PosVipType
    {
        /// <summary>
        /// 会员名称
        /// </summary>
        public string typeName { get; set; }
        /// <summary>
        /// vip编号
        /// 1=1800、2=饿了么、3=美团、4=实际店铺
        /// </summary>
        public int vipTypeNumber { get; set; }
        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime? expiredDate { get; set; }
        /// <summary>
        /// 充值地址
        /// </summary>
        public string rechargeUrl { get; set; }
        /// <summary>
        /// Days left until expiredDate, as sent by the server.
        /// </summary>
        public int remainDays { get; set; }
    }
}
