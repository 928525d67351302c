/*
 * Dialog page that shows payment details bound to a PaymentPageViewModel and records whether the
 * user confirmed them. SetPageData supplies the view model as the DataContext. The confirm button
 * and the Enter shortcut both go through ConfirmClick, which sets IsOk and closes the window.
 * Cancel and Esc close the window without changing IsOk, so IsOk stays false.
 */
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ConfirmPaymentInfoPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmPaymentInfoPage : WindowPage
    {
        PaymentPageViewModel _paymentPageViewModel;

        public ConfirmPaymentInfoPage()
        {
            InitializeComponent();

            // Esc closes the page through the base class, which counts as a cancel because IsOk is
            // never set on that path.
            this.CloseWindowOnPressEscEnabled = true;
            // Resets the result so that a page closed in any way other than confirm reports false.
            this.IsOk = false;
        }

        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
            "HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(ConfirmPaymentInfoPage), new PropertyMetadata(HorizontalAlignment.Stretch));

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(string), typeof(ConfirmPaymentInfoPage), new PropertyMetadata(string.Empty));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Only result the page exposes: true only if ConfirmClick ran before the window closed.
        /// Read it after the window has closed.
        /// </summary>
        public bool IsOk
        {
            get;
            private set;
        }

        /// <summary>
        /// Makes the view model the binding source for the XAML and also keeps a typed reference to
        /// it.
        /// </summary>
        public void SetPageData(PaymentPageViewModel paymentPageViewModel)
        {
            this.DataContext = paymentPageViewModel;
            _paymentPageViewModel = paymentPageViewModel;
        }


        /// <summary>
        /// Maps Enter to the same action as the confirm button, so pressing Enter both accepts and
        /// closes the page.
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            var ret = new List<ShortcutKeyInfo>()
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), ()=>
                {
                    // The handler does not use sender or args, so null is passed for both.
                    ConfirmClick(null,null);
                })
            };

            return ret;
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            IsOk = true;
            this.CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
