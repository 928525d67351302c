using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// One thing the member recharge screen offers (held in no part; written from its items PassProductRechargeItem,
    /// CardRechargeItemViewModel and the recharge type template selector): its name, amount and kind; choosing it
    /// pays for it (DoPay), and an item with details shows them (ShowGiftInfoDetail). The item passes
    /// RefreshCustomerAction on to its pay screen so the member is read again after paying.
    /// </summary>
    public class BaseRechargeItemViewModel : Bindable
    {
        private string name;
        private decimal amount;

        public BaseRechargeItemViewModel()
        {
            PayCommand = new ActionCommand(DoPay);
            ShowDetailCommand = new ActionCommand(ShowGiftInfoDetail);
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                RaiseNotifyPropertyChanged("Amount");
            }
        }

        public RechargeType Type { get; set; }

        public Action RefreshCustomerAction { get; set; }

        /// <summary>Whether the item has details to show; none by default.</summary>
        public virtual bool IsShowGiftInfoDetail
        {
            get { return false; }
        }

        public virtual void ShowGiftInfoDetail()
        {
        }

        /// <summary>Pays for the item; nothing by default.</summary>
        public virtual void DoPay()
        {
        }

        public IViewCommand PayCommand { get; private set; }

        public IViewCommand ShowDetailCommand { get; private set; }
    }
}
