/*
 * Holds the stored record of one KDS send. The record copies the task's order properties and adds
 * the send status, retry count, accumulated error text and timestamps. Two event-argument classes
 * wrap such a record.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{

    /// <summary>
    /// 记录KDS打印历史
    /// </summary>
    public class KdsHistory
    {
        public string Id { get; set; }
        public string OrderSn { get; set; }
        public string Description { get; set; }
        public long? DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceAddress { get; set; }
        public string TableInfo { get; set; }
        public string ProductInfo { get; set; }
        public string CashierInfo { get; set; }
        public string Content { get; set; }

        public KdsSendState Status { get; set; }
        public int TryCounter { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Joins messages with "; " so that every attempt's note is kept. A null or empty
        /// ErrorMessage is replaced rather than prefixed. For example, "a" then "b" gives "a; b".
        /// </summary>
        public void AddMessage(string message)
        {
            if (string.IsNullOrEmpty(ErrorMessage))
                ErrorMessage = message;
            else
                ErrorMessage = ErrorMessage + "; " + message;
        }
    }

    /// <summary>
    /// KDS打印失败后向外抛出的日志信息
    /// </summary>
    public class KDSPrintErrorEventArgs
    {
        public KdsHistory History { get; set; }
    }

    /// <summary>
    /// KDS打印成功后向外抛出的日志信息
    /// </summary>
    public class KDSPrintSuccessEventArgs
    {
        public KdsHistory History { get; set; }
    }
}
