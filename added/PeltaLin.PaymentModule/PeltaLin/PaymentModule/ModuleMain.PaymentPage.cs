using System;
using System.Collections.Generic;
using System.Windows.Interop;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.ViewModel.FastScanCouponCode;
using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment page of a request: the module's checkout window (044 Views/PaymentPage) over the
    /// caller's window; the window attaches its controller, loads the page and closes it
    /// (PaymentWindowBase), and the cashier pays there. The coupon windows of the module's requests
    /// (ModuleMain.Requests.cs) are opened here too.
    /// </summary>
    public partial class ModuleMain
    {
        partial void ShowPaymentPage(IntPtr owner, PaymentPageViewModel pageViewModel)
        {
            var page = new PaymentPage();
            page.SetPageData(pageViewModel);
            if (owner != IntPtr.Zero)
            {
                new WindowInteropHelper(page).Owner = owner;
            }
            page.ShowDialog();
        }

        /// <summary>
        /// The fast coupon scan (FastScanCouponCodeViewModel: the aggregate, PeltaLin and ObbeVan tabs and one per
        /// third-party coupon pay switch) over the caller's window; true when a coupon was consumed there.
        /// </summary>
        private bool ShowFastScanCouponWindow(FastScanCouponEventArgs args, bool useFastConsume)
        {
            var viewModel = new FastScanCouponCodeViewModel();
            viewModel.LoadCouponTypes(useFastConsume, false);
            var window = new FastScanCouponCodeWindow(viewModel);
            window.SetOwner(args);
            window.ShowDialog();
            return window.IsConsumed;
        }

        /// <summary>
        /// The consumed coupons of the order (FastConsumeCouponListViewModel, the caller's checks on each coupon
        /// given back) over the caller's window; the coupons given back there are handed back.
        /// </summary>
        private void ShowFastConsumeCouponList(RequestFastConsumeCouponListViewEventArgs args)
        {
            var viewModel = new FastConsumeCouponListViewModel(args.ThirdCouponInfos ?? new List<ThirdCouponInfo>(), args.PromotionCoupons ?? new List<PendingOrderPromotionCouponCost>())
            {
                CheckThirdCouponInfosOnCanceling = args.CheckThirdCouponInfosOnCanceling,
                CheckPromotionCouponsOnCanceling = args.CheckPromotionCouponsOnCanceling
            };
            var window = new FastConsumeCouponListWindow(viewModel);
            if (args.Owner != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = args.Owner;
            }
            window.ShowDialog();
            List<ThirdCouponInfo> cancelThirdCouponInfos;
            List<PendingOrderPromotionCouponCost> cancelPromotionCoupons;
            viewModel.GetCancelCoupons(out cancelThirdCouponInfos, out cancelPromotionCoupons);
            args.CancelThirdCouponInfos = cancelThirdCouponInfos;
            args.CancelPromotionCoupons = cancelPromotionCoupons;
        }
    }
}
