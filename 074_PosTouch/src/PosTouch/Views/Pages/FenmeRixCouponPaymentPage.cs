/*
 * Shows the coupon recharge view in a tall 560x800 normal-state page; the model passed in is a
 * FenmeRixCouponRechargeViewModel, and each render creates a new FenmeRixCouponRechargeView
 * wrapped in an ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Payments.PaymentViewModels;
using PosTouch.Views.ChildViews.PaymentViews;

namespace PosTouch.Views.Pages
{
    internal class FenmeRixCouponPaymentPage : BaseWinFormPage<ElementHostView>
    {
       
        public FenmeRixCouponPaymentPage(FenmeRixCouponRechargeViewModel model):base(true)
        {
            FormSize = new System.Drawing.Size(560, 800);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }


        public override ElementHostView RenderPageView()
        { 
            return new ElementHostView(new FenmeRixCouponRechargeView());
        }
    }
}
