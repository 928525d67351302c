/*
 * Wraps a domain Customer for data binding, copying its UId, Name and Tel into properties that
 * raise change notifications through Bindable, and keeps the Customer itself for callers that need
 * the whole object.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 顾客
    /// </summary>
    public class CustomerViewModel: Bindable
    {
        /// <summary>
        /// Values are read from customer once, here; nothing in this class reads the Customer
        /// again, so later changes to it do not reach Uid, Name or Tel.
        /// </summary>
        public CustomerViewModel(Customer customer)
        {
            Customer = customer;
            Uid = customer.UId;
            Name = customer.Name;
            Tel = customer.Tel;
        }

        long _uid;
        /// <summary>
        /// ID
        /// </summary>
        public long Uid
        {
            get { return _uid; }
            // Setters are private, so only the constructor assigns these values.
            private set
            {
                _uid = value;
                RaiseNotifyPropertyChanged("Uid");
            }
        }

        string _name;
        /// <summary>
        /// 名字
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        string _tel;
        /// <summary>
        /// 手机号
        /// </summary>
        public string Tel
        {
            get { return _tel; }
            private set
            {
                _tel = value;
                RaiseNotifyPropertyChanged("Tel");
            }
        }

        Customer _customer;

        public Customer Customer
        {
            get { return _customer; }
            private set
            {
                _customer = value;
                RaiseNotifyPropertyChanged("Customer");
            }
        }
    }
}
