/*
 * Builds a read-only, observable list of tag view models from a set of customer tag mappings. The
 * tags are looked up through a repository resolved when the selector is constructed. Callers see
 * only the read-only wrapper. InitSelectedItems replaces its contents by clearing the private
 * backing collection and adding one view model for each tag the repository returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerTagSelectorViewModel : Bindable
    {
        private ObservableCollection<CustomerTagViewModel> _selectedItems;

        private ICustomerTagRepository _customerTagRepository;

        public CustomerTagSelectorViewModel()
        {
            _selectedItems = new ObservableCollection<CustomerTagViewModel>();
            // The wrapper tracks _selectedItems, so binders see every change, but outside code
            // cannot add or remove items.
            SelectedItems = new ReadOnlyObservableCollection<CustomerTagViewModel>(_selectedItems);

            _customerTagRepository = InstanceFactory.Current.GetInstance<ICustomerTagRepository>();
        }

        public ReadOnlyObservableCollection<CustomerTagViewModel> SelectedItems
        {
            get;
            private set;
        }

        public void InitSelectedItems(IEnumerable<CustomerTagMapping> mappings)
        {
            // Clearing first means null or empty mappings leave an empty list instead of the
            // previous tags.
            _selectedItems.Clear();
            if(mappings != null && mappings.Any())
            {
                // What gets added follows the repository's result for these uids, not the mappings
                // one for one.
                var uids = mappings.Select(o => o.customerTagUid).ToArray();
                var tags = _customerTagRepository.GetCustomerTagsByUids(uids);
                foreach(var tag in tags)
                {
                    var tagViewModel = new CustomerTagViewModel();
                    tagViewModel.Init(tag);
                    _selectedItems.Add(tagViewModel);
                }
            }
        }
    }
}
