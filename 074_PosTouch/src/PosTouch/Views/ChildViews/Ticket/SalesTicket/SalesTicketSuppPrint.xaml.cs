/*
 * Shows the supplementary printing choices for a sales ticket. Each button stores a distinct
 * MessageBoxResult in DialogResultEx and closes the window, so the caller reads the picked action
 * from that value after the dialog returns. The constructor decides whether the ticket QR code
 * option appears at all.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    /// <summary>
    /// 销售小票补充打印选项
    /// </summary>
    public partial class SalesTicketSuppPrint : WindowEx, IDisposable
    {
        public SalesTicketSuppPrint(bool isShowTicketQRCode)
        {
            InitializeComponent();
            // Collapsed rather than Hidden, so a hidden QR code option leaves no empty space in
            // the layout.
            BorderTicketQRCode.Visibility = isShowTicketQRCode ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            
        }

        /// <summary>
        /// 打印商品标签
        /// </summary>
        private void Btn_PrintLabelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResultEx = MessageBoxResult.Custom1;
            this.Close();
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        private void Btn_PrintTicketClick(object sender, RoutedEventArgs e)
        {
            this.DialogResultEx = MessageBoxResult.Custom3;
            this.Close();
        }

        /// <summary>
        /// 打印小票二维码
        /// </summary>
        private void Btn_PrintTicketQRCodeClick(object sender, RoutedEventArgs e)
        {
            // The caller can only get Custom4 when the constructor made the QR code option
            // visible.
            this.DialogResultEx = MessageBoxResult.Custom4;
            this.Close();
        }

        /// <summary>
        /// 关闭对话框
        /// </summary>
        private void Btn_CloseClick(object sender, RoutedEventArgs e)
        {
            // The close button reports OK, which is distinct from the three Custom print choices.
            this.DialogResultEx = MessageBoxResult.OK;
            this.Close();
        }

    }
}
