/*
 * Tile for a promotion combo group. It copies the group's price, name, default image and
 * third-party SKU code into the base display fields. Either click sends a
 * PromotionComboGroupSelectedResult to the handler, carrying the group and its combo category uid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule
{
    public class PromotionComboGroupNodeViewModel : NodeViewModel
    {
        public PromotionComboGroup Group
        {
            get;
            private set;
        }

        public long? ComboCategoryUid
        {
            get;
            private set;
        }

        /// <summary>
        /// The group is dereferenced immediately, so a null group throws here. Group and
        /// ComboCategoryUid are set only in this constructor.
        /// </summary>
        public PromotionComboGroupNodeViewModel(PromotionComboGroup group, ProductSelector productSelector)
            : base(productSelector, ProductType.PromotionComboGroup)
        {
            this.Group = group;
            this.ComboCategoryUid = group.comboCategoryUid;
            this.sellPrice = group.comboPrice;
            this.productName = group.comboName;
            this.productImagePath = group.defaultImagePath;
            this.ComboCategoryUid = group.comboCategoryUid;
            this.Barcode = group.thirdPartySkuCode;
        }

        protected override void OnProductInfoClick(object state)
        {
            if (this.Group == null) return;
            if (this.ProductHandler != null)
            {
                // ProductEntry versus ImageEntry tells the handler which command fired.
                // ComboCategoryUid may be null when the group has none.
                this.ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.ProductEntry, new PromotionComboGroupSelectedResult
                {
                    NodeType = "PromotionComboGroup",
                    ComboCategoryUid = this.ComboCategoryUid,
                    PromotionComboGroup = this.Group
                });
            }
        }

        protected override void OnImageEntryClick(object state)
        {
            if (this.Group == null) return;
            if (this.ProductHandler != null)
            {
                this.ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.ImageEntry, new PromotionComboGroupSelectedResult
                {
                    NodeType = "PromotionComboGroup",
                    ComboCategoryUid = this.ComboCategoryUid,
                    PromotionComboGroup = this.Group
                });
            }
        }
    }
}
