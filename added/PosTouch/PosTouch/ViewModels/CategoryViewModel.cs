/*
 * Holds a product range choice between the whole store and ticked categories. The chooser builds
 * one item per store category, and each item keeps the chooser as its owner. Ticking an item
 * through its select command also puts the owner into category mode. IsAll and IsSelectCategory
 * share one field, so setting either raises change notices for both. Confirm sets the page result
 * to OK before going back, so the opener can then read IsAll and the ticked items.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The product range chooser (CategoryView, "选择商品范围"): the whole store (IsAll) or the products
    /// of the categories ticked (IsSelectCategory, CategoryItemViewModels from the store's categories);
    /// close goes back from the page, confirm goes back with OK so the opener reads the choice.
    /// </summary>
    public class CategoryViewModel : BaseWinFormViewModel<CategoryViewModel>
    {
        /// <summary>
        /// Starts in whole-store mode with no category ticked.
        /// </summary>
        private bool isAll = true;

        public CategoryViewModel()
        {
            // A null category list gives an empty chooser instead of failing.
            CategoryItemViewModels = new ObservableCollection<CategoryItemViewModel>(
                (CategoryManager.GetAllCategories() ?? new System.Collections.Generic.List<Category>())
                    .Select(T => new CategoryItemViewModel(T, this)));
            // Choosing the whole store leaves the items' ticks as they are.
            AllCommand = new ActionCommand(o => IsAll = true);
            CategoryCommand = new ActionCommand(o => IsAll = false);
            CloseCommand = new ActionCommand(o => CurrentPage?.Back());
            ConfirmCommand = new ActionCommand(o =>
            {
                // The result is set before Back so it is in place when the page returns; Close
                // does not set it.
                CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                CurrentPage.Back();
            });
        }

        public ObservableCollection<CategoryItemViewModel> CategoryItemViewModels { get; private set; }

        public bool IsAll
        {
            get { return isAll; }
            set
            {
                isAll = value;
                NotifyPropertyChanged("IsAll");
                // Both names are raised because IsSelectCategory is derived from the same field:
                // setting IsAll to false makes IsSelectCategory read true.
                NotifyPropertyChanged("IsSelectCategory");
            }
        }

        public bool IsSelectCategory
        {
            get { return !isAll; }
            set { IsAll = !value; }
        }

        public IViewCommand AllCommand { get; private set; }

        public IViewCommand CategoryCommand { get; private set; }

        public IViewCommand CloseCommand { get; private set; }

        public IViewCommand ConfirmCommand { get; private set; }
    }

    /// <summary>
    /// One category of the chooser: ticking it chooses the categories mode.
    /// </summary>
    public class CategoryItemViewModel : BaseWinFormViewModel<CategoryItemViewModel>
    {
        private bool isSelected;

        public CategoryItemViewModel(Category category, CategoryViewModel owner)
        {
            Category = category;
            Owner = owner;
            SelectCommand = new ActionCommand(o =>
            {
                // Only ticking changes the owner's mode; unticking the last item does not return
                // it to the whole store.
                IsSelected = !IsSelected;
                if (IsSelected && Owner != null) Owner.IsAll = false;
            });
        }

        public Category Category { get; private set; }

        public CategoryViewModel Owner { get; private set; }

        public string Name
        {
            // Null when the item has no category.
            get { return Category?.name; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public IViewCommand SelectCommand { get; private set; }
    }
}
