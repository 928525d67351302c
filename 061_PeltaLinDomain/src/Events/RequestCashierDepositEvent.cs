/*
 * Declares the cashier-deposit request event; its arguments hold an appointment, a customer and a
 * success flag that stays null until it is set.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestCashierDepositEvent : BaseEvent<RequestCashierDepositArgs>
    {
    }

    public class RequestCashierDepositArgs : BaseWindowOwner
    {
        public AppointmentModel appointment { get; set; }
        public bool? IsSuccessful { get; set; }
        public Customer customer { get; set; }
    }
}
