/*
 * Serves a category tree whose categories are product tags. GetCategories reads a system setting
 * naming tag groups, then pages tags from the tag mapping repository and wraps each as a category
 * node. GetProducts takes one such node back and pages the products carrying its tag.
 * Subcategories and period-time categories are not offered and throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule
{
    class TagCategoryDataProvider: ICategoryProductDataProvider
    {
        /// <summary>
        /// Resolved from the container each time an instance is built, whereas the product
        /// repository below is static, so it is resolved once and shared by all instances.
        /// </summary>
        ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        IProductTagMappingRepository productTagMappingRepository = ObjectsContainer.GetObject<IProductTagMappingRepository>();
        private static IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();

        public IEnumerable<GroupNodeViewModel> GetCategories(ProductCategorySelector productCategorySelector, int pageNum, int pageSize, out int recordCount)
        {
            var tagGroupStr = systemSettingRepository.GetValue(SystemSettingKey.Product_SortByTagCategoryUids,"10007");

            // Turns the 1-based page number into a row offset, so page 3 with a page size of 20
            // gives 40.
            int currentPage = (pageNum - 1) * pageSize;

            return productTagMappingRepository.GetProductTag(tagGroupStr, currentPage, pageSize, out recordCount).Select(o => 
                new ProductTagCategoryNodeViewModel(o, productCategorySelector)
            ).ToList();
        }

        public IEnumerable<NodeViewModel> GetProducts(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            // Assigned before the guard so that the out parameter reads zero on the early empty
            // return.
            recordCount = 0;
            ProductTagCategoryNodeViewModel productTagCategoryNode = categoryNode as ProductTagCategoryNodeViewModel;
            // Nodes of another type, or nodes without a tag or with a zero tag uid, yield no
            // products.
            if (productTagCategoryNode == null || productTagCategoryNode.productTag == null|| productTagCategoryNode.productTag.uid == 0)
            {
                return Enumerable.Empty<ProductNodeViewModel>();
            }

            long tagUid = productTagCategoryNode.productTag.uid;

            // Unlike GetCategories, this passes the page number itself rather than a computed
            // offset.
            return productRepository.GetProductByTagUids(tagUid, pageNum, pageSize, out recordCount).Select(o => 
                    new ProductNodeViewModel(o, productCategorySelector)
                ).ToList();
        }

        public IEnumerable<GroupNodeViewModel> GetSubCategories(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<GroupNodeViewModel> GetPeriodTimeCategories(ProductCategorySelector productCategorySelector, int pageNum, int pageSize, out int recordCount)
        {
            throw new NotSupportedException();
        }
    }
}
