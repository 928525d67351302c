using System.Data.Common;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 功能入口
    /// </summary>
    public class SystemSettingFunctionEntry
    {
        /// <summary>
        /// 快捷支付
        /// </summary>
        public static string QuickPaymentSettings = "快捷支付设置";
        /// <summary>
        /// 小票打印
        /// </summary>
        public static string TicketPrintSetting = "小票打印设置";
        /// <summary>
        /// 厨打
        /// </summary>
        public static string KitchenPrintSetting = "厨打设置";
        /// <summary>
        /// 主机小票打印
        /// </summary>
        public const string HostTicketPrintSetting = "主机小票打印设置";
        /// <summary>
        /// 主机厨打设置
        /// </summary>
        public const string HostKitchenTicketSetting = "主机厨打设置";
        /// <summary>
        /// 主机标签打印
        /// </summary>
        public const string HostLabelPrintSetting = "主机标签打印设置";
        /// <summary>
        /// 门禁组
        /// </summary>
        public const string RFIDACSSetting = "门禁设备管理";
        /// <summary>
        /// 进货组
        /// </summary>
        public const string AddInventoryViewSetting = "商品进货设置";
        /// <summary>
        /// 会员搜索
        /// </summary>
        public const string CustomerSelectorViewSetting = "会员搜索设置";
        /// <summary>
        /// TV设置
        /// </summary>
        public static string TVSetting = "TV设置";
        /// <summary>
        /// 消息中心设置
        /// </summary>
        public const string MessageCenterSetting = "消息中心设置";
    }
}
