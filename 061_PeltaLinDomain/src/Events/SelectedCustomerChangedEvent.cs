/*
 * Describes a change of the selected customer as the customer before and after it. The event type
 * derives from PubSubEvent directly, so it has no RaiseEvent or AddEventHandler helpers.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 当前会员变化的
    /// </summary>
    public partial class SelectedCustomerChangedEventArgs
    {
        /// <summary>
        /// 这次更改前会员
        /// </summary>
        public Customer PreviousCustomer { get; }

        /// <summary>
        /// 这次更改后的会员
        /// </summary>
        public Customer CurrentSelectedCustomer { get; }

        /// <summary>
        /// Stores both arguments as given, null included; the properties are get-only and cannot
        /// change afterwards.
        /// </summary>
        public SelectedCustomerChangedEventArgs(Customer previousCustomer, Customer currentSelectedCustomer)
        {
            PreviousCustomer = previousCustomer;
            CurrentSelectedCustomer = currentSelectedCustomer;
        }
    }
    public class SelectedCustomerChangedEvent : PubSubEvent<SelectedCustomerChangedEventArgs> {}
}
