using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Which product fields a keyword search looks in, and for each field whether the keyword must
    /// match exactly (its PrecisionMode bit set) or may match part of the value. Bits, in the
    /// order the search builds its clauses (no caller shows numbers): 1 name, 2 barcode,
    /// 4 pinyin, 8 product SN, 16 product number, 32 mnemonic code.
    /// </summary>
    [Serializable]
    public class SearchProductOptionsByKeyword : SearchProductOptions
    {
        private const int NamePrecision = 1;
        private const int BarcodePrecision = 2;
        private const int PinyinPrecision = 4;
        private const int ProductSNPrecision = 8;
        private const int ProductNoPrecision = 16;
        private const int MnemonicCodePrecision = 32;

        public int PrecisionMode { get; set; }
        public bool EnableSearchName { get; set; }
        public bool EnableSearchBarcode { get; set; }
        public bool EnableSearchPinyin { get; set; }
        public bool EnableSearchProductSN { get; set; }
        public bool EnableSearchProductNo { get; set; }
        public bool EnableSearchMnemonicCode { get; set; }

        public bool SearchNameUsePrecision() { return (PrecisionMode & NamePrecision) != 0; }
        public bool SearchBarcodeUsePrecision() { return (PrecisionMode & BarcodePrecision) != 0; }
        public bool SearchPinyinUsePrecision() { return (PrecisionMode & PinyinPrecision) != 0; }
        public bool SearchProductSNUsePrecision() { return (PrecisionMode & ProductSNPrecision) != 0; }
        public bool SearchProductNoUsePrecision() { return (PrecisionMode & ProductNoPrecision) != 0; }
        public bool SearchMnemonicCodeUsePrecision() { return (PrecisionMode & MnemonicCodePrecision) != 0; }

        /// <summary>
        /// Options for finding products to sell: every field searched, enabled products only, and
        /// PrecisionMode left 0 for the caller to choose.
        /// </summary>
        public static SearchProductOptionsByKeyword GetKeywordSaleRangeOptions()
        {
            return new SearchProductOptionsByKeyword
            {
                EnableSearchName = true,
                EnableSearchBarcode = true,
                EnableSearchPinyin = true,
                EnableSearchProductSN = true,
                EnableSearchProductNo = true,
                EnableSearchMnemonicCode = true
            };
        }

        /// <summary>
        /// A copy the caller may change without touching the original; null gives null.
        /// </summary>
        public static SearchProductOptionsByKeyword Clone(SearchProductOptionsByKeyword options)
        {
            return options == null ? null : (SearchProductOptionsByKeyword)options.MemberwiseClone();
        }
    }
}
