/*
 * Hosts the product pack view in a 560x480 WinForms page in normal window state. The constructor
 * creates its ProductPackViewModel, and RenderPageView wraps a new ProductPackView in an
 * ElementHostView.
 */
using System.Windows;

namespace PosTouch.Views.Pages
{
    class ProductPackPage : BaseWinFormPage<ElementHostView>
    {
        public ProductPackPage() : base(true)
        {
            this.FormSize = new System.Drawing.Size(560, 480);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.PageViewModel = new ViewModels.Products.ProductPackViewModel();
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new ChildViews.Products.Pack.ProductPackView());
        }
    }
}
