using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单加钱支付
    /// </summary>
    [Serializable]
    public class AppointmenetPay
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public int payMethod { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string payMethodName { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal amount { get; set; }
     }

    /// <summary>
    /// Groups the extra payments with the refund order number they belong to.
    /// </summary>
    [Serializable]
    public class AppointmenetPayResult
	{
		/// <summary>
		/// 退款订单号
		/// </summary>
		public string localOrderNo { get; set; }
		/// <summary>
		/// 预约单加钱支付List
		/// </summary>
		public List<AppointmenetPay> appointmenetPayList { get; set; }

	}

  
}
