using System.Windows.Forms;
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.Products.TemporaryProduct;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// The temporary dish dialog (AddTemporaryProductView over TemporaryProductViewModel): its form closes
    /// with OK once the dish is saved.
    /// </summary>
    class AddTemporaryProductPage : BaseWinFormPage<ElementHostView>
    {
        public AddTemporaryProductPage(TemporaryProductViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(600, 520);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new AddTemporaryProductView());
        }
    }
}
