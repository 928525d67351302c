/*
 * Opens the promotion coupon layout with a newly created view model, and matches its window state
 * to the shopping cart page when one exists.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.ShoppingCard;
using PosTouch.Views.ChildViews.ShoppingCard;
using System.Drawing;

namespace PosTouch.Views.Pages
{
    class PromotionCouponPage:BaseWinFormPage<PromotionCouponLayout>
    {
        public PromotionCouponPage():base(true)
        {
            FormSize = new Size(1024, 768);
            // If ShoppingcartPage.Current is null, the page opens maximized.
            WindowState = ShoppingcartPage.Current?.WindowState ?? FormWindowState.Maximized;
            PageViewModel = new PromotionCouponViewModel();
        }

        public override PromotionCouponLayout RenderPageView()
        {
            return new PromotionCouponLayout();
        }
    }
}
