using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// Moving balance from the member being recharged to another member's card (RechargeCardToCardPage; held in no
    /// part, written from the page, which gives it its window): the member to receive it is chosen through the member
    /// selector (CardToCard; this is its ICustomerSelectorActionHander), and the amount, no more than the member's
    /// balance, is sent through ICustomerServices.CardToCardRecharge. The page closes as done when it went through.
    /// </summary>
    public class RechargeCardToCardViewModel : Bindable, ICustomerSelectorActionHander
    {
        private Customer targetCustomer;
        private decimal transferMoney;
        private string remark;

        public RechargeCardToCardViewModel()
        {
            SelectTargetCommand = new ActionCommand(SelectTarget);
            ConfirmCommand = new ActionCommand(() => Confirm());
        }

        public INavigationWindowService NavigationWindowService { get; set; }

        /// <summary>The member the balance comes from (the member being recharged).</summary>
        public Customer FromCustomer
        {
            get { return RechargeViewController.Current.Customer; }
        }

        /// <summary>The member receiving the balance.</summary>
        public Customer TargetCustomer
        {
            get { return targetCustomer; }
            private set
            {
                targetCustomer = value;
                RaiseNotifyPropertyChanged("TargetCustomer");
            }
        }

        public decimal TransferMoney
        {
            get { return transferMoney; }
            set
            {
                transferMoney = value;
                RaiseNotifyPropertyChanged("TransferMoney");
            }
        }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        public IViewCommand SelectTargetCommand { get; private set; }

        public IViewCommand ConfirmCommand { get; private set; }

        private void SelectTarget()
        {
            var args = new RequestCustomerArgs
            {
                OwnerWindow = NavigationWindowService?.CurrentWindow,
                SelectorStyle = CustomerOperationType.CardToCard,
                CustomerSelectorActionHander = this
            };
            new RequestCustomerEvent().RaiseEvent(args);
        }

        /// <summary>
        /// Sends the transfer; false with the reason shown when a member is missing, the amount is not above zero or
        /// more than the balance, or the server refuses.
        /// </summary>
        public bool Confirm()
        {
            string msg = Validate();
            if (msg == null)
            {
                var model = new CardToCardRechargeRequestModel
                {
                    uid = UIdGenerator.CreateNew(),
                    cashierUid = Cashier.Current?.UId ?? 0,
                    fromCustomerUid = FromCustomer.UId,
                    toCustomerUid = TargetCustomer.UId,
                    transferMoney = TransferMoney,
                    datetime = DateTime.Now,
                    remark = Remark,
                };
                var services = InstanceFactory.Current.GetInstance<ICustomerServices>();
                if (services.CardToCardRecharge(model, out msg))
                {
                    FromCustomer.Money -= TransferMoney;
                    if (NavigationWindowService?.CurrentWindow != null)
                    {
                        NavigationWindowService.CurrentWindow.DialogResult = true;
                        NavigationWindowService.CurrentWindow.Close();
                    }
                    return true;
                }
            }
            RechargeViewController.Current.MessageShow(msg);
            return false;
        }

        /// <summary>Null when the transfer may be sent, else the reason.</summary>
        internal string Validate()
        {
            if ((FromCustomer?.UId ?? 0) == 0)
            {
                return LocalizeExtensions.Localize("请先选择会员!", "PeltaLin.CustomerModule");
            }
            if ((TargetCustomer?.UId ?? 0) == 0 || TargetCustomer.UId == FromCustomer.UId)
            {
                return LocalizeExtensions.Localize("请选择转入会员", "PeltaLin.CustomerModule");
            }
            if (TransferMoney <= 0 || TransferMoney > FromCustomer.Money)
            {
                return LocalizeExtensions.Localize("转账金额需大于0且不超过会员余额", "PeltaLin.CustomerModule");
            }
            return null;
        }

        public Customer Customer
        {
            get { return TargetCustomer; }
        }

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            TargetCustomer = customer;
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
        }
    }
}
