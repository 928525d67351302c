/*
 * Refund channel for tickets linked to a web order. It runs the store channel's refund flow
 * unchanged and is selected whenever the ticket's WebOrderNO is non-empty, whatever the mode.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 商品订单渠道：包含线上商品和线下商品
    /// </summary>
    internal class ProductOrderTicketRefundChannel : StoreTicketRefundChannel
    {
        public override bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            return string.IsNullOrEmpty(data.TicketSource.WebOrderNO) == false;
        }
    }
}
