/*
 * Carries the customer before and after a change to event handlers. Both values are set only in
 * the constructor, because the setters are private.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Security.Cryptography;

namespace PosTouch.ViewModels
{
    public class CustomerChangedEventArgs : EventArgs
    {
        public CustomerChangedEventArgs(Customer newValue, Customer oldValue)
        {
            this.NewCustomer = newValue;
            this.OldCustomer = oldValue;
        }

        public Customer NewCustomer { get; private set; }

        public Customer OldCustomer { get; private set; }
    }
}
