using PeltaLin.Comm;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 门店打印机
    /// </summary>
    public enum WebPrinterType
    {
        /// <summary>
        /// 串口打印机
        /// </summary>
        [EnumValue("串口打印机")]
        Serial,
        /// <summary>
        /// 并口打印机
        /// </summary>
        [EnumValue("并口打印机")]
        Parallel,
        /// <summary>
        /// USB打印机
        /// </summary>
        [EnumValue("USB打印机")]
        Usb,
        /// <summary>
        /// 网口打印机
        /// </summary>
        [EnumValue("网口打印机")]
        Net,
        /// <summary>
        /// 驱动打印机
        /// </summary>
        [EnumValue("驱动打印机")]
        Drive,
        /// <summary>
        /// Cloud has no EnumValue display text, unlike the other printer types.
        /// </summary>
        Cloud,
    }

    /// <summary>
    /// 小票类型
    /// </summary>
    public enum WebTicketType
    {
        /// <summary>
        /// 普通小票
        /// </summary>
        [EnumValue("普通小票")]
        Ticket,
        /// <summary>
        /// 门票
        /// </summary>
        [EnumValue("门票")]
        FreeTicket,
        /// <summary>
        /// 标签
        /// </summary>
        [EnumValue("标签")]
        Label,
    }
}
