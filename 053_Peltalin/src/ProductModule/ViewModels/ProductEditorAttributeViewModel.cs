/*
 * Wraps one product attribute as a tag in the editor and links it back to its package view model.
 * Deleting the tag or marking it as suggested therefore updates the package's selected list and
 * select-all state. IsShow hides the tag unless it is selected and the package is out of
 * suggest-editing mode.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ProductEditorAttributeViewModel : ProductEditorTagViewModel
    {
        private ProductEditorAttributePackageViewModel productEditorAttributePackageViewModel;

        private bool _isSuggest;
        public ProductAttribute ProductAttribute { get; private set; }

        public ProductEditorAttributeViewModel(ProductAttribute productAttribute,
            ProductEditorAttributePackageViewModel productEditorAttributePackageViewModel)
        {
            this.productEditorAttributePackageViewModel = productEditorAttributePackageViewModel;
            ProductAttribute = productAttribute;
            Name = productAttribute?.attributeName;
            // A null attribute leaves Name null and IsSuggest false.
            IsSuggest = productAttribute?.suggest == 1 ? true : false;
            DeleteCommand = new ActionCommand(Delete);
            EditSuggestCommand = new ActionCommand(EditSuggest);
        }

        public bool IsSuggest
        {
            get { return _isSuggest; }
            set
            {
                RaiseNotifyPropertyChanged(ref _isSuggest, value);
            }
        }


        private bool _isEditSuggest;

        public bool IsEditSuggest
        {
            get { return _isEditSuggest; }
            set
            {
                RaiseNotifyPropertyChanged(ref _isEditSuggest, value);
                RaiseNotifyPropertyChanged("IsShow");
            }
        }

        /// <summary>
        /// Overrides the base value, which is always true; the IsSelect and IsEditSuggest setters
        /// both raise IsShow.
        /// </summary>
        public override bool IsShow
        {
            get
            {
                return IsSelect && !_isEditSuggest;
            }
        }

        /// <summary>
        /// Unselects this instance, then lets the package drop it from the selected list and
        /// unselect the full-list entry with the same uid.
        /// </summary>
        private void Delete()
        {
            IsSelect = false;
            if (productEditorAttributePackageViewModel != null)
            {
                productEditorAttributePackageViewModel.RemoveSelectedProductEditorAttributeViewModels(this);
            }
        }

        /// <summary>
        /// The order matters here. SetEditSuggest(false) clears every attribute's IsSuggest, so
        /// this attribute is marked afterwards and ends up as the package's only suggested one. The
        /// final rebuild copies that flag into the selected list.
        /// </summary>
        private void EditSuggest()
        {
            IsSelect = true;
            if (productEditorAttributePackageViewModel != null)
            {
                productEditorAttributePackageViewModel.SetEditSuggest(false);
            }

            IsSuggest = true;
            if (productEditorAttributePackageViewModel != null)
            {
                productEditorAttributePackageViewModel.SetSelectedProductEditorAttributeViewModels();
            }
        }

        public IViewCommand DeleteCommand { get; }

        public IViewCommand EditSuggestCommand { get; }
    }
}
