/*
 * Turns one scanned or typed code on the payment page into a payment without the cashier picking a
 * method. PayAsync trims and clears ScanCode, then routes the code down one of three paths. A
 * short number becomes a cash amount when fast cash pay is on. A code the customer service
 * recognises as a member dynamic code pays from the stored-value card. Anything else is matched
 * against third-party pay channels. Each path clears earlier selections, checks the payment method
 * whitelist, selects and confirms payment view models, and hands SelectedPayments to
 * InternalPayAsync.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System.Threading;
using Newtonsoft.Json;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Models;

namespace PeltaLin.PaymentModule
{
    internal class FastPaymentProcess : StoreOrderPaymentProcess, IFastPaymentProcess
    {
        /// <summary>
        /// Codes of up to this many characters are tried as a cash amount: "88.5" (4 characters) is
        /// read as 88.5, while "123456" (6 characters) skips the cash check.
        /// </summary>
        public const int CashAmountStringMaxLength = 5;

        private string _scanCode;
        /// <summary>
        /// Shared toast text for codes that are shorter than 10 characters, match no channel, or
        /// are not accepted by the payment's SetScanCode.
        /// </summary>
        private static readonly string unrecognizedScanCodeErrorMessage = "支付码无法识别，请确认客人的支付码是否正确".Localize();

        private CustomerService _customerService = new CustomerService();

        private bool IsCustomerDynamicCode(string code)
        {
            return _customerService.IsCustomerDynamicCode(code);
        }
       

        /// <summary>
        /// The true initialiser is always replaced in the constructor: the FastPayByCashEnabled
        /// system setting counts as on only when it equals "1", and it defaults to "0".
        /// </summary>
        public bool IsFastPayByCashEnabled { get; set; } = true;

        private IPaymentSettingsService _paymentSettingsService = InstanceFactory.GetObject<IPaymentSettingsService>();

        public FastPaymentProcess(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            IsFastPayByCashEnabled = systemSettingRepository.GetValue(SystemSettingKey.FastPayByCashEnabled, "0") == "1";
        }

        public string ScanCode
        {
            get { return _scanCode; }
            set
            {
                _scanCode = value;

                RaiseNotifyPropertyChanged(nameof(ScanCode));
            }
        }

        /// <summary>
        /// When true, PayForThirdPay starts payment at once, without reading the scan-code machine
        /// type and without installing the confirmation hook.
        /// </summary>
        protected bool IgnoreScanCodeMachineType { get; set; }

        /// <summary>
        /// Only an empty or null ScanCode blocks execution; msg is always empty.
        /// </summary>
        public override bool CanExecute(out string msg)
        {
            msg = "";

            if (string.IsNullOrEmpty(ScanCode))
            {
                return false;
            }

            return true;
        }

        protected override void PayAsync()
        {
            // Any confirmation hook left over from an earlier third-party attempt is dropped
            // before a new code is routed.
            NeedConfirmPaymentInfo = null;
            string msg = "";

            if (!CanExecute(out msg))
            {
                return;
            }

            IsProcessing = true;
            // Routing uses this trimmed copy, and the bound property is emptied at once so the
            // input is ready for the next scan.
            var scanCode = ScanCode.Trim();
            ScanCode = "";

            WriteInfoLog("发起支付流程", this.GetType().Name == nameof(FastPaymentProcess));
            //检测快捷收款金额
            if (IsFastPayByCashEnabled && scanCode.Length <= CashAmountStringMaxLength)
            {
                if (decimal.TryParse(scanCode, out decimal amount))
                {
                    if (FastPayByCash(amount))
                    {
                        return;
                    }
                }
            }
            else if(IsCustomerDynamicCode(scanCode))//检测会员动态码
            {
                // A member code pays directly and cannot join a mixed payment, so in partial pay
                // mode the code is ignored.
                if (UsePartialPayMode == true)
                {
                    //扫描会员动态码是直接支付的，不支持多种混合支付，所以强制退出多种混合支付
                    IsProcessing = false;
                    return;
                }

                // This path returns no result, so IsProcessing is cleared afterwards whether or
                // not a payment was started.
                FastPayByCustomerDynamicCode(scanCode);
            }
            else
            {
                // Only a true result, meaning InternalPayAsync was called, leaves IsProcessing
                // set; on false it is cleared below.
                if (FastPayByThirdPay(scanCode))
                {
                    return;
                }
            }

            IsProcessing = false;
        }


        /// <summary>
        /// 通过会员动态码支付
        /// </summary>
        private void FastPayByCustomerDynamicCode(string scanCode)
        {
            if (!IsCustomerDynamicCode(scanCode))
            {
                return;
            }

            var tag = "会员动态码支付".Localize();

            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Continues only when EqualsValue reports that the
            // PayPointScanCustomerDynamicCodeLoginOnly setting matches "1"; otherwise it logs and
            // returns without paying.
            if (!settingRepository.EqualsValue(SystemSettingKey.PayPointScanCustomerDynamicCodeLoginOnly, "1", "1"))
            {
                WriteInfoLog(tag, "系统设置开启点单页面扫【会员动态二维码】仅登录", true);
                return;
            }

            // An empty whitelist allows any method; a non-empty one must contain the stored-value
            // card code, or the member code is dropped without a message.
            if (PaymentPageViewModel.PaymentMethodsViewModel.PaymentMethodWhiteList.Any())
            {
                if (!PaymentPageViewModel.PaymentMethodsViewModel.PaymentMethodWhiteList.Any(o => o == (int)Domain.Services.CustomerPaymentMethod.StoredValueCard))
                {
                    return;
                }
            }

            var msg = string.Empty;
            // Scan codes and member ids reach the log only as Base64 of their bytes in the system
            // default encoding.
            WriteInfoLog(tag, string.Format("开始使用会员动态码支付({0})".Localize(), Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(scanCode))), true);

            Customer newCustomer = null;

            if (Context.Customer != null && Context.Customer.UId > 0)
            {
                WriteInfoLog(tag, string.Format("主界面已选择了会员({0})".Localize(), Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(Context.Customer.UId.ToString()))), true);
            }

            // Earlier selections are cleared so the stored-value card is the only payment selected
            // before InternalPayAsync.
            PaymentPageViewModel.ClearSelectedPayments(true);

            var cardPayment = PaymentPageViewModel.VisiblePayments.OfType<StoredValueCardPaymentViewModel>().FirstOrDefault();
            if (cardPayment == null)
            {
                msg = "未能找到储值卡支付方式！".Localize();
                WriteInfoLog(tag, msg, true);
                Controller?.ShowMessage(msg);
                return;
            }

            // The lookup delegate runs under WaitingWorkerThread.Lock. When the delegate returns
            // false (lookup failed or member lost), msg holds the lookup's or the lost-card
            // message, which is logged with the encoded code and shown.
            if (!WaitingWorkerThread.Lock("查询会员".Localize(), "正在查询会员信息".Localize(),
                () =>
                {
                    if (_customerService.SearchCustomByDynamicCode(scanCode, out newCustomer, out msg))
                    {
                        // A member found with a non-zero isLoss is refused, and the message names
                        // that member.
                        if (newCustomer != null && newCustomer.UId > 0 && newCustomer.isLoss != 0)
                        {
                            msg = string.Format("会员【{0}】已挂失！".Localize(), newCustomer.Name);
                            WriteInfoLog(tag, msg, true);
                            return false;
                        }

                        // The page's customer is switched through PeltalinApplication.Invoke
                        // rather than directly inside the lookup delegate.
                        PeltalinApplication.Invoke(() =>
                        {
                            WriteInfoLog(tag, string.Format("使用会员({0})".Localize(), Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(newCustomer.UId.ToString()))), true);
                            //扩展：已选会员和已扫码会员不一致时处理
                            PaymentPageViewModel.CustomerEditViewModel.ChangeCustomer(newCustomer);
                        });
                        //扩展：会员隔离1S再执行，等待msf响应三有会员
                        if (settingRepository.EqualsValue(SystemSettingKey.StartUseTicket, "1", ""))
                        {
                            // With StartUseTicket on, the delegate waits 1500 ms after switching
                            // the customer before it reports success.
                            Thread.Sleep(1500);
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }, 0, false, true))
            {
                WriteInfoLog(tag, string.Format("{0}({1})", msg, Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(scanCode))), true);
                Controller?.ShowMessage(msg);
                return;
            }

            bool isSufficientEnough = true;
            if (newCustomer.GetCardMoney() < Context.PayableAmount)
            {
                isSufficientEnough = false;
            }
            // A low card balance blocks payment only when StartUseTicket is off. Example: payable
            // 80 and balance 50 with tickets off gives the failure message; with tickets on, the
            // coupon step runs and card selection is still tried.
            if (!isSufficientEnough && !settingRepository.EqualsValue(SystemSettingKey.StartUseTicket, "1", ""))
            {
                msg = string.Format("支付失败！会员余额不足，应付金额{0}元，当前会员余额为{1}元。".Localize(), Context.PayableAmount, cardPayment.CustomerBalance);
                WriteInfoLog(tag, msg, true);
                Controller?.ShowMessage(msg);
                return;
            }

            if (settingRepository.EqualsValue(SystemSettingKey.StartUseTicket, "1", ""))
            {
                // The coupon view model is created outside the Invoke block so that IsQuitPayment
                // can be read after the block finishes.
                SelectCustomerCouponViewModel selectCustomerCouponViewModel = new SelectCustomerCouponViewModel(PaymentPageViewModel, Context);
                PeltalinApplication.Invoke(() =>
                {
                    //用券时弹出选券界面
                    if (selectCustomerCouponViewModel.CanExecute())
                    {
                        if (!selectCustomerCouponViewModel.InitData(out msg))
                        {
                            Controller?.ShowMessage(msg);
                            return;
                        }
                        Controller.OpenSelectCustomerCouponDialog(selectCustomerCouponViewModel);
                    }
                });
                // An InitData failure only returns from the Invoke lambda, not from this method,
                // so card selection is still reached unless IsQuitPayment is true.
                if (selectCustomerCouponViewModel.IsQuitPayment == true) return;
            }

            // Payment starts only if the card payment can be selected, and it runs with whatever
            // SelectedPayments holds at that point.
            if (cardPayment.SelectPayment())
            {
                InternalPayAsync(PaymentPageViewModel.SelectedPayments);
            }
        }

        /// <summary>
        /// 快捷收款(现金)
        /// </summary>
        /// <param name="requestPayAmount"></param>
        /// <returns></returns>
        private bool FastPayByCash(decimal requestPayAmount)
        {
            if (!IsFastPayByCashEnabled)
            {
                return false;
            }

            PaymentPageViewModel.ClearSelectedPayments(true);

            // Takes the first cash payment whose amount the user may set; if there is none, the
            // user gets a toast and the method returns false.
            var cashPayment = PaymentPageViewModel.AllPayments.FirstOrDefault(o => o.CanUserSetRequestPayAmount && o is CashPaymentViewModel);

            if (cashPayment != null)
            {
                // An empty whitelist allows cash; a non-empty whitelist must contain the cash
                // payment's code.
                if (PaymentPageViewModel.PaymentMethodsViewModel.PaymentMethodWhiteList.Any()
                    && !PaymentPageViewModel.PaymentMethodsViewModel.PaymentMethodWhiteList.Any(o => o == cashPayment.PaymentCode))
                {
                    Controller?.ShowErrorToast("不支持收款，请选择其他支付方式".Localize());
                    return false;
                }

                cashPayment.RequestPayAmount = requestPayAmount;
                if (!cashPayment.SelectPayment())
                {
                    return false;
                }

                // The scanned amount is assigned again after SelectPayment, so ConfirmPayAmount
                // sees the scanned value whatever selection left in RequestPayAmount.
                cashPayment.RequestPayAmount = requestPayAmount;
                if (!cashPayment.ConfirmPayAmount())
                {
                    return false;
                }

                // Outside partial pay mode (UsePartialPayMode null or false), an amount below the
                // payable total turns on multi-payment mode with a hint and stops, leaving cash
                // selected. Example: payable 100 and scan "60" gives the hint with no payment yet;
                // "100" or "120" goes on to pay.
                if ((UsePartialPayMode == null || UsePartialPayMode == false) && requestPayAmount < Context.PayableAmount)
                {
                    PaymentPageViewModel.SelectPaymentMethodViewModel.EnableMultiPaymentModeWithHint();
                    return false;
                }

            }
            else
            {
                Controller?.ShowErrorToast("现金不支持收款，请选择其他支付方式".Localize());
                return false;
            }

            // Returning true tells PayAsync that payment was handed off, so IsProcessing stays
            // set.
            InternalPayAsync(PaymentPageViewModel.SelectedPayments);

            return true;
        }

        /// <summary>
        /// 通过第三方的支付码直接支付，如果返回true代表操作成功
        /// </summary>
        /// <param name="scanCode"></param>
        /// <returns></returns>
        protected virtual bool FastPayByThirdPay(string scanCode)
        {
            // Codes shorter than 10 characters are rejected before any channel lookup.
            if (scanCode.Length < 10)
            {
                Controller?.ShowErrorToast(unrecognizedScanCodeErrorMessage);
                return false;
            }

            // Channels come from the payments available for this page's Entrance and their merged
            // third-party settings. The first channel whose IsChannel accepts the code supplies
            // payCode, and 0 means no match.
            var paymentServices = new PaymentServices();
            var payments = paymentServices.GetPayments(PaymentPageViewModel.Entrance, false);
            var mergeSetting = paymentServices.GetThirdPaymentMergeSetting(payments, true);
            var thirdPayServices = ThirdPayServicesFactory.Create();
            var supprtFastedChannles = thirdPayServices.GetThridPayChannels(mergeSetting);

            var payCode = 0;
            foreach (var channal in supprtFastedChannles)
            {
                if (channal.IsChannel(scanCode))
                {
                    payCode = channal.GetPayCode();
                    break;
                }
            }
            if (payCode == 0)
            {
                Controller?.ShowErrorToast(unrecognizedScanCodeErrorMessage);
                return false;
            }

            // Can rewrite scanCode by reference and change the context customer before any payment
            // is looked up.
            AlipayCustomerPayScanCode(payCode, ref scanCode);

            //必须根据扫描码或支付码的前缀来确定选择支付供应商，纯支付码不能确定选择的支付供应商
            var payment = PaymentPageViewModel.AllPayments.FirstOrDefault(o => o.Payment is AggregatePaymentPackage aggregate && aggregate.SetScanCode(scanCode, out var msg2));
            if (payment == null)
            {
                payment = PaymentPageViewModel.AllPayments.FirstOrDefault(o => o.PaymentCode == payCode);
            }
            if (payment == null)
            {
                Controller?.ShowErrorToast("不支持收款，请选择其他支付方式".Localize());
                return false;
            }

            var paymentMethodWhiteList = PaymentPageViewModel.PaymentMethodsViewModel.PaymentMethodWhiteList;
            // For an aggregate payment, every code in its PaymentCodes must be on the whitelist; a
            // single payment needs only its own code. An empty whitelist skips the check.
            if (paymentMethodWhiteList.Any())
            {
                if (payment.Payment is AggregatePaymentPackage aggregate)
                {
                    if (aggregate.PaymentCodes?.Any(o => !paymentMethodWhiteList.Contains(o)) == true)
                    {
                        Controller?.ShowErrorToast("不支持收款，请选择其他支付方式".Localize());
                        return false;
                    }
                }
                else if (!paymentMethodWhiteList.Any(o => o == payment.PaymentCode))
                {
                    Controller?.ShowErrorToast("不支持收款，请选择其他支付方式".Localize());
                    return false;
                }
            }

            // A matched payment that is not a ThirdPayPosScanCodePaymentViewModel becomes null
            // here, so PayForThirdPay returns false.
            var thirdPayPayment = payment as ThirdPayPosScanCodePaymentViewModel;
            return PayForThirdPay(thirdPayPayment, scanCode);
        }
        /// <summary>
        /// Acts only on codes that AlipayChannelByScanCode recognises. GetCustomerByScanCode always
        /// reassigns scanCode through its out parameter. A returned member with a non-zero UId
        /// becomes the context customer and refreshes the customer editor, and the change message
        /// is not used.
        /// </summary>
        protected void AlipayCustomerPayScanCode(int payCode, ref string scanCode)
        {
            //用于支付宝条码收银优惠券取会员的处理
            var AlipayChannel = new AlipayChannelByScanCode("支付宝".Localize(), payCode);
            if (!AlipayChannel.IsChannel(scanCode))
            {
                return;
            }
            var cu = AlipayChannel.GetCustomerByScanCode(scanCode, Context.Customer, out scanCode);
            if (cu != null && cu.UId != 0)
            {

                Context.ChangeCustomer(cu, false, out string changeCustomerMsg);
                PaymentPageViewModel.CustomerEditViewModel.Refresh();
            }
        }

        /// <summary>
        /// Sets the code on the payment, works out what is still owed, can cover part of it from
        /// member balance, selects and confirms the third-party payment for the rest, and starts
        /// payment. True means InternalPayAsync was called.
        /// </summary>
        protected bool PayForThirdPay(ThirdPayPosScanCodePaymentViewModel thirdPayPayment, string scanCode)
        {
            if (thirdPayPayment == null)
            {
                return false;
            }

            PaymentPageViewModel.ClearSelectedPayments(true);
            //先设置扫描码或支付码，因为扫描码可以决定某些第三方的支付行为
            var isMatched = false;
            // Payments that can look up a member by pay code run SetScanCode under a loading
            // dialog, and a null dialog result counts as no match.
            if (thirdPayPayment.CanSupportQueryCustomerByPaymentCode())
            {
                //支付宝会查询会员，所以先SetScanCode: canToast:true 是为了显示有返回数据
                isMatched = LoadingWindow.GetBuilder()
                    .SetDescription("正在发起支付...".Localize())
                    .SetOwner(Controller?.OwnerHandle ?? IntPtr.Zero)
                    .SetTask(() => thirdPayPayment.SetScanCode(scanCode, true))
                    .CreateWindow()
                    .ShowDialog() ?? false;
            }
            else
            {
                isMatched = thirdPayPayment.SetScanCode(scanCode, true);//是为了显示有返回数据
            }
            if (!isMatched)
            {
                Controller?.ShowErrorToast(unrecognizedScanCodeErrorMessage);
                return false;
            }

            // The remainder is PayableAmount minus GetPaidAmount for this payment; zero or less
            // stops with a message.
            var payRequestAmount = Context.PayableAmount - PaymentPageViewModel.GetPaidAmount(thirdPayPayment);

            if (payRequestAmount <= 0)
            {
                Controller?.ShowMessage("Key_没有剩余应付金额".Localize("PeltaLin.PaymentModule", "当前没有待收金额，请确认！"));
                return false;
            }

            // When the matched member prefers balance, the card takes min(remainder, balance).
            // Example: remainder 70 and balance 50 gives card 50 and third party 20. With balance
            // 90 the card confirms 70, and the method returns false without calling
            // InternalPayAsync.
            if (thirdPayPayment.ScanCodeMatchCustomerViewModel != null && thirdPayPayment.ScanCodeMatchCustomerViewModel.UseCustomerBalanceFirst)
            {
                var cardPayment = PaymentPageViewModel.VisiblePayments.OfType<StoredValueCardPaymentViewModel>().FirstOrDefault();
                if (cardPayment != null)
                {
                    WriteInfoLog("优先使用会员余额");

                    //先使用会员余额支付
                    PaymentPageViewModel.SelectPaymentMethodViewModel.EnableMultiPaymentModeWithHint();
                    if (cardPayment.EnableAutoUseCardBalanceMode())
                    {
                        if (!cardPayment.SelectPayment())
                        {
                            WriteInfoLog("选择储值卡失败！");
                            return false;
                        }
                        //选择会员余额支付金额
                        cardPayment.RequestPayAmount = Math.Min(payRequestAmount, cardPayment.CustomerBalance);
                        if (cardPayment.ConfirmPayAmount())
                        {
                            WriteInfoLog($"确认储值卡待支付金额成功，金额：{cardPayment.PayAmount}");
                            payRequestAmount -= cardPayment.PayAmount;

                            if (payRequestAmount <= 0)
                            {
                                payRequestAmount = 0;
                                //会员余额已经支付完全部
                                return false;
                            }
                        }
                        else
                        {
                            WriteInfoLog($"确认储值卡待支付金额失败！");
                            //确认储值卡金额失败取消选择
                            cardPayment.UnselectPayment();
                        }
                    }
                    else
                    {
                        WriteInfoLog("开启使用储值卡余额模式失败！");
                    }
                }
            }

            if (payRequestAmount > 0)
            {
                if (!thirdPayPayment.SelectPayment())
                {
                    WriteInfoLog($"选择{thirdPayPayment.PaymentName}失败！");
                    return false;
                }

                // The amount is assigned after SelectPayment, so the confirmed value is the
                // remainder left after any card share.
                thirdPayPayment.RequestPayAmount = payRequestAmount;
                if (!thirdPayPayment.ConfirmPayAmount())
                {
                    WriteInfoLog($"确认{thirdPayPayment.PaymentName}待支付金额失败！");
                    return false;
                }

                WriteInfoLog($"确认{thirdPayPayment.PaymentName}待支付金额成功，金额：{thirdPayPayment.PayAmount}");
            }

            // Payment starts at once when IgnoreScanCodeMachineType is set or the machine type is
            // Internal. Otherwise a NeedConfirmPaymentInfo hook is installed before
            // InternalPayAsync; it asks via ConfrimPaymentInfoOnRecognizedQRCode and clears the
            // selected payments if the cashier declines.
            if (IgnoreScanCodeMachineType)
            {
                InternalPayAsync(PaymentPageViewModel.SelectedPayments);
            }
            else if (_paymentSettingsService.GetSettings().CurrentScanCodeMachineType == ScanCodeMachineTypes.Internal)
            {
                InternalPayAsync(PaymentPageViewModel.SelectedPayments);
            }
            else
            {
                NeedConfirmPaymentInfo = payments =>
                {
                    var result = Controller.ConfrimPaymentInfoOnRecognizedQRCode(PaymentPageViewModel, string.Format("识别到支付码，是否支付？".Localize()));
                    if (!result)
                    {
                        PaymentPageViewModel.ClearSelectedPayments(true);
                    }

                    return result;
                };

                InternalPayAsync(PaymentPageViewModel.SelectedPayments);
            }

            return true;
        }


        /// <summary>
        /// After the base handler runs, the confirmation hook is cleared so it does not carry over
        /// to the next scan; ExitTransaction also clears the selected payments.
        /// </summary>
        protected override void OnProcessCompleted(PaymentOperationCompletedEventArgs e)
        {
            base.OnProcessCompleted(e);

            NeedConfirmPaymentInfo = null;

            if (e.CurrentPaymentOperation == PaymentOperation.ExitTransaction)
            {
                PaymentPageViewModel.ClearSelectedPayments(true);
            }
        }
    }
}
