using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Products.ProductEditor;
using PosTouch.Views.ChildViews.Products.ProductEditor;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// The product editor dialog (the goods-in screen's "no product found" creates a product here):
    /// OrdinaryProductView over a new ProductEditorViewModel. Held in no part: written from its
    /// caller (NoGoodsFoundViewModel) and its view.
    /// </summary>
    internal class ProductEditorPage : BaseWinFormPage<OrdinaryProductView>
    {
        public ProductEditorPage() : base(true)
        {
            FormSize = new Size(1366, 708);
            WindowState = FormWindowState.Normal;
            PageViewModel = new ProductEditorViewModel { CurrentPage = this };
        }

        public override OrdinaryProductView RenderPageView()
        {
            return new OrdinaryProductView();
        }
    }
}
