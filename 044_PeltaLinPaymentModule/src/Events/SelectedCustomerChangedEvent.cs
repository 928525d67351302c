/*
 * Defines an event type whose payload pairs the previously selected customer with the newly
 * selected one. Both values are set once in the constructor and cannot be changed afterwards.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Events
{
    internal class SelectedCustomerChangedEventArgs
    {
        public Customer PreviousCustomer { get; }
        public Customer CurrentSelectedCustomer { get; }

        public SelectedCustomerChangedEventArgs(Customer previousCustomer, Customer currentSelectedCustomer)
        {
            PreviousCustomer = previousCustomer;
            CurrentSelectedCustomer = currentSelectedCustomer;
        }
    }

    /// <summary>
    /// Adds no members; publishers and subscribers use this type to find the event.
    /// </summary>
    internal class SelectedCustomerChangedEvent : PubSubEvent<SelectedCustomerChangedEventArgs>
    {
    }
}
