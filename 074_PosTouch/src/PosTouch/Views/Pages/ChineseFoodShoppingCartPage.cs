/*
 * Declares a 1024 by 768 page hosting ShoppingcartWPFLayout in an ElementHostView; it sets
 * CustomBackRender and, at construction, asks the current shopping cart view model to refresh its
 * order batch.
 */
using PosCheckout;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.WPFControls;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class ChineseFoodShoppingCartPage : BaseWinFormPage<ElementHostView>
    {
        public ChineseFoodShoppingCartPage()
            : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = FormWindowState.Normal;
            CustomBackRender = true;
            // The null-conditional call skips the refresh when ShoppingcartViewModel.Current is
            // null.
            ViewModels.ShoppingcartViewModel.Current?.RefreshOrderBatch();
        }

        public override ElementHostView RenderPageView() {
            return new ElementHostView(new ShoppingcartWPFLayout());
        }
    }
}
