/*
 * Maps a scanned code to a product barcode under one barcode rule, but only when the industry
 * version is Apparel and the mustScanOriginalBarcode setting is "1". InitBarcodeRule must be
 * called first, because TryParse reads BarcodeRule on every path past that check. The rule text
 * chooses between a trace-code lookup, a repository unique-code lookup and a positional pattern.
 * The resulting barcode must match at least one product.
 */
using System.Linq;

using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services.Implementations
{
    internal class ProductUniqueBarcodeRuleParser : IBarcodeRuleParser
    {
        private BarcodeRule BarcodeRule { get; set; }

        public void InitBarcodeRule(BarcodeRule barcodeRule)
        {
            this.BarcodeRule = barcodeRule;
        }

        public bool TryParse(string barcode, SearchProductOptionsByKeyword searchProductOptions, out BarcodeInfo barcodeInfo)
        {
            barcodeInfo = null;

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (PosClientContext.IndustryVersion != IndustryVersion.Apparel || systemSettingRepository.GetValue(SystemSettingKey.mustScanOriginalBarcode, "0") != "1")
            {
                return false;
            }
            else
            {
                if (string.IsNullOrEmpty(barcode))
                    return false;

                string pBarcode = "";
                string useUniqueCode = "";
                var repository = ObjectsContainer.GetObject<IProductRepository>();
                if (this.BarcodeRule.BarcodeRuleText == "UniqueCode")
                {
                    var productTraceabilityCodeRepository = ObjectsContainer.GetObject<IProductTraceabilityCodeRepository>();
                    var result = productTraceabilityCodeRepository.GetProductFromTraceCode(barcode);
                    pBarcode = result?.barcode;
                    if (string.IsNullOrEmpty(pBarcode))
                        return false;

                    useUniqueCode = barcode;
                }
                else if (this.BarcodeRule.BarcodeRuleText == "CloudUniqueCode")
                {
                    // An empty result is handled by the product lookup below, which returns false
                    // when nothing matches.
                    pBarcode = repository.GetProductUniqueCodeRule(barcode);
                }
                else
                {
                    // Dots do not count toward the length, so the rule "FF.FFF" needs a
                    // 5-character barcode. TrySubstring then extracts pBarcode using the partial
                    // info parsed with 'F'.
                    var ruleTextCount = this.BarcodeRule.BarcodeRuleText.Replace(".", "").Length;
                    var weightBarcodePartialInfo = WeightBarcodePartialInfo.ParsePartial(this.BarcodeRule.BarcodeRuleText, 'F');
                    if (barcode.Length != ruleTextCount || weightBarcodePartialInfo == null || !weightBarcodePartialInfo.TrySubstring(barcode, out pBarcode))
                        return false;
                }
                var productList = repository.GetProductByBarcodeOrItemNo(pBarcode, true);
                if (productList == null || !productList.Any())
                    return false;

                barcodeInfo = new BarcodeInfo();
                barcodeInfo.Barcode = pBarcode;
                barcodeInfo.BarcodeMode = BarcodeMode.ProductBarcode;
                barcodeInfo.InputBarcodeText = barcode;
                // UseUniqueCode is non-empty only under the UniqueCode rule, where it keeps the
                // scanned trace code.
                barcodeInfo.UseUniqueCode = useUniqueCode;
                barcodeInfo.SetBarcodeMapProducts(productList, p => p.fullBarcode == pBarcode || p.ExtBarcode == pBarcode);
                // When the chosen product matched through ExtBarcode and more than one product
                // shares that ExtBarcode, UseProduct is cleared, yet TryParse still returns true
                // with the mapped products.
                if (barcodeInfo.UseProduct != null && barcodeInfo.UseProduct.ExtBarcode == pBarcode)
                {
                    if (productList.Count(o => o.ExtBarcode == pBarcode) > 1)
                    {
                        barcodeInfo.UseProduct = null;
                    }
                }
                return true;
            }

        }
    }
}
