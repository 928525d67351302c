/*
 * Searches the products that fall under a promotion product selection rule. The rule is given to
 * the constructor or set through the property before searching. GetProducts turns the page number
 * into an offset and lets the repository filter by rule and keyword. It then wraps each product
 * through an overridable factory method.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.ProductModule.ViewModels;


namespace PeltaLin.ProductModule.Models
{
    /// <summary>
    /// 促销规则下的商品搜索
    /// </summary>
    class PromotionMatchSearchProductDataProvider : ISearchProductDataProvider
    {
        protected IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();

        public PromotionMatchSearchProductDataProvider()
        {
        }

        public PromotionMatchSearchProductDataProvider(PromotionProductSelectionRule promotionProductSelectionRule)
        {
            this.promotionProductSelectionRule = promotionProductSelectionRule;
        }

        private PromotionProductSelectionRule promotionProductSelectionRule;

        public PromotionProductSelectionRule PromotionProductSelectionRule
        {
            get { return promotionProductSelectionRule; }
            set { promotionProductSelectionRule = value; }
        }

        /// <summary>
        /// A null selector gives an empty list with recordCount 0, but a null product result from
        /// the repository makes this return null, so callers can receive either outcome.
        /// </summary>
        public IEnumerable<NodeViewModel> GetProducts(SearchProductSelector searchProductSelector, int pageNum, int pageSize, out int recordCount)
        {
            recordCount = 0;
            if (searchProductSelector == null)
            {
                return Enumerable.Empty<NodeViewModel>();
            }
            // Offset of the first row: page 3 with pageSize 20 starts at 40.
            var skipSize = (pageNum - 1) * pageSize;
            var pageInfo = new DataPageInfo
            {
                PageSize = pageSize,
                OffsetSize = skipSize
            };
            var keyword = searchProductSelector.Keyword;
            // Only the typed keyword is used; BarcodeInfo is not consulted here. The rule is null
            // if the parameterless constructor was used and the property never set.
            var products = productRepository.GetProductInPromotionProductSelectionRule(promotionProductSelectionRule, keyword, pageInfo, out recordCount);
            if (products == null)
                return null;
            var productNodeViewModels = products.Select(o => CreateProductNodeViewModel(o, searchProductSelector));
            if (productNodeViewModels == null)
                return null;
            return productNodeViewModels.ToList();
        }

        /// <summary>
        /// Subclasses can override this to build a different node type for each product; the base
        /// version builds a plain ProductNodeViewModel.
        /// </summary>
        protected virtual ProductNodeViewModel CreateProductNodeViewModel(Product p, ProductSelector productSelector)
        {
            return new ProductNodeViewModel(p, productSelector);
        }
    }
}
