/*
 * Serves a category list and product pages for separable products. The constructor loads the full
 * separable product list once. Every later product query filters and pages that in-memory list
 * rather than calling the repository again, so changes made after construction are not seen.
 * Category pages come from the repository, with a synthetic "全部" node of uid 0 placed at the top
 * of page 1. GetProducts recognises that node and returns all separable products rather than one
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.Domain.Repositories;
using PeltaLin.ProductModule.ViewModels.ProductNode;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;

namespace PeltaLin.ProductModule.Models
{
    public class ProductSeparableDataProvider : ICategoryProductDataProvider
    {
        private ICategoryRepository categoryRepository = InstanceFactory.Current.GetInstance<ICategoryRepository>();
        private IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
        /// <summary>
        /// Shared by GetProducts and replaced in the constructor; it becomes null if the repository
        /// returns null.
        /// </summary>
        private List<ProductSeparable> separableProducts = new List<ProductSeparable>(); 

        public ProductSeparableDataProvider()
        {
            using (var db = DBThreadConnection.GetThreadConnection())
            {
                separableProducts = productRepository.GetSeparableProductAll()?.ToList();
            }
        }
        
        /// <summary>
        /// Pages level-one separable categories, reserving the first slot of page 1 for the "全部"
        /// node and marking that node selected.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetCategories(ProductCategorySelector productCategorySelector, int pageNum, int pageSize, out int recordCount)
        {
            using (var db = DBThreadConnection.GetThreadConnection())
            {
                var categories = new List<GroupNodeViewModel>();
                // The "全部" node takes one slot on page 1, so every later page shifts by one. With
                // pageSize 10, page 1 passes 0 and 9 to the repository and page 2 passes 9 and 10,
                // so page 2 continues after the nine real categories shown on page 1.
                var skipSize = pageSize;
                var takSize = pageSize * (pageNum - 1);
                if (pageNum == 1)
                {
                    skipSize--;
                }
                else
                {
                    takSize--;
                }
                var levelOneCategories = categoryRepository.GetProductSeparableCategoriesWithPage(true, takSize, skipSize, out recordCount);
                if (pageNum == 1)
                {
                    var allCategoryNode = new CategoryNodeViewModel(new Category() { name = "全部", uid = 0 }, productCategorySelector);
                    allCategoryNode.IsSelected = true;
                    categories.Insert(0, allCategoryNode);
                }
                // The count includes the "全部" node on every page, so the total matches what the
                // pages show when read in order.
                recordCount += 1;
                if (levelOneCategories != null && levelOneCategories.Any())
                {
                    foreach (var category in levelOneCategories)
                    {
                        var categoryNode = new CategoryNodeViewModel(category, productCategorySelector);
                        categories.Add(categoryNode);
                    }
                }
                return categories;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetPeriodTimeCategories(ProductCategorySelector productCategorySelector, int pageNum, int pageSize, out int recordCount)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an empty result with recordCount 0 for a non-category node, a node without a
        /// category, or an empty cache. recordCount is the size of the filtered list before paging.
        /// With 25 matches and pageSize 10, page 3 skips 20 and returns 5.
        /// </summary>
        public IEnumerable<NodeViewModel> GetProducts(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            using (var db = DBThreadConnection.GetThreadConnection())
            {
                var categoryViewModel = categoryNode as CategoryNodeViewModel;
                recordCount = 0;
                if (categoryViewModel == null)
                {
                    return Enumerable.Empty<NodeViewModel>();
                }
                var category = categoryViewModel.Category;
                if (category == null)
                {
                    return Enumerable.Empty<NodeViewModel>();
                }
                if (!separableProducts.Any())
                {
                    return Enumerable.Empty<NodeViewModel>();
                }
                var result = new List<NodeViewModel>();
                List<ProductSeparable> products = new List<ProductSeparable>();
                // Only the synthetic node has both uid 0 and the name "全部"; it pages the whole
                // cache.
                if (category.uid == 0 && category.name.Equals("全部")) 
                {
                    recordCount = separableProducts.Count;
                    products = separableProducts.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
                }
                else 
                {
                    // Matches on the product's own categoryUId only, so products in subcategories
                    // of the chosen category are not included.
                    products = separableProducts.Where(t => t.CurrentProduct.categoryUId == category.uid).ToList();
                    if (products != null)
                    {
                        recordCount = products.Count;
                        products = products.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
                    }
                }
                if (products != null && products.Any())
                {
                    foreach (var p in products)
                    {
                        // The stock-request flag falls back to false when the selector has no view
                        // setting; SeparateUid carries the separable record's id into the node.
                        var nodeViewModel = new SeparableProductNodeViewModel(p.CurrentProduct, productCategorySelector)
                        {
                            RequestProductStock = productCategorySelector.ProductSelectorViewSetting?.ReqeustStockProduct ?? false,
                            SeparateUid = p.SeparateUid
                        };
                        result.Add(nodeViewModel);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Pages the children of the chosen category with no "全部" node, so the offset is simply
        /// pageSize times the number of earlier pages: page 3 with size 10 starts at 20.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetSubCategories(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            var categoryViewModel = categoryNode as CategoryNodeViewModel;
            if (categoryViewModel == null || categoryViewModel.Category == null)
            {
                recordCount = 0;
                return Enumerable.Empty<GroupNodeViewModel>();
            }
            using (var db = DBThreadConnection.GetThreadConnection())
            {
                var groups = new List<GroupNodeViewModel>();
                recordCount = 0;
                var skipSize = pageSize * (pageNum - 1);
                var levelOneCategories = categoryRepository.GetCategoriesWithPage(categoryViewModel.Category.uid, skipSize, pageSize, false, out recordCount);
                foreach (var category in levelOneCategories)
                {
                    var categoryGroupViewModel = new CategoryNodeViewModel(category, productCategorySelector);
                    groups.Add(categoryGroupViewModel);
                }
                return groups;
            }
        }
    }
}
