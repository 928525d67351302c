/*
 * Shows the recharge guider selector in a wider 1366x768 Windows Forms page bound to a view model
 * the caller provides.
 */
using PosTouch.ViewModels;
using System.Drawing;
using System.Windows.Forms;
using PosTouch.Views.ChildViews.Recharges;

namespace PosTouch.Views.Pages
{
    class RechargeGuiderSelectorPage : BaseWinFormPage<RechargeGuiderSelectorView>
    {
        /// <summary>
        /// Init Page
        /// </summary>
        public RechargeGuiderSelectorPage(RechargeGuiderSelectorViewModel viewModel) : base(true)
        {
            FormSize = new Size(1366, 768);
            WindowState = FormWindowState.Normal;
            // The caller keeps its reference, so state changed through the page shows on that same
            // instance.
            PageViewModel = viewModel;
        }
        public override RechargeGuiderSelectorView RenderPageView()
        {
            return new RechargeGuiderSelectorView();
        }
    }
}
