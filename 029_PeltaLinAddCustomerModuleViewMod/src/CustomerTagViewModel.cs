/*
 * Holds one selectable member tag with its select and unselect commands. In a single-select group,
 * selecting first unticks every tag in the group's current list, this one included, then ticks
 * this one; otherwise tags are ticked independently.
 */
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.AddCustomerModule.ViewModels
{
    public class CustomerTagViewModel : Bindable
    {
        /// <summary>
        /// Back-reference to the owning group; when it is null, Select acts as in a multi-select
        /// group.
        /// </summary>
        public CustomerTagGroupViewModel _customerTagGroupViewModel;

        private string name;

        private long uid;

        private bool isSelect;

        public CustomerTagViewModel(CustomerTag customerTag, CustomerTagGroupViewModel customerTagGroupViewModel)
        {
            _customerTagGroupViewModel = customerTagGroupViewModel;
            Name = customerTag?.Name;
            Uid = customerTag?.Uid ?? 0;

            // The commands call the private methods, so the view can change the tick only through
            // Select and Unselect.
            this.SelectCommand = new ActionCommand(() => this.Select());
            this.UnselectCommand = new ActionCommand(() => this.Unselect());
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

        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; RaiseNotifyPropertyChanged("IsSelect"); }
        }

        public IViewCommand SelectCommand { get; }

        public IViewCommand UnselectCommand { get; }

        private void Select()
        {
            if(_customerTagGroupViewModel!=null&&_customerTagGroupViewModel.IsSingleSelect)
            {
                if (_customerTagGroupViewModel.CustomerTagViewModels != null &&
                    _customerTagGroupViewModel.CustomerTagViewModels.Any())
                {
                    // The loop unticks this tag too, and the assignment below ticks it again, so
                    // only this tag is left ticked.
                    foreach (var customerTagGroupViewModel in _customerTagGroupViewModel.CustomerTagViewModels)
                    {
                        customerTagGroupViewModel.IsSelect = false;
                    }
                }
            }
            IsSelect = true;
        }

        /// <summary>
        /// Unselect affects only this tag, even in a single-select group, so such a group can end
        /// with no tag ticked.
        /// </summary>
        private void Unselect()
        {
            IsSelect = false;
        }

    }
}
