/*
 * Shows the ticket list. When the user scrolls to the bottom it loads the next page of search
 * results, and it copies a ticket's number to the clipboard.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 单据列表
	/// </summary>
	public partial class TicketListView : UserControlEx
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public TicketListView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 滚动到尾部加载更多
		/// </summary>
		private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			var scrollViewer = e.OriginalSource as ScrollViewer;
			// A zero offset is excluded, so a list that fits without scrolling (offset 0,
			// scrollable height 0) does not trigger loading.
			if (e.VerticalOffset != 0 && e.VerticalOffset == scrollViewer.ScrollableHeight)
			{
				if (!this.IsEnabled)
				{
					return;
				}

				var vm = DataContext as TicketSelectorViewModel;
				if (vm == null)
				{
					return;
				}

				var loadingId = LoadingView.Show("正在加载中...");
				// While the view is disabled, later scroll events return early, until this fetch
				// finishes.
				this.IsEnabled = false;
				Task.Factory.StartNew(() =>
				{
					try
					{
						vm.FetchMoreSearchedData();
					}
					finally
					{
						// Even if the fetch throws, the finally block re-enables the view and
						// closes the overlay on the UI thread. It then shows any search error for
						// 15 seconds.
						Dispatcher.Invoke(() =>
						{
							this.IsEnabled = true;
							this.LoadingView.Close(loadingId);
							if (!string.IsNullOrEmpty(vm.SearchErrorMessage))
							{
								Toast.Show(vm.SearchErrorMessage, TimeSpan.FromSeconds(15), "Theme.ToastPresenter.IconTextStyle1");
							}
						});
					}
				});
			}
		}

		/// <summary>
		/// 复制票号点击事件
		/// </summary>
		private void CopyTicketSnClick(object sender, RoutedEventArgs e)
		{
			var ticketViewModel = (sender as FrameworkElement)?.DataContext as TicketViewModel3;
			if (ticketViewModel != null)
			{
				try
				{
					// Clipboard errors are ignored, so a failed copy has no visible effect.
					System.Windows.Clipboard.SetDataObject(ticketViewModel.Sn);
				}
				catch (Exception)
				{
					//nothing to do
				}
			}
		}
	}
}
