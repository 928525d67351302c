using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;

    /// <summary>
    /// The change of a paid ticket (063 ChangeTicketViewModel raises ChangeOrderEvent once its checks
    /// allow the change): the till takes the original sale's lines into a cart, as a reused ticket is
    /// taken into one (074 ReuseTicketDataConverter, left out), and pays it over the payment module's
    /// page with the change's context (ChangeOrderPaymentCaculateContext: the original payments count as
    /// paid, the page's 已支付, whose change-order pages refund from them). The context saves the new
    /// ticket in posDB and hands the change to the store server, which replaces the original ticket.
    /// Success is whether the change was paid there. The till's start subscribes it.
    /// </summary>
    internal static class ChangeOrderRequest
    {
        /// <summary>Answers the change requests (once, however often the start runs).</summary>
        internal static void Subscribe()
        {
            ChangeOrderEvent.Current.RemoveEventHandler(Change);
            ChangeOrderEvent.Current.AddEventHandler(Change, ThreadOption.PublisherThread, true);
        }

        private static void Change(ChangeOrderEventArgs args)
        {
            if (args?.Ticket == null || args.ChangeOrderInfo == null)
            {
                return;
            }
            args.Success = RequestPayment(CreateContext(args));
        }

        /// <summary>The change's payment context: the original sale's lines as the cart, its payments as paid.</summary>
        internal static ChangeOrderPaymentCaculateContext CreateContext(ChangeOrderEventArgs args)
        {
            return new ChangeOrderPaymentCaculateContext(ToCart(args.Ticket, args.TicketItems), args.Ticket.SdkCustomer, null, args.ChangeOrderInfo);
        }

        /// <summary>The payment module's page settles the change (a WPF window): true when it was paid and handed on.</summary>
        private static bool RequestPayment(ChangeOrderPaymentCaculateContext context)
        {
            var payment = new StoreOrderRequestPaymentArgs(context, PaymentEntrance.Default);
            new StoreOrderRequestPaymentEvent().RaiseEvent(payment);
            return payment.IsSuccessed;
        }

        /// <summary>The cart of the change: the original sale's lines at the prices they were sold at.</summary>
        private static V_Ticket ToCart(Ticket ticket, IEnumerable<TicketItem> ticketItems)
        {
            var products = ObjectsContainer.GetObject<IProductRepository>();
            var items = (ticketItems ?? Enumerable.Empty<TicketItem>()).Select(item => new V_TicketItem
            {
                BelongProduct = products.GetProductByUId(item.ProductUId) ?? new Product(item.ProductUId, item.Name, item.SellPrice, item.CustomerPrice ?? 0m),
                ProductUId = item.ProductUId,
                Name = item.Name,
                Quantity = item.Quantity,
                Price = item.SellPrice,
                PromotionalPrice = item.RealPrice,
                PromotionalMoney = item.TotalAmount,
                Discount = item.Discount,
                CustomerDiscount = item.CustomerDiscount,
                DiscountDetails = item.discountDetails,
                PromotionRuleUId = item.PromotionRuleUId,
                GroupUId = item.GroupUId,
                GuiderList = item.saleGuiderList,
                Remark = item.Remark,
                Package = item.Package,
                batchCosts = item.batchCosts,
            }).ToList();
            return new V_Ticket
            {
                Items = items,
                TotalAmount = ticket.TotalAmount,
                OriginalTotalAmount = items.Sum(o => o.Price * o.Quantity),
                Quantity = items.Sum(o => o.Quantity),
                Remark = ticket.Remark,
                ticketReferFrom = new TicketReferFrom { referFromTicketSn = ticket.Sn, referFromTicketUid = ticket.UId },
            };
        }
    }
}
