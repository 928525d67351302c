using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// All is 0, so it is the default value of any unset PrintAction field; the rest follow on from
    /// 1.
    /// </summary>
    public enum PrintAction
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")] All = 0,
        /// <summary>
        /// 票据打印
        /// </summary>
        [EnumDescription("票据打印")] Ticket,
        /// <summary>
        /// 价签打印
        /// </summary>
        [EnumDescription("价签打印")] Label,
        /// <summary>
        /// 厨房票据打印
        /// </summary>
        [EnumDescription("厨房票据打印")] KitchenTicket
    }
}
