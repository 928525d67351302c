/*
 * WPF routed event arguments carrying a set of customers and the one in use.
 */
namespace PeltaLin.Domain.Objects
{
    using System.Collections.Generic;
    using System.Windows;

    public class CustomerChangedRoutedEventArgs : RoutedEventArgs
    {
        public CustomerChangedRoutedEventArgs(IEnumerable<Customer> customers, Customer usedCustomer, RoutedEvent routedEvent)
        {
            this.customers = customers;
            this.usedCustomer = usedCustomer;
            // Assigning RoutedEvent here lets the args be raised without the caller setting it.
            base.RoutedEvent = routedEvent;
        }

        public IEnumerable<Customer> customers { get; set; }

        public Customer usedCustomer { get; set; }
    }
}
