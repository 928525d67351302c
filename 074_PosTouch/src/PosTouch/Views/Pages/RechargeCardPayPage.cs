/*
 * Hosts the RechargeCardPay view in a 400 by 478 WinForms page in normal window state, with the
 * given RechargeCardPayViewModel stored as page view model.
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

    /// <summary>
    /// RechargeCard 窗口页
    /// </summary>
    class RechargeCardPayPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// RechargePayPage and RechargeShoppingCardPayPage take the same view model type but render
        /// other views, at heights of 508 and 588.
        /// </summary>
        public RechargeCardPayPage(RechargeCardPayViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(400, 478);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new RechargeCardPay());
        }
    }
}
