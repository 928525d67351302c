using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 设置弹窗视图
	/// </summary>
	public partial class SettingsView : UserControl
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public SettingsView()
		{
			InitializeComponent();
			// Starts hidden; Show and the close button only toggle Visibility, so the control is
			// reused rather than recreated.
			Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// 显示弹窗
		/// </summary>
		public void Show()
		{
			Visibility = Visibility.Visible;
		}

		/// <summary>
		/// 关闭
		/// </summary>
		private void CloseClick(object sender, RoutedEventArgs e)
		{
			Visibility = Visibility.Collapsed;
		}
	}
}
