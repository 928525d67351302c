/*
 * Drives a dialog that lists the attribute packages of a product and tracks which packages have
 * any attribute chosen. The constructor loads all product attributes once and builds one package
 * view model per package. It gives each package a callback that rebuilds the selected-package list
 * and the tri-state check-all flag whenever that package's selection changes. IsCheckAll pushes a
 * select-all or clear-all down to every package. ConvertProductAttributes turns the chosen
 * attributes of selected packages back into domain objects carrying their suggest flags.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ProductEditorAttributePackageSelectorViewModel : Bindable
    {
        public Window Window { get; set; }

        public ProductEditorAttributePackageSelectorViewModel(IEnumerable<ProductAttributePackage> productAttributePackages, IEnumerable<ProductAttribute> selectedProductAttributes)
        {
            _productEditorAttributePackageViewModels = new ObservableCollection<ProductEditorAttributePackageViewModel>();
            ProductEditorAttributePackageViewModels = new ReadOnlyObservableCollection<ProductEditorAttributePackageViewModel>(_productEditorAttributePackageViewModels);
            _selectProductEditorAttributePackageViewModels = new ObservableCollection<ProductEditorAttributePackageViewModel>();
            SelectProductEditorAttributePackageViewModels = new ReadOnlyObservableCollection<ProductEditorAttributePackageViewModel>(_selectProductEditorAttributePackageViewModels);
            // The full attribute list is fetched once and passed to every package, and each
            // package filters it by its own uid.
            var productAttributes = InstanceFactory.Current.GetInstance<IProductAttributeRepository>().GetProductAttributeAll();
            if (productAttributePackages != null && productAttributePackages.Any())
            {

                foreach (var productAttributePackage in productAttributePackages)
                {
                    var productEditorAttributePackageViewModel = new ProductEditorAttributePackageViewModel(productAttributePackage, productAttributes, selectedProductAttributes);
                    productEditorAttributePackageViewModel.SelectAction = SetSelectSelectProductEditorAttributePackageViewModels;
                    productEditorAttributePackageViewModel.Window = Window;
                    _productEditorAttributePackageViewModels.Add(productEditorAttributePackageViewModel);
                    // A package counts as selected when it is fully selected (true) or partly
                    // selected (null).
                    if (productEditorAttributePackageViewModel.IsSelectAll != false)
                    {
                        _selectProductEditorAttributePackageViewModels.Add(productEditorAttributePackageViewModel);
                    }
                }
            }
            // Computes the initial check-all state; with no packages, SetCheckAllState leaves it
            // true.
            SetCheckAllState();
        }

        /// <summary>
        /// Runs through each package's SelectAction. It rebuilds the selected list from scratch in
        /// package order, then refreshes the check-all state.
        /// </summary>
        private void SetSelectSelectProductEditorAttributePackageViewModels()
        {
            _selectProductEditorAttributePackageViewModels.Clear();
            if (_productEditorAttributePackageViewModels?.Any() == true)
            {
                foreach (var productEditorAttributePackageViewModel in _productEditorAttributePackageViewModels)
                {
                    if (productEditorAttributePackageViewModel.IsSelectAll != false)
                    {
                        _selectProductEditorAttributePackageViewModels.Add(productEditorAttributePackageViewModel);
                    }
                }
            }
            SetCheckAllState();
        }

        private bool? isCheckAll = null;

        /// <summary>
        /// <para>是否全选标识，为True时表示当前列表中的所有数据都被全选中，为False表示当前列表中选中的数目是0（即不选中任何数据），为null时表示部分选中</para>
        /// </summary>
        public bool? IsCheckAll
        {
            get { return isCheckAll; }
            set
            {
                // Only true selects every package; both false and null clear every package. Each
                // package setter calls back into
                // SetSelectSelectProductEditorAttributePackageViewModels, which recomputes
                // isCheckAll before the value is stored on the next line.
                ProductEditorAttributePackageViewModels.ForEach(o => o.IsSelectAll = value == true);
                RaiseNotifyPropertyChanged(ref isCheckAll, value);
                RaiseNotifyPropertyChanged("IsShowSelectProductEditorAttributePackage");
            }
        }

        public bool IsShowSelectProductEditorAttributePackage
        {
            get
            {
                // The selected-package area is shown unless no package is selected at all.
                return isCheckAll != false;
            }
        }

        /// <summary>
        /// Derives the flag from the packages. For example, states true, null and false give null
        /// (partial), all true gives true, and all false gives false. It writes the field directly,
        /// so the packages are not updated again.
        /// </summary>
        private void SetCheckAllState()
        {
            bool allChecked = true;
            bool anyChecked = false;
            foreach (var model in this.ProductEditorAttributePackageViewModels)
            {
                if (model.IsSelectAll != true)
                {
                    allChecked = false;
                }
                if (model.IsSelectAll != false)
                {
                    anyChecked = true;
                }
            }
            if (allChecked)
            {
                isCheckAll = true;
            }
            else if (anyChecked)
            {
                isCheckAll = null;
            }
            else
            {
                isCheckAll = false;
            }
            RaiseNotifyPropertyChanged("IsCheckAll");
            RaiseNotifyPropertyChanged("IsShowSelectProductEditorAttributePackage");
        }

        /// <summary>
        /// Reads every attribute of each selected package and keeps those with IsSelect. Before
        /// returning them, it writes suggest as 1 or 0 into the shared ProductAttribute objects.
        /// Returns null when the selected packages hold no attributes, and an empty list when they
        /// hold attributes but none is selected.
        /// </summary>
        public IEnumerable<ProductAttribute> ConvertProductAttributes()
        {
            var productEditorAttributeViewModels = _selectProductEditorAttributePackageViewModels?.SelectMany(o => o.ProductEditorAttributeViewModels);
            if (productEditorAttributeViewModels != null && productEditorAttributeViewModels.Any())
            {
                List<ProductAttribute> productAttributes = new List<ProductAttribute>();
                foreach (var productEditorAttributeViewModel in productEditorAttributeViewModels)
                {
                    if (productEditorAttributeViewModel.IsSelect)
                    {
                        productEditorAttributeViewModel.ProductAttribute.suggest = productEditorAttributeViewModel.IsSuggest ? 1 : 0;
                        productAttributes.Add(productEditorAttributeViewModel.ProductAttribute);
                    }
                }
                return productAttributes;
            }
            return null;
        }

        /// <summary>
        /// Writable backing store. The read-only wrapper below exposes it to bindings, so every
        /// change goes through this field.
        /// </summary>
        ObservableCollection<ProductEditorAttributePackageViewModel> _productEditorAttributePackageViewModels;
        public ReadOnlyObservableCollection<ProductEditorAttributePackageViewModel> ProductEditorAttributePackageViewModels { get; private set; }

        ObservableCollection<ProductEditorAttributePackageViewModel> _selectProductEditorAttributePackageViewModels;
        public ReadOnlyObservableCollection<ProductEditorAttributePackageViewModel> SelectProductEditorAttributePackageViewModels { get; private set; }
    }
}
