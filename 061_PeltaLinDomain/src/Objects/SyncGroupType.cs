using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 数据同步分组枚举定义,对应客户端界面分组，其他未分组同步不需手动同步
    /// </summary>
    public enum SyncGroupType
    {
        /// <summary>
        /// 硬件设置（不参与数据同步）
        /// </summary>
        Hardware = 41001,
        /// <summary>
        /// 硬件模型
        /// </summary>
        HardwareModel = 41002,
        /// <summary>
        /// 数据库转换升级（不参与数据同步）
        /// </summary>
        DatabaseConversionUpdate = 41003,
        /// <summary>
        /// 未分组，不提供界面选择
        /// </summary>
        None = 0,

        /// <summary>
        /// 无界面手动数据同步（设置-手动数据同步 --菜单入口）
        /// </summary>
        Manual = 1,

        /// <summary>
        /// 禁止数据同步用到的分组
        /// </summary>
        DisableManualDataSync = 2,

        /// <summary>
        /// 商品档案及其附属信息
        /// </summary>
        [EnumDescription("商品档案及其附属信息")]
        Product,

        /// <summary>
        /// 促销信息
        /// </summary>
        [EnumDescription("促销信息")]
        Promotion,

        /// <summary>
        /// 门店信息、导购员信息、收银员信息、账号设置等
        /// </summary>
        [EnumDescription("门店信息、导购员信息、收银员信息、账号设置等")]
        Store_User_AccountSetting,

        /// <summary>
        /// 桌台信息
        /// </summary>
        [EnumDescription("桌台信息")]
        Table,

        /// <summary>
        /// 支付及支付配置
        /// </summary>
        [EnumDescription("支付及支付配置")]
        Payment,

        /// <summary>
        /// 会员信息及其附属信息
        /// </summary>
        [EnumDescription("会员信息及其附属信息")]
        Customer,

        /// <summary>
        /// 次卡、预付卡、储值卡、购物卡等卡项设置
        /// </summary>
        [EnumDescription("次卡、预付卡、储值卡、购物卡等卡项设置")]
        Card,

        /// <summary>
        /// 单据/订单设置
        /// </summary>
        [EnumDescription("单据/订单设置")]
        Order,

        /// <summary>
        /// 网单设置
        /// </summary>
        [EnumDescription("网单设置")]
        WebOrder,

        /// <summary>
        /// 打印设置
        /// </summary>
        [EnumDescription("打印设置")]
        Print,

        /// <summary>
        /// 订货/调货/进货等信息
        /// </summary>
        [EnumDescription("订货/调货/进货等信息")]
        ProductRequest,

        /// <summary>
        /// AI设置
        /// </summary>
        [EnumDescription("AI设置")]
        AI,

        /// <summary>
        /// 副屏、客显设置
        /// </summary>
        [EnumDescription("副屏、客显设置")]
        CustomerScreen,

        /// <summary>
        /// 宠物基础信息
        /// </summary>
        [EnumDescription("宠物基础信息")]
        Pet,

        /// <summary>
        /// 货流
        /// </summary>
        [EnumDescription("货流")]
        StockFlow,
 
        /// <summary>
        /// 消息通知
        /// </summary>
        [EnumDescription("消息通知")]
        Notification,

        /// <summary>
        /// 传秤工具信息
        /// </summary>
        [EnumDescription("传秤工具信息")]
        ScaleToolInfo
    }
}
