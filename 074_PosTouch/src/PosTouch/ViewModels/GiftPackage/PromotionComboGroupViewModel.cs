/*
 * Turns a promotion combo group into a selectable gift platter node by copying its combo price,
 * name and default image path into the base node's properties at construction.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.GiftPackage
{
    public class PromotionComboGroupViewModel : GiftPlatterProductNodeViewModel
    {

        public PromotionComboGroupViewModel(PromotionComboGroup group, GiftPlatterSelectorViewModel parentViewModel)
            : base(parentViewModel)
        {
            Group = group;
            Price = group.comboPrice;
            ProductName = group.comboName;
            ProductImagePath = group.defaultImagePath;
        }
        internal PromotionComboGroup Group
        {
            get;
            private set;
        }

        internal override void LoadProductImage()
        {
            // Builds the image from the path set in the constructor, passing both flags as true to
            // the image lookup.
            base.ProductImage = PeltaLin.Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(ProductImagePath, true, true);
        }
    }
}
