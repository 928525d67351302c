
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 配送状态通知凭证数据
    /// </summary>
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.DeliveryStatusNoticeTempBuilder")]
    [Serializable]
    public class DeliveryStatusNoticeData
    {
        /// <summary>
        /// 当前SocketOrder
        /// </summary>
        public SocketOrder SocketOrder { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 操作员信息
        /// </summary>
        public WebOrderDeliveryStatusNoticeInfo Data { get; set; }
    }

}
