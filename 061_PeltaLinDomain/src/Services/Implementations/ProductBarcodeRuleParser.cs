/*
 * Resolves a scanned code to products by keyword search and, when several products come back,
 * chooses which of them the code maps to. The choice depends on the fuzzy-matching user setting,
 * each product's fullBarcode and its extension barcodes.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductBarcodeRuleParser : IBarcodeRuleParser
    {
        private BarcodeRule BarcodeRule { get; set; }

        public void InitBarcodeRule(BarcodeRule barcodeRule)
        {
            this.BarcodeRule = barcodeRule;
        }

        public bool TryParse(string barcode, SearchProductOptionsByKeyword searchProductOptions, out BarcodeInfo barcodeInfo)
        {
            barcodeInfo = null;
            var productRepo = InstanceFactory.Current.GetInstance<IProductRepository>();
            // The search receives the object returned by SearchProductOptionsByKeyword.Clone, not
            // the caller's options object.
            var searchProductOption = SearchProductOptionsByKeyword.Clone(searchProductOptions);
            var products = productRepo.GetProductByKeyword(searchProductOption, barcode);

            if (products == null || !products.Any()) return false;

            var productExtBarcodesRepository = InstanceFactory.Current.GetInstance<IProductExtBarcodesRepository>();
            var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();

            var useFuzzyMatching = userConfigRepository.EqualsValue(UserConfigKeys.FuzzyMatching, "1");

            barcodeInfo = new BarcodeInfo();
            barcodeInfo.Barcode = barcode;
            barcodeInfo.BarcodeMode = BarcodeMode.ProductBarcode;
            barcodeInfo.InputBarcodeText = barcode;
            // The predicate receives a product and the total hit count. A single hit always maps.
            // With several hits and fuzzy matching set to "1", none is selected. Otherwise a
            // product maps if its fullBarcode or one of its extension barcodes equals the scan.
            barcodeInfo.SetBarcodeMapProducts(products, (p, count) =>
            {
                if (count == 1)
                {
                    return true;
                }

                if (useFuzzyMatching)
                {
                    return false;
                }
                
                if (p.fullBarcode == barcode) return true;

                var extBarcodes = productExtBarcodesRepository.GetProductExtBarcodeByProductUId(p.uId);
                
                if (extBarcodes != null && extBarcodes.ExtBarcodes != null && extBarcodes.ExtBarcodes.Contains(barcode))
                    return true;
                
                return false;
            });
            // Returns true whenever the search found products, even if the predicate selected none
            // of them.
            return true;
        }
    }
}
