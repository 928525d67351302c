using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 单独支付方式结果
    /// </summary>
    [Serializable]
    public class SinglePayResult
    {
        /// <summary>
        /// 结果
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// The method this result belongs to; the class never fills it itself.
        /// </summary>
        public SinglePayMethod CurrentSinglePayMethod { get; set; }
    }

    /// <summary>
    /// 单独支付方式
    /// </summary>
    [Serializable]
    public class SinglePayMethod
    {
        /// <summary>
        /// PaymentId, PayMethodCode and PayMethod together identify the method; PayAmount is what
        /// it covered.
        /// </summary>
        public long PaymentId { get; set; }
        public int PayMethodCode { get; set; }
        public string PayMethod { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount { get; set; }
        /// <summary>
        /// 展示文本
        /// </summary>
        public string ShowText { get; set; }
    }
}
