/*
 * Request and response shapes for opening a table and placing orders, including a self-order
 * variant and one that places an order and checks it out. It also holds the order edit lock
 * record: who holds the lock, on which table, table status and order, from which device and since
 * when. The response returns whether the lock is held, a notice message and the lock data.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Services;

namespace PeltaLin.HostExtension.Objects
{
    public class SelfOrderKaiTaiAndAddPendingOrderRequestModel : KaiTaiAndAddPendingOrderRequestModel
    {
        public bool IsAuto { get; set; }
    }

    public class DianDanAndShouYinRequestModel : KaiTaiAndAddPendingOrderRequestModel, IClientActionDescription
    {
        public bool IsClearTable { get; set; }
        public string TicketSn { get; set; }
        public string Description { get; set; }
        public System.Collections.Generic.IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

        /// <summary>
        /// Sets Description only when TicketSn has text. For example, "A001" gives "销售单据：A001". An
        /// empty TicketSn leaves any earlier Description unchanged.
        /// </summary>
        public void BuildDescription()
        {
            if (!string.IsNullOrEmpty(TicketSn)) Description = string.Format("销售单据：{0}", TicketSn);
        }
    }

    public class OrderEditLockRequestModel
    {
        public OrderEditLock OrderEditLock { get; set; }
    }

    public class OrderEditLockResponseModel
    {
        /// <summary>
        /// 当前是否已被锁住
        /// </summary>
        public bool IsLock { get; set; }
        /// <summary>
        /// 当前提示信息
        /// </summary>
        public string NoticeMsg { get; set; }
        /// <summary>
        /// 结果数据
        /// </summary>
        public HostMetadata LockData { get; set; }
    }


    /// <summary>
    /// 1. 编辑订单 修改菜品状态 修改菜品数量
    /// 2. 开台 点菜时
    /// </summary>
    public class OrderEditLock
    {
        /// <summary>
        /// 收银员名称
        /// </summary>
        public string CashierName { get; set; }

        /// <summary>
        /// 收银员工号
        /// </summary>
        public string CashierJobNumber { get; set; }

        /// <summary>
        /// 房台主键
        /// </summary>
        public long TableUid { get; set; }
        /// <summary>
        /// 房台状态主键
        /// </summary>
        public long TableStatusUid { get; set; }
        /// <summary>
        /// 订单主键
        /// </summary>
        public long PendingOrderUid { get; set; }
        /// <summary>
        /// 现在正在执行操作的设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 当前时间
        /// </summary>
        public System.DateTime AddDateTime { get; set; }

    }
}
