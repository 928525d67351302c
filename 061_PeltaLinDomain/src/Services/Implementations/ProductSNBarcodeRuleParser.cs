/*
 * Looks up products by serial number for the scanned code, but only in the Normal industry version
 * combined with the DigitJuicer second industry.
 */
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductSNBarcodeRuleParser : IBarcodeRuleParser
    {
        private BarcodeRule BarcodeRule { get; set; }

        public void InitBarcodeRule(BarcodeRule barcodeRule)
        {
            this.BarcodeRule = barcodeRule;
        }

        public bool TryParse(string barcode, SearchProductOptionsByKeyword searchProductOptions, out BarcodeInfo barcodeInfo)
        {
            barcodeInfo = null;
            // Any other industry combination returns false and leaves barcodeInfo null.
            if (PosClientContext.IndustryVersion != IndustryVersion.Normal || PosClientContext.SecondIndustryVersion != SecondIndustryVersion.DigitJuicer)
                return false;

            var productRepo = ObjectsContainer.GetObject<IProductRepository>();
            var products = productRepo.GetProductByProductSN(barcode);
            if (products == null || !products.Any()) return false;

            barcodeInfo = new BarcodeInfo();
            barcodeInfo.Barcode = barcode;
            barcodeInfo.BarcodeMode = BarcodeMode.ProductBarcode;
            barcodeInfo.InputBarcodeText = barcode;
            // Uses the overload without a selection predicate, unlike the keyword and weight
            // parsers.
            barcodeInfo.SetBarcodeMapProducts(products);
            return true;
        }
    }
}
