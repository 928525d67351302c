/*
 * Window shown after a refund. It can simply close, or, when manual ticket printing is enabled on
 * the IRefundProcess given to SetData, mark the ticket for printing before closing. Space closes
 * the window, while Return and the print button take the print path.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// RefundCompletedWindow.xaml

    /// </summary>
    public partial class RefundCompletedWindow : WindowEx
    {
        private IRefundProcess _refundProcess;

        public RefundCompletedWindow()
        {
            InitializeComponent();
        }

        public void SetData(IRefundProcess refundProcess)
        {
            _refundProcess = refundProcess;
            DataContext = _refundProcess;
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            var shortcutKeys = new List<ShortcutKeyInfo>();

            shortcutKeys.Add(new ShortcutKeyInfo(new KeyGesture(Key.Space), () => { Close(); }));

            // Checked when the shortcuts are built, so Return is registered only if SetData has
            // already supplied a process with manual printing enabled.
            if (_refundProcess != null && _refundProcess.ManualPrintTicketOnRefundCompletedEnable)
            {
                shortcutKeys.Add(new ShortcutKeyInfo(new KeyGesture(Key.Return), PrintTicketAndCloseWindow));
            }

            return shortcutKeys;
        }

        private void PrintClick(object sender, RoutedEventArgs e)
        {
            PrintTicketAndCloseWindow();
        }

        private void PrintTicketAndCloseWindow()
        {
            if (_refundProcess != null && _refundProcess.ManualPrintTicketOnRefundCompletedEnable)
            {
                _refundProcess.SetPrintTicketOnRefundCompleted(true);
            }

            // Closes even when printing is disabled, so the print action never leaves the window
            // open.
            this.Close();
        }
    }
}
