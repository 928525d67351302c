/*
 * Turns one Customer into a bindable row for customer selection. At construction it copies the
 * name, phone, number, card balance, points and category label, and it chooses an avatar image.
 * Changing IsSelected reports the choice outward through the OnCustomerSelected and
 * OnCustomerUnselected callbacks, which the owner assigns after creating the row. The birthday
 * flag is not stored; the customer service is asked for it on each read.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.PaymentModule
{
    public class CustomerItemViewModel : Bindable
    {
        private string _avatar = null;
        private string _name = null;
        private string _tel = null;
        private string _number = null;
        private decimal _money = 0;
        private decimal _point = 0;
        private bool _isSelected = false;
        private string _level = null;

        /// <summary>
        /// customer must not be null, because every field is read from it. The copied values are a
        /// snapshot and are not refreshed if the Customer changes later.
        /// </summary>
        public CustomerItemViewModel(Customer customer)
        {
            this.Customer = customer;
            this.Name = customer.Name;
            this.Tel = customer.Tel;
            this.Number = customer.Number;
            this.Money = customer.GetCardMoney();
            this.Point = customer.Point;
            // A missing or empty category name, including a null CustomerCategory, shows a
            // localized fallback label instead.
            this.Level = string.IsNullOrEmpty(customer.CustomerCategory?.name) ? "无".Localize("PeltaLin.PaymentModule") : customer.CustomerCategory.name;
            // A stored photo path is appended to the image host's base address. Without one, the
            // packaged default avatar resource is used.
            if(!string.IsNullOrEmpty(customer.PhotoPath))
            {
                Avatar = Infrastructure.Helpers.PathHelper.Combine("https://img.example/", customer.PhotoPath);
            }else
            {
                Avatar = "pack://application:,,,/PeltaLin.Resources;;component/Images/UserDefaultAvatar.png";
            }
        }

        /// <summary>
        /// 会员生日标识类型
        /// </summary>
        public string MemberBirthdayIcon
        {
            get
            {
                // An empty string means no icon. The value is computed on read and no change is
                // raised, so a binding sees a new result only when it reads the property again.
                return (this.IsMemberBirthday) ? "pack://application:,,,/PeltaLin.Resources;;component/Images/Customer/birthday1.png" : "";
            }
        }

        /// <summary>
        /// 选中的会员是不是会员生日
        /// </summary>
        public bool IsMemberBirthday
        {
            get
            {
                // The customer service is resolved from the object container on every call, so
                // each read repeats both the lookup and the birthday check.
                return ObjectsContainer.GetObject<ICustomerServices>().IsMemberBirthday(this.Customer);
            }
        }

        public string Avatar
        {
            get
            {
                return _avatar;
            }
            private set
            {
                _avatar = value;
                this.RaiseNotifyPropertyChanged("Avatar");
            }
        }

        public long CustomerUid
        {
            get
            {
                return this.Customer.UId;
            }
        }

        /// <summary>
        /// Keeps the original domain object, so the callbacks and the birthday check receive it
        /// rather than the copied values.
        /// </summary>
        public Customer Customer { get; private set; } = null;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                this.RaiseNotifyPropertyChanged("Name");
            }
        }

        public string Tel
        {
            get
            {
                return _tel;
            }
            set
            {
                _tel = value;
                this.RaiseNotifyPropertyChanged("Tel");
            }
        }

        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                this.RaiseNotifyPropertyChanged("Number");
            }
        }

        public decimal Money
        {
            get
            {
                return _money;
            }
            set
            {
                _money = value;
                this.RaiseNotifyPropertyChanged("Money");
            }
        }

        public decimal Point
        {
            get
            {
                return _point;
            }
            set
            {
                _point = value;
                this.RaiseNotifyPropertyChanged("Point");
            }
        }

        public Action<Customer> OnCustomerSelected { get; set; } = null;

        public Action<Customer> OnCustomerUnselected { get; set; } = null;


        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The setter has no equality check, so every assignment raises the notification
                // and fires a callback. Setting true twice calls OnCustomerSelected twice.
                _isSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
                // Selection and deselection each go to their own optional callback, and a null
                // callback is skipped.
                if (_isSelected)
                {
                    if (OnCustomerSelected != null)
                    {
                        OnCustomerSelected(Customer);
                    }
                }
                else
                {
                    if (OnCustomerUnselected != null)
                    {
                        OnCustomerUnselected(Customer);
                    }
                }
            }
        }

        public string Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                this.RaiseNotifyPropertyChanged("Level");
            }
        }
    }
}
