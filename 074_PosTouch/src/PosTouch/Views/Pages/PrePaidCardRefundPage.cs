/*
 * Hosts the prepaid card refund in a 1024x768 page kept in normal window state, bound to the
 * supplied PrePaidCardRefundViewModel; each render call builds a new PrePaidCardRefundView wrapped
 * in an ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.PrePaidCard.PrePaidCardRefund;
using PosTouch.Views.ChildViews.PrePaidCard.PrePaidCardRefund;

namespace PosTouch.Views.Pages
{
    internal class PrePaidCardRefundPage : BaseWinFormPage<ElementHostView>
    {
        public PrePaidCardRefundPage(PrePaidCardRefundViewModel model):base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PrePaidCardRefundView());
        }
    }
}
