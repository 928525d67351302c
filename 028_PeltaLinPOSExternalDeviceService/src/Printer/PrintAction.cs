using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印任务类型
    /// </summary>
    public enum PrintAction
    {
        /// <summary>
        /// All is a filter value, not a real print job kind.
        /// </summary>
        [EnumDescription("全部")]
        All = 0,
        /// <summary>
        /// 打印小票(ticket)
        /// </summary>
        [EnumDescription("票据打印")]
        Ticket = 1,
        /// <summary>
        /// 打印标签(label)
        /// </summary>
        [EnumDescription("价签打印")]
        Label = 2,
        /// <summary>
        /// 厨打
        /// </summary>
        [EnumDescription("厨房票据打印")]
        KitchenTicket = 3,
        /// <summary>
        /// 宠物美容单
        /// </summary>
        [EnumDescription("宠物美容单打印")]
        PetBeautyList = 4
    }
}
