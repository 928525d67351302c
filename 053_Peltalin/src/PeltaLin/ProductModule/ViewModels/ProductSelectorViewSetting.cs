/*
 * Holds boolean switches for a product selector view; every property defaults to true, so a new
 * instance starts with all options enabled until a caller clears some.
 */
using PeltaLin.Persistence;

namespace PeltaLin.ProductModule.ViewModels {
    public class ProductSelectorViewSetting {
        public bool EnableCategoryHideFromClient { get; set; } = true;
        public bool EnableShowMultistageCategory { get; set; } = true;
        public bool EnableMergeMultiSpecProduct { get; set; } = true;
        public bool EnableShowCreateProductNode { get; set; } = true;
        public bool EnableShowPromotionComboNode { get; set; } = true;
        public bool EnableShowPassProductCategoryNode { get; set; } = true;
        public bool EnableShowCreateCategoryNode { get; set; } = true;
        public bool EnableShowNullBarcodeProductNode { get; set; } = true;
        public bool EnableSearchBoxClickToSearchView { get; set; } = true;
        /// <summary>
        /// These two search switches follow the same rule: plain settable values with no checks
        /// between them.
        /// </summary>
        public bool SearchPromotionComboEnabled { get; set; } = true;
        public bool SearchPassProductEnabled { get; set; } = true;
    }
}
