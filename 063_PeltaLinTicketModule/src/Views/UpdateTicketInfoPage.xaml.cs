/*
 * Dialog for editing ticket information. SetPageData binds a TicketInfoUpdateViewModel, which
 * holds a MessageController only while the page is loaded. Confirm runs the update under a loading
 * window, reports the outcome and closes.
 */
using System.Windows;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 修改订单信息界面
	/// </summary>
	public partial class UpdateTicketInfoPage : WindowPage
	{
		TicketInfoUpdateViewModel _ticketInfoUpdateViewModel;
		/// <summary>
		/// 构造函数
		/// </summary>
		public UpdateTicketInfoPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 设置视图
		/// </summary>
		internal void SetPageData(TicketInfoUpdateViewModel ticketInfoUpdateViewModel)
		{
			_ticketInfoUpdateViewModel = ticketInfoUpdateViewModel;
			DataContext = _ticketInfoUpdateViewModel;
		}

		/// <summary>
		/// loaded
		/// </summary>
		protected override void OnLoaded()
		{
			base.OnLoaded();
			if (_ticketInfoUpdateViewModel != null)
			{
				// ConfirmClick relies on this controller, so confirming works only between load
				// and unload.
				_ticketInfoUpdateViewModel.MessageController = new MessageController();
			}
		}

		/// <summary>
		/// Unloaded
		/// </summary>
		protected override void OnUnloaded()
		{
			base.OnUnloaded();
			if (_ticketInfoUpdateViewModel != null)
			{
				_ticketInfoUpdateViewModel.MessageController = null;
			}
		}

		/// <summary>
		/// 取消
		/// </summary>
		private void CloseClick(object sender, RoutedEventArgs e)
		{
			CloseWindow();
		}

		/// <summary>
		/// 关闭弹窗
		/// </summary>
		private void PopupCloseClick(object sender, RoutedEventArgs e)
		{
			ctrlKeyboardPopup.IsOpen = false;
		}

		/// <summary>
		/// 确定
		/// </summary>
		private void ConfirmClick(object sender, RoutedEventArgs e)
		{
			if (_ticketInfoUpdateViewModel != null)
			{
				string msg = string.Empty;
				// The lambda writes the update's message into the captured msg through its out
				// parameter.
				var rs = _ticketInfoUpdateViewModel.MessageController.LoadingWindow("修改中...",
					() => _ticketInfoUpdateViewModel.ConfirmUpdateTicketInfo(out msg));
				// A true result replaces any message with the success text. Otherwise the update's
				// own message is shown if it is not blank, and the window closes either way.
				if (rs == true)
				{
					msg = "修改成功！";
				}
				if (!string.IsNullOrWhiteSpace(msg))
				{
					_ticketInfoUpdateViewModel.MessageController.Alert(msg);
				}
				CloseWindow();
			}
		}
	}
}
