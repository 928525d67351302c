/*
 * Wraps customer pet records in bindable rows behind a read-only collection, and Init replaces the
 * rows on each call. Each row only keeps a reference to its record and exposes no properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerPetSelectorViewModel : Bindable
    {
        private ObservableCollection<CustomerPetViewModel> _customerPetViewModels;
        public CustomerPetSelectorViewModel()
        {
            // The read-only wrapper below wraps this same instance, so Init clears and refills it
            // instead of replacing it.
            _customerPetViewModels = new ObservableCollection<CustomerPetViewModel>();
            CustomerPetViewModels = new ReadOnlyObservableCollection<CustomerPetViewModel>(_customerPetViewModels);
        }

        internal void Init(List<CustomerPet> customerPets)
        {
            // Clearing before the null check means a null list leaves an empty collection instead
            // of rows from an earlier call.
            _customerPetViewModels.Clear();
            if (customerPets == null)
            {
                return;
            }
            foreach (var item in customerPets)
            {
                _customerPetViewModels.Add(
                    new CustomerPetViewModel(item));
            }
        }

        public ReadOnlyObservableCollection<CustomerPetViewModel> CustomerPetViewModels { get; private set; }
    }

    public class CustomerPetViewModel : Bindable
    {
        private CustomerPet customerPet;

        public CustomerPetViewModel(CustomerPet customerPet)
        {
            this.customerPet = customerPet;
        }
    }
}
