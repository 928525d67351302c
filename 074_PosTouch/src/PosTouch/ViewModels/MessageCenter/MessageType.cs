using System;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// Only the first member is pinned to 0. Every later value follows declaration order, so
    /// inserting or moving a member renumbers all that follow. ProductArrivalRemind and
    /// ProductRequestRemind share a description but remain distinct values.
    /// </summary>
    [Serializable]
    public enum MessageType
    {
        /// <summary>
        /// 顾客生日
        /// </summary>
        CustomerBirthdayRemind = 0,

        /// <summary>
        /// 到期/到货提醒
        /// </summary>
        QualityGuaranteePeriodRemind,

        /// <summary>
        /// 周期消费
        /// </summary>
        PeriodicConsumption,

        /// <summary>
        /// 库存预警
        /// </summary>
        InventoryWarning,

        /// <summary>
        /// 商品调价
        /// </summary>
        ProductPriceSchedule,

        /// <summary>
        /// 到货提醒
        /// </summary>
        ProductArrivalRemind,

        /// <summary>
        /// 网络订单
        /// </summary>
        NetworkOrder,

        /// <summary>
        /// 网络预约订单
        /// </summary>
        NetworkAppointmentOrder,

        /// <summary>
        /// 疫苗到期提醒->病历记录
        /// </summary>
        NursingRecord,

        /// <summary>
        /// 软件系统有新的更新版本
        /// </summary>
        ApplicationUpdate,

        /// <summary>
        /// 优惠券过期提醒
        /// </summary>
        TicketRemind,

        /// <summary>
        /// 到货提醒
        /// </summary>
        ProductRequestRemind,

        /// <summary>
        /// 单据打印历史
        /// </summary>
        PrintHistory,

        /// <summary>
        /// 试行上网行为管控中的通知
        /// </summary>
        Notification,

        /// <summary>
        /// 待验收
        /// </summary>
        AcceptanceNotice,

        /// <summary>
        /// 套餐到期提醒
        /// </summary>
        ServiceExpiration
    }
}
