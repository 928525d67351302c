/*
 * Barcode parsing contract: InitBarcodeRule supplies the rule, and TryParse returns success and
 * outputs BarcodeInfo.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    public interface IBarcodeRuleParser
    {
        void InitBarcodeRule(BarcodeRule barcodeRule);

        bool TryParse(string barcode, SearchProductOptionsByKeyword searchProductOptions, out BarcodeInfo barcodeInfo);
    }
}
