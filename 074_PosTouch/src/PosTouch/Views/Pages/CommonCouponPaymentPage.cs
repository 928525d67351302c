/*
 * Derives from BaseWPFPage instead of the WinForms base: it enables back navigation, sizes a
 * 560x640 normal window, links the model back to this page through CurrentPage, and picks
 * CommonCouponView through a data template selector rather than a render override.
 */
using System.Windows;
using PosTouch.ViewModels.Payments;
using PosTouch.Views.ChildViews.PaymentViews;

namespace PosTouch.Views.Pages
{
    internal class CommonCouponPaymentPage : BaseWPFPage
    {
       
        public CommonCouponPaymentPage(CommonCouponPaymentViewModel model)
        {
            EnableBack = true;
            WindowSize = new System.Windows.Size(560, 640);
            WindowState = WindowState.Normal;

            PageViewModel = model;
            model.CurrentPage = this;
            PageViewSelector = new WPFViewDataTemplateSelector<CommonCouponView>();
        }


    }
}
