/*
 * Recognises a barcode that is itself the code of a promotion combo group. TryParse looks the
 * whole string up in the promotion combo repository and, on a hit, fills a BarcodeInfo in
 * PromotionComboGroupBarcode mode carrying the group. The stored BarcodeRule and the search
 * options play no part in the lookup.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Implementations
{
    class PromotionComboGroupBarcodeRuleParser : IBarcodeRuleParser
    {
        private BarcodeRule BarcodeRule { get; set; }
        public void InitBarcodeRule(BarcodeRule barcodeRule)
        {
            BarcodeRule = barcodeRule;
        }

        public bool TryParse(string barcode, SearchProductOptionsByKeyword searchProductOptions, out BarcodeInfo barcodeInfo)
        {
            var promotionComboRepository = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();
            var comboGroup = promotionComboRepository.GetPromotionComboGroup(barcode);
            // No matching group returns false and sets barcodeInfo to null.
            if (comboGroup == null)
            {
                barcodeInfo = null;
                return false;
            }
            barcodeInfo = new BarcodeInfo();
            barcodeInfo.Barcode = barcode;
            barcodeInfo.BarcodeMode = BarcodeMode.PromotionComboGroupBarcode;
            barcodeInfo.InputBarcodeText = barcode;
            barcodeInfo.UsePromotionComboGroup = comboGroup;
            return true;
        }
    }
}
