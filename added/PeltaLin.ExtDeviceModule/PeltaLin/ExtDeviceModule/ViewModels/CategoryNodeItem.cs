using System;
using System.Collections.ObjectModel;
using PeltaLin.Core;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    /// <summary>
    /// A category of the scale transfer's category tree (TransferScaleViewModel.BuildTree): its children, whether
    /// it is checked (checking it asks the transfer to check or uncheck its products, RefreshProduct) and the
    /// counts of its products, all and chosen.
    /// </summary>
    public class CategoryNodeItem : Bindable
    {
        private bool isChecked;
        private int productCount;
        private int selectedProductCount;

        public CategoryNodeItem()
        {
            Children = new ObservableCollection<CategoryNodeItem>();
        }

        public long Uid { get; set; }

        public long ParentUid { get; set; }

        public string CategoryName { get; set; }

        public ObservableCollection<CategoryNodeItem> Children { get; private set; }

        /// <summary>Called with the node and its new state when the user checks or unchecks it.</summary>
        public Action<CategoryNodeItem, bool> RefreshProduct { get; set; }

        /// <summary>
        /// Checked state. The transfer sets it when it restores a device's categories (no callback); the
        /// tree's check box goes through CheckCommand.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaiseNotifyPropertyChanged();
            }
        }

        /// <summary>The user's check of the node: it sets the state and lets the transfer refresh the products.</summary>
        public IViewCommand CheckCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    RefreshProduct?.Invoke(this, IsChecked);
                });
            }
        }

        public int ProductCount
        {
            get { return productCount; }
            set
            {
                productCount = value;
                RaiseNotifyPropertyChanged();
                RaiseNotifyPropertyChanged(nameof(CountInfo));
            }
        }

        public int SelectedProductCount
        {
            get { return selectedProductCount; }
            set
            {
                selectedProductCount = value;
                RaiseNotifyPropertyChanged();
                RaiseNotifyPropertyChanged(nameof(CountInfo));
            }
        }

        /// <summary>"chosen/all" when the node is checked, else empty.</summary>
        public string CountInfo
        {
            get { return IsChecked ? string.Format("{0}/{1}", SelectedProductCount, ProductCount) : string.Empty; }
        }
    }
}
