using PosTouch.Views.ChildViews.ChineseFoodPage;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 点餐商品选择界面
    /// </summary>
    class OpenTableProductPage : BaseWinFormPage<ElementHostView>
    {
        public OpenTableProductPage(PosTouch.ViewModels.ChineseFoodPage.OpenTableProductViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(600, 600);
            // Mirrors the shopping-cart page's window state so this window opens maximized or
            // normal to match it; when no cart page exists, Current is null and the state falls
            // back to Normal.
            this.WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Builds a new WPF view on each call, wrapped in an ElementHostView so it can sit
            // inside the Windows Forms page.
            return new ElementHostView(new PosTouch.Views.ChildViews.ChineseFoodPage.OpenTableProductView());
        }
    }
}
