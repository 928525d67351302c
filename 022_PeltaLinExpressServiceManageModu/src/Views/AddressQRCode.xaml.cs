/*
 * Shows a QR code that points to the mailing page for one ticket. On load it asks the area domain
 * service for the base address of that page. It appends the page path with the current account's
 * user id and the ticket serial number as query values, then renders the text as a 200 by 200
 * image into imgqrc.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.CodeEncoders;
namespace PeltaLin.ExpressServiceManageModule.Views
{
    /// <summary>
    /// AddressQRCode.xaml 的交互逻辑
    /// </summary>
    public partial class AddressQRCode : UserControl
    {
        string ticketSn;
        public AddressQRCode(string ticketSn)
        {
            InitializeComponent();
            this.ticketSn = ticketSn;
            this.Loaded += AddressQRCode_Loaded;

        }
        void AddressQRCode_Loaded(object sender, RoutedEventArgs e)
        {
            Uri addressUri = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Services.IAreaDomainServices>()
                .DispatchAreaDomains(@"zdwlapi/html/mailing").FirstOrDefault();

            // If no base address is resolved, the control is left without an image.
            if (addressUri == null)
                return;

            string path = addressUri.ToString();
            string filename = string.Format("zdwlapi/html/mailing?userId={0}&ticketSn={1}", SecurityContext.Account.UserId, ticketSn);
            var p = Path.Combine(path, filename);
            var bitmap = QRCodeEncoder.Current.CreateImage(p, 200, 200, true);
            this.imgqrc.Source = CommonResourceManager.ConvertBitmapToBitmapImage(bitmap);
        }
    }
}
