/*
 * Offers reprint choices in a small window; the constructor shows or hides the QR-code, kitchen
 * and label options. Each choice records a TicketPrintTypes value in PrintType and closes the
 * window, so the caller reads PrintType after the window has closed. Cancel closes the window
 * without setting PrintType. For the Export industry with either of two second-industry versions,
 * button captions gain key hints and matching function-key shortcuts are registered; other
 * versions keep the base window's shortcuts.
 */
using System.Collections.Generic;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;
using System.Windows.Threading;
using System.Collections;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Views
{
    public partial class PrintTicketPage : WindowEx
    {
        /// <summary>
        /// Kept so ConfigureWindowShortcutKeys can register F1 only when the label option is
        /// visible.
        /// </summary>
        private readonly bool _showLabelPrint;

        public PrintTicketPage(bool showTicketQRCode, bool showKitchenPrint, bool showLabelPrint)
        {
            _showLabelPrint = showLabelPrint;
            this.InitializeComponent();
            this.BorderTicketQRCode.Visibility = showTicketQRCode ? Visibility.Visible : Visibility.Collapsed;
            this.BorderKitchenPrint.Visibility = showKitchenPrint ? Visibility.Visible : Visibility.Collapsed;
            this.BorderLabelPrint.Visibility = showLabelPrint ? Visibility.Visible : Visibility.Collapsed;
            // Only this pair of export versions gets captions that name their shortcut keys,
            // matching the keys registered in ConfigureWindowShortcutKeys.
            if (PosClientContext.IndustryVersion == IndustryVersion.Export)
            {
                if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Export_Avon || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Export_HuaZhuang)
                {
                    PrintLableBtn.Content = LocalizeExtensions.Localize("补打标签 (F1)");
                    PrintTicketBtn.Content = LocalizeExtensions.Localize("补打收银小票 (F2)");
                    PrintTicketQRCodeBtn.Content = LocalizeExtensions.Localize("补打开票二维码 (F3)");
                    KitchenPrintBtn.Content = LocalizeExtensions.Localize("补厨打 (F4)");
                    CancelBtn.Content = LocalizeExtensions.Localize("取消 (Esc)");
                }
            }
        }

        /// <summary>
        /// CloseClick leaves this untouched, so after a cancel the caller sees the previous value,
        /// or the enum default if it was never set.
        /// </summary>
        internal TicketPrintTypes PrintType { get; set; }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void PrintTicketQRCodeClick(object sender, RoutedEventArgs e)
        {
            this.PrintType = TicketPrintTypes.TicketQRCode;
            this.Close();
        }

        private void PrintTicketClick(object sender, RoutedEventArgs e)
        {
            this.PrintType = TicketPrintTypes.Ticket;
            this.Close();
        }

        private void PrintLabelClick(object sender, RoutedEventArgs e)
        {
            this.PrintType = TicketPrintTypes.Label;
            this.Close();
        }

        private void KitchenPrintClick(object sender, RoutedEventArgs e)
        {
            this.PrintType = TicketPrintTypes.KitchenPrint;
            this.Close();
        }

        /// <summary>
        /// Uses the same version check as the constructor; the click handlers ignore sender and
        /// arguments, so they are called here with nulls.
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Export)
            {
                if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Export_Avon || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Export_HuaZhuang)
                {
                    var result = new List<ShortcutKeyInfo>();
                    // F1 is added only when the label button is shown; F2, F3, F4 and Escape are
                    // registered whichever borders are visible.
                    if (_showLabelPrint)
                    {
                        result.Add(new ShortcutKeyInfo(new ShortcutKey(Key.F1), () =>
                       {
                           PrintLabelClick(null, null);
                       }));
                    }

                    result.Add(new ShortcutKeyInfo(new ShortcutKey(Key.F2), () =>
                         {
                             PrintTicketClick(null, null);
                         }));
                    result.Add(new ShortcutKeyInfo(new ShortcutKey(Key.F3), () =>
                    {
                        PrintTicketQRCodeClick(null, null);
                    }));
                    result.Add(new ShortcutKeyInfo(new ShortcutKey(Key.F4), () =>
                      {
                          KitchenPrintClick(null, null);
                      }));
                    result.Add(new ShortcutKeyInfo(new ShortcutKey(Key.Escape), () =>
                     {
                         CloseClick(null, null);
                     }));

                    return result;
                }

            }
            // All other industry and second-industry versions fall back to the base window's
            // shortcut set.
            return base.ConfigureWindowShortcutKeys();
        }
    }
}
