using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.PaymentModule.ViewModel.FastScanCouponCode;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The coupon and refund requests the module answers besides the payment: the fast coupon scan
    /// (FastScanCouponEvent: the cart's coupon button, the restaurant's coupon dishes), the list of the
    /// consumed coupons to give back (RequestFastConsumeCouponListViewEvent, the payment page's coupon refund)
    /// and a third-party payment refunded by its order number (RequestThirdPaymentRefundEvent, a booking's
    /// deposit). Their windows are opened in ModuleMain.PaymentPage.cs.
    /// </summary>
    public partial class ModuleMain
    {
        /// <summary>The key the aggregate coupon scan is mapped under (AggregateConsumptionCouponTypeItemViewModel).</summary>
        internal const string AggregateConsumptionScanKey = AggregateConsumptionCouponTypeItemViewModel.FastCouponScanKey;

        private void SubscribeRequests()
        {
            new FastScanCouponEvent().AddEventHandler(FastScanCouponHandler, ThreadOption.PublisherThread, true);
            new RequestFastConsumeCouponListViewEvent().AddEventHandler(FastConsumeCouponListHandler, ThreadOption.PublisherThread, true);
            new RequestThirdPaymentRefundEvent().AddEventHandler(ThirdPaymentRefundHandler, ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// A scanned code (ScanCode) is checked and consumed at once by the aggregate scan; without one the
        /// fast coupon scan window opens over the caller. UseFastConsume left open is the store's setting
        /// 券扫码下单 (CouponUserFastConsume). IsSuccess: a coupon was consumed.
        /// </summary>
        internal void FastScanCouponHandler(FastScanCouponEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            var useFastConsume = args.UseFastConsume ?? InstanceFactory.Current.GetInstance<ISystemSettingRepository>().EqualsValue(SystemSettingKey.CouponUserFastConsume, "1", "0");
            if (string.IsNullOrWhiteSpace(args.ScanCode))
            {
                args.IsSuccess = ShowFastScanCouponWindow(args, useFastConsume);
                return;
            }
            IFastCouponScan scan;
            int quantity;
            string msg;
            var code = args.ScanCode.Replace(" ", "");
            args.IsSuccess = CheckFastCoupon(code, useFastConsume, out scan, out quantity, out msg) && scan.OnScan(args, code, quantity, out msg);
            if (!args.IsSuccess && !string.IsNullOrEmpty(msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(args);
                messageController.Alert(msg);
            }
        }

        /// <summary>
        /// The check of a scanned code by the aggregate scan (its origin asked of the coupon service, then the
        /// scan of that origin): true with the uses to consume, else false with the reason.
        /// </summary>
        internal static bool CheckFastCoupon(string code, bool useFastConsume, out IFastCouponScan scan, out int quantity, out string msg)
        {
            quantity = 0;
            var aggregateScan = InstanceFactory.Current.GetInstance<IFastCouponScan>(AggregateConsumptionScanKey, true) as AggregateConsumptionFastCouponScan;
            scan = aggregateScan;
            if (aggregateScan == null)
            {
                msg = "未找到处理器实现！".Localize();
                return false;
            }
            aggregateScan.UseFastConsume = useFastConsume;
            aggregateScan.Init(CouponPaySwitches());
            string couponName;
            return aggregateScan.BeforeScan(code, out couponName, out quantity, out msg);
        }

        /// <summary>The third-party coupon pay switches a scan can consume with (those of PaySubNumber 2 aside, as the scan window lists them).</summary>
        internal static List<CouponPaySwitch> CouponPaySwitches()
        {
            return InstanceFactory.Current.GetInstance<IPaymentRepository>().GetAllCommonCouponPay(false)?.Where(o => o.PaySubNumber != 2).ToList() ?? new List<CouponPaySwitch>();
        }

        /// <summary>
        /// The consumed coupons of the order are listed; those the cashier gives back there (each passing the
        /// caller's check) come back in CancelThirdCouponInfos and CancelPromotionCoupons.
        /// </summary>
        internal void FastConsumeCouponListHandler(RequestFastConsumeCouponListViewEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            ShowFastConsumeCouponList(args);
        }

        /// <summary>IsSuccessful: the payment of the order number was refunded by its payment service.</summary>
        internal void ThirdPaymentRefundHandler(RequestThirdPaymentRefundArgs args)
        {
            if (args == null)
            {
                return;
            }
            string msg;
            args.IsSuccessful = RefundThirdPayment(args.LocalOrderNo, args.TotalAmount, out msg);
        }

        /// <summary>
        /// Refunds the amount of a third-party payment, found by the local order number it was paid under,
        /// through the unified payment refund; false with the service's reason when it is refused.
        /// </summary>
        internal static bool RefundThirdPayment(string localOrderNo, decimal totalAmount, out string msg)
        {
            var refunded = ThirdPayServicesFactory.Create().UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
            {
                localOrderNo = localOrderNo,
                totalAmount = totalAmount
            }, 30 * 1000, out msg);
            if (!refunded)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("三方支付退款失败，单号：{0}，金额：{1}，{2}", localOrderNo, totalAmount, msg));
            }
            return refunded;
        }
    }
}
