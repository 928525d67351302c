using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.DAL;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// The member recharge screen (RechargePage; held in no part, written from the page and the recharge items): the
    /// member being recharged (chosen through the member selector, which calls this as its ICustomerSelectorActionHander),
    /// the recharge rules of the member's level (ChargeRuleService: the rules of every level and of the member's own)
    /// and a free amount. DoRechargePay opens the pay page of the chosen rule, or of the free amount when none is chosen.
    /// </summary>
    public class RechargeViewModel : Bindable, ICustomerSelectorActionHander
    {
        private CardRechargeItemViewModel selectedItem;
        private decimal freeAmount;

        public RechargeViewModel(Customer customer = null)
        {
            RechargeViewController.Current.Customer = customer;
            RechargeItems = new ObservableCollection<CardRechargeItemViewModel>();
            LoadRechargeItems();
            SelectCommand = new ActionCommand<CardRechargeItemViewModel>(o => SelectedItem = o);
            RechargeCommand = new ActionCommand(DoRechargePay);
        }

        public Customer Customer
        {
            get { return RechargeViewController.Current.Customer; }
        }

        public ObservableCollection<CardRechargeItemViewModel> RechargeItems { get; private set; }

        public CardRechargeItemViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaiseNotifyPropertyChanged("SelectedItem");
            }
        }

        /// <summary>The amount to recharge when no rule is chosen.</summary>
        public decimal FreeAmount
        {
            get { return freeAmount; }
            set
            {
                freeAmount = value;
                RaiseNotifyPropertyChanged("FreeAmount");
            }
        }

        public IViewCommand SelectCommand { get; private set; }

        public IViewCommand RechargeCommand { get; private set; }

        /// <summary>The rules for every level (-1) and for the member's level; the highest amount first.</summary>
        private void LoadRechargeItems()
        {
            RechargeItems.Clear();
            var categoryUid = Customer?.CustomerCategoryUId ?? 0;
            var rules = ChargeRuleService.GetAllChargeRule()
                .Where(o => o.CustomerCategoryUid == -1 || o.CustomerCategoryUid == categoryUid)
                .GroupBy(o => o.Uid).Select(g => g.First());
            foreach (var rule in rules)
            {
                RechargeItems.Add(new CardRechargeItemViewModel(rule));
            }
            SelectedItem = null;
        }

        /// <summary>Opens the pay page of the chosen recharge; the member must be chosen first.</summary>
        public void DoRechargePay()
        {
            if ((Customer?.UId ?? 0) == 0)
            {
                RechargeViewController.Current.MessageShow(LocalizeExtensions.Localize("请先选择会员!", "PeltaLin.CustomerModule"));
                return;
            }
            var item = SelectedItem ?? new CardRechargeItemViewModel(FreeAmount);
            if (item.Amount <= 0)
            {
                RechargeViewController.Current.MessageShow(LocalizeExtensions.Localize("请输入充值金额", "PeltaLin.CustomerModule"));
                return;
            }
            var payViewModel = new CardRechargePayViewModel(item) { RefreshCustomerAction = () => RaiseNotifyPropertyChanged("Customer") };
            if (RechargeViewController.Current.OpenRechargePayPage(payViewModel) == true)
            {
                IsRecharged = true;
            }
        }

        /// <summary>Whether a recharge was paid on this screen (the recharge request's answer).</summary>
        public bool IsRecharged { get; private set; }

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            var previous = Customer;
            if (!OnCustomerChanging(previous, customer))
            {
                return false;
            }
            RechargeViewController.Current.Customer = customer;
            OnCustomerChanged(previous, customer);
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        /// <summary>The rules follow the new member's level.</summary>
        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            RaiseNotifyPropertyChanged("Customer");
            LoadRechargeItems();
        }
    }
}
