/*
 * Hosts the RechargeShoppingCardPay view in a 400 by 588 WinForms page in normal window state,
 * storing the given RechargeCardPayViewModel as page view model.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.Customers.RechargeCard;
    using PosTouch.Views.ChildViews.Customers.RechargeCard.Pay;

    using System.Drawing;
    using System.Windows.Forms;

    class RechargeShoppingCardPayPage : BaseWinFormPage<ElementHostView>
    {
        public RechargeShoppingCardPayPage(RechargeCardPayViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(400, 588);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call wraps a fresh RechargeShoppingCardPay in an ElementHostView.
            return new ElementHostView(new RechargeShoppingCardPay());
        }
    }
}
