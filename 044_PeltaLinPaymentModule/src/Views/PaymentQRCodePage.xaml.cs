/*
 * Code-behind for the payment QR code window page; it only loads the content defined in its
 * markup.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Converters;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class PaymentQRCodePage : WindowPage
    {
        public PaymentQRCodePage()
        {
            InitializeComponent();
        }
    }
}
