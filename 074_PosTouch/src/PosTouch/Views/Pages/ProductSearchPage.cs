/*
 * Hosts product search in a 560x728 page fixed to normal window state, binding the given
 * ProductSearchViewModel and returning a new ProductSearchView wrapped in an ElementHostView on
 * every render call.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Products.ProductSearch;
using PosTouch.Views.ChildViews.Products.ProductSearch;

namespace PosTouch.Views.Pages
{
    class ProductSearchPage : BaseWinFormPage<ElementHostView>
    {
        public ProductSearchPage(ProductSearchViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 728);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new ProductSearchView());
        }
    }
}
