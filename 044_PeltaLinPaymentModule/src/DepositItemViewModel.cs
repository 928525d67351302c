/*
 * Wraps one deposit record for display by copying its balance, id, customer name, phone and
 * creation time into notifying properties once, at construction. The record itself stays reachable
 * through DepositDTO, and the deposit payment view model passes that on when a deposit is chosen.
 * Because the properties are copies, later edits to the record do not show up in them.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    public class DepositItemViewModel : Bindable
    {
        private decimal _balance;
        private string _uid;
        private string _customerName;
        private string _customerPhoneNumber;
        private DateTime _createTime;

        public DepositItemViewModel(DepositDTO depositDTO)
        {
            // A null record throws at once, so every instance has a DepositDTO.
            if (depositDTO is null)
            {
                throw new ArgumentException();
            }

            DepositDTO = depositDTO;
            Balance = DepositDTO.balance;
            // The uid becomes trimmed text, which is the form that lookups by typed id compare
            // against with plain string equality.
            Uid = DepositDTO.uid.ToString().Trim();
            CustomerName = DepositDTO.customerName;
            CustomerPhoneNumber = DepositDTO.tel;
            CreateTime = DepositDTO.createDateTime;
        }

        public DepositDTO DepositDTO { get; }

        public decimal Balance
        {
            get => _balance;
            private set
            {
                _balance = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string Uid
        {
            get => _uid;
            private set
            {
                _uid = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string CustomerName
        {
            get => _customerName;
            private set
            {
                _customerName = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string CustomerPhoneNumber
        {
            get => _customerPhoneNumber;
            private set
            {
                _customerPhoneNumber = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public DateTime CreateTime
        {
            get => _createTime;
            private set
            {
                _createTime = value;
                RaiseNotifyPropertyChanged();
            }
        }
    }
}
