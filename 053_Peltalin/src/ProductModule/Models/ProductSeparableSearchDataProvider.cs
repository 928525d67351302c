/*
 * Searches separable products by keyword over a list loaded once at construction. A scanned
 * barcode, when present, replaces the typed keyword. The search lower-cases the keyword, keeps
 * products whose barcode, pinyin or name contains it, and then pages the matches in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.ProductModule.ViewModels.ProductNode;
using PeltaLin.Domain.Repositories.Implementations;

namespace PeltaLin.ProductModule.Models
{
    public class ProductSeparableSearchDataProvider : ISearchProductDataProvider
    {
        /// <summary>
        /// Filled once by the constructor and read by every search. It is null when the repository
        /// returns null, and GetProducts treats that as no results.
        /// </summary>
        private List<ProductSeparable> separableProducts = new List<ProductSeparable>();
        private IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
        public ProductSeparableSearchDataProvider()
        {
            using (var db = DBThreadConnection.GetThreadConnection())
            {
                separableProducts = productRepository.GetSeparableProductAll()?.ToList();
            }
        }
        /// <summary>
        /// An empty or whitespace keyword, a null selector, or a null cache gives an empty list
        /// with recordCount 0.
        /// </summary>
        public IEnumerable<NodeViewModel> GetProducts(SearchProductSelector searchProductSelector, int pageNum, int pageSize, out int recordCount)
        {
            using (var db = DBThreadConnection.GetThreadConnection())
            {
                recordCount = 0;
                if (searchProductSelector == null || separableProducts == null)
                {
                    return Enumerable.Empty<NodeViewModel>();
                }
                var result = new List<NodeViewModel>();
                string currentKeyword = searchProductSelector.Keyword;
                // A barcode from BarcodeInfo takes precedence over any typed keyword.
                if (searchProductSelector.BarcodeInfo != null)
                {
                    currentKeyword = searchProductSelector.BarcodeInfo.Barcode;
                }
                if (!string.IsNullOrWhiteSpace(currentKeyword))
                {
                    List<ProductSeparable> productList = new List<ProductSeparable>();
                    currentKeyword = currentKeyword.ToLower();
                    // Matching is a case-insensitive substring on barcode, pinyin or name; a null
                    // barcode or pinyin never matches.
                    productList = separableProducts.Where(T => (T.CurrentProduct.fullBarcode?.ToLower().Contains(currentKeyword) ?? false) || (T.CurrentProduct.pinyin?.ToLower().Contains(currentKeyword) ?? false) || T.CurrentProduct.name.ToLower().Contains(currentKeyword)).ToList();
                    if (productList != null && productList.Any())
                    {
                        // recordCount counts all matches before paging. With 12 matches and
                        // pageSize 5, page 3 returns the last 2.
                        recordCount = productList.Count;
                        productList = productList.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
                        foreach (var p in productList)
                        {
                            // Unlike the category provider, these nodes leave RequestProductStock
                            // unset.
                            var nodeViewModel = new SeparableProductNodeViewModel(p.CurrentProduct, searchProductSelector)
                            {
                                SeparateUid = p.SeparateUid
                            };
                            result.Add(nodeViewModel);
                        }
                    }  
                }
                return result;
            }
        }
    }
}
