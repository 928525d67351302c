using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.CommonProductModule.ViewModels
{
    /// <summary>
    /// The category tree of the common-product page: one CategoryItemViewModel per category, the
    /// children under their parent, products already among the common (quick-cashier) products
    /// shown checked.
    /// </summary>
    public class CategoryViewModel : Bindable
    {
        private List<CategoryItemViewModel> categories = new List<CategoryItemViewModel>();

        public void InitData()
        {
            // Combo-group entries name a promotion group, not a product.
            var commonProductUids = new HashSet<long>(InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>().GetAll()
                .Where(o => o.IsComboGroupProduct != 1).Select(o => o.ProductUId));
            this.categories = new CategoryRepository().GetALLCategorysForCommonProduct(null, true)
                .Select(c => new CategoryItemViewModel(c.uid)
                {
                    Name = c.name,
                    ParentUid = c.parentId,
                    IsSelect = p => commonProductUids.Contains(p.Product.uId),
                    RefreshSelect = OnCategorySelected
                }).ToList();
            foreach (var item in this.categories)
            {
                var children = this.categories.Where(o => o.ParentUid == item.Uid).ToList();
                foreach (var child in children)
                {
                    // A child's count change is summed into its parent.
                    child.RefreshParentSelectCount = item.RefreshParentCount;
                }
                item.Children = new ObservableCollection<CategoryItemViewModel>(children);
            }
        }

        private void OnCategorySelected(CategoryItemViewModel selected)
        {
            // One category is selected at a time.
            foreach (var item in this.categories.Where(o => o != selected && o.IsChecked))
            {
                item.IsChecked = false;
            }
        }
    }
}
