/*
 * Code-behind for the refund window. It binds the given refund view model, closes on one button,
 * and on the other deletes the appointment, alerting on failure with the view model's message or a
 * localized default.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    /// <summary>
    /// AppointmentRefundPage.xaml 的交互逻辑
    /// </summary>
    public partial class AppointmentRefundPage : WindowPage
    {
        /// <summary>
        /// Resolved when the field is initialized. Its owner is set to this page in the
        /// constructor.
        /// </summary>
        IMessageController messageController =
        InstanceFactory.Current.GetInstance<IMessageController>();

        public AppointmentRefundPage(PeltaLin.AppointmentModule.ViewModels.AppointmentRefundViewModel viewModel)
        {
            InitializeComponent();
           
            messageController.SetOwner(this);
            this.DataContext = viewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();    
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // When DataContext is not a refund view model, the click does nothing.
            if (this.DataContext is PeltaLin.AppointmentModule.ViewModels.AppointmentRefundViewModel)
            {
                var msg = "";
                if (!(this.DataContext as PeltaLin.AppointmentModule.ViewModels.AppointmentRefundViewModel).DeleteAppointment(out msg))
                {
                    if(string.IsNullOrEmpty(msg))
                    {
                        // An empty message from a failed delete is replaced by the localized
                        // default.
                        msg = "删除预约订单失败!".Localize();
                    }
                    messageController.Alert(msg);
                }
            }
        }
    }
}
