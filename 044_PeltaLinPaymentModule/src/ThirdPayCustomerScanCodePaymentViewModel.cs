/*
 * Shows a QR code for a customer-scan payment and then waits for the payment result. DoPay calls
 * the base pay step and, on success, fetches the QR image from the IQRCCodePayment on the UI
 * dispatcher, recording a start tick once the image is set. DoPayWaiting later subtracts that tick
 * at success to report time to payment. Payments that do not implement IPollingPayment are polled
 * in a loop every 500 ms until success, two consecutive Error statuses, or a cancel flag that
 * DoCancelPay sets. Polling payments get a single Wait call instead. Cancel and Reset clear the
 * image so the next attempt starts without one.
 */
using System;
using System.Windows.Media;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Windows;
using PeltaLin.PaymentModule.Implementations;
using System.Windows.Threading;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    ///     客户扫码付款
    /// </summary>
    public class ThirdPayCustomerScanCodePaymentViewModel : PaymentViewModel
    {
        #region 私有变量

        /// <summary>
        /// Backing field for QRCodeImage. It is written only through the property setter so that
        /// each change raises a notification for binding.
        /// </summary>
        private ImageSource _qrCodeImage;
        /// <summary>
        /// Tick taken once the QR image has been set. DoPayWaiting subtracts it from the success
        /// tick to report KPI 21, so it keeps its earlier value until a new image is shown.
        /// </summary>
        private ulong ulBeginMills;
        /// <summary>
        /// Set by DoCancelPay and read by the non-polling waiting loop after each unsuccessful
        /// Wait. DoPay clears it at the start of every attempt.
        /// </summary>
        private bool _callCancle;

        #endregion

        #region 构造函数

        /// <summary>
        /// Picks the payment icon from the payment code. Wechat and Alipay are checked first, so a
        /// config flagged IsPeltaLinPay only gets the third icon when the code matches neither.
        /// </summary>
        public ThirdPayCustomerScanCodePaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            if (PaymentCode == (int)PaymentCodes.ThirdPayCustomerScanCode_WeChat)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Wechat.png";
            }
            else if (PaymentCode == (int)PaymentCodes.ThirdPayCustomerScanCode_Alipay)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Alipay.png";
            }
            else if (payment.PaymentConfig?.IsPeltaLinPay ?? false)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Peltalin.png";
            }
        }

        #endregion

        #region 属性
        public ImageSource QRCodeImage
        {
            get
            {
                return _qrCodeImage;
            }

            private set
            {
                _qrCodeImage = value;
                RaiseNotifyPropertyChanged("QRCodeImage");
            }
        }
        #endregion

        #region ThirdPayment相关
        /// <summary>
        /// Left empty because this view model reports its own timings from DoPay (KPI 22) and
        /// DoPayWaiting (KPI 21).
        /// </summary>
        protected internal override void StartDoPayDataReport()
        {
        }

        protected internal override void EndDoPayDataReport()
        {

        }

        protected internal override bool DoPay()
        {
            // Payments that cannot supply a QR code fail here, before the base pay step runs.
            IQRCCodePayment scanCodeCustommerPayment = Payment as IQRCCodePayment;
            if (scanCodeCustommerPayment == null)
            {
                return false;
            }
            // Cleared so that a cancel from an earlier attempt does not end the waiting loop of
            // this one.
            _callCancle = false;
            if (!(Payment is IPollingPayment))//兼容所有老的
            {
                // Taken before base.DoPay, so KPI 22 covers both the pay request and the QR
                // generation.
                var beginTime = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                var ret = base.DoPay();
                if (ret)
                {
                    var app = Application.Current.Dispatcher;
                    if (app != null)
                    {
                        // The image is fetched on the dispatcher at Background priority, so DoPay
                        // returns before the QR code exists. ulBeginMills is only updated once
                        // this callback runs.
                        app.BeginInvoke(new Action(() =>
                        {
                            QRCodeImage = scanCodeCustommerPayment.GetQRCCodeForWPF();

                            // For example, beginTime 1000 and endTime 1350 report 350.
                            var endTime = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                            //二维码生成准备完成
                            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Kpi_TechnologyIndex22, (long)(endTime - beginTime));

                            ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();

                        }), DispatcherPriority.Background);
                    }
                }
                else
                {
                    // A failed pay request clears any image left from an earlier attempt.
                    QRCodeImage = null;
                }
                return ret;
            }
            else
            {
                var beginTime = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                var ret = base.DoPay();
                if (ret)
                {
                    // Only fetches when no image is shown, so a repeated DoPay keeps the current
                    // code and its start tick. Reset and a successful cancel set the image to
                    // null, which lets the next attempt fetch a fresh one.
                    if (QRCodeImage == null)
                    {
                        var app = Application.Current.Dispatcher;
                        if (app != null)
                        {
                            app.BeginInvoke(new Action(() =>
                            {

                                QRCodeImage = scanCodeCustommerPayment.GetQRCCodeForWPF();
                                {
                                    // If GetQRCCodeForWPF yields null, neither KPI 22 nor
                                    // ulBeginMills is updated.
                                    if (QRCodeImage != null)
                                    {
                                        var endTime = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                                        //二维码生成准备完成
                                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Kpi_TechnologyIndex22, (long)(endTime - beginTime));

                                        ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                                    }
                                }
                            }), DispatcherPriority.Normal);
                        }
                    }
                }
                return ret;
            }
        }

        protected internal override bool DoPayWaiting()
        {
            IQRCCodePayment scanCodeCustommerPayment = Payment as IQRCCodePayment;
            if (scanCodeCustommerPayment == null)
            {
                return false;
            }
            // Stays false if the loop throws; the exception is logged and false is returned.
            bool result = false;
            if (!(Payment is IPollingPayment))//兼容所有老的
            {
                try
                {
                    bool resultIfAny = false;

                    // Counts consecutive Error statuses, and any other non-success status resets
                    // it. For example, Error, Waiting, Error keeps polling with the count at 1,
                    // while Error, Error stops with false.
                    int continuouConsecutiveTimeout = 0;
                    while (!resultIfAny)
                    {
                        // PayStatus is copied after every call so the view always shows the latest
                        // status of the payment.
                        resultIfAny = scanCodeCustommerPayment.Wait(new Action<ProgressStep>(ShowProgressStep));
                        PayStatus = scanCodeCustommerPayment.PayStatus;
                        if (resultIfAny)
                        {
                            continuouConsecutiveTimeout = 0;
                            var doPayEndTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                            // For example, a success tick of 5000 with ulBeginMills at 2000
                            // reports 3000.
                            var totalTime = doPayEndTick - ulBeginMills;
                            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Kpi_TechnologyIndex21, (long)totalTime);
                            result = true;
                            break;
                        }
                        else
                        {
                            //调用支付插件失败.支付失败
                            if (scanCodeCustommerPayment.PayStatus == PayStatus.Error)
                            {
                                continuouConsecutiveTimeout++;
                                if (continuouConsecutiveTimeout >= 2)// 支付超时 而且是首次超时,两次 再返回数据轮询失败
                                {
                                    result = false;
                                    break;
                                }
                            }
                            else
                            {
                                continuouConsecutiveTimeout = 0;
                            }
                        }

                        // Cancel is noticed only after the current Wait returns unsuccessfully,
                        // and before the 500 ms pause.
                        if (_callCancle)
                        {
                            result = false;
                            break;
                        }

                        System.Threading.Thread.Sleep(500);
                    }
                    // Runs on every normal loop exit (success, repeated error or cancel), but not
                    // when an exception skips to the catch.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        QRCodeImage = null;
                    }), DispatcherPriority.Background);
                }
                catch (Exception ex)
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取支付结果失败！", ex);
                }
            }
            else
            {
                try
                {
                    // The polling payment handles waiting itself, so the result is simply what
                    // this one call returns.
                    result = scanCodeCustommerPayment.Wait(new Action<ProgressStep>(ShowProgressStep));
                    PayStatus = scanCodeCustommerPayment.PayStatus;

                    // The metric is keyed on PayStatus.Paid and not on the Wait return
                    // value.
                    if (PayStatus == PayStatus.Paid)
                    {
                        var doPayEndTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                        var totalTime = doPayEndTick - ulBeginMills;
                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Kpi_TechnologyIndex21, (long)totalTime);
                    }
                }
                catch (Exception ex)
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取支付结果失败！", ex);
                }
            }

            return result;
        }

        protected internal override bool DoCancelPay()
        {
            // The cancel flag is set whether or not the base cancel succeeds, so the waiting loop
            // stops either way. The image is cleared only when the cancel succeeds.
            var ok = base.DoCancelPay();
            if (ok)
            {
                _callCancle = true;
                QRCodeImage = null;
                return true;
            }
            else
            {
                _callCancle = true;
                return false;
            }
        }

        internal override void Reset()
        {
            base.Reset();
            // Clearing after the base reset lets the polling path in DoPay fetch a new QR code on
            // the next attempt.
            QRCodeImage = null;
        }
        #endregion

        #region 重写基类
        /// <summary>
        /// Selection is refused with a localized message when the payment is exactly
        /// ThirdPayCustomerScanCode. Every other payment goes through the base selection.
        /// </summary>
        protected override bool OnSelectPayment()
        {
            if (Payment is ThirdPayCustomerScanCode)
            {
                Controller.ShowMessage(LocalizeExtensions.Localize("此客户端版本已经不兼容该支付旧通道，请联系我们！", "PeltaLin.PaymentModule"));
                return false;
            }
            else
            {
                return base.OnSelectPayment();
            }
        }
        #endregion
    }
}
