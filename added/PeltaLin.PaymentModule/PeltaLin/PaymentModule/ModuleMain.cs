using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 【模块入口文件】 The payment module's entry (ModuleManager loads PeltaLin.PaymentModule.dll from the
    /// module list and calls Init). Held in no part: written from how the rest of the program reaches the
    /// payment screens. PosTouch and the other modules ask for a payment by raising
    /// StoreOrderRequestPaymentEvent (PaymentModuleProxy.CreateInstance, the appointment, ticket charge and
    /// customer recharge screens); this module answers it with the payment page of the order, built
    /// through PaymentViewControllerFactory, and reports back whether the order was paid.
    /// </summary>
    public partial class ModuleMain : PeltaLin.PluginManage.IModule
    {
        public bool Init()
        {
            new ApplicationEvent().AddEventHandler(
                InitModuleConfig,
                ThreadOption.PublisherThread,
                true,
                p => p.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        /// <summary>Nothing is kept between sessions, so there is nothing to reset.</summary>
        public bool Reset()
        {
            return true;
        }

        private void InitModuleConfig(ApplicationEventArgs obj)
        {
            // PaymentViewControllerFactory resolves the controller through the factory.
            InstanceFactory.Current.MapDelegate<PaymentViewController>(() => new PaymentViewController());
            MapServices();

            new StoreOrderRequestPaymentEvent().AddEventHandler(
                RequestPaymentHandler,
                ThreadOption.PublisherThread,
                true);
            // the coupon scan and coupon list, and a third-party payment refunded by its order number (ModuleMain.Requests.cs)
            SubscribeRequests();
            // the ticket history's abnormal tickets (ModuleMain.AbnormalTickets.cs)
            AbnormalTicketEvent.Instance.AddEventHandler(OpenAbnormalTickets, ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// The module's services, mapped once the application is initialized (before the selling page
        /// and its coupon scans open); an earlier mapping is kept.
        /// </summary>
        internal static void MapServices()
        {
            // The touch (碰一下) pay service the scan-code pay pages ask for (the device SDK is a stand-in: no device).
            InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Domain.Services.IAlipayTouchPaymentService>(() => new PeltaLin.Domain.Services.Implementations.AlipayTouchPaymentService());
            // The module's payment and third-party coupon services its pay pages and coupon checks resolve.
            InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Domain.Services.IPaymentServices>(() => new PeltaLin.PaymentModule.Implementations.PaymentServices());
            InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Domain.Objects.IThirdPartyCouponServices>(() => new PeltaLin.PaymentModule.Models.Payments.ThirdPartyCouponServices());
            // The store coupons' check, use and payments the cart's coupon scan and the custom-code coupon editor resolve.
            InstanceFactory.Current.MapDelegateIfNotExit<IPeltaLinCouponFastConsume>(() => new PeltaLin.PaymentModule.Implementations.PeltaLinCouponFastConsume());
            // The fast coupon scan of any coupon's origin (the aggregate tab of the scan window, a code scanned in directly).
            InstanceFactory.Current.MapDelegateIfNotExit<IFastCouponScan>(() => new PeltaLin.PaymentModule.ViewModel.FastScanCouponCode.AggregateConsumptionFastCouponScan(), AggregateConsumptionScanKey);
            // The payment page's settings (print mode ...) the settings view model saves and the refund and fast pay read.
            InstanceFactory.Current.MapDelegateIfNotExit<IPaymentSettingsService>(() => new PeltaLin.PaymentModule.Implementations.PaymentSettingsService());
            // The device framework's pay devices, by the name the device payments ask for ("PayDevice" + device type);
            // a device without its terminal (its library or its settings) is not enabled, and its payment says so.
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new GmcDevice(), PayDeviceKey(PayDeviceType.GMC));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new GmcTKDevice(), PayDeviceKey(PayDeviceType.GMC_TK));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new GmcJLKDevice(), PayDeviceKey(PayDeviceType.JLK));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new CBCDevice(), PayDeviceKey(PayDeviceType.CBCPOS));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new LKLPayDevice(), PayDeviceKey(PayDeviceType.LKLPay));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new AllinPayDevice(), PayDeviceKey(PayDeviceType.AllinPay));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new JLPayDevice(), PayDeviceKey(PayDeviceType.JLPay));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new IOOPOSDevice(), PayDeviceKey(PayDeviceType.IOOPOSDevice));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new YingRongDevice(), PayDeviceKey(PayDeviceType.YingRongDevice));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new OKCashierPayDevice(), PayDeviceKey(PayDeviceType.OK_CASHIER));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new LANDIAxPOSA8SDevice(), PayDeviceKey(PayDeviceType.LandiAxposA8S));
            InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new LianDiA8PayDevice(), PayDeviceKey(PayDeviceType.LianDiA8POS));
            // A device type no class serves has no terminal here (the payment list creates their payments for every order).
            foreach (PayDeviceType deviceType in Enum.GetValues(typeof(PayDeviceType)))
            {
                InstanceFactory.Current.MapDelegateIfNotExit<IPayDevice>(() => new UnavailablePayDevice(), PayDeviceKey(deviceType));
            }
        }

        /// <summary>The name a pay device is mapped under (LocalDevicePay, LocalScanCodeRecordPayment and UnionPay ask by it).</summary>
        private static string PayDeviceKey(PayDeviceType deviceType)
        {
            return "PayDevice" + deviceType;
        }

        /// <summary>
        /// Opens the payment (or refund) page of the requested order over the caller's window; the caller
        /// reads IsSuccessed (paid) afterwards. Without a context there is nothing to pay.
        /// </summary>
        internal void RequestPaymentHandler(StoreOrderRequestPaymentArgs args)
        {
            if (args == null || (args.Context == null && args.RefundContext == null))
            {
                return;
            }
            args.IsSuccessed = false;
            args.IsSuccessed = AnswerPaymentRequest(args.Entrance, args.Context, args.RefundContext, args.GetHandle());
        }

        /// <summary>
        /// The answer to a payment request: the page of the order (or of its refund) is shown over
        /// <paramref name="owner"/>; true when the order was paid (or refunded) there.
        /// </summary>
        internal bool AnswerPaymentRequest(PaymentEntrance entrance, PaymentCaculateContext context, IPaymentRefundCaculateContext refundContext, IntPtr owner)
        {
            var pageViewModel = context != null
                ? new PaymentPageViewModel(entrance, context)
                : new PaymentPageViewModel(entrance, refundContext);
            ShowPaymentPage(owner, pageViewModel);
            return pageViewModel.IsRefundMode ? pageViewModel.IsRefundSuccessful : pageViewModel.HasPaidSuccessfully;
        }

        // Shows the page and returns when it is closed (ModuleMain.PaymentPage.cs).
        partial void ShowPaymentPage(IntPtr owner, PaymentPageViewModel pageViewModel);
    }
}
