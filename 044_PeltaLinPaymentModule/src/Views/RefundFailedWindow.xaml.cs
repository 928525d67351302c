/*
 * Reports the result of a refund split over several methods and asks the user to pick another
 * refund method for whatever did not go through. SetData takes an IMultiRefund and uses it as
 * DataContext. It also fills an even-length list of alternatives, splits the refund methods into
 * success, timeout and failure lines, and sums the amount not refunded. The window may close
 * without confirmation only when every method failed; otherwise OnClosing cancels the close until
 * ConfirmClick finds a selected method and sets the confirmed result. The chosen alternative's
 * payment code is held in SelectedAlternativeRefundMethod, which the Checked handler updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.Persistence;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// RefundFailedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RefundFailedWindow : WindowEx
    {
        /// <summary>
        /// Set by SetData; it is the source of the DataContext and of every value computed there.
        /// </summary>
        private IMultiRefund _multiRefund;
        /// <summary>
        /// True when no refund method succeeded or timed out; it decides whether the window may
        /// close without a choice.
        /// </summary>
        public static readonly DependencyProperty IsAllRefundFailedProperty = DependencyProperty.Register("IsAllRefundFailed", typeof(bool), typeof(RefundFailedWindow), new PropertyMetadata(false));
        /// <summary>
        /// Stays null until an unsuccessful refund is summed, so it remains null when every method
        /// succeeded or the list is null.
        /// </summary>
        public static readonly DependencyProperty RefundableAmountProperty = DependencyProperty.Register("RefundableAmount", typeof(decimal?), typeof(RefundFailedWindow), new PropertyMetadata(null));
        /// <summary>
        /// The three description properties default to empty and are only set when their category
        /// has at least one entry.
        /// </summary>
        public static readonly DependencyProperty RefundSuccessAmountDescriptionProperty = DependencyProperty.Register("RefundSuccessAmountDescription", typeof(string), typeof(RefundFailedWindow), new PropertyMetadata(""));
        public static readonly DependencyProperty RefundFailedAmountDescriptionProperty = DependencyProperty.Register("RefundFailedAmountDescription", typeof(string), typeof(RefundFailedWindow), new PropertyMetadata(""));
        public static readonly DependencyProperty RefundTimeoutAmountDescriptionProperty = DependencyProperty.Register("RefundTimeoutAmountDescription", typeof(string), typeof(RefundFailedWindow), new PropertyMetadata(""));
        /// <summary>
        /// Wraps an alternative refund view model; an instance with a null DataSource is added as
        /// padding.
        /// </summary>
        public class RefundMethodData
        {
            public RefundViewModel DataSource { get; set; }
        }
        public RefundFailedWindow()
        {
            InitializeComponent();

            // Created once here; SetData clears and refills it, so repeated calls do not pile up
            // entries.
            AlternativeRefundMethodList = new ObservableCollection<RefundMethodData>();
        }

        public void SetData(IMultiRefund multiRefund)
        {
            _multiRefund = multiRefund;

            DataContext = _multiRefund;

            AlternativeRefundMethodList.Clear();

            // A null list counts as all failed, and so does an empty list, since All returns true
            // on no items. A method that timed out is not counted as failed here.
            if (_multiRefund.RefundMethods == null || _multiRefund.RefundMethods.All(item => !item.IsRefundTimeout && !item.IsRefundSuccessful))
            {
                // 所有退款方法都退款失败
                IsAllRefundFailed = true;
                if (IsAllRefundFailed)
                {
                    // The close button is shown only in the all-failed case, which matches
                    // OnClosing letting an unconfirmed close through only then.
                    SetValue(WindowOptions.ShowCloseButtonProperty, true);
                }
            }

            if (_multiRefund.AlternativeRefundMethods != null)
            {
                foreach (var item in _multiRefund.AlternativeRefundMethods)
                {
                    AlternativeRefundMethodList.Add(new RefundMethodData()
                    {
                        DataSource = item
                    });
                }

                // Pads an odd count to even: 3 alternatives become 4 entries, and the last entry
                // has a null DataSource.
                if (AlternativeRefundMethodList.Count % 2 != 0)
                {
                    AlternativeRefundMethodList.Add(new RefundMethodData());
                }
            }

            // Each builder stays null until its category gets its first entry, so an empty
            // category leaves its description at the default.
            StringBuilder refundSuccessBuilder = null;
            StringBuilder refundFailedBuilder = null;
            StringBuilder refundTimeoutBuilder = null;
            if (_multiRefund.RefundMethods != null)
            {
                foreach (var refund in _multiRefund.RefundMethods)
                {
                    if (refund.IsRefundSuccessful)
                    {
                        if (refundSuccessBuilder == null)
                        {
                            refundSuccessBuilder = new StringBuilder();
                        }

                        // Each entry is the payment name, the ￥ sign and the absolute amount,
                        // followed by the 、 separator; a stored -50 shows as 50.
                        refundSuccessBuilder.Append($"{refund.RefundViewModel.PaymentName}￥{Math.Abs(refund.RefundViewModel.RefundAmount)}、");
                    }
                    else
                    {
                        if (refund.IsRefundTimeout)
                        {
                            if (refundTimeoutBuilder == null)
                            {
                                refundTimeoutBuilder = new StringBuilder();
                            }

                            refundTimeoutBuilder.Append($"{refund.RefundViewModel.PaymentName}￥{Math.Abs(refund.RefundViewModel.RefundAmount)}、");
                        }
                        else
                        {
                            if (refundFailedBuilder == null)
                            {
                                refundFailedBuilder = new StringBuilder();
                            }

                            // The refund message is added in brackets only when it is non-empty.
                            if (!string.IsNullOrEmpty(refund.RefundMessage))
                            {
                                refundFailedBuilder.Append($"{refund.RefundViewModel.PaymentName}￥{Math.Abs(refund.RefundViewModel.RefundAmount)}[{refund.RefundMessage}]、");
                            }
                            else
                            {
                                refundFailedBuilder.Append($"{refund.RefundViewModel.PaymentName}￥{Math.Abs(refund.RefundViewModel.RefundAmount)}、");
                            }
                        }

                        // This runs for both timed-out and failed methods, so the total covers
                        // every method that did not succeed; a failed -30 and a timed-out -20 give
                        // 50.
                        if (RefundableAmount == null)
                        {
                            RefundableAmount = Math.Abs(refund.RefundViewModel.RefundAmount);
                        }
                        else
                        {
                            RefundableAmount += Math.Abs(refund.RefundViewModel.RefundAmount);
                        }
                    }
                }

                if (refundSuccessBuilder != null)
                {
                    // Replaces the trailing 、 with 。. The builder only exists after an Append, so
                    // Length is at least 1.
                    refundSuccessBuilder.Remove(refundSuccessBuilder.Length - 1, 1);
                    refundSuccessBuilder.Append("。");

                    RefundSuccessAmountDescription = refundSuccessBuilder.ToString();
                }

                if (refundFailedBuilder != null)
                {
                    refundFailedBuilder.Remove(refundFailedBuilder.Length - 1, 1);
                    refundFailedBuilder.Append("。");

                    RefundFailedAmountDescription = refundFailedBuilder.ToString();
                }

                if (refundTimeoutBuilder != null)
                {
                    refundTimeoutBuilder.Remove(refundTimeoutBuilder.Length - 1, 1);
                    refundTimeoutBuilder.Append("。");

                    RefundTimeoutAmountDescription = refundTimeoutBuilder.ToString();
                }
            }
        }

        public bool IsAllRefundFailed
        {
            get { return (bool) GetValue(IsAllRefundFailedProperty); }
            set { SetValue(IsAllRefundFailedProperty, value); }
        }

        public decimal? RefundableAmount
        {
            get { return (decimal?)GetValue(RefundableAmountProperty); }
            set { SetValue(RefundableAmountProperty, value); }
        }

        public string RefundSuccessAmountDescription
        {
            get { return (string) GetValue(RefundSuccessAmountDescriptionProperty); }
            set { SetValue(RefundSuccessAmountDescriptionProperty, value); }
        }

        public string RefundFailedAmountDescription
        {
            get { return (string) GetValue(RefundFailedAmountDescriptionProperty); }
            set { SetValue(RefundFailedAmountDescriptionProperty, value); }
        }

        public string RefundTimeoutAmountDescription
        {
            get { return (string) GetValue(RefundTimeoutAmountDescriptionProperty); }
            set { SetValue(RefundTimeoutAmountDescriptionProperty, value); }
        }

        /// <summary>
        /// Payment code of the chosen alternative; it is null when nothing is chosen or when an
        /// all-failed window closes unconfirmed.
        /// </summary>
        public int? SelectedAlternativeRefundMethod { get; private set; }
        public ObservableCollection<RefundMethodData> AlternativeRefundMethodList { get; }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // 阻止窗口关闭后必须做出选择或继续
            if (DialogResultEx != MessageBoxResult.Confirmed)
            {
                // Without confirmation, an all-failed window may close and reports no choice. Any
                // other case cancels the close, so a partial refund forces a choice through
                // ConfirmClick.
                if (IsAllRefundFailed)
                {
                    // 窗口关闭
                    SelectedAlternativeRefundMethod = null;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void RefundMethodChecked(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element != null)
            {
                // A padding entry, or an item without a payment code, yields null, which
                // ConfirmClick then rejects.
                SelectedAlternativeRefundMethod = (element.DataContext as RefundMethodData)?.DataSource?.PaymentCode;
            }
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            if (!SelectedAlternativeRefundMethod.HasValue)
            {
                // 提醒用户选择退款方式
                this.Toast.Show("请选择一个退款方式。".Localize("PeltaLin.PaymentModule"));
            }
            else
            {
                // Setting Confirmed before Close lets OnClosing allow the close.
                DialogResultEx = MessageBoxResult.Confirmed;
                Close();
            }
        }
    }
}
