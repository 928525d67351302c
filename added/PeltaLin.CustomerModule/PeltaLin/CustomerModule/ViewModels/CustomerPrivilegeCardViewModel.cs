using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.ViewModels
{
    /// <summary>
    /// A member's privilege cards (held in no part; written from CustomerPrivilegeCardWindow, which gives Current its
    /// window service, and CustomerPrivilegeCardItemViewModel, which reads Current's member and window): the member's cards
    /// from ICustomerServices.QueryCustomerPrivilegeCard, each with the till's card rule it was sold under, and the rules on
    /// sale to buy. A new list becomes Current.
    /// </summary>
    public class CustomerPrivilegeCardViewModel : Bindable
    {
        public CustomerPrivilegeCardViewModel(Customer customer)
        {
            CurrentCustomer = customer;
            Current = this;
            RefreshCommand = new ActionCommand(() => Refresh());
        }

        /// <summary>
        /// The list shown now.
        /// </summary>
        public static CustomerPrivilegeCardViewModel Current { get; private set; }

        public INavigationWindowService navigationWindowService { get; set; }

        public Customer CurrentCustomer { get; private set; }

        public ObservableCollection<CustomerPrivilegeCardItemViewModel> Cards { get; } = new ObservableCollection<CustomerPrivilegeCardItemViewModel>();

        public ObservableCollection<PrivilegeCardRule> Rules { get; } = new ObservableCollection<PrivilegeCardRule>();

        public IViewCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Reads the member's cards and the rules on sale again; the cards whose rule the till does not hold are left out.
        /// </summary>
        public bool Refresh()
        {
            Cards.Clear();
            Rules.Clear();
            var ruleRepository = ObjectsContainer.GetObject<IPrivilegeCardRuleRepository>(false) ?? new PrivilegeCardRuleRepository();
            var rules = (ruleRepository.GetPrivilegeCardRule(false) ?? Enumerable.Empty<PrivilegeCardRule>()).ToList();
            foreach (var rule in rules.Where(r => r.enable == 1))
            {
                Rules.Add(rule);
            }
            if (CurrentCustomer == null || CurrentCustomer.UId <= 0)
            {
                return false;
            }
            var cards = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerPrivilegeCard(CurrentCustomer.UId, out string msg);
            if (cards == null)
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InstanceFactory.Current.GetInstance<IMessageController>(null, false, null)?.Alert(msg);
                }
                return false;
            }
            foreach (var card in cards)
            {
                var rule = rules.FirstOrDefault(r => r.uid == card.cardRuleUid);
                if (rule == null)
                {
                    continue;
                }
                Cards.Add(new CustomerPrivilegeCardItemViewModel(card, rule)
                {
                    Status = card.avaliableEndTime < System.DateTime.Now ? CardStatus.Expire : CardStatus.Default,
                    ActionRefresh = () => Refresh(),
                });
            }
            return true;
        }
    }
}
