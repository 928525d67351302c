/*
 * Wraps one payment as a refund option on the payment page and keeps its selection, amounts and
 * refund status in step with the page and the refund context. Select and Unselect add it to or
 * remove it from the page's SelectedRefundMethods and tell the context. Every change to
 * RequestRefundAmount recalculates the page's NeedRefundAmount across all selected options.
 * SetRefundAmount lets the payment recompute itself for a requested amount, and RefundAmount is
 * then re-read from Payment.PayAmount. Refund calls the payment when it supports refund calls and
 * otherwise marks it refunded directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 退款支付方式的视图模型
    /// 可以单选或多选支付方式
    /// </summary>
    public class RefundViewModel : Bindable
    {
        string icon;
        bool isFocusItem;
        decimal _refundAmount;
        decimal? _requestRefundAmount;
        /// <summary>
        /// Starts as true; only subclasses can change it, through the protected setter.
        /// </summary>
        bool _canUserSetRefundAmount = true;
        PayStatus _payStatus;

        public RefundViewModel(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context, IPayment payment)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException(nameof(paymentPageViewModel));
            }
            if (payment == null)
            {
                throw new ArgumentNullException(nameof(payment));
            }
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            PaymentPageViewModel = paymentPageViewModel;
            Context = context;
            Payment = payment;
            // The commands wrap Select and Unselect and drop their bool results.
            this.SelectCommand = new ActionCommand(() => Select());
            this.UnselectCommand = new ActionCommand(() => Unselect());
            InitIcon();
        }

        public PaymentPageViewModel PaymentPageViewModel { get; }
        public IPaymentRefundCaculateContext Context { get; }

        /// <summary>
        /// Only ever set from Payment.PayAmount, on selection and after SetRefundAmount, so it
        /// shows what the payment currently holds rather than what was asked for.
        /// </summary>
        public decimal RefundAmount
        {
            get { return _refundAmount; }
            private set
            {
                _refundAmount = value;
                RaiseNotifyPropertyChanged(nameof(RefundAmount));
            }
        }

        public decimal? RequestRefundAmount
        {
            get { return _requestRefundAmount; }
            // The page total is updated before the change notification is raised, so listeners
            // already see the new NeedRefundAmount.
            set
            {
                _requestRefundAmount = value;
                UpdateNeedRefundAmount();
                RaiseNotifyPropertyChanged(nameof(RequestRefundAmount));
            }
        }

        public ICommand SelectCommand { get; }
        public ICommand UnselectCommand { get; }

        public IPayment Payment { get; }

        public PayStatus PayStatus
        {
            get { return _payStatus; }
            private set
            {
                _payStatus = value;
                RaiseNotifyPropertyChanged(nameof(PayStatus));
            }
        }

        /// <summary>
        /// 支付是否需要记录：
        /// </summary>
        /// <returns></returns>
        public virtual bool IsRecordPayment
        {
            // Callable payments report false and every other payment reports true; the same
            // IPaymentCallable test decides in Refund whether a real refund call is made.
            get
            {
                if (Payment is IPaymentCallable)
                {
                    return false;
                }
                return true;
            }
        }

        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
                RaiseNotifyPropertyChanged(nameof(Icon));
            }
        }

        public virtual string PaymentName => Payment.PaymentName;

        public int PaymentCode => Payment.GetPaymentCode();

        public bool CanUserSetRefundAmount
        {
            get { return _canUserSetRefundAmount; }
            protected set
            {
                _canUserSetRefundAmount = value;
                RaiseNotifyPropertyChanged(nameof(CanUserSetRefundAmount));
            }
        }

        public bool IsFocusItem
        {
            get { return isFocusItem; }
            set
            {
                isFocusItem = value;
                RaiseNotifyPropertyChanged(nameof(IsFocusItem));
            }
        }

        public bool IsSelected
        {
            get
            {
                // Selection is not stored here; it is derived each time from membership in the
                // page's list, so adding or removing the option elsewhere changes it too.
                if (this.PaymentPageViewModel.SelectedRefundMethods == null || !this.PaymentPageViewModel.SelectedRefundMethods.Contains(this))
                {
                    return false;
                }
                return true;
            }
        }

        public bool Select()
        {
            // When the page's limit is reached, the earliest selected option is unselected first.
            // Example: with MaxMultipleRefundCount 1 and A selected, selecting B unselects A, so
            // the choice behaves like a single switch.
            if (this.PaymentPageViewModel.SelectedRefundMethods != null && this.PaymentPageViewModel.SelectedRefundMethods.Any())
            {
                if (this.PaymentPageViewModel.SelectedRefundMethods.Count >= this.PaymentPageViewModel.MaxMultipleRefundCount)
                {
                    this.PaymentPageViewModel.SelectedRefundMethods.FirstOrDefault()?.Unselect();
                }
            }
            bool isOK = OnSelect();
            if (isOK && !this.PaymentPageViewModel.SelectedRefundMethods.Contains(this))
            {
                this.PaymentPageViewModel.SelectedRefundMethods.Add(this);
            }
            //金额是否可修改，由子类进行个性化处理
            RefundAmount = Payment.PayAmount;
            RequestRefundAmount = RefundAmount;
            RaiseNotifyPropertyChanged(nameof(IsSelected));
            return isOK;
        }

        protected virtual bool OnSelect()
        {
            // On rejection the payment is also removed from the context before false is returned;
            // neither message is passed on.
            var msg = "";
            if (Context.OnRefundPaymentSelected(Payment, out msg))
            {
                return true;
            }

            var removeMsg = "";
            Context.OnRemoveRefundPayment(Payment, out removeMsg);
            return false;
        }

        public bool Unselect()
        {
            // The request is zeroed while the option is still in the list, so the page total drops
            // this option's share before the option is removed.
            decimal zero = 0.0M;
            this.RequestRefundAmount = zero;
            bool isOK = OnUnselect();
            if (isOK)
            {
                this.PaymentPageViewModel.SelectedRefundMethods.Remove(this);
            }
            RaiseNotifyPropertyChanged(nameof(IsSelected));
            return isOK;
        }

        protected virtual bool OnUnselect()
        {
            var msg = "";
            // The context's message is ignored, and the base version always reports success.
            Context.OnRemoveRefundPayment(Payment, out msg);
            return true;
        }

        /// <summary>
        /// 设置退款金额
        /// </summary>
        /// <param name="refundAmount"></param>
        public bool SetRefundAmount(decimal? refundAmount, out string msg)
        {
            msg = "";
            // The payment recalculates itself for the requested amount against the context;
            // RefundAmount is refreshed from PayAmount whether or not that succeeds.
            var ret = this.Payment.CaculateForRefund(Context, refundAmount, out msg);
            RefundAmount = Payment.PayAmount;
            return ret;
        }

        public void LoadingOrderPaymentInfo(OrderPayment orderPayment)
        {
            // Only payments that implement IOrderPayment receive the order payment info; for any
            // other payment the call does nothing.
            var orderPaymentservice = Payment as IOrderPayment;
            orderPaymentservice?.LoadOrderPaymentInfo(orderPayment);
        }

        /// <summary>
        /// 执行退款
        /// </summary>
        public bool Refund(out string msg)
        {
            msg = string.Empty;
            var paymentCallable = Payment as IPaymentCallable;
            if (paymentCallable == null)//无需进行退款操作（例如：储值卡）
            {
                PayStatus = Domain.Objects.PayStatus.Refunded;
                return true;
            }

            var tmpMsg = string.Empty;
            // Keeps only messages whose source is the DoRefundMessage resource key; the last such
            // message wins, and a null message becomes an empty string.
            Action<ProgressStep> progressAction = (step) => {
                if (step != null)
                {
                    if (step.MessageSource == nameof(PaymentCodeResource.DoRefundMessage))
                    {
                        tmpMsg = step.Message ?? string.Empty;
                    }
                }
            };

            //退款
            var flag = paymentCallable.DoRefund(progressAction);
            // The return value comes from DoRefund, while PayStatus is copied from the payment for
            // callers that check the status instead.
            PayStatus = paymentCallable.PayStatus;
            msg = tmpMsg;
            return flag;
        }

        internal void Reset()
        {
            // Only the status is reset; the amounts and the selection stay as they are.
            PayStatus = Domain.Objects.PayStatus.Normal;
        }

        private void UpdateNeedRefundAmount()
        {
            // Adds the absolute value of each selected option's requested amount to the page's
            // RefundAmount, counting null as zero. Example: a page RefundAmount of 10 with
            // requests 30, -5 and null gives 10 + 30 + 5 + 0 = 45.
            this.PaymentPageViewModel.NeedRefundAmount = this.PaymentPageViewModel.RefundAmount + this.PaymentPageViewModel.SelectedRefundMethods.Sum(item => Math.Abs(item.RequestRefundAmount == null ? 0.0M : item.RequestRefundAmount.Value));
        }

        private void InitIcon()
        {
            // The icon is chosen by payment code, and the long and short variants of each wallet
            // share one image.
            switch (this.PaymentCode)
            {
                case (int)PaymentMethod.CashPayment:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Cash.png";
                    break;
                case (int)PaymentMethod.PrepaidCardPayment:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/PrepaidCard.png";
                    break;
                case (int)PaymentMethod.ShoppingCardPayment:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/ShoppingCard.png";
                    break;
                case (int)PaymentMethod.StoredValueCardPayment:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/StoredValueCard.png";
                    break;
                case (int)PaymentMethod.UnionWalletLong:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Wechat.png";
                    break;
                case (int)PaymentMethod.AlipayWalletLong:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Alipay.png";
                    break;
                case (int)PaymentMethod.UnionWalletShort:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Wechat.png";
                    break;
                case (int)PaymentMethod.AlipayWalletShort:
                    Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Alipay.png";
                    break;
                default:
                    // Codes without a mapping get the mobile-pay icon only when the config says
                    // ThirdPay; any other code is left without an icon.
                    if (this.Payment.PaymentConfig?.PayMethodType == PayMethodType.ThirdPay)
                    {
                        Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/MobilePay.png";
                        break;
                    }
                    break;
            }
        }

        public override string ToString()
        {
            // The payment name is the text shown wherever the option is converted to a string.
            return PaymentName;
        }
    }
}
