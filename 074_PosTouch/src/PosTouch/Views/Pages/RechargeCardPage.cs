/*
 * Shows the recharge card view as a 1024 by 768 WinForms page in normal window state. It hosts
 * RechargeCardView through an ElementHostView, with the given view model as PageViewModel.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.Customers.RechargeCard;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.Customers.RechargeCard;

    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// RechargeCard 窗口页
    /// </summary>
    class RechargeCardPage : BaseWinFormPage<ElementHostView>
    {
        public RechargeCardPage(RechargeCardViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call builds a new RechargeCardView.
            return new ElementHostView(new RechargeCardView());
        }
    }
}
