using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.CommonProductModule.ViewModels
{
    /// <summary>
    /// The category tree of the 常点商品 page (held in no part; written from CommonProductPage and
    /// CategoryItemViewModel's hooks). A product is checked when it is on the quick-cashier list;
    /// checking or unchecking it adds it to or removes it from that list, and a new number is
    /// stored as its sort.
    /// </summary>
    public class CategoryViewModel : Bindable
    {
        private readonly HashSet<long> commonProductUids = new HashSet<long>();
        private ObservableCollection<CategoryItemViewModel> categories;
        private CategoryItemViewModel selectedCategory;

        public ObservableCollection<CategoryItemViewModel> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                RaiseNotifyPropertyChanged("Categories");
            }
        }

        public CategoryItemViewModel SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                selectedCategory = value;
                RaiseNotifyPropertyChanged("SelectedCategory");
            }
        }

        public void InitData()
        {
            commonProductUids.Clear();
            foreach (var item in Repository.GetAll() ?? new List<ProductRapiCashier>())
            {
                commonProductUids.Add(item.ProductUId);
            }

            var all = (InstanceFactory.Current.GetInstance<ICategoryRepository>().GetALLCategorys() ?? Enumerable.Empty<Category>())
                .Select(c => new CategoryItemViewModel(c.uid)
                {
                    Name = c.name,
                    ParentUid = c.parentId,
                    IsSelect = p => commonProductUids.Contains(p.Product.uId),
                    RefreshSelectCount = SaveSelection,
                    RefreshNumber = SaveNumber,
                    RefreshSelect = Select,
                })
                .ToList();
            foreach (var item in all)
            {
                var children = all.Where(c => c.ParentUid == item.Uid && c != item).ToList();
                item.Children = new ObservableCollection<CategoryItemViewModel>(children);
                foreach (var child in children)
                {
                    child.RefreshParentSelectCount = item.RefreshParentCount;
                }
            }
            Categories = new ObservableCollection<CategoryItemViewModel>(all.Where(c => !all.Any(p => p.Uid == c.ParentUid && p != c)));
            var first = Categories.FirstOrDefault();
            if (first != null)
            {
                first.SelectCommand.Execute(null);
            }
        }

        private static IProductRapiCashierRepository Repository
        {
            get { return InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>(); }
        }

        private void Select(CategoryItemViewModel item)
        {
            // Only one category is shown at a time.
            if (SelectedCategory != null && SelectedCategory != item)
            {
                SelectedCategory.IsChecked = false;
            }
            SelectedCategory = item;
        }

        private void SaveSelection(ProductItemViewModel item)
        {
            long productUid = item.Product.uId;
            if (item.IsChecked && !commonProductUids.Contains(productUid))
            {
                bool exist;
                Repository.IfNotExistAdd(new ProductRapiCashier { ProductUId = productUid, Sort = item.Number, Enable = 1 }, out exist);
                commonProductUids.Add(productUid);
            }
            else if (!item.IsChecked && commonProductUids.Contains(productUid))
            {
                Repository.Remove(productUid);
                commonProductUids.Remove(productUid);
            }
        }

        private void SaveNumber(ProductItemViewModel item)
        {
            // IfNotExistAdd updates the sort of an entry already on the list.
            bool exist;
            Repository.IfNotExistAdd(new ProductRapiCashier { ProductUId = item.Product.uId, Sort = item.Number, Enable = 1 }, out exist);
            commonProductUids.Add(item.Product.uId);
        }
    }
}
