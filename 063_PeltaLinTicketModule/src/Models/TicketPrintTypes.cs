using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PosTouch;
using System.Windows;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// Kinds of print output for a ticket.
    /// </summary>
    enum TicketPrintTypes
    {
        /// <summary>
        /// No printing.
        /// </summary>
        None = 0,

        /// <summary>
        /// 箱标
        /// </summary>
        Label = 1,

        /// <summary>
        /// 厨打
        /// </summary>
        KitchenPrint = 2,

        /// <summary>
        /// 小票
        /// </summary>
        Ticket = 3,
        /// <summary>
        /// 交易小票二维码
        /// </summary>
        TicketQRCode = 4
    }
}
