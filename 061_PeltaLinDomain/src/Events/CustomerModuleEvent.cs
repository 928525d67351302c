/*
 * Defines an event type over CustomerModuleArgs with one shared instance, created on first access,
 * plus its argument class, which carries a customer, a CustomerEntrance and optional window size,
 * window state and success flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class CustomerModuleEvent : BaseEvent<CustomerModuleArgs>
    {
        private static CustomerModuleEvent current;
        public static CustomerModuleEvent Current
        {
            get
            {
                // Built on the first read and returned on later reads, but the public constructor
                // still allows extra instances beside this one.
                if (current == null)
                    current = new CustomerModuleEvent();
                return current;
            }
        }

        public CustomerModuleEvent() : base()
        {

        }


    }

    public class CustomerModuleArgs : BaseWindowOwner
    {
        public CustomerModuleArgs(Customer customer, CustomerEntrance customerEntrance)
            : base()
        {
            CurrentCustomer = customer;
            Entrance = customerEntrance;
        }
        public Customer CurrentCustomer { get; set; }
        public Size? WindowSize { get; set; }
        public WindowState? WindowState { get; set; }
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Only the constructor sets this, so it stays fixed once built.
        /// </summary>
        public CustomerEntrance Entrance { get; private set; }
    }

}
