using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.PackageProduct
{
    /// <summary>
    /// The package product picker (PackageProductWindow): the items of one package product in their
    /// groups (the fixed items, then each option group the buyer picks a number of items from), the
    /// option tabs of the chosen items with flavours, and the confirmation that checks each option
    /// group is filled and each required flavour ticked. Held in no part; written from its callers
    /// (PackageProductWindow, PackageGroupViewModel, PackageProductItemViewModel).
    /// </summary>
    public class PackageProductPageViewModel : BaseWinFormViewModel<PackageProductPageViewModel>
    {
        public enum PageAction
        {
            /// <summary>Picking the items of the option groups.</summary>
            ProductSelect,
            /// <summary>Picking the flavours of the chosen items.</summary>
            AttributeSelect,
        }

        private PageAction pageActionType;
        private PackageProductItemViewModel selectedTabItem;

        /// <summary>
        /// items: the package's items as the combo repository reads them (optionQuantity null or 0
        /// for a fixed item, else the number to pick from its option group).
        /// </summary>
        public PackageProductPageViewModel(Product packageProduct, IEnumerable<Product> items, PageAction pageAction = PageAction.ProductSelect)
        {
            PackageProduct = packageProduct;
            pageActionType = pageAction;
            PackageGroups = new ObservableCollection<PackageGroupViewModel>();
            var products = (items ?? Enumerable.Empty<Product>()).ToList();

            var fixedItems = products.Where(o => o.optionQuantity is null or 0).ToList();
            if (fixedItems.Count > 0)
            {
                var group = new PackageGroupViewModel(this) { IsProductOption = false, PackageGroupName = "固定商品".Localize(), PackageGroupInfo = string.Empty };
                group.PackageProductItemViewModels = new ObservableCollection<PackageProductItemViewModel>(fixedItems.Select(o => new PackageProductItemViewModel(o, group) { Quantity = 1 }));
                PackageGroups.Add(group);
            }
            foreach (var option in products.Where(o => o.optionQuantity > 0).GroupBy(o => o.optionQuantity.Value))
            {
                var group = new PackageGroupViewModel(this)
                {
                    IsProductOption = true,
                    OptionQuantity = option.Key,
                    PackageGroupName = "可选商品".Localize(),
                    PackageGroupInfo = string.Format("任选{0}份".Localize(), option.Key),
                };
                group.PackageProductItemViewModels = new ObservableCollection<PackageProductItemViewModel>(option.Select(o => new PackageProductItemViewModel(o, group)));
                PackageGroups.Add(group);
            }
            var index = 0;
            foreach (var item in PackageGroups.SelectMany(g => g.PackageProductItemViewModels))
            {
                item.Index = index++;
            }
        }

        public Product PackageProduct { get; private set; }

        public string PackageProductName
        {
            get { return PackageProduct == null ? string.Empty : PackageProduct.name; }
        }

        /// <summary>
        /// The window showing the picker while it is open (PackageProductWindow.ShowDialog sets and
        /// clears it); kept as object so the view model loads without the WPF assemblies.
        /// </summary>
        public object PackageProductWindow { get; set; }

        private void CloseWindow(bool result)
        {
            var window = PackageProductWindow as Window;
            if (window != null)
            {
                window.DialogResult = result;
            }
        }

        public PageAction PageActionType
        {
            get { return pageActionType; }
            set
            {
                pageActionType = value;
                NotifyPropertyChanged(o => o.PageActionType);
                NotifyPropertyChanged(o => o.IsProductSelectPage);
                NotifyPropertyChanged(o => o.TabItems);
            }
        }

        public bool IsProductSelectPage
        {
            get { return pageActionType == PageAction.ProductSelect; }
        }

        public ObservableCollection<PackageGroupViewModel> PackageGroups { get; private set; }

        /// <summary>
        /// The chosen items (the fixed ones and the picked options).
        /// </summary>
        public List<PackageProductItemViewModel> SelectedProducts
        {
            get { return PackageGroups.SelectMany(g => g.PackageProductItemViewModels).Where(o => o.IsSelect).ToList(); }
        }

        /// <summary>
        /// The chosen items that have flavours to pick: one tab each.
        /// </summary>
        public List<PackageProductItemViewModel> TabItems
        {
            get { return SelectedProducts.Where(o => o.IsShowTab).ToList(); }
        }

        public PackageProductItemViewModel SelectedTabItem
        {
            get { return selectedTabItem; }
            set
            {
                selectedTabItem = value;
                NotifyPropertyChanged(o => o.SelectedTabItem);
            }
        }

        /// <summary>
        /// Moves the flavour tab to the item of that Index.
        /// </summary>
        public void RefreshTabSelect(int index)
        {
            foreach (var item in PackageGroups.SelectMany(g => g.PackageProductItemViewModels))
            {
                item.IsTabSelect = item.Index == index;
                if (item.IsTabSelect)
                {
                    SelectedTabItem = item;
                }
            }
        }

        /// <summary>
        /// Each option group must have exactly its number of items picked.
        /// </summary>
        public bool ValidateOptionGroups()
        {
            foreach (var group in PackageGroups.Where(g => g.IsProductOption))
            {
                var picked = group.PackageProductItemViewModels.Sum(o => o.Quantity);
                if (picked != group.OptionQuantity)
                {
                    AppMessageBox.Show(string.Format("“{0}”需选择{1}份，已选{2}份！".Localize(), group.PackageGroupName, group.OptionQuantity, picked));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// On the item page: checks the option groups, then goes to the flavour page when a chosen
        /// item has flavours. On the flavour page (or with no flavours): takes each chosen item's
        /// flavours and closes with true.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (!ValidateOptionGroups())
                    {
                        return;
                    }
                    var tabs = TabItems;
                    if (PageActionType == PageAction.ProductSelect && tabs.Count > 0)
                    {
                        PageActionType = PageAction.AttributeSelect;
                        RefreshTabSelect(tabs[0].Index);
                        return;
                    }
                    foreach (var item in SelectedProducts)
                    {
                        if (!item.SetProductAttributes())
                        {
                            RefreshTabSelect(item.Index);
                            return;
                        }
                    }
                    CloseWindow(true);
                });
            }
        }

        /// <summary>
        /// On the flavour page goes back to the items; on the item page closes with false.
        /// </summary>
        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (PageActionType == PageAction.AttributeSelect)
                    {
                        PageActionType = PageAction.ProductSelect;
                        return;
                    }
                    CloseWindow(false);
                });
            }
        }
    }
}
