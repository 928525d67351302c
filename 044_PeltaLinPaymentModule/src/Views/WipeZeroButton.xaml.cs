/*
 * Checkbox-style button with a popup: a click on the button itself toggles the popup, while a
 * click routed from any other element closes it. With AutoApply set, that click also confirms the
 * ticket discount, and opening the popup calls Select(false) on it.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.PaymentModule.ViewModel;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// WipeZeroButton.xaml 的交互逻辑
    /// </summary>
    public partial class WipeZeroButton : CheckBoxEx
    {
        public WipeZeroButton()
        {
            InitializeComponent();
        }

        public bool AutoApply { get; set; }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != this)
            {
                // Any null along the DataContext chain skips the call without error.
                if (AutoApply)
                {
                    ((this.DataContext as WipeZeroViewModel)?.PaymentPageViewModel?.TicketDiscountViewModel)?.Confirm();
                }
                popup.IsOpen = false;
            }
            else
            {
                if (popup.IsOpen)
                {
                    popup.IsOpen = false;
                }
                else
                {
										popup.IsOpen = true;
                }
            }
        }

        void PopupOpenedHandler(object sender, System.EventArgs e)
		{
            if (AutoApply)
            {
                (this.DataContext as WipeZeroViewModel)?.PaymentPageViewModel?.TicketDiscountViewModel?.Select(false);
            }
        }

	}
}
