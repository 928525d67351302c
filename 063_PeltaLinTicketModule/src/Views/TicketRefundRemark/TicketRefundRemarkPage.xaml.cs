/*
 * Dialog for a ticket refund remark, bound to a TicketRefundRemarkViewModel. It reports the choice
 * through DialogResult: Close gives Cancel, Confirm gives OK and Retry gives Yes. Confirm and
 * Retry close the dialog only when the remark check passes.
 */
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.TicketModule.Views.TicketRefundRemark
{
	public partial class TicketRefundRemarkPage : WindowPage
	{
		public TicketRefundRemarkPage(TicketRefundRemarkViewModel ticketRefundRemarkViewModel)
		{
			InitializeComponent();
			this.DataContext = ticketRefundRemarkViewModel;
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = MessageBoxResult.Cancel;
			CloseWindow();
		}

		private void btnConfirm_Click(object sender, RoutedEventArgs e)
		{
			if (this.DataContext is TicketRefundRemarkViewModel viewModel)
			{
				if (this.IsCheckTicketRefundReversedRemark(viewModel))
				{
					DialogResult = MessageBoxResult.OK;
					CloseWindow();
				}
			}
		}

		private void btnRetry_Click(object sender, RoutedEventArgs e)
		{
			if (this.DataContext is TicketRefundRemarkViewModel viewModel)
			{
				if (this.IsCheckTicketRefundReversedRemark(viewModel))
				{
					DialogResult = MessageBoxResult.Yes;
					CloseWindow();
				}
			}
		}

		/// <summary>
		/// 检查备注
		/// true通过检查
		/// false不通过检查
		/// </summary>
		/// <param name="ticketRefundRemarkViewModel"></param>
		private bool IsCheckTicketRefundReversedRemark(TicketRefundRemarkViewModel ticketRefundRemarkViewModel)
		{
			var isCanClose = true;
			// A remark is required only when the user config value for this key is "1"; with any
			// other value the check always passes.
			if (ObjectsContainer.GetObject<Domain.Repositories.IUserConfigRepository>(false).EqualsValue(UserConfigKeys.NEW_ONLINETICKET_WASHOUT_RemarkorReason, "1"))
			{
				// A null or empty remark shows a three-second toast and returns false, so the
				// calling handler leaves the dialog open.
				if (string.IsNullOrEmpty(ticketRefundRemarkViewModel.RemarkMessage))
				{
					Toast?.Show(LocalizeExtensions.Localize("请在备注框输入原因"), System.TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
					isCanClose = false;
				}
				else
				{
					isCanClose = true;
				}
			}
			return isCanClose;
		}
	}
}
