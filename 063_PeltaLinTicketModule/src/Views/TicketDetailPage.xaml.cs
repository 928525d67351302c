using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 单据详情界面
	/// </summary>
	public partial class TicketDetailPage : WindowPage
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public TicketDetailPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 确定
		/// </summary>
		private void ConfirmClick(object sender, RoutedEventArgs e)
		{
			// Closes without setting DialogResult; the page is display only.
			CloseWindow();
		}
	}
}
