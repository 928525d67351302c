/*
 * Backs the page where refund methods are chosen: it offers a fixed copy of the page's refund
 * methods and preselects them from an order's original payments. SelectRefundMethodsBy clears
 * earlier choices and matches each OrderPayment to a refund method by PaymentCode. It then sets
 * each amount according to the context's PaymentRefundMode and stops once the running total equals
 * the context's RefundAmount.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Collections.Generic;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 选择退款方式Page的ViewModel
    /// </summary>
    public class SelectRefundMethodViewModel : Bindable
    {
        string _caption;
        /// <summary>
        /// 选择退款方式
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                RaiseNotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// 退款方式列表
        /// </summary>
        public ReadOnlyObservableCollection<RefundViewModel> RefundMethods { get; }

        /// <summary>
        /// Nothing in this class adds to this collection; ClearSelectedRefundMethods only calls
        /// Unselect on a copy of its items.
        /// </summary>
        public ObservableCollection<RefundViewModel> SelectedRefundMethods { get; } = new ObservableCollection<RefundViewModel>();
        IPaymentRefundCaculateContext _context;
        internal SelectRefundMethodViewModel(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context)
        {
            if(paymentPageViewModel == null)
                throw new ArgumentNullException(nameof(paymentPageViewModel));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

           this.PaymentPageViewModel = paymentPageViewModel;
           Caption = "选择退款方式".Localize();
            // RefundMethods is a snapshot taken here, so methods later added to or removed from
            // RefundMethodsViewModel.RefundMethods are not seen.
            RefundMethods = new ReadOnlyObservableCollection<RefundViewModel>(new ObservableCollection<RefundViewModel>(this.PaymentPageViewModel.RefundMethodsViewModel.RefundMethods.ToList()));
            _context = context;
        }

        protected PaymentViewController Controller => PaymentPageViewModel?.Controller;
        /// <summary>
        /// 清除选择已选择退款方式
        /// </summary>
        internal void ClearSelectedRefundMethods()
        {
            if(SelectedRefundMethods == null)
            {
                return;
            }
            // Iterates a copy, so the loop does not depend on SelectedRefundMethods staying
            // unchanged while items are unselected.
            foreach (var item in SelectedRefundMethods.ToList())
            {
                item.Unselect();
            }
        }
        /// <summary>
        /// 依照支付来选择退款方式
        /// </summary>
        /// <param name="orderPayments"></param>
        public void SelectRefundMethodsBy(IEnumerable<OrderPayment> orderPayments)
        {
            ClearSelectedRefundMethods();

            // Null or empty input leaves nothing selected, since the clear has already run.
            if (orderPayments == null || !orderPayments.Any())
                return;
            string remark = "";
            var refunded = 0m;
            foreach (var orderPayment in orderPayments)
            {
                var refundViewModel = RefundMethods.FirstOrDefault(item => item.PaymentCode == orderPayment.PaymentCode);
                if(refundViewModel == null)
                {
                    Controller?.ShowMessage("未找到原单的支付方式，将默认使用现金退款。".Localize());
                    // With no matching method, a message is shown and the method with PaymentCode
                    // 1 is used instead. If that is missing too, the error is logged and the loop
                    // stops, keeping the methods selected so far.
                    refundViewModel = RefundMethods.FirstOrDefault(item => item.PaymentCode == 1);
                    if(refundViewModel == null)
                    {
                        Logger.ErrorAsync("未找到现金退款方式");
                        return;
                    }
                }
                if(refundViewModel != null)
                {
                    refundViewModel.LoadingOrderPaymentInfo(orderPayment);

                    refundViewModel.Select();
                    // Whole-order refunds take each original payment amount as the refund amount;
                    // a rejected amount is only logged.
                    if (_context.PaymentRefundMode == PaymentRefundMode.RefundOrder)
                    {
                        //退款方式选定为整单退，设置退款金额
                        if (!refundViewModel.SetRefundAmount(orderPayment.PayAmount, out remark))
                        {
                            Logger.ErrorAsync($"内部实现错误:整单退款失败。退款总金额：{_context.RefundAmount},当前退款方式：{orderPayment.PaymentCode},当前退款金额：{orderPayment.PayAmount}");
                        }

                    }
                    else
                    {
                        // Partial refunds let the method choose its own amount first, then cap it
                        // by magnitude at the original payment: a default of 80 against a payment
                        // of 50 is reset to 50. Absolute values keep the comparison working for
                        // negative amounts.
                        refundViewModel.SetRefundAmount(null, out remark);
                        if(Math.Abs(refundViewModel.RefundAmount) > Math.Abs(orderPayment.PayAmount))
                        {
                            //退款方式选定为部分退，设置初始退款金额
                            if (!refundViewModel.SetRefundAmount(orderPayment.PayAmount, out remark))
                            {
                                Logger.ErrorAsync($"内部实现错误:部分退款失败。退款总金额：{_context.RefundAmount},当前退款方式：{orderPayment.PaymentCode},当前退款金额：{orderPayment.PayAmount}");
                            }
                        }
                        refundViewModel.RequestRefundAmount = refundViewModel.RefundAmount;
                    }                 
                    // Running total across the payments processed so far.
                    refunded += refundViewModel.RefundAmount;
                }
                else
                {
                    Logger.ErrorAsync($"找不到退款方式：{orderPayment.PaymentCode},也找不到现金退款方式");
                }
                // Stops only on exact decimal equality; a total that passes RefundAmount without
                // matching it keeps going.
                if (_context.RefundAmount == refunded)
                {
                    //已全额退款，不需要再选择其他退款方式
                    
                    break;
                }
            }

            // Overshoot is only logged; the selections stay as made.
            if(_context.RefundAmount < refunded)
            {
                Logger.ErrorAsync("内部实现错误：退款金额大于应退款金额");
            }
        }


        /// <summary>
        /// 选择退款方式页面的数据
        /// </summary>
        public PaymentPageViewModel PaymentPageViewModel { get; }
    }
}
