/*
 * Shows a window with a day count and a QR code built from a given string. It lets the user either
 * leave a phone number or confirm without one. On confirm, the choice is sent through
 * IllegalDetectionService.Confirm, and the window closes whether that call succeeds or not.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.CodeEncoders;
using PeltaLin.PaymentModule.IllegalDetection.Models;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.IllegalDetection.Views
{
    /// <summary>
    /// IllegalDetectionTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class IllegalDetectionTipsView : WindowPage
    {
        public IllegalDetectionTipsView(int day, string qrcode)
        {
            InitializeComponent();
            this.txtDay.Text = day.ToString();
            // The bitmap is only needed until it is converted to a WPF image source, so the using
            // block disposes it right after. The QR code is sized to the image control's current
            // Width and Height.
            using (var bit = QRCodeEncoder.Current.CreateImage(qrcode, (int)this.imgQrc.Width, (int)this.imgQrc.Height, true))
            {
                this.imgQrc.Source = CommonResourceManager.ConvertBitmapToBitmapImage(bit);
            }
        }

        /// <summary>
        /// Clears any typed number whenever the phone option is not checked, so a number entered
        /// earlier can't be sent after the user switches away.
        /// </summary>
        private void telMethod_Checked(object sender, RoutedEventArgs e)
        {
            if (this.telMethod.IsChecked != true)
            {
                this.txtTel.Text = string.Empty;
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var phone = string.Empty;
            if(this.telMethod.IsChecked == true)
            {
                phone = this.txtTel.Text;
                // Only the length is checked: exactly 11 characters passes. For example
                // "1380000000" (10 characters) shows the alert and keeps the window open.
                if(phone.Length != 11)
                {
                    var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
                    msgController.SetOwner(this);
                    msgController.Alert("请输入正确的电话！".Localize());
                    return;
                }
            }
            // An empty phone is sent when the phone option is unchecked. The bool returned by
            // Confirm is ignored, so the window closes even when the upload fails.
            var illegalDetectionService = new IllegalDetectionService();
            illegalDetectionService.Confirm(phone);
            this.CloseWindow();
        }
    }
}
