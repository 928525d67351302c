using System.Windows.Forms;
using PosTouch.ViewModels.PrePaidCard.PrePaidCardBuyLog;
using PosTouch.Views.ChildViews.PrePaidCard.PrePaidCardBuyLog;

namespace PosTouch.Views.Pages
{
    /// <summary>The detail of a prepaid card sale, a 1024 by 768 dialog like the card refund page.</summary>
    internal class PrePaidCardBuyLogPage : BaseWinFormPage<ElementHostView>
    {
        public PrePaidCardBuyLogPage(PrePaidCardBuyLogViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PrePaidCardBuyLogView());
        }
    }
}
