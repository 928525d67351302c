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
        private readonly PosTouch.ViewModels.ChineseFoodPage.OpenTableProductViewModel model;

        public OpenTableProductPage(PosTouch.ViewModels.ChineseFoodPage.OpenTableProductViewModel model) : base(true)
        {
            this.model = model;
            FormSize = new System.Drawing.Size(600, 600);
            // Mirrors the shopping-cart page's window state so this window opens maximized or
            // normal to match it; when no cart page exists, Current is null and the state falls
            // back to Normal.
            this.WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Normal;
        }

        // OpenTableProductView is a window opened with its view model (it cannot sit in an element
        // host): going to this page shows it as a dialog and puts no form on the page stack.
        public override bool GoPage(IViewLocator viewLocator, System.Collections.Generic.Stack<IPage> pages)
        {
            ViewLocator = viewLocator;
            new PosTouch.Views.ChildViews.ChineseFoodPage.OpenTableProductView(model).ShowDialog();
            return false;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView();
        }
    }
}
