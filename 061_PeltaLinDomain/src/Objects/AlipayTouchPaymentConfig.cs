using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 蚂蚁支付触屏机 附属的支付配置项
    /// </summary>
    [Serializable]
    public class AlipayTouchPaymentConfig
    {
        /// <summary>
        /// 接单限额类型：0全部1上限2下限
        /// </summary>
        public int channelLimitType { get; set; }

        /// <summary>
        /// 日常和促销列表 最小 1 最大 1
        /// </summary>
        public List<int> channelLimitList { get; set; }

        /// <summary>
        /// 是否开启蚂蚁支付入口：0关闭 1 开启
        /// </summary>
        public int openPay { get; set; }

        /// <summary>
        /// 是否开启会员登录或注册端口：0关闭1开启
        /// </summary>
        public int openCustomerLoginOrRegister { get; set; }

        /// <summary>
        /// 是否开启会员卡支付：0关闭1开启
        /// </summary>
        public int? useCustomerPay { get; set; }

        /// <summary>
        /// 是否开启会员余额支付：0关闭1开启
        /// </summary>
        public int openBalancePay { get; set; }

        /// <summary>
        /// 是否开启互动营销：0关闭1开启
        /// </summary>
        public int openInteractiveMarketing { get; set; }
    }
}
