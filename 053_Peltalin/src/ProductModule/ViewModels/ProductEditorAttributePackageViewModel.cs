/*
 * Represents one attribute package in the product editor and keeps two lists of attribute view
 * models. The full list holds one entry per attribute of the package, and its IsSelect flags are
 * what gets edited. The selected list is rebuilt from those flags. After each change,
 * SetSelectedProductEditorAttributeViewModels and SetCheckAllState bring the selected list and the
 * tri-state IsSelectAll back in step, and SelectAction tells the owning selector to recompute its
 * own state. A dialog edits the full list and commits on OK. A suggest-editing mode temporarily
 * puts every attribute into the selected list so that one can be marked as suggested.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.ProductModule.ViewModels.ProductEditor;
using PeltaLin.ProductModule.Views.ProductEditor;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ProductEditorAttributePackageViewModel : Bindable
    {
        public Action ShowAttributePackageDialog;
        public Action SelectAction;
        /// <summary>
        /// Holds only this package's attributes, filtered by packageUid in the constructor; it is
        /// null when no attribute list was passed in.
        /// </summary>
        List<ProductAttribute> ProductAttributes;

        ObservableCollection<ProductEditorAttributeViewModel> _productEditorAttributeViewModels;
        public ReadOnlyObservableCollection<ProductEditorAttributeViewModel> ProductEditorAttributeViewModels { get; private set; }

        /// <summary>
        /// Holds copies made by SetSelectedProductEditorAttributeViewModels, except in
        /// suggest-editing mode, where it holds the full-list instances themselves. This is why
        /// code matching entries across the two lists compares ProductAttribute uids.
        /// </summary>
        ObservableCollection<ProductEditorAttributeViewModel> _selectedProductEditorAttributeViewModels;
        public ReadOnlyObservableCollection<ProductEditorAttributeViewModel> SelectedProductEditorAttributeViewModels { get; private set; }
        public Window Window { get; set; }

        public ProductEditorAttributePackageViewModel(ProductAttributePackage productAttributePackage, IEnumerable<ProductAttribute> allProductAttributes, IEnumerable<ProductAttribute> selectedProductAttributes)
        {
            _productEditorAttributeViewModels = new ObservableCollection<ProductEditorAttributeViewModel>();
            ProductEditorAttributeViewModels = new ReadOnlyObservableCollection<ProductEditorAttributeViewModel>(_productEditorAttributeViewModels);
            _selectedProductEditorAttributeViewModels = new ObservableCollection<ProductEditorAttributeViewModel>();
            SelectedProductEditorAttributeViewModels = new ReadOnlyObservableCollection<ProductEditorAttributeViewModel>(_selectedProductEditorAttributeViewModels);
            Name = productAttributePackage.PackageName;
            AttributePackageUId = productAttributePackage.Uid;
            EnableEnjoyDiscount = productAttributePackage.EnjoyDiscount == 1;
            ChangeSelectionModePromptText(productAttributePackage.PackageType);
            // Must be assigned before InitData, which builds the view models from it.
            ProductAttributes = allProductAttributes != null ? allProductAttributes.Where(o => o.packageUid == AttributePackageUId).ToList() : null;
            InitData(selectedProductAttributes);
        }

        /// <summary>
        /// Rebuilds the full list. An attribute is selected when its uid appears in
        /// selectedProductAttributes, and suggested only when that matching entry has suggest 1,
        /// which overrides the attribute's own suggest value. With a null selection, every
        /// attribute starts unselected and unsuggested.
        /// </summary>
        internal void InitData(IEnumerable<ProductAttribute> selectedProductAttributes = null)
        {
            _productEditorAttributeViewModels.Clear();
            if (ProductAttributes?.Any() == true)
            {
                foreach (var productAttribute in ProductAttributes)
                {
                    var productEditorAttributeViewModel = new ProductEditorAttributeViewModel(productAttribute, this)
                    {
                        IsSelect = selectedProductAttributes?.FirstOrDefault(o => o.uid == productAttribute.uid) != null,
                        IsSuggest = selectedProductAttributes?.FirstOrDefault(o => o.uid == productAttribute.uid)?.suggest == 1 ? true : false
                    };
                    _productEditorAttributeViewModels.Add(productEditorAttributeViewModel);
                }
                // Runs only when the package has attributes, so an empty package keeps its default
                // IsSelectAll of false.
                SetSelectedProductEditorAttributeViewModels();
            }
        }

        public string Name { get; set; }

        public long AttributePackageUId { get; set; }


        /// <summary>
        /// True while the package is in suggest-editing mode; SetEditSuggest sets it and
        /// SuggestCommand toggles it.
        /// </summary>
        private bool _isSuggest;

        public bool IsSuggest
        {
            get { return _isSuggest; }
            set
            {
                RaiseNotifyPropertyChanged(ref _isSuggest, value);
            }
        }

        /// <summary>
        /// Starts as false and is overwritten by SetCheckAllState; null means some, but not all,
        /// attributes are selected.
        /// </summary>
        private bool? _isSelectAll = false;

        public bool? IsSelectAll
        {
            get { return _isSelectAll; }
            set
            {
                // Setting the value to null does not change the flavours; true and false push
                // selection down to them. Each IsSelect = true below calls
                // SetCheckAllState, which overwrites _isSelectAll.
                _isSelectAll = value;
                if (_isSelectAll == true)
                {
                    ProductEditorAttributeViewModels.ForEach(o => o.IsSelect = true);
                    SetSelectedProductEditorAttributeViewModels();
                }
                else if (_isSelectAll == false)
                {
                    ProductEditorAttributeViewModels.ForEach(o => o.IsSelect = false);
                    SetSelectedProductEditorAttributeViewModels();
                }
                if (SelectAction != null)
                {
                    SelectAction();
                }
                RaiseNotifyPropertyChanged();
            }
        }
        
        public bool EnableEnjoyDiscount { get; private set; }

        public string MultiSelectionPromptText { get; set; }

        /// <summary>
        /// Package types 1 to 4 each pick a localized prompt, and any other value leaves
        /// MultiSelectionPromptText unchanged.
        /// </summary>
        void ChangeSelectionModePromptText(int packageType)
        {
            switch (packageType)
            {
                case 2:
                    MultiSelectionPromptText = "Key_单选".Localize("Full", "单选");
                    break;
                case 1:
                    MultiSelectionPromptText = "Key_多选".Localize("Full", "多选");
                    break;
                case 4:
                    MultiSelectionPromptText = "Key_单选【必选】".Localize("Full", "单选【必选】");
                    break;
                case 3:
                    MultiSelectionPromptText = "Key_多选【必选】".Localize("Full", "多选【必选】");
                    break;
                default:
                    break;
            }
            RaiseNotifyPropertyChanged("MultiSelectionPromptText");
        }

        void ShowProductAttribute()
        {
            if (ProductAttributes?.Any() == true)
            {
                var productEditorPringTagPage = new ProductEditorPringTagPage();
                // Before the dialog opens, the checkmarks are reset from the committed selection,
                // so earlier discarded edits do not reappear. The dialog then edits the full list
                // directly.
                _productEditorAttributeViewModels.ForEach(o => o.IsSelect = _selectedProductEditorAttributeViewModels.Any(p => p.ProductAttribute?.uid == o.ProductAttribute?.uid));
                var viewModel = new ProductEditorTagSelectorViewModel(_productEditorAttributeViewModels, "添加口味".Localize());
                productEditorPringTagPage.DataContext = viewModel;
                NavigationWindowService.ShowDialogWindow(productEditorPringTagPage, Window);
                // Only OK commits. Cancel resyncs the dialog's checkmarks from the committed
                // selection.
                if (productEditorPringTagPage.DialogResult == PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                {
                    SetSelectedProductEditorAttributeViewModels();
                    if (SelectAction != null)
                    {
                        SelectAction();
                    }
                }
                else
                {
                    _productEditorAttributeViewModels.ForEach(o => o.IsSelect = _selectedProductEditorAttributeViewModels.Any(p => p.ProductAttribute?.uid == o.ProductAttribute?.uid));
                    SetCheckAllState();
                }
            }
        }

        /// <summary>
        /// Clears the selected list, then refills it with new copies of every attribute whose
        /// full-list entry is selected, in ProductAttributes order, each carrying its IsSuggest.
        /// Finally it recomputes IsSelectAll.
        /// </summary>
        internal void SetSelectedProductEditorAttributeViewModels()
        {
            _selectedProductEditorAttributeViewModels.Clear();
            if (ProductAttributes?.Any() == true)
            {
                foreach (var productAttribute in ProductAttributes)
                {
                    var productEditorAttributeViewModel = _productEditorAttributeViewModels.FirstOrDefault(o => o.ProductAttribute?.uid == productAttribute.uid);
                    if (productEditorAttributeViewModel.IsSelect)
                    {
                        _selectedProductEditorAttributeViewModels.Add(new ProductEditorAttributeViewModel(productAttribute, this)
                        {
                            IsSelect = true,
                            IsSuggest = productEditorAttributeViewModel.IsSuggest
                        });
                    }
                }
            }
            SetCheckAllState();
        }

        /// <summary>
        /// Removes the given instance from the selected list by reference. It then unselects the
        /// full-list entry with the same uid, which may be a different instance.
        /// </summary>
        internal void RemoveSelectedProductEditorAttributeViewModels(ProductEditorAttributeViewModel model)
        {
            _selectedProductEditorAttributeViewModels?.Remove(model);
            _productEditorAttributeViewModels.FirstOrDefault(o => o.ProductAttribute?.uid == model.ProductAttribute?.uid).IsSelect = false;
            SetCheckAllState();
        }

        /// <summary>
        /// Writes _isSelectAll directly, bypassing the setter, so nothing is pushed down to the
        /// attributes and SelectAction is not called. An empty package gives false. With 3
        /// attributes and 1 selected, allChecked is false and anyChecked is true, which gives null.
        /// </summary>
        private void SetCheckAllState()
        {
            bool allChecked = true;
            bool anyChecked = false;
            if (_productEditorAttributeViewModels?.Any() == true)
            {
                foreach (var model in this._productEditorAttributeViewModels)
                {
                    if (!model.IsSelect)
                    {
                        allChecked = false;
                    }
                    if (model.IsSelect)
                    {
                        anyChecked = true;
                    }
                }
                if (allChecked)
                {
                    _isSelectAll = true;
                }
                else if (anyChecked)
                {
                    _isSelectAll = null;
                }
                else
                {
                    _isSelectAll = false;
                }
            }
            else
            {
                _isSelectAll = false;
            }
            RaiseNotifyPropertyChanged("IsSelectAll");
        }

        /// <summary>
        /// Entering the mode puts all full-list instances into the selected list, where IsShow is
        /// false for each because IsEditSuggest is set. Leaving the mode rebuilds the selected list
        /// as copies based on IsSelect.
        /// </summary>
        internal void SetEditSuggest(bool isEditSuggest)
        {
            this.IsSuggest = isEditSuggest;
            this.ProductEditorAttributeViewModels.ForEach(o => o.IsEditSuggest = isEditSuggest);
            // The clearing runs on both entry and exit, so leaving the mode drops every suggestion
            // unless a caller sets one afterwards, as EditSuggest does.
            this.ProductEditorAttributeViewModels.ForEach(o => o.IsSuggest = false);
            this._selectedProductEditorAttributeViewModels.Clear();
            if (isEditSuggest)
            {
                this._selectedProductEditorAttributeViewModels.AddRange(this._productEditorAttributeViewModels);
            }
            else
            {
                SetSelectedProductEditorAttributeViewModels();
            }
        }

        /// <summary>
        /// A new command object is created on every read.
        /// </summary>
        public IViewCommand ShowAttributePackageCommand => new ActionCommand(obj =>
        {
            ShowProductAttribute();
        });

        /// <summary>
        /// Toggles suggest-editing mode based on the package's current IsSuggest.
        /// </summary>
        public IViewCommand SuggestCommand => new ActionCommand(obj =>
        {
            SetEditSuggest(!_isSuggest);
        });
    }
}
