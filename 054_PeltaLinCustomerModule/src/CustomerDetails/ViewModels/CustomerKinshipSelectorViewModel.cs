/*
 * Wraps customer kinship records in bindable rows behind a read-only collection, and Init replaces
 * the rows on each call. Each row only keeps a reference to its record and exposes no properties
 * of its own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerKinshipSelectorViewModel : Bindable
    {
        private ObservableCollection<CustomerKinshipViewModel> _customerKinshipViewModels;
        public CustomerKinshipSelectorViewModel()
        {
            _customerKinshipViewModels = new ObservableCollection<CustomerKinshipViewModel>();
            CustomerKinshipViewModels = new ReadOnlyObservableCollection<CustomerKinshipViewModel>(_customerKinshipViewModels);
        }

        internal void Init(List<CustomerKinShip> customerKinships)
        {
            // Clearing first means a null list leaves an empty collection instead of rows from an
            // earlier call. An empty list also ends with no rows, because the loop adds nothing.
            _customerKinshipViewModels.Clear();
            if (customerKinships == null)
            {
                return;
            }
            foreach (var item in customerKinships)
            {
                _customerKinshipViewModels.Add(
                    new CustomerKinshipViewModel(item));
            }
        }

        public ReadOnlyObservableCollection<CustomerKinshipViewModel> CustomerKinshipViewModels { get; private set; }
    }

    public class CustomerKinshipViewModel : Bindable
    {
        private CustomerKinShip customerKinship;

        public CustomerKinshipViewModel(CustomerKinShip customerKinship)
        {
            this.customerKinship = customerKinship;
        }
    }
}
