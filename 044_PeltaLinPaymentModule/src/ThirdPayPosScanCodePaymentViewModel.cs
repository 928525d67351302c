/*
 * Drives a scan-code payment that can also identify the paying customer from the scanned code.
 * SearchScanCode trims the code and lets AlipayCustomerPayScanCode rewrite it and possibly load a
 * customer. SetScanCode then hands the code to the payment, and when asked, ScanCodeSetCustomer
 * looks up a guest or customer by the code and attaches it to the shared context, with dialogs run
 * through PeltalinApplication.Invoke. If a customer appears during the search where none existed
 * before, the remaining amount goes into RequestPayAmount and must be confirmed. DoPay maps
 * PayStatus to status text and ShowProgressStep answers password requests, while DoPay and
 * OnSelectPayment each refuse ThirdPayPosScanCode payments in the cases they check.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PeltaLin.PaymentModule
{
    public class ThirdPayPosScanCodePaymentViewModel : PaymentViewModel
    {
        public const string ENTRY_FAST_INPUT = "FastInput";

        /// <summary>
        /// Tick count stored by StartDoPayDataReport and subtracted in EndDoPayDataReport, so the
        /// start call must come first.
        /// </summary>
        private ulong ulBeginMills = 0;

        public ThirdPayPosScanCodePaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            // Checked in order: payment codes 13 and 11 first, then the config flag, then an
            // aggregate package's own flag. Anything else gets the generic mobile-pay image.
            if (PaymentCode == 13)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Wechat.png";
            }
            else if (PaymentCode == 11)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Alipay.png";
            }
            else if (payment.PaymentConfig?.IsPeltaLinPay == true)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Peltalin.png";
            }
            else if ((payment as Implementations.AggregatePaymentPackage) is Implementations.AggregatePaymentPackage aggregatePackage
                  && aggregatePackage.IsPeltaLinPay == true)
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Peltalin.png";
            }
            else
            {
                Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/MobilePay.png";
            }
            PayStatusDescription = "处理中，请稍后...".Localize();
        }

        public override string PaymentName
        {
            get
            {
                // Only payment codes 11 and 13 get the localized suffix appended to the base name.
                if (PaymentCode == 11
                    || PaymentCode == 13)
                {
                    return base.PaymentName + "被扫".Localize();
                }
                return base.PaymentName;
            }
        }

        #region ScanCodeQuery

        internal ScanCodeMatchCustomerViewModel ScanCodeMatchCustomerViewModel
        {
            get;
            private set;
        }

        public DateTime? LastSetScanCodeTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Leaves scanCode untouched when the channel does not recognise it. Otherwise the parse
        /// writes its output into scanCode. After a successful parse, the customer lookup runs
        /// behind a modal loading window. A customer found with a nonzero UId replaces the context
        /// customer, ignoring the message from ChangeCustomer, and the customer editor is
        /// refreshed.
        /// </summary>
        protected void AlipayCustomerPayScanCode(ref string scanCode)
        {
            string alipayUid;
            var channel = new AlipayChannelByScanCode("支付宝".Localize(), this.PaymentCode);
            if (!channel.IsChannel(scanCode))
            {
                return;
            }
            if (!channel.TryPraseNFCScanCode(scanCode, out alipayUid, out scanCode))
            {
                return;
            }
            LoadingWindow.ShowDialog(IntPtr.Zero, "正在查询会员信息，请稍后...".Localize(),
              () =>
              {
                  var customer = channel.GetCustomerByAlipayUid(alipayUid, this.Context.Customer);
                  if (customer != null && customer.UId != 0)
                  {
                      string msg;
                      this.Context.ChangeCustomer(customer, false, out msg);
                      this.PaymentPageViewModel.CustomerEditViewModel.Refresh();
                  }
                  return true;
              });
        }

        /// <summary>
        /// Static, so one lock and one busy flag serve every instance of this class.
        /// </summary>
        static object syncState = new object();
        static bool searching = false;

        /// <summary>
        /// Returns false at once while another search holds the flag. scanCode must not be null,
        /// because Trim is called on it.
        /// </summary>
        public virtual bool SearchScanCode(string scanCode, bool? enablePaySetCustomer = null)
        {
            lock (syncState)
            {
                if (searching)
                {
                    return false;
                }
                searching = true;
            }

            bool result = false;

            try
            {
                scanCode = scanCode.Trim();

                // Runs before the customer snapshot below, so a customer loaded in this step
                // counts as already present and does not trigger the confirmation.
                AlipayCustomerPayScanCode(ref scanCode);

                //用于检查设置前是否已经有会员
                bool payCustomerValidFirst = this.Context.Customer != null && this.Context.Customer.UId != 0L;

                // When the caller passes null, customer matching follows the page's single-payment
                // mode.
                if (enablePaySetCustomer == null)
                {
                    enablePaySetCustomer = this.PaymentPageViewModel.UseSinglePaymentMode;
                }

                result = SetScanCode(scanCode, enablePaySetCustomer.Value);

                //用于检查设置后是否匹配到了会员
                if (!payCustomerValidFirst && this.Context.Customer != null && this.Context.Customer.UId != 0L)
                {
                    // Example: PayableAmount 100, with 40 counted by GetPaidAmount, sets
                    // RequestPayAmount to 60 before the confirmation is shown.
                    decimal payAmount = this.Context.PayableAmount - this.PaymentPageViewModel.GetPaidAmount(this, true);
                    RequestPayAmount = payAmount;
                    //显示间接确认会员支付界面
                    if (!ConfirmPayAmount())
                    {
                        // Declining the confirmation returns false even though the code was
                        // accepted. The finally block still clears the busy flag.
                        return false;
                    }
                }
            }
            finally
            {
                //清除异常码搜索状态为false
                searching = false;
            }

            return result;
        }

        #region Methods

        public TimeSpan GetScanCodeExpirationTime()
        {
            // Fixed 60-second lifetime. Nothing in this class compares it with
            // LastSetScanCodeTime.
            return TimeSpan.FromSeconds(60);
        }

        public void ClearScanCode()
        {
            // Acts only when the payment accepts scan codes. The message returned through result
            // is ignored.
            if (this.Payment is IScanCodeCallable)
            {
                string result = "";
                //传一个空串清除二维码
                (this.Payment as IScanCodeCallable).SetScanCode("", out result);
            }
        }

        public virtual bool SetScanCode(string code, bool enablePaySetCustomer)
        {
            // A null or empty code shows the prompt and returns false before the match view model
            // or the timestamp are touched.
            if (string.IsNullOrEmpty(code))
            {
                //测试阶段提示一下
                Controller?.ShowMessage("Key_请扫支付二维码".Localize("PeltaLin.PaymentModule", "请扫支付二维码！"));
                return false;
            }
            this.ScanCodeMatchCustomerViewModel = null;
            // Stamped before the payment accepts the code, so it changes even when the code is
            // rejected.
            this.LastSetScanCodeTime = DateTime.Now;

            if (this.Payment is IScanCodeCallable)
            {
                string message;
                if (!(this.Payment as IScanCodeCallable).SetScanCode(code, out message))
                {
                    //错误暂时先直接Page上弹出，以防止线程死锁问题
                    Controller.ShowMessage(message);
                    return false;
                }
                // The customer lookup runs only after the payment has accepted the code. If the
                // lookup fails, this returns false although the payment already holds the code.
                if (enablePaySetCustomer && !this.ScanCodeSetCustomer(code))
                {
                    //设置会员失败
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the guest service exists and its feature is enabled, and the payment's
        /// code is in the service's list. For an aggregate package, sharing at least one member
        /// code with that list is enough. A null list counts as empty, which gives false.
        /// </summary>
        public bool CanSupportQueryCustomerByPaymentCode()
        {
            var guestService = ObjectsContainer.GetObject<IGuestService>();
            if (guestService != null && guestService.IsGuestFuncEnabled())
            {
                //大类则取成员中有开启一个则视为开启
                int[] paymentCodes = guestService.GetPaymentMethodCodesOfSupportQueryCustomerByPaymentCode() ?? new int[0];

                var apkg = this.Payment as AggregatePaymentPackage;  // 聚合支付
                if (apkg != null)
                {
                    foreach (var code in paymentCodes)
                    {
                        if (apkg.PaymentCodes.Contains(code))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    if (paymentCodes.Contains(this.PaymentCode))
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns true without doing anything when the lookup is unsupported or the context
        /// already has a customer with a nonzero UId. It returns false only when the customer
        /// change fails or the match dialog's data cannot be loaded.
        /// </summary>
        private bool ScanCodeSetCustomer(string code)
        {
            string msg = null;
            if (this.CanSupportQueryCustomerByPaymentCode())
            {
                var customer = this.Context.Customer;
                if (customer == null || customer.UId == 0)
                {
                    bool isTravelGuest = false;
                    // Queried with the code the payment itself reports through GetPaymentCode.
                    var guestInfo = CustomerManagerEx.QueryGuestInfoByPayCode(code, this.Payment.GetPaymentCode());
                    if (guestInfo != null)
                    {
                        isTravelGuest = guestInfo.IsTravel;
                        if (isTravelGuest)
                        {
                            // For a travel guest, the guest info is kept on the context.
                            // DoCancelPay and a successful customer change below clear it.
                            this.Context.GuestInfo = guestInfo;
                            Customer registeredCustomer = null;
                            var recommendCustomerRegisterViewModel = new RecommendCustomerRegisterViewModel(guestInfo);
                            PeltalinApplication.Invoke(() =>
                            {
                                // The dialog's return value overwrites the local customer. It
                                // becomes null if the controller is null.
                                customer = this.Controller?.OpenRecommendCustomerRegisterDialog(recommendCustomerRegisterViewModel);
                            });

                            // A customer that already existed is still used for the change below,
                            // but is not counted as newly registered.
                            if (customer != null && recommendCustomerRegisterViewModel.CustomerHasExist != true)
                            {
                                registeredCustomer = customer;
                            }

                            // isPrint is true when no new customer was registered. The output
                            // message is not checked.
                            ObjectsContainer.GetObject<IGuestService>().ReportGuestEffectData(new ReportGuestEffectDataRequest() { isBounced = true, isPrint = registeredCustomer == null }, out msg);
                        }
                        else
                        {
                            customer = guestInfo.Customer;
                        }
                    }
                    // Only an enabled customer, with Enable equal to 1 and a nonzero UId, is
                    // attached. Any other case falls through and returns true.
                    if (customer != null && customer.UId != 0 && customer.Enable == 1)
                    {
                        // Checks the context again, not the local customer. When the context
                        // already has a customer, the confirmation branch is skipped and the
                        // change below runs.
                        if (this.Context.Customer == null || this.Context.Customer.UId == 0)
                        {
                            //因为名片功能会连续调用多次询间付款码接口，所以以下流程提前到这里
                            if (!isTravelGuest && ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.WechatScanPayuseOriginalMemberinfomatchpre) is string v
                                && !string.IsNullOrEmpty(v)
                                && v != "1")//弹出确认框
                            {
                                var result = true;
                                PeltalinApplication.Invoke(() =>
                                {
                                    var viewModel = new ScanCodeMatchCustomerViewModel(this.PaymentPageViewModel, this.Context, customer, this);
                                    if (viewModel.CanExecute())
                                    {
                                        if (!viewModel.InitData(out msg))
                                        {
                                            //错误暂时先直接Page上弹出
                                            this.Controller.ShowMessage(msg);
                                            result = false;
                                            return;
                                        }
                                        this.ScanCodeMatchCustomerViewModel = viewModel;
                                        this.Controller.OpenScanCodeMatchCustomerDialog(viewModel);
                                    }
                                });
                                // Returns here without changing the customer. The result is false
                                // only when InitData failed; it is true when the dialog opened or
                                // when CanExecute was false.
                                return result;
                            }
                        }
                        this.Context.GuestInfo = null;  // 清空异常码
                        // On failure, the message is shown on the UI thread and the page's
                        // selected payments are cleared before returning false.
                        if (!this.Context.ChangeCustomerWithPayment(this.Payment, customer, true, out msg))
                        {
                            //错误暂时先直接Page上弹出
                            PeltalinApplication.Invoke(() => this.Controller.ShowMessage(msg));
                            //重置选中的付款方式
                            this.PaymentPageViewModel.ClearSelectedPayments(false);
                            return false;
                        }
                        // After a successful change, the payment context, then the order discounts
                        // and payments, then the customer editor are refreshed, in that order.
                        this.UpdatePaymentContext();
                        this.PaymentPageViewModel.RefreshOrderDiscountAndPayments(this);
                        this.PaymentPageViewModel.CustomerEditViewModel.Refresh();
                    }
                }
            }
            return true;
        }

        #region Pay
        protected internal override void StartDoPayDataReport()
        {
            ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
        }

        protected internal override void EndDoPayDataReport()
        {
            ulong ulEndMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            ulong result = ulEndMills - ulBeginMills;

            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.PaySpendDuration, (long)result);
        }

        /// <summary>
        /// Throws, rather than returning false, when the page was entered for equity-card payment
        /// and the payment is ThirdPayPosScanCode. Otherwise, Canceled returns false and Paid
        /// returns true without calling the payment. After the callable's DoPay, Paying, Error and
        /// any other status each set their own text, and the callable's result is returned.
        /// </summary>
        protected internal override bool DoPay()
        {
            if (PaymentPageViewModel.Entrance == PaymentEntrance.EquityCardPayment
                && this.Payment is ThirdPayPosScanCode)
            {
                throw new InvalidOperationException("权益卡不支持旧支付接口".Localize());
            }

            IPaymentCallable payment = Payment as IPaymentCallable;
            if (payment == null) return false;

            PayStatus = payment.PayStatus;
            if (PayStatus == PayStatus.Canceled)
            {
                //用户取消
                return false;
            }

            if (PayStatus == PayStatus.Paid)
            {
                return true;
            }

            if (string.IsNullOrEmpty(PayStatusDescription))
            {
                PayStatusDescription = "支付中，请稍后...".Localize();
            }

            bool result = payment.DoPay(ShowProgressStep);

            PayStatus = payment.PayStatus;

            if (PayStatus == PayStatus.Paying)
            {
                //对方还在处理
                PayStatusDescription = "支付中，请稍后...".Localize();
                return result;
            }
            if (PayStatus == PayStatus.Error)
            {
                PayStatusDescription = "网络不稳定，请耐心等待...".Localize();
                return result;
            }
            PayStatusDescription = "处理中，请稍后...".Localize();
            return result;
        }

        protected internal override bool DoManualCompletion(string transactionNo)
        {
            // The base result is discarded. Success is judged only by whether PayStatus ended up
            // Paid.
            base.DoManualCompletion(transactionNo);
            return PayStatus == PayStatus.Paid;
        }

        protected internal override bool DoCancelPay()
        {
            // Guest info on the shared context is cleared before the base cancel runs.
            this.Context.GuestInfo = null;
            base.DoCancelPay();
            return PayStatus == PayStatus.Canceled;
        }
        #endregion

        #region Methods
        protected override void ShowProgressStep(ProgressStep step)
        {
            // Two message sources are answered here: the controller is asked for a password check
            // and the answer is stored on the step. Every other step goes to the base handler.
            switch (step.MessageSource)
            {
                case "DoPayRequestPassword":
                    step.Result = Controller.CheckThirdPayPassword(2);
                    break;
                case "DoPayRequestPasswordOrVerifyCode":
                    // The cast unboxes CallBackState, so it must hold a boxed int or the cast
                    // throws.
                    step.Result = Controller.CheckThirdPayPassword((int)step.CallBackState);//0 密码，1 验证码
                    break;
                default:
                    base.ShowProgressStep(step);
                    break;
            }
        }

        /// <summary>
        /// 获取刷脸支付码
        /// </summary>
        /// <returns></returns>
        public Task<ApiResult<FaceCode>> StartFacePay()
        {
            // Returns null, not a completed task, when the payment has no face-pay support, so
            // callers must check before awaiting.
            IFacePay facePay = this.Payment as IFacePay;
            if (facePay != null)
            {
                return facePay.GetFaceCodeAsync();
            }

            return null;
        }

        public void PlayMessageOfPromptCustomerToPay()
        {
            // The voice prompt plays only when this system setting equals "1". It runs on a
            // background task, so this method returns at once.
            if (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.ReadTextOnFrontSaleFinished, "") == "1")
            {
                Task.Factory.StartNew(() => {
                    ObjectsContainer.GetObject<IVoiceServices>().GetVoice("请出示付款码".Localize());
                });
            }
        }

        #endregion

        protected override bool OnSelectPayment()
        {
            // Refuses a ThirdPayPosScanCode payment, or an aggregate package containing one, and
            // shows a message. A null result from GetPayments counts as not containing one.
            if (this.Payment is ThirdPayPosScanCode
                || (this.Payment as Implementations.AggregatePaymentPackage)?.GetPayments()?.Any(o => o is ThirdPayPosScanCode) == true)
            {
                Controller.ShowMessage("此客户端版本已经不兼容该支付旧通道，请联系我们！".Localize());
                return false;
            }
            return base.OnSelectPayment();
        }

        internal override void Reset()
        {
            base.Reset();
            // The match view model is cleared after the base reset.
            this.ScanCodeMatchCustomerViewModel = null;
        }
    }
}
