/*
 * Provides the category list and product pages for production products. Category uids come from
 * the production repository; they are de-duplicated, resolved to Category objects and paged in
 * memory behind a localized "全部" node. Product queries pass a category filter to the production
 * repository, or no filter for that node, and the repository does its own paging. Period-time and
 * subcategory queries always return an empty array with recordCount 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.ProductModule.ViewModels.ProductNode;

namespace PeltaLin.ProductModule.Models
{
    public sealed class ProductionProductCategoryDataProvider : ICategoryProductDataProvider
    {
        private readonly IProductionProductRepository productionRepository;
        private readonly ICategoryRepository categoryRepository;

        public ProductionProductCategoryDataProvider()
        {
            // The production repository is created directly, while the category repository comes
            // from the instance factory.
            productionRepository = new ProductionProductRepository();
            categoryRepository = InstanceFactory.Current.GetInstance<ICategoryRepository>();
        }

        public IEnumerable<GroupNodeViewModel> GetCategories(
            ProductCategorySelector selector,
            int pageNum,
            int pageSize,
            out int recordCount)
        {
            var nodes = new List<GroupNodeViewModel>();
            var uids = productionRepository
                .GetProductionProductCategoryUids()
                .Distinct()
                .ToArray();

            recordCount = 0;

            var categories = new List<Category>();

            using (var _ = DBThreadConnection.GetThreadConnection())
            {
                // With no uids the repository is not called; null categories it returns are
                // dropped.
                categories = uids.Length == 0
                    ? new List<Category>()
                    : categoryRepository.GetCategoriesByUids(uids).Where(o => o != null).ToList();
            }

            // One more than the category count, to include the "全部" node.
            recordCount = categories.Count + 1;

            if (pageNum == 1)
            {
                var allCategoryNode = new CategoryNodeViewModel(
                    new Category { uid = 0, name = "全部".Localize("PeltaLin.ProductModule") },
                    selector);
                allCategoryNode.IsSelected = true;
                nodes.Add(allCategoryNode);
            }

            // Page 1 shows "全部" plus pageSize-1 categories, so later pages start one earlier. With
            // pageSize 10, page 1 skips 0 and takes 9, page 2 skips 9 and takes 10, and page 3
            // skips 19.
            var skip = Math.Max(0, ((pageNum - 1) * pageSize) - 1);
            var take = pageNum == 1 ? Math.Max(0, pageSize - 1) : pageSize;

            foreach (var category in categories.Skip(skip).Take(take))
            {
                nodes.Add(new CategoryNodeViewModel(category, selector));
            }

            return nodes;
        }

        public IEnumerable<GroupNodeViewModel> GetPeriodTimeCategories(
            ProductCategorySelector selector,
            int pageNum,
            int pageSize,
            out int recordCount)
        {
            recordCount = 0;
            return new GroupNodeViewModel[0];
        }

        public IEnumerable<NodeViewModel> GetProducts(
            ProductCategorySelector selector,
            GroupNodeViewModel categoryNode,
            int pageNum,
            int pageSize,
            out int recordCount)
        {
            var categoryViewModel = categoryNode as CategoryNodeViewModel;
            // A null uid means no category filter. This covers the "全部" node (uid 0), a
            // non-category node, and a node without a category.
            long? categoryUid = categoryViewModel != null
                && categoryViewModel.Category != null
                && categoryViewModel.Category.uid != 0
                    ? categoryViewModel.Category.uid
                    : (long?)null;

            return productionRepository
                .GetProductionProducts(categoryUid, pageNum, pageSize, out recordCount)
                .Select(o => (NodeViewModel)new ProductionProductNodeViewModel(o, selector))
                .ToList();
        }

        public IEnumerable<GroupNodeViewModel> GetSubCategories(
            ProductCategorySelector selector,
            GroupNodeViewModel categoryNode,
            int pageNum,
            int pageSize,
            out int recordCount)
        {
            recordCount = 0;
            return new GroupNodeViewModel[0];
        }
    }
}
