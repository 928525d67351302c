/*
 * Opens a ticket picker with a given window title, filtered by customer and ticket kind; the
 * chosen ticket comes back in SelectedTicket. SelectTicketEvent exposes one instance, built when
 * its type is initialized.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class SelectTicketEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 窗口的名称
        /// </summary>
        public string WindowTitle { get; set; }

        /// <summary>
        /// 用户展示要对用户进行筛选的原则
        /// </summary>
        public Customer Customer { get; set; }

        /// <summary>
        /// 用于区分展示小票信息的类型
        /// </summary>
        public TicketEnum TicketEnum { get; set; }

        /// <summary>
        /// 选择的小票
        /// </summary>
        public TicketAddRequestModel.Ticket SelectedTicket { get; set; }
    }
    public class SelectTicketEvent : BaseEvent<SelectTicketEventArgs>
    {
        public static readonly SelectTicketEvent Current = new SelectTicketEvent();
    }
}
