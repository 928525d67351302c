/*
 * Life-cycle states of a pending order, backed by short. Unknown is -1, so a default or
 * uninitialised value reads as Unpaid, not Unknown.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PendingOrderState:short
    {
        Unknown = -1, 
        Unpaid = 0,
        Paying = 1,
        Paid = 2,
        Modify = 3,
        Finish = 4,
        PaidUnUpload = 5,
        /// <summary>
        /// 已下单占用台桌（桌台已点菜品统计读取）
        /// </summary>
        Occupied = 6,
        /// <summary>
        /// 已打印（桌台已点菜品统计读取）
        /// </summary>
        Printed = 7,
        /// <summary>
        /// 正式挂单（主机确认后的挂单，台位操作日志记录的确认后状态）
        /// </summary>
        FormalPendingOrder = 8
    }
}
