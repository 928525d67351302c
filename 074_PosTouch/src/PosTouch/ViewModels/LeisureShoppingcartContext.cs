/*
 * Variant that keeps the base class's null checks and repository reload for product adds but calls
 * the form's leisure-specific add methods. Search, the no-barcode product and combos are inherited
 * unchanged.
 */
namespace PosTouch.ViewModels
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PosTouch.Views.Pages;

    public class LeisureShoppingcartContext : BaseIndustryVersionShoppingcartContext
    {
        public override void AddProductWithImageEntry(Product product)
        {
            var frmMain = ShoppingcartPage.frm;
            if (frmMain == null || product == null) return;
            product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(product.uId);
            // Hands the reloaded product to the leisure editor path instead of
            // AddProductWithTicketItemEditor.
            frmMain.AddProductWithTicketItemEditorForLeisure(product);
        }

        public override void AddProduct(Product product)
        {
            var frmMain = ShoppingcartPage.frm;
            if (frmMain == null || product == null) return;
            product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(product.uId);
            // Same guard and reload as the base method; only the form call differs.
            frmMain.AddProductForLeisure(product);
        }
    }
}
