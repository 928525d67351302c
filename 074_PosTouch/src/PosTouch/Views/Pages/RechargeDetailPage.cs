/*
 * WinForms page that shows recharge details by hosting RechargeDetailView in a 400x480 normal
 * window. The constructor links the RechargeDetailViewModel and the page to each other.
 */
using System.Drawing;
using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;
using PosTouch.ViewModels.Customers.RechargeCard;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 充值详情
    /// </summary>
    internal class RechargeDetailPage : BaseWinFormPage<ElementHostView>
    {
        public RechargeDetailPage(RechargeDetailViewModel model)
            : base(false)
        {
            FormSize = new Size(400, 480);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Customers.RechargeCard.RechargeDetailView());
        }
    }
}
