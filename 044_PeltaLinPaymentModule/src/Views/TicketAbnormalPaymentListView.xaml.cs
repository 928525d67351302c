/*
 * Hosts the list of abnormal payments and passes mouse wheel input up from its DataGrid, so an
 * enclosing container gets the scroll.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// TicketAbnormalPaymentListView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketAbnormalPaymentListView: UserControl
    {
        public TicketAbnormalPaymentListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataGrid失效滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridExPreviewMouseWheelHandler(object sender, MouseWheelEventArgs e)
        {
            // A new event is built from the original's device, timestamp and delta, then raised as
            // MouseWheelEvent on this control. The wheel input then bubbles to ancestors instead
            // of being consumed by the DataGrid.
            var eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArgs.RoutedEvent = UIElement.MouseWheelEvent;
            this.RaiseEvent(eventArgs);
        }
    }
}
