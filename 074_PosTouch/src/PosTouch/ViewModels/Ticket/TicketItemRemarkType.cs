/*
 * Defines the two kinds of remark a ticket item can carry: an ordinary note or a note giving the
 * reason for a gift.
 */
using PosCheckout;
using PeltaLin;
using PeltaLin.Domain;
using PosTouch.ViewModels.Ticket.ShoppingCart;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Ticket
{
    /// <summary>
    /// Members have no explicit values, so Nomarl is 0 and GiftReason is 1.
    /// </summary>
    public enum TicketItemRemarkType
    {
        /// <summary>
        /// 普通备注
        /// </summary>
        Nomarl,
        /// <summary>
        /// 赠送原因备注
        /// </summary>
        GiftReason
    }
}
