using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What the shoppingcart module's combo (package) editor keeps of a chosen product beside the
    /// product and quantity: the chosen attributes (flavours), the replacement product's uid and
    /// the quantity in the product's order unit.
    /// </summary>
    public partial class PackageProductEditorResultItem
    {
        public decimal TicketUnitQuantity { get; set; }

        public long ReplaceProductUid { get; set; }

        public List<ProductAttribute> Attributes { get; set; }

        /// <summary>
        /// The product sold for this choice: the replacement product, else the combo product,
        /// else the product of ProductUid as stored.
        /// </summary>
        public Product GetProduct()
        {
            if (ReplaceProduct != null)
            {
                return ReplaceProduct;
            }
            if (ReplaceProductUid != 0)
            {
                return InstanceFactory.Current.GetInstance<IProductRepository>()?.GetProductByUId(ReplaceProductUid);
            }
            return PromotionComboProduct?.Product ?? InstanceFactory.Current.GetInstance<IProductRepository>()?.GetProductByUId(ProductUid);
        }
    }

    public partial class PromotionComboProduct
    {
        /// <summary>
        /// The product's units (the combo editor converts a quantity into the order unit); null
        /// when the product has none.
        /// </summary>
        public IEnumerable<ProductUnitExchange> ProductUnitExchanges { get; set; }
    }

    public partial class PromotionCombo
    {
        /// <summary>
        /// 1 when the cashier may change the quantity of this required combo product.
        /// </summary>
        public int IsCanModifyQuantity { get; set; }
    }

    public partial class PromotionOptionPackage
    {
        /// <summary>
        /// The package's products are chosen by option (each choice is one option of the
        /// package's option quantity) rather than by quantity.
        /// </summary>
        public bool IsSelectByOption { get; set; }
    }

    public partial class ProductUnitExchange
    {
        /// <summary>
        /// 1 for the unit a product is ordered (and ticketed) in.
        /// </summary>
        public int IsTicket { get; set; }

        public bool IsBaseUnit()
        {
            return IsBase == 1;
        }
    }

    public partial class V_Ticket
    {
        /// <summary>
        /// The restaurant cart's flag that hides the fast coupon input of its editor bar.
        /// </summary>
        public bool IsLorroDor { get; set; }
    }

    public partial class PassProduct
    {
        /// <summary>
        /// The product a pass product promotion belongs to (PassProductPromotion.productUid).
        /// </summary>
        public long Productuid { get; set; }
    }

    public partial class PromotionProductSelectionRule
    {
        /// <summary>
        /// Every product may be chosen (the shoppingcart module's redemption editor adds a product
        /// by itself only when the rule names exactly one).
        /// </summary>
        public bool IncludeAll { get; set; }
    }
}
