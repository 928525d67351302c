using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// 重打印数据
    /// </summary>
    public class KdsHistory
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///订单 编号
        /// </summary>
        public string OrderSn { get; set; }

        /// <summary>
        /// 备注，通常情况是打区、结账什么的
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///目标打印机ID
        /// </summary>
        public long? DeviceId { get; set; }

        /// <summary>
        /// 目标打印机名字
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 目标打印机IP
        /// </summary>
        public string DeviceAddress { get; set; }

        /// <summary>
        ///订单信息
        /// </summary>
        public string TableInfo { get; set; }

        /// <summary>
        /// 目标商品信息
        /// </summary>
        public string ProductInfo { get; set; }

        /// <summary>
        /// 操作员备注
        /// </summary>
        public string CashierInfo { get; set; }

        /// <summary>
        /// 提交到KDS的内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 发送状态
        /// </summary>
        public KdsSendState Status { get; set; }

        /// <summary>
        /// 重试次数
        /// </summary>
        public int TryCounter { get; set; }

        /// <summary>
        /// 结果附加说明
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 记录创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 记录最后一次修改时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Messages accumulate across retries, joined with "; ", so the record keeps every
        /// attempt's outcome rather than only the last.
        /// </summary>
        public void AddMessage(string message)
        {
            // A null or empty message starts the list instead of producing a leading separator.
            if (string.IsNullOrEmpty(ErrorMessage))
            {
                ErrorMessage = message;
            }
            else
            {
                ErrorMessage = ErrorMessage + "; " + message;
            }
        }
    }
}
