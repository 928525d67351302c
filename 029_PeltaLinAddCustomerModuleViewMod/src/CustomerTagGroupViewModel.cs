/*
 * Builds the view model for one group of member tags, creating a CustomerTagViewModel for each tag
 * with a reference back to this group. Each tag's Select reads the group's IsSingleSelect flag to
 * decide whether picking it unticks its siblings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.AddCustomerModule.ViewModels
{
    public class CustomerTagGroupViewModel : Bindable
    {
        private string name;

        private long uid;
        private bool isSingleSelect;

        private ObservableCollection<CustomerTagViewModel> customerTagViewModels;

        public CustomerTagGroupViewModel(CustomerTagGroup customerTagGroup, List<CustomerTag> customerTags, List<long> selectUids)
        {
            Name = customerTagGroup?.name;
            Uid = customerTagGroup?.uid ?? 0;
            // A group whose isRequired is 1 becomes single-select; a null group gives a null name,
            // Uid 0 and multi-select.
            IsSingleSelect = customerTagGroup?.isRequired==1;

            // customerTags must not be null; a null selectUids leaves every tag unticked, and
            // otherwise a tag is ticked when its Uid is in the list.
            CustomerTagViewModels = new ObservableCollection<CustomerTagViewModel>(customerTags.Select(o=>new CustomerTagViewModel(o,this)
            {
                IsSelect = selectUids?.Contains(o.Uid)??false
            }));
        }

        public string Name
        {
            get { return name; }
            set { name = value; RaiseNotifyPropertyChanged("Name"); }
        }

        public long Uid
        {
            get { return uid; }
            set { uid = value; RaiseNotifyPropertyChanged("Uid"); }
        }

        public bool IsSingleSelect
        {
            get { return isSingleSelect; }
            set { isSingleSelect = value; RaiseNotifyPropertyChanged("IsSingleSelect"); }
        }

        public ObservableCollection<CustomerTagViewModel> CustomerTagViewModels
        {
            get { return customerTagViewModels; }
            set { customerTagViewModels = value; RaiseNotifyPropertyChanged("CustomerTagViewModels"); }
        }

    }
}
