using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// A promotion combo group picked on PosTouch's product selector, passed to a product input
    /// (IProductInput) as a product node: the node's product is the combo shown as a product
    /// (uid, name, price and image of the group), and Group is the combo itself.
    /// </summary>
    public class PromotionComboGroupViewModel : ProductNodeViewModel
    {
        public PromotionComboGroupViewModel(PromotionComboGroup group, ProductSelector productSelector)
            : base(BuildComboProduct(group), productSelector)
        {
            Group = group;
        }

        public PromotionComboGroup Group { get; private set; }

        private static Product BuildComboProduct(PromotionComboGroup group)
        {
            if (group == null)
            {
                return null;
            }
            return new Product
            {
                uId = group.uid,
                name = group.comboName,
                sellPrice = group.comboPrice,
                path = group.defaultImagePath,
                ShowInCategory = group.showInCategory
            };
        }
    }
}
