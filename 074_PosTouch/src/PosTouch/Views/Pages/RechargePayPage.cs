/*
 * Hosts the RechargePay view in a 400 by 508 WinForms page in normal window state, storing the
 * given RechargeCardPayViewModel as its page view model.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.Customers.RechargeCard;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.Customers.RechargeCard;
    using PosTouch.Views.ChildViews.Customers.RechargeCard.Pay;

    using System.Drawing;
    using System.Windows.Forms;

    class RechargePayPage : BaseWinFormPage<ElementHostView>
    {
        public RechargePayPage(RechargeCardPayViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(400, 508);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // A new RechargePay view is created on every call.
            return new ElementHostView(new RechargePay());
        }
    }
}
