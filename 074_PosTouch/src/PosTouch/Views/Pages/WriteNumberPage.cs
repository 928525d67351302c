/*
 * Shows the write-number layout for card devices with a WriteNumberViewModel it creates itself, in
 * a 1024×768 form.
 */
using PosTouch.ViewModels.CardDevices;
using PosTouch.Views.ChildViews.CardDevices;

namespace PosTouch.Views.Pages
{
    internal class WriteNumberPage : BaseWinFormPage<WriteNumberLayout>
    {
        public WriteNumberPage() : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            // Follows ShoppingcartPage.Current's window state, or opens maximized when there is no
            // current shopping-cart page.
            WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Maximized;
            PageViewModel = new WriteNumberViewModel();
        }

        public override WriteNumberLayout RenderPageView()
        {
            return new WriteNumberLayout();
        }
    }
}
