/*
 * Requests the customer privilege-card module through a single shared event instance. The args
 * carry the customer, an optional window size and state, and a flag that reports whether a card
 * was used.
 */
using PeltaLin.Domain.Objects;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class CustomerPrivilegeCardModuleEvent : BaseEvent<CustomerPrivilegeCardModuleArgs>
    {
        private static CustomerPrivilegeCardModuleEvent current;
        public static CustomerPrivilegeCardModuleEvent Current
        {
            get
            {
                // Created on first read and reused afterwards, so every caller shares this one
                // instance.
                if (current == null)
                    current = new CustomerPrivilegeCardModuleEvent();
                return current;
            }
        }
    }

    public class CustomerPrivilegeCardModuleArgs : UIKit.Controls.BaseWindowOwner
    {
        #region - Constructor -
        public CustomerPrivilegeCardModuleArgs(Customer customer)
        {
            this.CurrentCustomer = customer;
        }
        #endregion - Constructor -

        public Customer CurrentCustomer { get; set; }

        /// <summary>
        /// Nullable, so leaving it unset can be told apart from any real size.
        /// </summary>
        public Size? WindowSize { get; set; }

        public WindowState? WindowState { get; set; }

        /// <summary>
        /// 是否已经使用次卡
        /// </summary>
        public bool IsUsedPrivilegeCard { get; set; }
    }
}
