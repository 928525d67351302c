using System;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Payments;

namespace PosTouch._Model
{
    /// <summary>
    /// A table's order paid from the cart (the order screen's checkout, ChineseFoodOrderViewModel.ConfirmTicket):
    /// the cart's place-order checks and event, then the till's payment request over the restaurant payment
    /// context (only paying, the table checked out later, when the ticket allows several payments before
    /// checkout). Written in the exe, beside the payment contexts it makes.
    /// </summary>
    public static class ShoppingcartInstancePayment
    {
        /// <summary>
        /// True when the order was paid; receiptTicket is the paid ticket. False when a check refused it (its
        /// message shown by the cart) or the payment was not completed.
        /// </summary>
        public static bool PlaceOrder(this ShoppingcartInstance instance, BaseWindowOwner owner, string scanCode, ShoppingcartExternalInfo externalInfo,
            out Ticket receiptTicket, out string msg)
        {
            receiptTicket = null;
            var ownerHandle = owner?.OwnerHandle ?? IntPtr.Zero;
            msg = string.Empty;
            if (!instance.PlaceOrder(ownerHandle))
            {
                return false;
            }
            var ticket = instance.Shoppingcart;
            var context = ticket.AllowMultiplePayBeforeCheckout
                ? new PaymentContext_ChineseFood_OnlyPay(instance, ticket, instance.Customer, externalInfo)
                : new PaymentContext_ChineseFood(instance, ticket, instance.Customer, externalInfo);
            var args = new StoreOrderRequestPaymentArgs(context, PaymentEntrance.Default)
            {
                OwnerHandle = ownerHandle,
                FastScanCode = scanCode
            };
            new StoreOrderRequestPaymentEvent().RaiseEvent(args);
            if (!args.IsSuccessed)
            {
                return false;
            }
            receiptTicket = context.Ticket;
            return true;
        }
    }
}
