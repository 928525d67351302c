using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 消息管理信息
    /// </summary>
    [Serializable]
    public class WebOrderDeliveryStatusNoticeEnvelope
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int typeNumber { get; set; }
        /// <summary>
        /// 消息标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 核心的消息内容体
        /// </summary>
        public WebOrderDeliveryStatusNoticeContent content { get; set; }

    }

    /// <summary>
    /// 消息管理核心的消息内容体
    /// </summary>
    [Serializable]
    public class WebOrderDeliveryStatusNoticeContent
    {

        /// <summary>
        /// 账套user id
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 线上外卖订单号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 物流信息
        /// </summary>
        public WebOrderDeliveryStatusNoticeInfo remarkInfo { get; set; }
    }

    /// <summary>
    /// 物流信息
    /// </summary>
    [Serializable]
    public class WebOrderDeliveryStatusNoticeInfo
    {
        /// <summary>
        /// 线上外卖平台名称
        /// </summary>
        public string platformName { get; set; }

        /// <summary>
        /// 线上外卖单日流水号
        /// </summary>
        public string daySeq { get; set; }
        /// <summary>
        /// 线上外卖第三方订单号
        /// </summary>
        public string orderSourceKey { get; set; }

        /// <summary>
        /// 线上外卖物流-当前物流轨迹状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 线上外卖物流-状态描述
        /// </summary>
        public string statusDesc { get; set; }
        /// <summary>
        /// 线上外卖物流-配送员姓名
        /// </summary>
        public string riderName { get; set; }
        /// <summary>
        /// 线上外卖物流-配送员电话
        /// </summary>
        public string riderPhone { get; set; }
        /// <summary>
        /// 线上外卖物流-配送平台订单ID
        /// </summary>
        public string requestId { get; set; }
        /// <summary>
        /// 线上外卖物流-配送员备注
        /// </summary>
        public string shipRemark { get; set; }
    }

}
