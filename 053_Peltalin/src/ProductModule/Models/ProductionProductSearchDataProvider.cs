/*
 * Searches production products by keyword through the production repository, which does the
 * matching and the paging and sets recordCount.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.ProductModule.ViewModels.ProductNode;

namespace PeltaLin.ProductModule.Models
{
    public sealed class ProductionProductSearchDataProvider : ISearchProductDataProvider
    {
        private readonly IProductionProductRepository productionRepository;

        public ProductionProductSearchDataProvider()
        {
            productionRepository = new ProductionProductRepository();
        }

        public IEnumerable<NodeViewModel> GetProducts(
            SearchProductSelector selector,
            int pageNum,
            int pageSize,
            out int recordCount)
        {
            // A null selector searches with an empty keyword; a barcode from BarcodeInfo replaces
            // the typed keyword.
            var keyword = selector == null ? string.Empty : selector.Keyword;
            if (selector != null && selector.BarcodeInfo != null)
            {
                keyword = selector.BarcodeInfo.Barcode;
            }

            return productionRepository
                .SearchProductionProducts(keyword, pageNum, pageSize, out recordCount)
                .Select(o => (NodeViewModel)new ProductionProductNodeViewModel(o, selector))
                .ToList();
        }
    }
}
