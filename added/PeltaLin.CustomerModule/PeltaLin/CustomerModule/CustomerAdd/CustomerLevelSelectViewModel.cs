using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// The member levels of SelectPage (written from SelectPage and AddCustomerViewModel): the till's enabled member
    /// categories; choosing one confirms it and closes the page.
    /// </summary>
    public class CustomerLevelSelectViewModel : Bindable
    {
        private CustomerCategory _selectedCategory;

        public CustomerLevelSelectViewModel(CustomerCategory current = null)
        {
            var repository = ObjectsContainer.GetObject<ICutsomerRepository>(false);
            Categories = repository?.GetCustomerCategorys() ?? new List<CustomerCategory>();
            _selectedCategory = current == null ? null : Categories.FirstOrDefault(c => c.uid == current.uid);
            SelectCommand = new ActionCommand<CustomerCategory>(Select);
            CloseCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        /// <summary>
        /// The page the levels are shown in (set by the page when it is loaded).
        /// </summary>
        public INavigationWindowService navigationWindowService { get; set; }

        public List<CustomerCategory> Categories { get; private set; }

        public CustomerCategory SelectedCategory
        {
            get { return _selectedCategory; }
            set { RaiseNotifyPropertyChanged(ref _selectedCategory, value, "SelectedCategory"); }
        }

        public bool IsConfirmed { get; private set; }

        public IViewCommand SelectCommand { get; private set; }

        public IViewCommand CloseCommand { get; private set; }

        private void Select(CustomerCategory category)
        {
            if (category == null)
            {
                return;
            }
            SelectedCategory = category;
            IsConfirmed = true;
            navigationWindowService?.CloseWindow();
        }
    }
}
