/*
 * Button that runs the Execute action of the UrgeMealViewModel passed to SetData; that view model
 * also becomes its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.TicketModule.ViewModels;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 催单按钮
	/// </summary>
	public partial class UrgeMealButton : Button
	{
		UrgeMealViewModel _urgeMealViewModel;
		/// <summary>
		/// 构造函数
		/// </summary>
		public UrgeMealButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 设置视图
		/// </summary>
		internal void SetData(UrgeMealViewModel urgeMealViewModel)
		{
			_urgeMealViewModel = urgeMealViewModel;
			DataContext = _urgeMealViewModel;
		}

		/// <summary>
		/// 催单
		/// </summary>
		private void UrgeClick(object sender, RoutedEventArgs e)
		{
			// Clicks before SetData, or while CanExecute is false, do nothing.
			if (_urgeMealViewModel != null && _urgeMealViewModel.CanExecute)
			{
				_urgeMealViewModel.Execute();
			}
		}
	}
}
