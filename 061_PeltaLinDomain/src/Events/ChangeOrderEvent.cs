using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 执行整单换货事件
    /// </summary>
    public class ChangeOrderEvent : BaseEvent<ChangeOrderEventArgs>
    {
        /// <summary>
        /// Shared instance so publishers and subscribers use the same event object.
        /// </summary>
        public static readonly ChangeOrderEvent Current = new ChangeOrderEvent();
    }
    /// <summary>
    /// 整单换货事件数据
    /// </summary>
    public class ChangeOrderEventArgs 
    {
        /// <summary>
        /// 当前退货小票
        /// </summary>
        public Ticket Ticket { get; set; }
        /// <summary>
        /// 将要退货的商品集合
        /// </summary>
        public System.Collections.Generic.List<TicketItem> TicketItems { get; set; }
        /// <summary>
        /// 整单换货相关信息
        /// </summary>
        public ChangeOrderInfo ChangeOrderInfo { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 退货成功=true，默认null
        /// </summary>
        public bool? Success { get; set; }
    }
}
