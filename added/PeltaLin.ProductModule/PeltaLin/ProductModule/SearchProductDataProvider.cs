using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// The keyword search of the product selector (ProductSelectorView's search and AI search
    /// selectors): one page of the products matching the keyword (or the scanned barcode) under
    /// the selector's view setting, and, when enabled, the promotion combo groups matching it.
    /// </summary>
    public class SearchProductDataProvider : ISearchProductDataProvider
    {
        protected IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();

        private readonly ProductSelectorViewSetting setting;

        public SearchProductDataProvider(ProductSelectorViewSetting setting)
        {
            this.setting = setting;
        }

        /// <summary>
        /// Also search the promotion combo groups by the keyword.
        /// </summary>
        public bool SearchPromotionComboEnabled { get; set; }

        public virtual IEnumerable<NodeViewModel> GetProducts(SearchProductSelector searchProductSelector, int pageNum, int pageSize, out int recordCount)
        {
            recordCount = 0;
            if (searchProductSelector == null || pageSize <= 0)
            {
                return Enumerable.Empty<NodeViewModel>();
            }
            var keyword = searchProductSelector.BarcodeInfo != null ? searchProductSelector.BarcodeInfo.Barcode : searchProductSelector.Keyword;
            if (string.IsNullOrWhiteSpace(keyword))
            {
                return Enumerable.Empty<NodeViewModel>();
            }

            var pageInfo = new DataPageInfo
            {
                PageSize = pageSize,
                OffsetSize = (pageNum - 1) * pageSize
            };
            var result = new List<NodeViewModel>();
            int productCount;
            var products = productRepository.GetProductsWithKeyword(keyword, pageInfo, setting, out productCount);
            if (products != null)
            {
                result.AddRange(products.Select(o => CreateProductNodeViewModel(o, searchProductSelector)));
            }
            recordCount = productCount;

            if (SearchPromotionComboEnabled)
            {
                int groupCount;
                var groups = InstanceFactory.Current.GetInstance<IPromotionComboRepository>().GetPromotionComboGroup(keyword, pageNum, pageSize, out groupCount);
                if (groups != null)
                {
                    result.AddRange(groups.Select(o => CreatePromotionComboGroupNodeViewModel(o, searchProductSelector)));
                }
                // Each page holds up to a page of products and a page of groups.
                if (groupCount > recordCount)
                {
                    recordCount = groupCount;
                }
            }
            return result;
        }

        protected virtual ProductNodeViewModel CreateProductNodeViewModel(Product p, ProductSelector productSelector)
        {
            return new ProductNodeViewModel(p, productSelector);
        }

        protected virtual PromotionComboGroupNodeViewModel CreatePromotionComboGroupNodeViewModel(PromotionComboGroup group, ProductSelector productSelector)
        {
            return new PromotionComboGroupNodeViewModel(group, productSelector);
        }
    }
}
